/*
 * Handles two account requests. The first reports the logged-in user together with SSO and default
 * authentication-provider settings. The second checks a posted username and password and, when
 * they match, returns the user's profile, a new session ticket, and the auth cookie domain and
 * name.
 */
using Prism.PAS.Configuration;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using System;
using System.Dynamic;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Linq;
using System.IO;

namespace Prism.Web.Server
{
    public class ErrorDetails
    {
        public string Message { get; set; }
        
    }

    /// <summary>
    /// One instance serves all calls concurrently and holds no fields, so per-request data comes
    /// only from Session and the posted stream.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class AccountService : ServiceBase, IAccountService
    {
        #region IAccountService Members

        public System.IO.Stream GetCurrent()
        {
            // Only a logged-in session gets this payload; user is the trimmed value of
            // Session.CurrentUser.Get().
            if (Session.CurrentUser.CheckLoggedIn())
            {
                return StreamOut(new
                {
                    isSSO = SecurityConfigHelper.Handler.SSO,
                    defaultAuthenticationProvider = SecurityConfigHelper.Handler.AuthenticationProviders.Default,
                    user = Session.CurrentUser.Get().Trim()
                });
            }

            // When the session is not logged in, Unauthorized goes to Return and the caller gets a
            // null stream.
            Return(System.Net.HttpStatusCode.Unauthorized);
            return null;
        }

        public System.IO.Stream SSO(System.IO.Stream input)
        {
            

            var inputValue = StreamIn(input);

            // A null body, username or password returns null without calling Return, unlike the
            // rejections below.
            if (ArgumentsValidator.IsNull(inputValue) ||
                ArgumentsValidator.IsNull(inputValue.Get("username")) ||
                ArgumentsValidator.IsNull(inputValue.Get("password")) )
                return null;
            

            string username = inputValue.GetString("username");
            string password = inputValue.GetString("password");
            // persistent may be absent; it is then null and becomes false at CreateTicket.
            bool? persistent = inputValue.GetBool("persistent"); 

            var user = AppControllers.User.TryGetByName(username);

            // An unknown name gets the same "Wrong Credentials" message as a wrong password.
            if (user == null)
            {
                Return(HttpStatusCode.BadRequest, "Wrong Credentials");
                return null;
            }

            // active == null counts as active; only an explicit false rejects.
            if (user.active != null && !user.active.Value)
            {
                Return(HttpStatusCode.BadRequest, "Account has not been activated yet");
                return null;
            }

            // Users whose lp is "ad" are rejected here, before the password is compared.
            if (user.lp == "ad")
            {
                Return(HttpStatusCode.BadRequest, $"The user {username} authentication provider does not support this operation");
                return null;
            }

            if (!MD5.Compare(password, user.password))
            {
                Return(HttpStatusCode.BadRequest, "Wrong Credentials");
                return null;
            }

            return StreamOut(new
            {
                id = user.id,
                email = user.email,
                firstname = user.firstname,
                lastname = user.lastname,
                authentication = new
                {
                    isauthenticated = true,
                    ticket = Session.ActiveSession.CreateTicket(username, user.id, persistent ?? false),
                    domain = SecurityConfigHelper.Handler.AuthCookieDomain,
                    cookiename = SecurityConfigHelper.Handler.AuthCookieName
                }
            });

        }

        #endregion

    }
}
