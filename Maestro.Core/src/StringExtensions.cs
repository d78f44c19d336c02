using System.Text.RegularExpressions;

namespace Maestro.Core
{
    /// <summary>
    /// String tests used by the web services (files that import Maestro.Core only; the same
    /// tests stand in Maestro.System.Text for those that import that).
    /// </summary>
    public static class StringExtensions
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        /// <summary>True for a syntactically valid e-mail address (name@domain.tld, no spaces).</summary>
        public static bool IsEmail(this string s)
        {
            return !string.IsNullOrEmpty(s) && EmailPattern.IsMatch(s);
        }
    }
}
