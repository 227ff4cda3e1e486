using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Galsanor.Utils
{
	/// <summary>
	/// String helpers shared by the library and the program.
	/// </summary>
	public static class Conversions
	{
		// Cyrillic letters that look like Latin ones, and the Latin letter each one maps to
		const string RUS_LOOKALIKES = "АВЕКМНОРСТХаеорсух";
		const string LAT_LOOKALIKES = "ABEKMHOPCTXaeopcyx";

		public static string ArrayToString<T>(IEnumerable<T> items, string sep)
		{
			return string.Join(sep, items.Select(x => x.ToString()));
		}

		/// <summary>
		/// Maps Cyrillic look-alikes to their Latin twins, so "Vс_" and "Vc_" give the same string.
		/// </summary>
		public static string RusStringToStableAlphabet(this string s)
		{
			if (s == null)
				return null;
			var sb = new StringBuilder(s);
			for (int i = 0; i < sb.Length; i++)
			{
				int k = RUS_LOOKALIKES.IndexOf(sb[i]);
				if (k >= 0)
					sb[i] = LAT_LOOKALIKES[k];
			}
			return sb.ToString();
		}

		/// <summary>
		/// Trims unit text; "б/р" (dimensionless) becomes empty, "^2"/"^3" become superscripts.
		/// </summary>
		public static string normalizeEu(this string eu)
		{
			if (eu == null)
				return null;
			eu = eu.Trim().Replace("^2", "²").Replace("^3", "³");
			return eu == "б/р" ? "" : eu;
		}

		public static bool StringsLookEqual(this string a, string b)
		{
			if (a == null || b == null)
				return a == b;
			return a.RusStringToStableAlphabet() == b.RusStringToStableAlphabet();
		}
	}
}
