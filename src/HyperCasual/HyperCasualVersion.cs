/*
 * Holds the package version and the supported engine range, and compares two engine version
 * strings part by part after splitting them on dots. Purely numeric parts compare as integers.
 * Mixed parts such as "9f2" are split by a regex into a leading number, letters and a trailing
 * number (0 when missing), and compared in that order.
 */
using System;
using System.Text.RegularExpressions;


namespace HyperCasual
{
	public class HyperCasualVersion
	{
		public const string Version = "1.4.6";
		public const string MinUnityVersion = "2018.1";
		public const string MaxUnityVersion = "2018.1.9f2";

		public static int CompareUnityVersions(string larger, string smaller)
		{
			var largerParts = larger.Split (new char[] { '.' });
			var smallerParts = smaller.Split (new char[] { '.' });
			for (var i = 0; i < largerParts.Length; i++) {
				// Reached only while all earlier parts are equal, so "2018.1.9" against "2018.1"
				// returns 1 at the third part.
				if (smallerParts.Length <= i) {
					// larger has more parts, so it is "larger"
					return 1;
				}
				var l = largerParts [i].ToLower ();
				var s = smallerParts [i].ToLower ();
				if (l != s) {
					int li, si;
					if (int.TryParse (l, out li) && int.TryParse (s, out si)) {
						// Comparing as integers makes "10" against "9" give 1, which plain text
						// comparison would get wrong.
						return li.CompareTo (si);
					}
					// Unity versions' parts can have the form:
					// [major number][text][minor number]
					var r = new Regex ("(?<n1>[0-9]+)(?<s>[a-z]*)(?<n2>[0-9]*)");
					var lm = r.Match (l);
					var sm = r.Match (s);

					// first compare the first number
					li = int.Parse (lm.Groups ["n1"].Value);
					si = int.Parse (sm.Groups ["n1"].Value);
					if (li != si) {
						return li.CompareTo (si);
					}

					// then compare the text
					l = lm.Groups ["s"].Value;
					s = sm.Groups ["s"].Value;
					if (l != s) {
						// Letters decide when the leading numbers match, so "9f2" against "9p1" is
						// negative.
						return l.CompareTo (s);
					}

					// then compare the last number
					int.TryParse (lm.Groups ["n2"].Value, out li);
					int.TryParse (sm.Groups ["n2"].Value, out si);
					if (li != si) {
						return li.CompareTo (si);
					}
				}
			}
			// They are the same
			// Or
			// smaller has more parts, so larger is "smaller"
			//
			// We don't care about these cases, so return 0
			return 0;
		}
	}
}
