/*
 * Checks a password recovery link. The Token route value is decrypted to "<ticks>|<email>".
 * ValidateLink then requires the expiry not to be in the past and the user's stored
 * passwordrecoverydigest to decrypt to that same email. A valid link redirects to the recovery
 * form URL built from the token. A malformed or invalid link gets the invalid-link page through
 * Abort.
 */
using Prism.PAS;
using Newtonsoft.Json;
using Prism.Runtime.AES;
using Prism.Web.AppServices.Http;
// (namespace Prism.Web.AppServices.Management.DomainModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Management.DomainModels;
using Prism.Web.AppServices.StorageLogic;
using IDictionary = System.Collections.Generic.IDictionary<string, string>;
using IDictionaryInternal = System.Collections.Generic.IDictionary<string, object>;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices;
using Prism.Web;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using Maestro.Core;
using CommonSecurity = Prism.Web.AppServices.Http.Security;
using System.Collections;
using System.IO;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Dynamic;

namespace Maestro.Web
{
	public class PasswordRecoveryLinkHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{
		public string ContentType {
			get { return "text/html"; }
		}

		public string ManifastTemplate {
			get { return "account/recover/form"; }
		}

		private string ManifastInvalidTemplate {
			get { return "account/recover/invalidlink"; }
		}

		#region "IHttpHandler Members"

		public void ProcessRequest(HttpContext context)
		{
			if (RequestContext.RouteData.Values.Count > 0 && RequestContext.RouteData.Values.ContainsKey("Token")) {
				// Form is only final when token is concatonated
				String mToken = RequestContext.RouteData.Values["Token"].ToString();

				// the routing engine swallows the double forward slash (e.g. "http://"), which it shouldn't, and this is our secret work around
				mToken = mToken.Replace('*', '/');

				// A missing or blank token writes nothing. Exceptions, such as a non-numeric ticks
				// part, are logged without writing a page.
				if(!string.IsNullOrWhiteSpace(mToken)){

				  try
				  {
					string strData = CommonSecurity.Symmetric.DecryptData(mToken);

					if (!string.IsNullOrEmpty(strData)) {
						string[] strParts = strData.Split('|');
						// Exactly two parts are required, so an email containing '|' is rejected
						// too.
						if (strParts.Length == 2) {
							DateTime expTime = new DateTime(long.Parse(strParts[0]));

							if (!ValidateLink(expTime, strParts[1])) {
								Abort(context);
								return;
							}	else	{
								// The redirect carries the token with '*' already turned back into
								// '/'.
								Prism.Web.Server.Redirect.ToAddress(context, UrlManager.GetPasswordRecoveryFormUrl(mToken));
							}

						} else {
							Abort(context);
						}
					} else {
						Abort(context);
					}
					}
					catch (Exception ex)
					{
						Logger.Exception(ex);
					}
				}
			}
		}

		/// <summary>
		/// Renders the invalid-link template as HTML and completes the request even if writing
		/// fails.
		/// </summary>
		private void Abort(HttpContext context)
		{
			try
			{
				PrepareResponse(context, ContentType);

				using (TextWriter writer = new StreamWriter(context.Response.OutputStream))
					ClientApplication.WriteResource(writer, ManifastInvalidTemplate);
			}
			catch (Exception ex)
			{
				Logger.Exception(ex);
			}
			finally
			{
				context.ApplicationInstance.CompleteRequest();
			}
		}

		/// <summary>
		/// Both conditions must hold: even with expiry ticks at or after DateTime.Now, a digest
		/// that decrypts to another email fails. An unknown email, an empty digest or any exception
		/// gives false.
		/// </summary>
		private bool ValidateLink(DateTime expTime, string email)
		{
			bool rtnValue = false;
			try
			{
				IUserModel user = AppControllers.User.TryGetByEmail(email);

				if (user == null)
				{
					return false;
				}

				string digest = user.Get<string>("passwordrecoverydigest");
				if (string.IsNullOrEmpty(digest)) return false;
				string strTokenData = CommonSecurity.Symmetric.DecryptData(digest);
				rtnValue = (expTime.Ticks >= DateTime.Now.Ticks && strTokenData == email);
			}
			catch
			{
				rtnValue = false;
			}
			return rtnValue;
		}

		#endregion
	}
}
