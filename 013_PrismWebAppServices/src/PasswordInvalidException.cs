using System;
namespace Prism.Web.AppServices {
	/// <summary>
	/// A password change was refused because a password did not match.
	/// </summary>
	public class PasswordInvalidException : Exception {

		/// <summary>
		/// The current password given with the change does not match the stored one.
		/// </summary>
		public static PasswordInvalidException GenerateDefaultInvalidCurrent() {
			return new PasswordInvalidException ("current password is invalid");
		}

		public PasswordInvalidException (string message)
			: base(message) {
		}
	}
}
