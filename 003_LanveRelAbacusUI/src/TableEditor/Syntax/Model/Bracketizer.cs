/*
 * Decides whether an identifier needs delimiting and wraps it, using square brackets or, when the
 * name itself contains a bracket, double quotes. A name already enclosed in either form counts as
 * delimited and is left alone.
 */
using System;
using System.Linq;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class Bracketizer
    {
        /// <summary>
        /// A name counts as delimited when it has at least two characters and is enclosed in [ ] or
        /// in double quotes; "[]" qualifies, "[" does not.
        /// </summary>
        public static bool IsInBrackets(string name)
        {
            if(string.IsNullOrEmpty(name))
                return false;
            if( name.Length < 2 )
                return false;
            if (name.StartsWith("[") && name.EndsWith("]"))
                return true;
            if (name.StartsWith("\"") && name.EndsWith("\""))
                return true;
            return false;
        }

        /// <summary>
        /// A space, tab, [ or ] in an undelimited name requires delimiting. The name must not be
        /// null, since Contains is called on it after IsInBrackets returns false.
        /// </summary>
        public static bool NeedBrackets(string name)
        {
            if (IsInBrackets(name))
                return false;
            if (name.Contains(" "))
                return true;
            if (name.Contains("\t"))
                return true;
            if (name.Contains('['))
                return true;
            if (name.Contains(']'))
                return true;
            return false;
        }

        /// <summary>
        /// Null or whitespace input is returned unchanged. "a b" becomes "[a b]", and "a]b" becomes
        /// "a]b" wrapped in double quotes, because brackets inside a name cannot sit inside square
        /// brackets.
        /// </summary>
        public static string InBrackets(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return name;

            bool containsBrackets = name.Contains('[') || name.Contains(']');
            if (containsBrackets)
                return string.Format(@"""{0}""", name);

            return string.Format("[{0}]", name);
        }

        /// <summary>
        /// Returns null for null input, so the result can be null.
        /// </summary>
        public static string EnsureBracketized(string name)
        {
            if (name == null)
                return null;

            if (IsInBrackets(name))
                return name;
            return InBrackets(name);
        }

    }
}
