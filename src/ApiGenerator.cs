using System;
using Newtonsoft.Json;
using UnityEngine;
using ElneRo;

/// <summary>
/// Turns a reply's JSON into its APIClass type. Keys that the type lacks (status, message, ...)
/// are ignored.
/// </summary>
public class ApiGenerator : MonoBehaviourSingleton<ApiGenerator>
{
	private static readonly JsonSerializerSettings SETTINGS = new JsonSerializerSettings
	{
		MissingMemberHandling = MissingMemberHandling.Ignore,
		NullValueHandling = NullValueHandling.Ignore,
	};

	protected override void OnAwake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// A new object of type read from json, or target filled from it when given; null when json
	/// does not fit the type.
	/// </summary>
	public object JSONPopulate<T>(string json, Type type, object target = null)
	{
		try
		{
			if (target != null)
			{
				JsonConvert.PopulateObject(json, target, SETTINGS);
				return target;
			}
			return JsonConvert.DeserializeObject(json, type, SETTINGS);
		}
		catch (JsonException e)
		{
			Debug.LogError("JSONPopulate " + typeof(T).Name + ": " + e.Message);
			return null;
		}
	}
}
