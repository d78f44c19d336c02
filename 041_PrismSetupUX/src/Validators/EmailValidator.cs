using System.Text.RegularExpressions;

namespace Prism.Setup.UX.Validators
{
    /// <summary>
    /// E-mail form check for the sign-in and new-account fields.
    /// </summary>
    public static class EmailValidator
    {
        private static readonly Regex MailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        /// <summary>True for a text of the form name@domain.tld.</summary>
        public static bool IsMailValid(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && MailPattern.IsMatch(email.Trim());
        }
    }
}
