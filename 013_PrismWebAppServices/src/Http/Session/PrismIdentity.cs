/*
 * Defines the identity data that the session layer reads, and builds an authenticated identity
 * from a forms ticket whose user data is JSON holding an id. A resolvable id marks the identity as
 * authenticated and loads the user from the user cache, while a failure ends the session and
 * redirects to the site root.
 */
using Prism.Runtime.Base.Tools;
using Prism.Web.AppServices.StorageLogic;
using System;
using System.Dynamic;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using LanveRel.InformationSharing;
using Prism.Web.AppServices.Caching;

namespace Prism.Web.AppServices.Http.Session
{
	public abstract class PrismIdentity : IIdentity
	{
		public string UserID { get; protected set; }
		public IUserModel User { get; protected set; }
		public FormsAuthenticationTicket Ticket { get; protected set; }

		#region System.Security.Principal.IIdentity implementation

		public string AuthenticationType { get; protected set; }
		public bool IsAuthenticated { get; protected set; }
		public string Name { get; protected set; }

		#endregion
	}

	public class PrismAuthenticatedIdentity : PrismIdentity
	{
		public PrismAuthenticatedIdentity(FormsAuthenticationTicket ticket)
		{
			AuthenticationType = "Prism";
			if (ticket != null)
			{
				Ticket = ticket;
				try
				{
					// Load user related data
					_decryptedCookieContent = obj.FromJson(ticket.UserData);
					if (_decryptedCookieContent != null)
					{
						UserID = ((object)_decryptedCookieContent["id"]).As<string>();
					}
					// Authentication rests only on finding an id in the ticket's JSON.
					IsAuthenticated = UserID != null;
					if (IsAuthenticated)
					{
						User = Prism.Web.AppServices.Caching.UserCache.Get(UserID);
					}
					Name = Ticket.Name;
				}
				catch (Exception ex)
				{
					Logger.Instance.AppendException(ex, "ctr PrismAuthenticatedIdentity", "cookie user data parse to dynamic crashed");
				}
			}
			// A null ticket, a missing id or a parse error all end the session and redirect to
			// "/", and passing true to Redirect ends the current response.
			if (!IsAuthenticated)
			{
				Name = "Anonymous";
				Logger.Instance.Append("deleting cookie due to user data parse to dynamic crashed at ctr PrismAuthenticatedIdentity");
				ActiveSession.End();
				HttpContext.Current.Response.Redirect("/", true);
			}
		}
		private obj _decryptedCookieContent;
	}
}
