using System;
using System.Collections.Generic;
using System.IO;
using ElneRo;
using UnityEngine;

/// <summary>
/// Texts by id from the translation table that GameAPI loads (Trans_Data). Whenever GameAPI holds
/// none, the table downloaded at an earlier start is loaded, else the bundled one (the texts
/// shown before the first download). An id the table lacks gives the id itself.
/// </summary>
public static class Localization
{
	/// <summary> A load is running: a failed load shows a message, whose texts must not load again </summary>
	private static bool m_IsLoading = false;

	/// <summary>
	/// The text of key, string.Format-ed with args when any are given; with no args the text comes
	/// back as it is, so callers can still format a "{0}" template themselves.
	/// </summary>
	public static string GetString(string key, params object[] args)
	{
		string text = Lookup(key);
		if (args == null || args.Length == 0)
		{
			return text;
		}

		try
		{
			return string.Format(text, args);
		}
		catch (FormatException)
		{
			return text;
		}
	}

	/// <summary>
	/// The text of key without formatting; with isFormat, escaped braces ("{{") are resolved too.
	/// </summary>
	public static string GetString(string key, bool isFormat)
	{
		string text = Lookup(key);
		return isFormat ? text.Replace("{{", "{").Replace("}}", "}") : text;
	}

	private static string Lookup(string key)
	{
		if (key == null)
		{
			return string.Empty;
		}

		GameAPI api = MonoBehaviourSingleton<GameAPI>.Instance;
		APIClass.Trans_Data table = api.GetTrans_Data();
		string path = Application.persistentDataPath + MasterDataManager.DATA + CONST.TRANS_DATA;
		if (table == null && !m_IsLoading)
		{
			m_IsLoading = true;
			bool isDownload = File.Exists(path);
			api.LoadTrans_Data(isDownload ? path : MasterDataManager.DATA + CONST.TRANS_DATA, isDownload);
			m_IsLoading = false;
			table = api.GetTrans_Data();
		}
		string text;
		if (table != null && table.trans_data != null && table.trans_data.TryGetValue(key, out text) && text != null)
		{
			return text;
		}
		return key;
	}
}
