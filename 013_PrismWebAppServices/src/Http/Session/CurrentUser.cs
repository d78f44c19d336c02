/*
 * Answers questions about the principal of the active session: whether someone is logged in,
 * anonymous or an administrator, and who they are. An anonymous session counts as not logged in
 * even though it has a principal and an identity. Validate, ValidateAdmin and ValidateRule turn
 * these checks into HTTP 401 when there is no login and 403 when rights are insufficient, while
 * the Check methods only return booleans. Get can also build a user model for an anonymous session
 * from its user id.
 */
using System;
using System.Dynamic;
using System.Net;
using System.Web;
using Prism.Runtime.Base.Exceptions;
using Prism.Web.AppServices.StorageLogic;

namespace Prism.Web.AppServices.Http.Session {
    public static class CurrentUser {

        #region private methods for calling right method based on IsAnonymous flag
        /// <summary>
        /// Leaves user null for anonymous sessions, a missing principal or identity, or an
        /// unauthenticated identity; otherwise it takes the identity's user model.
        /// </summary>
        private static void GetUserCore(out IUserModel user) {
            user = null;
            if (IsAnonymous || ActiveSession.Principal == null || ActiveSession.Principal.UserIdentity == null || !ActiveSession.Principal.UserIdentity.IsAuthenticated) {
                return;
            } else {
                user = ActiveSession.Principal.UserIdentity.User;
                return;
            }
        }
        private static bool CheckRuleCore(string rule) {
            IUserModel user = null;
            if (CheckLoggedIn()) {
                GetUserCore(out user);
                if(user != null) {
                    return user.IsAdministrator();
                }
            }
            return false;
        }
        #endregion
        #region validation
        public static void Validate() {
            if (!CheckLoggedIn()) {
                throw new WebProtocolException(HttpStatusCode.Unauthorized);
            }
        }
        /// <summary>
        /// Validate runs first, so a missing login yields 401 before the admin check can yield 403.
        /// </summary>
        public static void ValidateAdmin() {
            CurrentUser.Validate();
            if (!CheckAdmin()) {
                throw new WebProtocolException(HttpStatusCode.Forbidden);
            }
        }
        public static void ValidateRule(string rule) {
            CurrentUser.Validate();
            if (!CurrentUser.CheckRule(rule)) {
                throw new WebProtocolException(HttpStatusCode.Forbidden);
            }
        }
        #endregion
        #region public methods without validation
        public static bool CheckRule(string rule) {
            return CheckRuleCore(rule);
        }
        /// <summary>
        /// Unlike GetUserCore, this ignores IsAuthenticated: a non-anonymous principal with an
        /// identity is enough.
        /// </summary>
        public static bool CheckLoggedIn() {
            if (ActiveSession.Principal == null || ActiveSession.Principal.UserIdentity == null)
                return false;
            return !IsAnonymous;
        }
        public static bool CheckAdmin() {
            return CheckRuleCore("admin");
        }
        #endregion
        #region others
        #region user data
        public static System.Web.Security.FormsAuthenticationTicket SessionTicket {
            get {
                if (ActiveSession.Principal == null || ActiveSession.Principal.UserIdentity == null)
                    return null;
                if (IsAnonymous)
                    return null;
                return ActiveSession.Principal.UserIdentity.Ticket;
            }
        }
		public static string UserID {
			get {
				if (ActiveSession.Principal == null || ActiveSession.Principal.UserIdentity == null)
					return null;
				return ActiveSession.Principal.UserIdentity.UserID;
			}
		}
        /// <summary>
        /// Anonymous identities all share the name "Anonymous", so their id is used to tell them
        /// apart.
        /// </summary>
        public static string TrackedUserName {
            get {
                if (IsAnonymous)
                    return CurrentUser.UserID;
                return CurrentUser.UserName;
            }
        }
		public static string UserName {
			get {
				if (ActiveSession.Principal == null || ActiveSession.Principal.UserIdentity == null)
					return null;
				return ActiveSession.Principal.UserIdentity.Name;
			}
		}
        public static bool IsAnonymous { get { return ActiveSession.Principal is PrismAnonymousPrincipal; } }
        #endregion
        #region user caching statics and methods
        /// <summary>
        /// Without a resolved user, this returns a dynamic object built through newd instead of
        /// null, so callers always get something to serialize.
        /// </summary>
        public static dynamic GetTrimmed() {
            IUserModel user = Get();

            if (user == null)
                return ((dynamic)newd.Activate()).user(new { user = true });
            return user.Trim();
        }
        public static string GetTrimmedJsonString() {
            return ((dobject)CurrentUser.GetTrimmed()).ToString();
        }
        #region user object
        public static IUserModel Get() {
            return CurrentUser.Get(AnonymousUserModelType.Null);
        }
        public static IUserModel Get(AnonymousUserModelType type) {
            IUserModel user;
            CurrentUser.GetUserCore(out user);
            // Only when the caller asks for AnonymousUserModelType.Instance and the session is
            // anonymous is a model built, using the session id as both email and id and flagged
            // anonymous = true.
            if(user == null && type == AnonymousUserModelType.Instance && IsAnonymous) {
                user = AppControllers.User.Convert(new obj().Set("email", UserID).Set("id", UserID));
                user["anonymous"] = true;
            }
            return user;
        }
        #endregion
        #region withinfo
        /// <summary>
        /// Unlike CheckAdmin(), this overload skips CheckLoggedIn and also returns the resolved
        /// user, which is null when false comes from the lack of a user.
        /// </summary>
        public static bool CheckAdmin(out IUserModel user) {
            CurrentUser.GetUserCore(out user);
            if (user == null)
                return false;
            return user.IsAdministrator();
        }
        #endregion
        #endregion
        #endregion
    }
}
