/*
 * Flattens a string dictionary to "key=value" pairs joined by ';' and parses that form back, e.g.
 * {a:1, b:2} becomes "a=1;b=2".
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Landalin.Calberix.GreenUp.Helpers
{
	public static class DictionaryExtension
	{
		public static string SerializeToString(this Dictionary<string, string> dictionary)
		{
			return string.Join(";", dictionary.Select(d => string.Format("{0}={1}", d.Key, d.Value)));
		}

		public static Dictionary<string, string> DeserializeToDictionary(this string serializedDictionaryString)
		{
			// An empty dictionary serializes to an empty string, which comes back here as an empty
			// dictionary.
			if (string.IsNullOrEmpty(serializedDictionaryString) || !serializedDictionaryString.Contains("="))
			{
				return new Dictionary<string, string>();
			}

			// Keys and values must not contain ';' or '='; a segment without '=' throws
			// IndexOutOfRangeException and a repeated key throws ArgumentException.
			return serializedDictionaryString.Split(';').Select(tuple => tuple.Split('=')).ToDictionary(splitedTuple => splitedTuple[0], splitedTuple => splitedTuple[1]);
		}
	}
}
