using System;

namespace Prism.Web.AppServices
{
	/// <summary>
	/// The LDAP server given in the settings could not be reached or refused the credentials.
	/// </summary>
	public class LdapConnectionException : Exception
	{
		public static LdapConnectionException GenerateDefault()
		{
			return new LdapConnectionException("could not connect to the LDAP server with the given settings");
		}

		public LdapConnectionException(string message)
			: base(message)
		{
		}
	}
}
