/*
 * Writes a JavaScript snippet that creates a global prism object if it is missing and then assigns
 * prism.security and prism.security.captcha from the current security configuration.
 */
using System;
using System.IO;
using System.Web;

using Prism.PAS.Configuration;
using Prism.Web.AppServices.ActiveDirectory;
using Prism.Web.AppServices;

namespace Prism.Web.AppServices.Http
{
	public class SecuritySource : Source
	{
		private const string Def = "if (typeof prism === 'undefined') { prism = {}; };";

		private const string SecurityTemplate = "prism.security = {{ secure_pass: {0}, form_browser_remember: {1}, p_cookie: {2}, ldap: {3},p_reset: {4} }};";
		private const string CaptchaTemplate = "prism.security.captcha = {{enabled: \"{0}\", m_att: {1} ,cpt_purl: \"{2}\",cpt_pkey: \"{3}\" }};";

		public override void WriteTo(TextWriter writer)
		{
			writer.Write(Def);
			// Doubled braces in the templates are literal braces for string.Format. The whole
			// security line is lowercased so .NET booleans print as JavaScript true and false; the
			// captcha line is not lowercased, and its string values are quoted.
			writer.Write(string.Format(SecurityTemplate,
				SecurityConfigHelper.Handler.SecurePasswordEnabled,
				SecurityConfigHelper.Handler.AllowBrowserRememberLogin,
				SecurityConfigHelper.Handler.PersistentCookieEnabled,
				LdapController.IsEnabled,
				SecurityConfigHelper.Handler.EnablePasswordReset						
				).ToLower());

			// Captcha
			writer.Write(string.Format(CaptchaTemplate,
				SecurityConfigHelper.Handler.CaptchaSettings.Enabled,
				SecurityConfigHelper.Handler.CaptchaSettings.MaxLoginAttempts,
				SecurityConfigHelper.Handler.CaptchaSettings.ProviderUrl,
                SecurityConfigHelper.Handler.CaptchaSettings.PublicKey
				));
		}
	}
}
