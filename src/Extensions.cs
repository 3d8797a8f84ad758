using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class Extensions
{
	public static void SetActive(this Component component, bool value)
	{
		component.gameObject.SetActive(value);
	}

	public static bool GetActive(this Component component)
	{
		return component.gameObject.activeSelf;
	}

	/// <summary>
	/// def when the table is null or has no such key.
	/// </summary>
	public static int ToInt(this Hashtable hash, string key, int def)
	{
		return hash == null ? def : hash[key].ToInt(def);
	}

	public static int ToInt(this object value, int def)
	{
		return value == null ? def : Convert.ToInt32(value);
	}

	public static string ToStr(this Hashtable hash, string key, string def)
	{
		return hash == null || hash[key] == null ? def : hash[key].ToString();
	}

	/// <summary>
	/// Numbers arrive from MiniJSON as doubles; null stays null.
	/// </summary>
	public static int[] ToIntArray(this object value)
	{
		return value == null ? null : Array.ConvertAll(value.ToArrayAs<object>(), item => item.ToInt(0));
	}

	public static T[] ToArrayAs<T>(this object value)
	{
		List<T> result = new List<T>();
		foreach (object item in (IEnumerable)value)
		{
			result.Add((T)item);
		}
		return result.ToArray();
	}
}
