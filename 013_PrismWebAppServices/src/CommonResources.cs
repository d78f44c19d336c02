namespace Prism.Web.AppServices
{
	/// <summary>
	/// Message texts of the web services; the argument placeholders are filled with string.Format.
	/// </summary>
	public static class CommonResources
	{
		/// <summary>{0}: what was looked for.</summary>
		public static string Error_NotFound { get { return "{0} was not found."; } }

		/// <summary>{0}: argument name.</summary>
		public static string Error_NullArgument { get { return "The argument '{0}' must not be null or empty."; } }

		/// <summary>{0}: argument name.</summary>
		public static string Error_ArgumentMissing { get { return "The argument '{0}' is missing."; } }

		/// <summary>{0}: argument name.</summary>
		public static string Error_UnexpectedArgumentValue { get { return "The argument '{0}' has an unexpected value."; } }

		/// <summary>{0}: the name already in use.</summary>
		public static string Error_AlreadyExists { get { return "'{0}' already exists."; } }

		public static string Error_Unauthorized { get { return "You are not authorized to perform this action."; } }

		public static string Error_EmailNotFound { get { return "No account is registered with this email address."; } }

		public static string Error_AccountNotActivated { get { return "The account has not been activated yet."; } }

		/// <summary>{0}: the licensed user limit.</summary>
		public static string Error_ExceedLicenseLimit { get { return "The license allows at most {0} users."; } }

		public static string Widget_NoResults { get { return "No results"; } }

		/// <summary>{0}: item count.</summary>
		public static string Widget_ShowingXitems { get { return "Showing {0} items"; } }

		/// <summary>{0}: last item shown, {1}: item count.</summary>
		public static string Widget_XoutofYitems { get { return "Showing {0} out of {1} items"; } }
	}
}
