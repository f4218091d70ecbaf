/*
 * String helpers for number parsing and for simple path and file-extension edits.
 */
using System;

namespace LocalExt
{
	public static class StringExt
	{
		public static int ToInt(this string s)
		{
			return Int32.Parse(s);
		}

		public static float ToFloat(this string s)
		{
			return float.Parse(s);
		}

		/// <summary>
		/// Integer text parses exactly. Other text goes through float, and Convert.ToInt64 rounds
		/// to the nearest value with ties to even, so "2.5" gives 2 and "3.5" gives 4.
		/// </summary>
		public static Int64 ToLong(this string s)
		{
			try {
				return Int64.Parse(s);
			} catch {
				//data may be 10000.000, not 10000
				return Convert.ToInt64(float.Parse(s));
			}
		}

		public static bool IsExt(this string s, string ext)
		{
			// The match ignores case and requires the dot: "a.PNG".IsExt("png") is true,
			// "apng".IsExt("png") is false.
			return s.ToLower().EndsWith(("." + ext).ToLower ());
		}

		public static string NameRemovedExt(this string s)
		{
			if (!s.Contains(".")) {
				return s;
			}
			return s.Substring (0, s.LastIndexOf ('.'));
		}

		public static string AddPath(this string s, string path)
		{
			if (s [s.Length - 1] != '/') {
				s += "/";
			}
			return s + path;
		}

		public static string ReplaceExt(this string s, string newExt)
		{
			// The leading dot is optional: "a.txt".ReplaceExt("png") and ReplaceExt(".png") both
			// give "a.png".
			if (newExt [0] != '.') {
				newExt = "." + newExt;
			}
			return NameRemovedExt(s) + newExt;
		}

		public static string ToFileProtocol(this string s)
		{
			if (s.StartsWith ("file://")) {
				return s;
			}
			return "file://" + s;
		}
	}
}
