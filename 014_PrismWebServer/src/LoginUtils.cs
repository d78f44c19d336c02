/*
 * Handles sign-in for the web server through three routes: the HTML login form, a JSON login API,
 * and Active Directory credentials. Each route looks the account up by name, checks whether it is
 * active and which login provider it uses ("lp"), verifies the password, and on success replaces
 * any current session with a new one. Form logins depend on state shared across requests:
 * RenderTokens stores a one-time token in the "LoginToken" cache when the page is drawn, and
 * ValidateSignature later consumes that token. Each user's failed-attempt count is stored on the
 * user record, and CaptchaChallenge reads that count to decide whether a captcha answer is
 * required.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Dynamic;
using System.ServiceModel.Channels;

using Maestro.Core;

using Newtonsoft.Json;
using Prism.Web.AppServices;
using Prism.Web.AppServices.ActiveDirectory;
using static Prism.Web.AppServices.AppControllers;
using Prism.Web.AppServices.Http;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.Http.Session;
using ValvaRo.Caching;

using Prism.PAS.Configuration;

using Prism.Web.AppServices.StorageLogic;
using Prism.Web.AppServices.StorageLogic.ORM.Models;


namespace Prism.Web.Server
{
    public static class LoginUtils
    {
        /// <summary>
        /// Resource name of the login page, which is written out both for the first view and after
        /// every failed form attempt.
        /// </summary>
        public const string MANIFAST_LOGIN_TEMPLATE = "account/login_page";
        
        /// <summary>
        /// Script fragments appended after the rendered page; they set window flags that the page's
        /// own scripts can read to show the matching error.
        /// </summary>
        public const string LoginErrorScript = @"<script>window.loginError = true;</script>";
        public const string AccountActivationErrorScript = @"<script>window.activationError = true;</script>";
        public const string ActiceDirectoryAccountAlreadyExistsScript = @"<script>window.userExists = true;</script>";

        /// <summary>
        /// Draws a blank login page, then adds the token fields that a secure-password login needs.
        /// </summary>
        public static void Render(
            HttpContext context)
        {
            using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
            {
                ClientApplication.WriteResource(writer, MANIFAST_LOGIN_TEMPLATE);
            }

            RenderTokens(context);
        }
        
        /// <summary>
        /// Redraws the login page after a failed attempt and, unless ClearInvalidLogin is set,
        /// prefills the typed username in the hidden 'em' field. The username is
        /// HTML-attribute-encoded because it comes straight from the request.
        /// </summary>
        public static void Render(
            HttpContext context,
            string template,
            string username)
        {
            using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
            {
                ClientApplication.WriteResource(writer, template);
            }
            
            if (!SecurityConfigHelper.Handler.ClearInvalidLogin)
            {
                context.Response.Output.Write(@"<input type='hidden' id='em' value='{0}' />", HttpUtility.HtmlAttributeEncode(username));
            }
            
            RenderTokens(context);
        }
        
        /// <summary>
        /// Processes a posted login form: the captcha check runs first, and only then are the
        /// credentials examined; every outcome either redirects or renders the page again.
        /// </summary>
        public static void HandleLoginForm(
            HttpContext context)
        { 
            string username = context.Request.Form["u"];
            
            if (CaptchaChallenge(context))
            {
                string password = context.Request.Form["p"];
                // A persistent session needs both the config switch and the form field; a missing
                // field or any value other than "true" gives a session cookie.
                bool persistent = (SecurityConfigHelper.Handler.PersistentCookieEnabled && context.Request.Form["persistentDummy"] != null)
                    ? context.Request.Form["persistentDummy"] == "true"
                    : false;
                string action = context.Request.Form["continueDummy"];
                
                IUserModel user;
                
                // When LoginUser returns InvalidCredentials, user is always non-null, because
                // every earlier exit returns UserNotExist or UserNotActivated instead.
                LoginAttemptResult loginResult = LoginUser(context, username, password, persistent, out user);

                if (loginResult == LoginAttemptResult.Success)
                {
                    // On success the attempt counter drops back to zero, so CaptchaChallenge stops
                    // requiring a captcha for this name.
                    ResetUserLoginAttempts(user);
                    
                    // The old session is ended before the new one starts, so nothing from a
                    // previous session carries into the signed-in one.
                    ActiveSession.End(context);
                    ActiveSession.Start(context, username, user.id, persistent);

                    // The continue target is used only when IsLocalRedirect accepts it; empty or
                    // one-character values, and targets pointing to another host, fall back to the
                    // dashboard.
                    if (string.IsNullOrEmpty(action) || action.Length < 2 || !IsLocalRedirect(context, action))
                    {
                        Redirect.ToAddress(context, ApplicationUrls.DashboardEnviroment);
                    }
                    else
                    {
                        Redirect.ToAddress(context, action);
                    }
                }
                else if (loginResult == LoginAttemptResult.UserNotExist)
                {
                    Render(context, MANIFAST_LOGIN_TEMPLATE, username);
                    context.Response.Output.Write(LoginErrorScript);
                }
                else if (loginResult == LoginAttemptResult.InvalidCredentials)
                {
                    Render(context, MANIFAST_LOGIN_TEMPLATE, username);
                    context.Response.Output.Write(LoginErrorScript);
                    // Increments the stored count and writes the new total into 'attp', so the
                    // page can show how many attempts have been used.
                    context.Response.Output.Write(@"<input type='hidden' id='attp' value='{0}' />", UpdateUserLoginAttempts(user));
                }
                else if (loginResult == LoginAttemptResult.UserNotActivated)
                {
                    Render(context, MANIFAST_LOGIN_TEMPLATE, username);
                    context.Response.Output.Write(AccountActivationErrorScript);
                }
            }
            else
            {
                Render(context, MANIFAST_LOGIN_TEMPLATE, username);
                // Captcha failure: the page is redrawn with 'cperr' set to 1 and the credentials
                // are never checked.
                context.Response.Output.Write(@"<input type='hidden' id='cperr' value='{0}' />", 1);
            }
        }
        
        /// <summary>
        /// JSON login endpoint. It expects username, password and key in the request body and
        /// always replies with a JSON object holding success and, on failure, "reasone".
        /// </summary>
        public static void HandleLoginAPI(
            HttpContext context)
        {
            dynamic json = context.Request.InputStream.ReadDynamic();

            dynamic response = newd.Activate().response();
            response.success = false;

            // A missing body or any one of the three missing fields stops the request here, before
            // the API key is checked.
            if (dobject.IsNullObject(json)
                || dobject.IsNullObject(json.username)
                || dobject.IsNullObject(json.password)
                || dobject.IsNullObject(json.key))
            {
                response.reasone = "invalid parameters";
                context.Response.Write(JsonExtensions.ToJson(response));
                return;
            }

            string key = dobject.GetString(json, "key");

            if (!ApiHelper.Validate(key))
            {
                response.reasone = "invalid key";
                context.Response.Write(JsonExtensions.ToJson(response));
                return;
            }                                 

            string username = dobject.GetString(json, "username");
            string password = dobject.GetString(json, "password");
            
            IUserModel user = null;
                
            LoginAttemptResult loginResult = LoginAPI(context, username, password, out user);

            // UserNotExist and InvalidCredentials both report "invalid credentials", so the reply
            // does not show whether the name exists.
            if (loginResult != LoginAttemptResult.Success)
            {
                if (loginResult == LoginAttemptResult.UserNotActivated)
                {
                    response.reasone = "user account has not been activated";
                }
                else
                {
                    response.reasone = "invalid credentials";
                }
            }
            else
            {
                response.success = true;
            }

            context.Response.Write(JsonExtensions.ToJson(response));
        }
        
        private static void Response(dynamic data, HttpContext context)
        {
        }

        /// <summary>
        /// Checks form credentials without starting a session; the caller starts it. An active flag
        /// of null counts as active.
        /// </summary>
        public static LoginAttemptResult LoginUser(
            HttpContext context,
            string username,
            string password,
            bool persistent,
            out IUserModel user)
        {
            user = User.TryGetByName(username);

            if (user == null)
            {
                return LoginAttemptResult.UserNotExist;
            }

            if (user.active != null)
            {
                if (!user.active.Value)
                {
                    return LoginAttemptResult.UserNotActivated;
                }
            }
            
            // Only accounts whose "lp" is empty or "default" can use a password here; accounts
            // created by the Active Directory path have "ad" and are refused with
            // InvalidCredentials.
            if (!string.IsNullOrEmpty(user.lp) && user.lp != "default")
            {
                return LoginAttemptResult.InvalidCredentials;
            }
        
            // The posted password can carry a "|timestamp" suffix that ValidateSignature strips
            // and checks.
            if (ValidateSignature(password, user.password))
            { 
                return LoginAttemptResult.Success;
            }

            return LoginAttemptResult.InvalidCredentials;
        }
        
        /// <summary>
        /// API variant: it compares the raw password with MD5.Compare without the token step,
        /// requires "lp" to be exactly "default" (so an empty value fails), and starts a persistent
        /// session itself on success.
        /// </summary>
        public static LoginAttemptResult LoginAPI(
            HttpContext context,
            string username,
            string password,
            out IUserModel user)
        {
            user = User.TryGetByName(username);

            if (user == null)
            {
                return LoginAttemptResult.UserNotExist;
            }

            if (user.active != null)
            {
                if (!user.active.Value)
                {
                    return LoginAttemptResult.UserNotActivated;
                }
            }
            
            if (user.lp != "default")
            {
                return LoginAttemptResult.InvalidCredentials;
            }
        
            if (MD5.Compare(password, user.password))
            { 
                ActiveSession.End(context);
                ActiveSession.Start(context, username, user.id, true);
                
                return LoginAttemptResult.Success;
            }

            return LoginAttemptResult.InvalidCredentials;
        }
        
        /// <summary>
        /// Same checks as LoginAPI, but the session it starts is not persistent and the user record
        /// is not returned to the caller.
        /// </summary>
        public static LoginAttemptResult LoginPublishUser(HttpContext context,
            string username,
            string password)
        {
            IUserModel user = User.TryGetByName(username);

            if (user == null)
            {
                return LoginAttemptResult.UserNotExist;
            }

            if (user.active != null)
            {
                if (!user.active.Value)
                {
                    return LoginAttemptResult.UserNotActivated;
                }
            }
            
            if (user.lp != "default")
            {
                return LoginAttemptResult.InvalidCredentials;
            }
        
            if (MD5.Compare(password, user.password))
            { 
                ActiveSession.End(context);
                ActiveSession.Start(context, username, user.id, false);

                return LoginAttemptResult.Success;
            }

            return LoginAttemptResult.InvalidCredentials;
        }
        
        /// <summary>
        /// Active Directory login: both form fields arrive Base64-encoded, the directory validates
        /// them, and a local account is created the first time a directory user signs in.
        /// </summary>
        public static void LoginActiveDirectoryUser(
            HttpContext context)
        {
            LoginAttemptResult loginResult = LoginAttemptResult.Success;
            
            string username = Base64.Decode(context.Request.Form["u"]);
            string password = Base64.Decode(context.Request.Form["p"]);
			bool persistent = (SecurityConfigHelper.Handler.PersistentCookieEnabled && context.Request.Form["persistentDummy"] != null)
				? context.Request.Form["persistentDummy"] == "true"
				: false;
            string action = context.Request.Form["continueDummy"];
            
            string email;
            string fullname;

            // The local account is fetched before the directory check so that both the creation
            // step and the attempt counter can use it.
            IUserModel user = User.TryGetByName(username);
        
            bool auth = LdapController.ValidateUserCredentials(
                username,
                password,
                out email,
                out fullname);

            if (!auth)
            {
                loginResult = LoginAttemptResult.InvalidCredentials;
            }
            else
            {
                if (user == null)
                {
                    // A new directory user whose email already belongs to a local account gets the
                    // "user exists" page and no session; an empty email skips this lookup.
                    var existingUser = string.IsNullOrEmpty(email) ? null : User.TryGetByEmail(email);
                    if (existingUser != null)
                    {
                        Render(context, MANIFAST_LOGIN_TEMPLATE, username);
                        context.Response.Output.Write(ActiceDirectoryAccountAlreadyExistsScript);
                        return;
                    }

                    // The new account is active and tagged with "ad", which is what the check
                    // below requires on later logins.
                    ORMUserModel newUser = new ORMUserModel(newd.Activate().user())
                    {
                        firstname = fullname,
                        email = email,
                        username = username,
                        active = true,
                        lp = "ad"
                    };

                    newUser.rules = newd.Activate().rules(new 
                        {
                            view = false,
                            participate = false,
                            publish = true,
                            dashoard = true
                        });
        
                    user = User.AddUser(newUser);
                }

                // A local account with the same name but another provider, for example "default",
                // is reported as not activated instead of being signed in through the directory.
                if ((user.active != null && !user.active.Value) || user.lp != "ad")
                {
                    loginResult = LoginAttemptResult.UserNotActivated;
                }
            }

            if (loginResult == LoginAttemptResult.Success)
            {
                ResetUserLoginAttempts(user);
                
                ActiveSession.End(context);
                ActiveSession.Start(context, username, user.id, persistent);

                if (string.IsNullOrEmpty(action) || action.Length < 2 || !IsLocalRedirect(context, action))
                {
                    Redirect.ToAddress(context, ApplicationUrls.DashboardEnviroment);
                }
                else
                {
                    Redirect.ToAddress(context, action);
                }
            }
            else if (loginResult == LoginAttemptResult.UserNotExist)
            {
                Render(context, MANIFAST_LOGIN_TEMPLATE, username);
                context.Response.Output.Write(LoginErrorScript);
            }
            else if (loginResult == LoginAttemptResult.InvalidCredentials)
            {
                Render(context, MANIFAST_LOGIN_TEMPLATE, username);
                context.Response.Output.Write(LoginErrorScript);
                // The counter is updated only if a local account exists; a failed directory login
                // for an unknown name has nothing to update.
                if (user != null)
                {
                    context.Response.Output.Write(@"<input type='hidden' id='attp' value='{0}' />", UpdateUserLoginAttempts(user));
                }
            }
            else if (loginResult == LoginAttemptResult.UserNotActivated)
            {
                Render(context, MANIFAST_LOGIN_TEMPLATE, username);
                context.Response.Output.Write(AccountActivationErrorScript);
            }
            else
            { 
                Render(context, MANIFAST_LOGIN_TEMPLATE, username);
                context.Response.Output.Write(@"<input type='hidden' id='cperr' value='{0}' />", 1);
            }
        }
        
        /// <summary>
        /// Adds one to the stored failure count (null counts as 0) and saves only the id and the
        /// count through a partial update object. For example, a stored 2 becomes 3, which is saved
        /// and returned.
        /// </summary>
        private static int UpdateUserLoginAttempts(
            IUserModel user)
        {
            int? attempts = user.Get<int?>("loginattempts");
            
            if (attempts != null)
            {
                attempts = attempts + 1;
            }
            else
            {
                attempts = 1;
            }
            
            dobject attempt = (dobject)newd.Activate().u();
            
            dobject.Set(attempt, "id", user.id);
            dobject.Set(attempt, "loginattempts", attempts.Value);
            
            User.Update(User.Convert(attempt));
            
            return attempts.Value;
        }
        
        /// <summary>
        /// Writes a count of 0 with the same partial update as UpdateUserLoginAttempts.
        /// </summary>
        private static void ResetUserLoginAttempts(
            IUserModel user)
        { 
            dobject attempt = (dobject)newd.Activate().u();
            
            dobject.Set(attempt, "id", user.id);
            dobject.Set(attempt, "loginattempts", 0);
            
            User.Update(User.Convert(attempt));
        }

        /// <summary>
        /// Returns whether the form may go on to the credential check.
        /// </summary>
        private static bool CaptchaChallenge(
            HttpContext context)
        {
            // With no captcha answer posted, the form passes unless captcha is enabled and the
            // named user has already reached MaxLoginAttempts. With a maximum of 3, a stored count
            // of 2 passes and 3 fails. Unknown names and disabled captcha always pass.
            if (string.IsNullOrEmpty(context.Request.Form["challenge"]) ||
                string.IsNullOrEmpty(context.Request.Form["response"]))
            {
                // The login page shows the captcha only after the allowed failed attempts.
                IUserModel user = Captcha.Instance().Enabled() ? User.TryGetByName(context.Request.Form["u"]) : null;
                return user == null || (user.Get<int?>("loginattempts") ?? 0) < Captcha.Instance().Settings.MaxLoginAttempts;
            }
            
            // When an answer is posted, it is verified together with the client address, unless
            // captcha is disabled.
            return ((!Captcha.Instance().Enabled())
                   || Captcha.Instance().Challenge(
                        context.Request.Form["challenge"],
                        context.Request.Form["response"],
                        context.Request.UserHostAddress));
        }

        /// <summary>
        /// Issues a one-time login token. The cache key is the tick count of now plus
        /// LoginTimeFrame minutes, and the value is an MD5 hash of a fresh GUID. Both go into
        /// hidden fields ('slt' and 'tstamp') so that ValidateSignature can find the token by its
        /// timestamp, along with the application API token in 'tk'.
        /// </summary>
        public static void RenderTokens(
            HttpContext context)
        {
            string ts = DateTime.Now.AddMinutes(SecurityConfigHelper.Handler.LoginTimeFrame).Ticks.ToString();
            string tk = MD5.Hash(Guid.NewGuid().ToString());
            
            ObjectCache cache = AppCache.Get("LoginToken");
            cache.Cache.Set<string>(ts, tk, SecurityConfigHelper.Handler.LoginTimeFrame);
            
            context.Response.Output.Write(@"<input type='hidden' id='tk' value='{0}' />", ApplicationInfo.APIToken());
            context.Response.Output.Write(@"<input type='hidden' id='slt' value='{0}' />", tk);
            context.Response.Output.Write(@"<input type='hidden' id='tstamp' value='{0}' />", ts);
        }
        
        /// <summary>
        /// With secure passwords enabled, the input must look like "password|ticks". For example,
        /// "abc|6380" gives the password "abc" and the key 6380; the cached token under "6380" is
        /// fetched, removed so it works only once, and passed to MD5.Compare. A missing suffix, a
        /// non-numeric suffix, a rejected timestamp or a missing token each return false. With the
        /// setting off, the input is split on '|' and only the part before the first '|' is
        /// compared directly.
        /// </summary>
        private static bool ValidateSignature(
            string input,
            string source)
        {
            string[] signatures = input.Split('|');
            
            string password = signatures[0];
            
            if (SecurityConfigHelper.Handler.SecurePasswordEnabled)
            {
                if (signatures.Length > 1)
                {
                    ObjectCache cache = AppCache.Get("LoginToken");
                    
                    long ts = 0;
                    
                    if (long.TryParse(signatures[1], out ts))
                    {
                        string tk = string.Empty;
                        
                        if (IsValidTimeStamp(ts))
                        {
                            tk = cache.Cache.Get<string>(ts.ToString());
                            
                            if (!string.IsNullOrEmpty(tk))
                            {
                                cache.Remove(ts.ToString());
                                
                                return MD5.Compare(password, source, tk);
                            }
                        }
                    }
                }
                
                return false;
            }
            
            return MD5.Compare(password, source);
        }
        
        /// <summary>
        /// Decides whether a continue URL stays on this site. Callers have already rejected empty
        /// values, so url[0] exists.
        /// </summary>
        private static bool IsLocalRedirect(
            HttpContext context,
            string url)
        {
            // A leading space, control character or backslash is rejected.
            if (char.IsWhiteSpace(url[0]) || char.IsControl(url[0]) || url.StartsWith("\\"))
            {
                return false;
            }

            // A rooted path such as "/reports" is accepted, but "//host" and "/\host" are refused
            // because they can name another host.
            if (url.StartsWith("/"))
            {
                return !url.StartsWith("//") && !url.StartsWith("/\\");
            }

            Uri uri;
            // Absolute URLs must use http or https, and their host and port must match the current
            // request, ignoring case.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    && string.Equals(uri.Authority, context.Request.Url.Authority, StringComparison.OrdinalIgnoreCase);
            }

            // Anything else is accepted only if it contains no colon, so relative paths pass and
            // scheme-like strings such as "javascript:x" fail.
            return url.IndexOf(':') < 0;
        }
        
        /// <summary>
        /// Accepts any tick value no later than now plus LoginTimeFrame minutes. A timestamp issued
        /// by RenderTokens passes because the clock has only moved forward since it was issued.
        /// </summary>
        private static bool IsValidTimeStamp(
            long ts)
        {
            DateTime lt = DateTime.Now.AddMinutes(SecurityConfigHelper.Handler.LoginTimeFrame);
            
            return ts <= lt.Ticks;
        }
        
        private static bool CompareHash(
            string input,
            string current)
        {
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            
            if (comparer.Compare(input, current) == 0)
            {
                return true;
            }
                
            return false;
        }
    }
}
