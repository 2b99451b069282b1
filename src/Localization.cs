using System;
using System.Collections.Generic;
using ElneRo;

/// <summary>
/// Texts by id from the translation table that GameAPI loads (Trans_Data). An id the table lacks,
/// or any id before the table is loaded, gives the id itself.
/// </summary>
public static class Localization
{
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

		APIClass.Trans_Data table = MonoBehaviourSingleton<GameAPI>.Instance.GetTrans_Data();
		string text;
		if (table != null && table.trans_data != null && table.trans_data.TryGetValue(key, out text) && text != null)
		{
			return text;
		}
		return key;
	}
}
