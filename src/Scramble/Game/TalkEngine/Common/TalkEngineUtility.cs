/*
 * Text helpers for the scenario loader. They remove "//" comments, split script text into
 * ';'-separated statements, parse "Name(a,b)" forms and "key=value" define lists, and convert
 * parameter strings to values with defaults when parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Globalization;
using UnityEngine;

using Scramble.Game.TalkEngine.Const;

namespace Scramble.Game.TalkEngine.Common
{
	public class TalkEngineUtility
	{
		public TalkEngineUtility() 
		{
		}

		/// <summary>
		/// Returns the text after the first `from` and before the last `to`; an empty `from` means
		/// the start and an empty `to` means the end. Example: "Bgm(a,b)" with "(" and ")" gives
		/// fromNum 4 and toNum 7, so the result is "a,b". If `to` is not found, the result is
		/// empty.
		/// </summary>
		public static string GetRangeText(string data, string from, string to)
		{
			int fromNum = (from == string.Empty) ? 0 : data.IndexOf(from) + from.Length;
			int toNum = (to == string.Empty) ? data.Length : data.LastIndexOf(to);
			if (fromNum == -1) { return string.Empty; }
			if (toNum == -1) { return string.Empty; }

			return data.Substring(fromNum, toNum - fromNum);
		}

		/// <summary>
		/// Returns defaultValue for null, empty or non-numeric text.
		/// </summary>
		public static int ToInt(string value, int defaultValue = 0)
		{
			int buffer = 0;
			if (int.TryParse(value, out buffer)) {
				return buffer;
			}
			return defaultValue;
		}

		/// <summary>
		/// Parses HTML-style colours such as "#FF0000" or "red" through ColorUtility, falling back
		/// to defaultValue.
		/// </summary>
		public static Color ToColor(string value, Color defaultValue)
		{
			Color buffer = new Color ();
			if (ColorUtility.TryParseHtmlString (value, out buffer)) {
				return buffer;
			}
			return defaultValue;
		}

		/// <summary>
		/// The default is true, so a missing flag counts as on.
		/// </summary>
		public static bool ToBool(string value, bool defaultValue = true)
		{
			Boolean buffer = true;
			if (Boolean.TryParse(value, out buffer)) {
				return buffer;
			}
			return defaultValue;
		}

		public static float ToFloat(string value, float defaultValue = 0.0f)
		{
			Single buffer = 0.0f;
			// The invariant culture makes "1.5" parse the same on every device locale. Thousands
			// separators are accepted, so "1,000" gives 1000.
			if (Single.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out buffer)) {
				return buffer;
			}
			return defaultValue;
		}

		public static string RemoveCommentOut(string value)
		{
			// "." does not match a newline, so each line is cut from its first "//" to the line's
			// end.
			Regex reg = new Regex ("//.*");
			return reg.Replace (value, string.Empty);
		}

		/// <summary>
		/// Each non-empty line "A = B" has all spaces removed and becomes the key "A" with the
		/// value "B". A duplicate key makes Dictionary.Add throw, and a line without '=' makes
		/// values[1] throw.
		/// </summary>
		public static Dictionary<string, string> ToDefineList(string value)
		{
			Dictionary<string, string> dicBuffer = new Dictionary<string, string> ();

			value = RemoveCommentOut (value);
			string[] list = ToLinesFromText (value);
			foreach (string item in list) {
				if (item == string.Empty) {
					continue;
				}
				string[] values = item.Replace(" ", string.Empty).Split ('=');
				dicBuffer.Add (values[0], values[1]);
			}
			return dicBuffer;
		}

		/// <summary>
		/// Drops comments and empty lines, keeps lines that contain ';' or are exactly a resource
		/// tag, and splits them on ';'. Empty pieces are removed at the end, so "Bgm(a);Wait(500);"
		/// gives ["Bgm(a)", "Wait(500)"].
		/// </summary>
		public static List<string> ToSplitsFromText(string value, Dictionary<string, string> defines)
		{
			value = RemoveCommentOut (value);

			List<string> listBuffer = new List<string> ();
			string[] list = ToLinesFromText (value);
			int i = 0;
			foreach (string item in list) {
				i++;
				if (item == string.Empty) {
					continue;
				}
				string[] lines = ToSplitsFromLine (item);
				if (lines == null) {
					continue;
				}
				listBuffer.AddRange (lines);
			}
			listBuffer.RemoveAll (item => item == string.Empty);
			return listBuffer;
		}

		/// <summary>
		/// "Wait(500)" gives the name "Wait" and ["500"]. "Voice", which has no "(", uses the whole
		/// text as the name and returns [""], because splitting an empty string yields one empty
		/// element.
		/// </summary>
		public static string[] ToScrpitList(string value, out string commandName)
		{
			string name = GetRangeText(value, string.Empty, "(");
			commandName = (name == string.Empty) ? value : name;

			string parameter = GetRangeText (value, "(", ")");
			return parameter.Split(',');
		}

		private static string[] ToLinesFromText(string value)
		{
			// CR and CRLF line endings become "\n", and tabs are deleted rather than turned into
			// spaces.
			return value.Replace ("\r\n", "\n").Replace("\r", "\n").Replace("\t", string.Empty).Split ('\n');
		}

		private	static string[] ToSplitsFromLine(string value)
		{
			// Resource tags have no ';' but must survive, so they are kept only when the whole
			// line equals the tag. Surrounding spaces would stop the match.
			if (value.IndexOf (";") == -1 && (value != Defines.resourceTag && value != Defines.endResourceTag)) {
				return null;
			}
			string[] split = value.Split (Defines.splitWord);
			return split;
		}
	}
}
