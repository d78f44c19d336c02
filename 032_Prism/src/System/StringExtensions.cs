/*
 * Helpers for strings that replace, detect or strip substrings and characters. ReplaceAll scans
 * left to right and tries the patterns in array order at each position. ContainsAny does one pass
 * over the text and keeps, for each pattern, how many of its leading characters match at the
 * current point. When a character breaks a partial match, it asks MatchedPrefix for a shorter
 * prefix that still fits. The RemoveAll overloads strip whole substrings or single characters.
 */
#region Using Directives

using System.Runtime.CompilerServices;
using System.Text;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace System
{
    public static class StringExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceAll(this string s, string newValue, params string[] toRemove)
        {
            var newString = new StringBuilder();

            for (int i = 0; i < s.Length; i++)
            {
                string str = null;

                for (int j = 0; j < toRemove.Length; j++)
                {
                    var s2 = toRemove[j];
                    // Empty patterns are ignored here, which keeps them from matching everywhere.
                    // Patterns longer than the rest of the text are skipped, which keeps s[l]
                    // inside the string.
                    if (s2.Length > 0 && i + s2.Length <= s.Length)
                    {
                        var l = i;
                        bool found = true;
                        foreach (var c in s2)
                        {
                            if (s[l] != c)
                            {
                                found = false;
                                break;
                            }
                            l++;
                        }

                        if (found)
                        {
                            str = s2;
                            break;
                        }
                    }
                }

                if (str != null)
                {
                    newString.Append(newValue);
                    // The jump is length minus one because the loop's i++ adds the last step; for
                    // "a--b" with "--" and newValue "+", the result is "a+b".
                    i += str.Length - 1;
                }
                else
                {
                    newString.Append(s[i]);
                }
            }

            return newString.ToString();
        }



        private static int MatchedPrefix(string t, int i, string s, int stat)
        {
            // Tries the longest candidate first and finds the longest k, at most stat, where the k
            // characters of t ending at i equal the first k of s. For t "aab" and s "ab", the
            // mismatch at i=1 gives k=1, and then 'b' completes the match.
            for (var k = stat; k > 0; k--)
            {
                if (string.CompareOrdinal(t, i - k + 1, s, 0, k) == 0)
                    return k;
            }
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsAny(this string t, params string[] strings)
        {
            var stats = (from str in strings select 0).ToArray();

            for (var i = 0; i < t.Length; i++)
            {
                for (var j = 0; j < strings.Length; j++)
                {
                    var s = strings[j];
                    var stat = stats[j];

                    // A pattern that is fully matched already makes the result true, so the other
                    // patterns are not updated for this character. An empty pattern counts as
                    // matched from the start, so it always gives true.
                    if (stat == s.Length)
                        break;

                    if (t[i] == s[stat])
                        stat++;
                    else
                        stat = MatchedPrefix(t, i, s, stat);

                    stats[j] = stat;

                }
            }

            for (int i = 0; i < strings.Length; i++)
            {
                if (stats[i] == strings[i].Length)
                    return true;
            }
            return false;


        }
			
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveNonCharOrDigit(this string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                // char.IsLetterOrDigit also accepts non-ASCII letters and digits, so accented
                // letters are kept.
                if (char.IsLetterOrDigit(s[i]))
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

			[MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveAll(this string s, params string[] toRemove)
        {
            var sb = new StringBuilder(s);

            for (int i = 0; i < toRemove.Length; i++)
            {
                // The patterns are removed one after another, so a removal can create a match for
                // a later pattern: "abc" with "b" then "ac" gives "", but in the reverse order it
                // gives "ac". An empty pattern makes StringBuilder.Replace throw.
                sb.Replace(toRemove[i], "");
            }
            return sb.ToString();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveAll(this string s, params char[] toRemove)
        {
            if (toRemove == null || toRemove.Length == 0)
                return s;

            var sb = new StringBuilder();
            // The keys are char codes, which the char lookup below converts to implicitly. A
            // character listed twice makes ToDictionary throw.
            var map = toRemove.ToDictionary(c => (int)c, c1 => true);

            for (int i = 0; i < s.Length; i++)
            {
                if (!map.ContainsKey(s[i]))
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveAll(this string s, IDictionary<char,bool> map)
        {
            // Only the keys are checked, so a character mapped to false is still removed. A null
            // or empty map returns the input string itself.
            if (map == null || map.Count == 0)
                return s;

            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (!map.ContainsKey(s[i]))
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
            

        }
    }
}
