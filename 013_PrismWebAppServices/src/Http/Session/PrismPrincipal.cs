/*
 * Wraps a required PrismIdentity as an IPrincipal; role checks are not supported and throw. The
 * authenticated and anonymous subclasses add nothing but their type, which CurrentUser.IsAnonymous
 * tests to tell sessions apart.
 */
using Prism.Runtime.Base.Exceptions;
using System;
using System.Security.Principal;

namespace Prism.Web.AppServices.Http.Session {
	public class PrismPrincipal : IPrincipal {

		public PrismPrincipal(PrismIdentity identity) {
			PrismNullArgumentException.VerifyNotNull(identity, "identity");

			this.UserIdentity = identity;
		}

		public PrismIdentity UserIdentity { get; set; }
		#region IPrincipal implementation

		IIdentity IPrincipal.Identity {
			get {
				return UserIdentity;
			}
		}

		bool IPrincipal.IsInRole(string role) {
			throw new NotSupportedException();
		}


		#endregion
	}
	public class PrismAuthenticatedPrincipal : PrismPrincipal {
		public PrismAuthenticatedPrincipal(PrismIdentity identity) : base(identity) { }
	}
	public class PrismAnonymousPrincipal : PrismPrincipal {
		public PrismAnonymousPrincipal(PrismIdentity identity) : base(identity) { }
	}
}
