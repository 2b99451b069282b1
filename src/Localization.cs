using System;
using System.Collections.Generic;
using System.IO;
using ElneRo;
using UnityEngine;

/// <summary>
/// Texts by id from the translation table that GameAPI loads (Trans_Data). While GameAPI holds
/// none, the table downloaded at an earlier start is loaded once. An id the table lacks, or any id
/// before a table is there, gives the id itself.
/// </summary>
public static class Localization
{
	private static GameAPI m_LoadedBy = null;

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
		if (table == null && m_LoadedBy != api && File.Exists(path))
		{
			m_LoadedBy = api;
			api.LoadTrans_Data(path, true);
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
