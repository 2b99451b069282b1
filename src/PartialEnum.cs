/*
 * Provides string-keyed, enum-like values. Each subclass T gets one cached instance per id,
 * created on first lookup by setting the protected Id through reflection, so repeated Parse calls
 * with the same id return the same object. Name listing and IsDefined reflect over T's public
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class PartialEnumBase
{
    protected abstract string Id { get; set; }
}

public class PartialEnum<T> : PartialEnumBase where T: PartialEnumBase, new()
{
    /// <summary>
    /// Being static in a generic class, this dictionary exists once per closed type, so each T has
    /// its own cache.
    /// </summary>
    private static readonly Dictionary<string, T> Values = new Dictionary<string, T>();

    public PartialEnum()
    {
    }

    public PartialEnum(string id)
    {
        this.Id = id;
    }

    protected override string Id { get; set; }

    public override string ToString()
    {
        return this.Id;
    }

    protected static T GetValue(string id)
    {
        T enumVal;
        if (!Values.TryGetValue(id, out enumVal))
        {
            enumVal = new T();
            // Id is protected, hence the NonPublic SetProperty invocation rather than a direct
            // assignment.
            typeof(T).InvokeMember("Id", BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, enumVal, new object[] { id });

            Values.Add(id, enumVal);
        }
        return enumVal;
    }

	public static bool IsDefined(string name)
	{
		Type type = typeof(T);
	    // Only public static properties typed as T count as defined names, and each one inspected
	    // is logged.
	    var members = type.GetProperties( BindingFlags.Static | BindingFlags.Public );
	    for ( int i=0; i<members.Length; i++ )
	    {
	        if ( members[i].PropertyType == type )
	        {
	        	Debug.Log(members[i].Name);
	            if ( members[i].Name == name )
	                return true;
	        }
	    }
	    return false;
	}

    public static T Parse(string id)
    {
        return GetValue(id);
    }

    public static string[] GetNames()
    {
        System.Reflection.PropertyInfo[] members = typeof(T).GetProperties();
        string[] names = new string[members.Length];
        for (int i = 0; i < members.Length; i++)
        {
            names[i] = members[i].Name;
        }
        return names;
    }

    public static T[] GetValues()
    {
        // Each public property name is used as an id, so this returns the cached instances whose
        // ids equal those names.
        System.Reflection.PropertyInfo[] members = typeof(T).GetProperties();
        T[] values = new T[members.Length];
        for (int i = 0; i < members.Length; i++)
        {
            values[i] = GetValue(members[i].Name);
        }
        return values;
    }
}
