using UnityEngine;
using System.Collections;

/// <summary>
/// Typed reads of the values kept in a Hashtable (colour, layer and layout tables).
/// </summary>
public static class HashtableUtils
{
	public static Color GetColor(Hashtable table, string key)
	{
		return (Color)table[key];
	}

	public static int GetInt(Hashtable table, string key)
	{
		return (int)table[key];
	}

	public static Rect GetRect(Hashtable table, string key)
	{
		return (Rect)table[key];
	}
}
