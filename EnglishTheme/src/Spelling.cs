/*
 * Lowercases a string and removes every non-letter, so "Don't go!" becomes "dontgo".
 */
using System;
using System.Text.RegularExpressions;
using English.Util;
using English.Types;

namespace English.Theme
{
	public class Spelling
	{
		public static string ForSpelling(string str)
		{    
			str = str.ToLower();
			return Regex.Replace(str, "[^a-zA-Z]", "", RegexOptions.None);
		}
	}
}
