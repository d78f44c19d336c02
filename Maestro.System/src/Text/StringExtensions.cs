using System.Text.RegularExpressions;

namespace Maestro.System.Text
{
    /// <summary>
    /// String helpers used by the web services.
    /// </summary>
    public static class StringExtensions
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>True for a syntactically valid e-mail address (name@domain.tld, no spaces).</summary>
        public static bool IsEmail(this string s)
        {
            return !string.IsNullOrEmpty(s) && EmailPattern.IsMatch(s);
        }
    }
}
