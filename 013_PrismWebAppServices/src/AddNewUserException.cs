/*
 * Turns a user-creation status into an exception whose message names the failed check, so callers
 * can throw a readable error after an unsuccessful create.
 */
using System;
using Prism.PAS.Users;
namespace Prism.Web.AppServices {
	public class AddNewUserException : Exception {

		public static AddNewUserException GenerateDefault() {
			return new AddNewUserException ("error while adding new user");
		}

		/// <summary>
		/// Each listed validation failure gets its own message, while UserRejected and any status
		/// not listed fall back to the generic default message.
		/// </summary>
		public static AddNewUserException ResolveReasone(UserCreateStatus status) {
			switch (status)
			{
				case UserCreateStatus.InvalidPassword:
					return new AddNewUserException ("invalid password");
				case UserCreateStatus.InvalidEmail:
					return new AddNewUserException ("invalid email");
				case UserCreateStatus.InvalidUsername:
					return new AddNewUserException ("invalid username");
				case UserCreateStatus.DuplicateEmail:
					return new AddNewUserException("email already exist");
				case UserCreateStatus.UserRejected:
					return AddNewUserException.GenerateDefault ();
				default:
					return AddNewUserException.GenerateDefault ();
			}
		}

		public AddNewUserException (string message)
			: base(message) {
		}
	}
}
