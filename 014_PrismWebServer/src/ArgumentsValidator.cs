using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Prism.Web.Server
{
    /// <summary>
    /// Checks of the arguments read from a request body.
    /// </summary>
    public static class ArgumentsValidator
    {
        static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        /// <summary>
        /// True for null and for empty text.
        /// </summary>
        public static bool IsNull(object o)
        {
            return o == null || (o is string && ((string)o).Length == 0);
        }

        /// <summary>
        /// True for a JSON array (a list), false for a single object or text.
        /// </summary>
        public static bool IsArray(object o)
        {
            return o is IList && !(o is string);
        }

        public static bool IsEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && EmailPattern.IsMatch(email);
        }
    }
}
