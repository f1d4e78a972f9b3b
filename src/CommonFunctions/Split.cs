using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CommonFunctions
{
    public static class Split
    {
        public static IEnumerable<String> SplitByLength(this String s, int length)
        {
            for (int i = 0; i < s.Length; i += length)
                if (i + length <= s.Length)
                    yield return s.Substring(i, length);
                else
                    yield return s.Substring(i);
        }

        /// <summary>
        /// positie van de eerste overeenkomst met pattern, -1 als er geen is
        /// </summary>
        public static int RegexIndexOf(this String s, string pattern)
        {
            return s.RegexIndexOf(0, pattern);
        }

        /// <summary>
        /// positie van de eerste overeenkomst met pattern vanaf start, geteld vanaf start; -1 als er geen is
        /// </summary>
        public static int RegexIndexOf(this String s, int start, string pattern)
        {
            Match m = Regex.Match(s.Substring(start), pattern);
            return m.Success ? m.Index : -1;
        }

        /// <summary>
        /// aantal keren dat c in s staat
        /// </summary>
        public static int CountChars(this String s, char c)
        {
            return s.Count(x => x == c);
        }

        /// <summary>
        /// positie van de n-de c in s (n begint bij 1), -1 als die er niet is
        /// </summary>
        public static int GetNthIndex(this String s, char c, int n)
        {
            int index = -1;
            for (int i = 0; i < n; i++)
            {
                index = s.IndexOf(c, index + 1);
                if (index < 0) break;
            }
            return index;
        }
    }
}
