/*
 * Replaces each {name} placeholder in a string with the named JSONObject field's text, or with
 * defaultValue when the object lacks that field.
 */
using System;
using UnityEngine;
using Obbetro;

public class JSONStringFormatter
{
	public static string Format(string str, JSONObject json, string defaultValue = "UNKNOWN")
	{
		while (str.Contains("{"))
		{
			int leftIndex = str.IndexOf('{');
			int rightIndex = str.IndexOf('}');
			string val = str.Substring(leftIndex + 1, (rightIndex - leftIndex) - 1);
			str = str.Replace(string.Format("{0}{1}{2}", '{', val, '}'), json.HasField(val) ? json[val].ToString() : defaultValue);
		}

		return str;
	}
}
