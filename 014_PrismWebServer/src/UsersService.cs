/*
 * Implements a user-management web service: lookup, search, listing, creation, update, deletion,
 * password change and recovery, and account activation. Each public operation checks the caller's
 * session rights and its input, reports failures through Return with an HTTP status, and then
 * hands the work to AppControllers.User inside RunSafe. Results come back as streams built by
 * StreamOut. Creation and recovery e-mail a link carrying an encrypted "expiry ticks|email" token
 * and store an encrypted digest of the e-mail on the user. Activate later accepts that token
 * through ValidateLinkToken and clears the digests, so each link works only once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Maestro.Core;
using Prism.PAS.Configuration;
using Prism.PAS.Security;
using Prism.Runtime.Base;
using Prism.Web.AppServices;
using Prism.Web.AppServices.ActiveDirectory;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.Mail;
using Prism.Web.AppServices.StorageLogic;
 
namespace Prism.Web.Server
{
    /// <summary>
    /// A single instance serves every call, and calls may run at the same time, so request state
    /// stays in locals and the session rather than in fields.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class UsersService : ServiceBase, IUsersService
    {
        public Stream GetUser(string id)
        {
            if (!CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return null;
            }

            if (String.IsNullOrEmpty(id))
            {
                Return(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_NullArgument, "id"));
                return null;
            }
 
            // The user is read from UserCache rather than from AppControllers.User.
            var user = UserCache.Get(id);
 
            if (user == null)
            {
                Return(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "user"));
                return null;
            }
 
            // Adds a "current" flag that is true only when the requested id is the caller's own
            // UserID.
            user["current"] = Session.CurrentUser.UserID == id;
 
            return StreamOut(user.Trim());
        }
 
        public Stream Search(string term, int offset, int count, bool searchActiveDirectory)
        {
            if (!CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return null;
            }
            var searchRespone = new List<IUserModel>();
            // The Prism search runs first; LDAP is queried only when that is enabled, the caller
            // asked for it, and Prism returned fewer than count users.
            bool runSafe = RunSafe(() =>
                {
                    var serachResponeFromPrism = AppControllers.User.Search(term, offset, count);
                    searchRespone.AddRange(serachResponeFromPrism);
 
                    var currentCount = searchRespone.CountOptimized();
                    if (searchActiveDirectory && LdapController.IsEnabled && currentCount < count)
                    {
                        searchRespone.AddRange(LdapController.FindUsers(term, count));
                    }
                });
 
            // If RunSafe reports a failure, the call ends with null and no results are streamed.
            if (runSafe == false)
            {
                return null;
            }
 
            // Grouping by username keeps the first entry of each group, so a Prism user wins over
            // an LDAP user with the same name. Blank usernames are dropped after Take, so fewer
            // than count users can come back. For example, with count 10, 8 Prism hits and 5 LDAP
            // hits of which 2 repeat Prism names, the 11 distinct users are cut to 10.
            var distinctResults = searchRespone.GroupBy(x => x.username).Select(g => g.First());
            var finalResultes = distinctResults.Take(count);
            return StreamOut(from u in finalResultes where u.username.Trim() != string.Empty select u);
        }
 
        public Stream All()
        {
            // Listing every user needs admin rights, not only a login.
            if (!Session.CurrentUser.CheckAdmin())
            {
                Return(HttpStatusCode.Unauthorized);
                return null;
            }
 
            object[] users = null;
            // Every user is read and converted with AsSerializable into an array. Total in the
            // response is that array's length.
            if (RunSafe(() => users = (from u in AppControllers.User.Get(null, -1, -1) select (object)u.AsSerializable()).ToArrayOptimized()) == false)
            {
                return null;
            }
 
            var result = new obj();
            result.Add("Sucess", true);
            result.Add("Total", users.Length);
            result.Add("Users", users);
            return StreamOut(result);
        }
 
        public void Update(Stream input)
        {
            var args = StreamIn(input);
            if (args == null)
            {
                Return(HttpStatusCode.BadRequest);
                return;
            }
 
            // The request names the key "Id", while the update record gets it under the lowercase
            // "id" further down.
            var userid = dobject.GetString(args, "Id");
            if (String.IsNullOrEmpty(userid))
            {
                Return(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_NullArgument, "id"));
                return;
            }
 
            var user = AppControllers.User.TryGet(userid);
            if (user == null)
            {
                Return(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "user"));
                return;
            }
 
            // Rights are checked only after the lookup, so a missing id gets NotFound before any
            // Unauthorized. A logged-in user may update only their own record unless they are an
            // admin.
            if (!Session.CurrentUser.CheckLoggedIn() || (user.id != Session.CurrentUser.UserID && !Session.CurrentUser.CheckAdmin()))
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }
 
            if (RunSafe(() =>
                {
                    dobject.Set(args, "id", userid);
                    // The Content-MD5 request header value is passed along in the update record as
                    // "token".
                    dobject.Set(args, "token", GetHeaderValue(HttpRequestHeader.ContentMd5));
                    AppControllers.User.Update(AppControllers.User.Convert((dobject)args));
                }) == false)
            {
                return;
            }
 
            Return(HttpStatusCode.OK);
        }
        public Stream Add(Stream input)
        {
            IUserModel currentUser;
            // Only an admin may add users. The admin's record is kept because the invitation
            // e-mail names them as the sender.
            if (!Session.CurrentUser.CheckAdmin(out currentUser))
            {
                Return(HttpStatusCode.Unauthorized);
                return null;
            }
 
            var args = StreamIn(input, checkLicense: true);
            // The body must be an array of user objects; anything else ends the call with null.
            if (ArgumentsValidator.IsNull(args) || ArgumentsValidator.IsArray(args) == false)
            {
                return null;
            }
            newd.Activate().response();
            // The licence limit is compared once, against the user count taken before this batch
            // is added.
            var count = AppControllers.User.Count();
            if (License.UserLimit <= count)
            {
                Return(HttpStatusCode.BadRequest, String.Format("Your license define max number of {0} users", License.UserLimit));
                return null;
            }
 
            var email = string.Empty;
            var disableEmail = false;
            var users = new List<IUserModel>();
            IUserModel u = null;
            // Each element is stored through AddUser before the next one is checked. A conflict or
            // an e-mail failure later in the batch returns early, and users stored before it stay
            // stored.
            foreach (var a in (IEnumerable<object>)args)
            {
                email = dobject.GetString(a, "email");
                if (!ValidateEmailArgument(email))
                {
                    return null;
                }
 
                u = AppControllers.User.TryGetByEmail(email);
                if (u != null)
                {
                    Return(HttpStatusCode.Conflict, String.Format(CommonResources.Error_AlreadyExists, email));
                    return null;
                }
 
                // The new e-mail also must not match any existing username, because the username
                // defaults to the e-mail below.
                u = AppControllers.User.TryGetByName(email);
                if (u != null)
                {
                    Return(HttpStatusCode.Conflict, String.Format(CommonResources.Error_AlreadyExists, email));
                    return null;
                }
 
                u = AppControllers.User.Convert((dobject)a);
                if (String.IsNullOrEmpty(dobject.GetString(a, "firstname")))
                {
                    var name = email.Substring(0, email.LastIndexOf("@"));
                    var parts = name.Split('.');
                    if (parts.Length == 2)
                    {
                        u.firstname = parts[0];
                        u.lastname = parts[1];
                    }
                    else
                    {
                        u.firstname = name;
                    }
                }
                if (String.IsNullOrEmpty(dobject.GetString(a, "username")))
                {
                    u.username = email;
                }
 
                u.password = dobject.GetString(a, "password");
 
                // An unset active flag becomes true only when a password was supplied. A user
                // without one stays inactive until activated through the e-mailed link.
                if (u.active == null)
                {
                    u.active = !String.IsNullOrEmpty(u.password);
                }
 
                // New users always get fixed rules: view and edit are allowed, create and delete
                // are not, whatever the request sent.
                u.rules = newd.Activate().rules(new { create = false, delete = false, edit = true, view = true });
 
                u = AppControllers.User.AddUser(u);
 
                #region Email
 
                if (!AppStatics.IsFenbenoBrandHidden)
                {
                    // The invitation is sent unless the brand is hidden or the element sets
                    // "discardemail" to true. A missing or null "discardemail" means send.
                    if (dobject.IsNullObject(dobject.Get(a, "discardemail")) || !dobject.GetBool(a, "discardemail").GetValueOrDefault())
                    {
                        try
                        {
                            Add_SendEmail(u, currentUser, ref disableEmail);
                        }
                        catch (Exception ex)
                        {
                            Logger.Exception(ex);
                            // The user is already stored when sending fails, yet the caller gets
                            // BadRequest and no user list.
                            Return(HttpStatusCode.BadRequest, "failed to send email, check your internet connection or email server settings");
                            return null;
                        }
                    }
                }
                #endregion
 
                users.Add(u);
            }
 
            return StreamOut(from user in users select user.Trim());
        }
 
        public void Delete(string id)
        {
            if (!Session.CurrentUser.CheckAdmin())
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }
            // The delete runs inside RunSafe, and no explicit OK status is set here afterwards.
            RunSafe(() => AppControllers.User.Delete(id));
        }
 
        public void ChangePassword(Stream input)
        {
            var args = StreamIn(input);
            if (args == null)
            {
                Return(HttpStatusCode.BadRequest);
                return;
            }
 
            string username = dobject.GetString(args, "username");
            if (String.IsNullOrEmpty(username))
            {
                Return(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_NullArgument, "username"));
                return;
            }
 
            string password = dobject.GetString(args, "password");
            if (String.IsNullOrEmpty(password))
            {
                Return(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_NullArgument, "password"));
                return;
            }
 
            var user = AppControllers.User.TryGetByName(username);
            if (user == null)
            {
                Return(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "user"));
                return;
            }
 
            // A null active flag passes this check; only an explicit false blocks the change.
            if (user.active != null && user.active.Value == false)
            {
                Return(HttpStatusCode.BadRequest, CommonResources.Error_AccountNotActivated);
                return;
            }
 
            // Accounts whose lp is "ad" are refused here, as they are in RecoverPassword.
            if (user.lp == "ad")
            {
                Return(HttpStatusCode.BadRequest, "illegal operation for active directory user");
                return;
            }
 
            // Callers may change only their own password unless they are an admin.
            if (!Session.CurrentUser.CheckLoggedIn() || (user.id != Session.CurrentUser.UserID && !Session.CurrentUser.CheckAdmin()))
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }
 
            var data = newd.Activate().data();
            // The password is encrypted with SecurityHelper before the update. The update object
            // is passed as built, without Convert.
            data.password = SecurityHelper.Instance.EncryptData(password);
            data.id = user.id;
            if (RunSafe(() => AppControllers.User.Update(data)) == false)
            {
                return;
            }
 
            Return(HttpStatusCode.OK);
        }
 
        public void RecoverPassword(Stream input)
        {
            if (!SecurityConfigHelper.Handler.EnablePasswordReset)
            {
                Return(HttpStatusCode.BadRequest, "Password recovery is not allowed");
                return;
            }
 
            var args = StreamIn(input, checkLicense: true);
 
            // Missing arguments or an invalid e-mail end the call without a status being set here.
            if (ArgumentsValidator.IsNull(args) || ArgumentsValidator.IsNull(dobject.Get(args, "email")))
            {
                return;
            }
 
            string email = dobject.GetString(args, "email");
            if (!ArgumentsValidator.IsEmail(email))
            {
                return;
            }
 
            var user = AppControllers.User.TryGetByEmail(email);
            if (user == null)
            {
                Return(HttpStatusCode.BadRequest, CommonResources.Error_EmailNotFound);
                return;
            }
            if (user.lp == "ad")
            {
                Return(HttpStatusCode.BadRequest, "illegal operation for active directory user");
                return;
            }
            if (user.active != null && user.active.Value == false)
            {
                Return(HttpStatusCode.BadRequest, CommonResources.Error_AccountNotActivated);
                return;
            }
 
            var data = newd.Activate().data();
            data.ext = newd.Activate().ext();
            // The recovery digest stores the encrypted e-mail. ValidateLinkToken later requires it
            // to decrypt back to the user's e-mail.
            data.ext.passwordrecoverydigest = Symmetric.EncryptData(user.email);
            // The e-mail is sent only after the digest has been stored. Otherwise a link would
            // point to a digest that was never saved.
            if (RunSafe(() =>
                {
                    data.id = user.id;
                    AppControllers.User.Update(AppControllers.User.Convert((dobject)data));
                }))
            {
                RecoverPassword_SendEmail(user);
                Return(HttpStatusCode.OK);
            }
        }
 
        public void Activate(Stream input)
        {
            var args = StreamIn(input, checkLicense: true);
 
            if (ArgumentsValidator.IsNull(args) || ArgumentsValidator.IsNull(dobject.Get(args, "email")) || ArgumentsValidator.IsNull(dobject.Get(args, "password")))
            {
                return;
            }
 
            string email = dobject.GetString(args, "email");
            if (!ArgumentsValidator.IsEmail(email))
            {
                return;
            }
 
            var user = AppControllers.User.TryGetByEmail(email);
            if (user == null)
            {
                Return(HttpStatusCode.BadRequest, CommonResources.Error_EmailNotFound);
                return;
            }
 
            // ValidateLinkToken checks the recovery digest for any user whose active flag is not
            // false. A recovery link's token therefore also passes here, and this call then sets
            // the new password.
            if (!ValidateLinkToken(dobject.GetString(args, "token"), user))
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }
 
            var data = newd.Activate().data();
            data.ext = newd.Activate().ext();
            data.ext.active = true;
            // Both digests are cleared, so the same link's token fails ValidateLinkToken from then
            // on.
            data.ext.accountactivationdigest = "";
            data.ext.passwordrecoverydigest = "";
            data.password = dobject.Get(args, "password");
            if (RunSafe(() =>
                {
                    data.id = user.id;
                    AppControllers.User.Update(AppControllers.User.Convert((dobject)data));
                }))
            {
                // The caller's current session is ended and a new one is started for the activated
                // user.
                Session.ActiveSession.End(System.Web.HttpContext.Current);
                Session.ActiveSession.Start(System.Web.HttpContext.Current, user.username, user.id, true);
                Return(HttpStatusCode.OK);
            }
        }
 
        /// <summary>
        /// The token of the activation or recovery link (as the link or the form's address carries it,
        /// '*' standing for '/') is valid when it names the user's e-mail, has not expired, and the user's
        /// activation (inactive account) or recovery digest is still pending for that e-mail.
        /// </summary>
        private static bool ValidateLinkToken(string token, IUserModel user)
        {
            try
            {
                // The token is "expiry ticks|email", encrypted with Symmetric. Putting '/' back
                // before decrypting undoes the link builders' replacement of '/' with '*'. A null
                // token, a bad cipher text or a non-numeric expiry throws, and the catch below
                // turns that into false.
                string[] parts = Symmetric.DecryptData(token.Replace('*', '/')).Split('|');
                // Only an explicit active == false selects the activation digest. Both true and
                // null select the recovery digest.
                string digest = user.Get<string>(user.active == false ? "accountactivationdigest" : "passwordrecoverydigest");
                // The token is valid while its expiry ticks are at or after now. For example,
                // ActivationLinkExpiration 3 gives a link made at any hour today that stays valid
                // until the start of the day three days ahead.
                return parts.Length == 2 && parts[1] == user.email && long.Parse(parts[0]) >= DateTime.Now.Ticks
                    && !String.IsNullOrEmpty(digest) && Symmetric.DecryptData(digest) == user.email;
            }
            catch (Exception)
            {
                return false;
            }
        }
 
        private void RecoverPassword_SendEmail(IUserModel user)
        {
            // The "password_recovery" template resource supplies the message subject, body and
            // sender.
            var path = ClientApplication.GetResource("password_recovery");
            string activationLink;
            {
                // The expiry counts from today's midnight, not from the current time.
                var expireDate = DateTime.Today.AddDays(SecurityConfigHelper.Handler.ActivationLinkExpiration).Ticks;
                // '/' in the cipher text becomes '*' so the token can sit in the link;
                // ValidateLinkToken reverses this.
                var token = Symmetric.EncryptData(expireDate + "|" + user.email).Replace('/', '*');
                activationLink = ApplicationInfo.GetOuter(UrlManager.GetPasswordRecoveryUrl(token));
            }
            var success = false;
 
            string subject;
            string content;
            string sender;
            string senderName;
            // The placeholders %url%, %user% and %expiration% in the template are replaced with
            // the link, the user's first name and the number of days.
            EmailSender.Generate(path, new[]{
                    new { key = "%url%", value = ApplicationInfo.GetOuter(activationLink) },
                    new { key = "%user%", value = user.firstname },
                    new { key = "%expiration%", value = SecurityConfigHelper.Handler.ActivationLinkExpiration.ToString() },
            }.ToDictionary(item => item.key, item => item.value), out subject, out content, out sender, out senderName);
            EmailSender.Get().Send(senderName, sender, user.email, subject, content, ref success);
        }
 
        private void Add_SendEmail(IUserModel user, IUserModel owner, ref bool success)
        {
            // The "new_user_invitation" template resource supplies the message subject, body and
            // sender.
            var path = ClientApplication.GetResource("new_user_invitation");
            string activationLink;
            {
                // The activation token is built the same way as the recovery token, so
                // ValidateLinkToken accepts either.
                var expireDate = DateTime.Today.AddDays(SecurityConfigHelper.Handler.ActivationLinkExpiration).Ticks;
                var token = Symmetric.EncryptData(expireDate + "|" + user.email).Replace('/', '*');
                activationLink = ApplicationInfo.GetOuter(UrlManager.GetAccountActivationLinkUrl(token));
            }
 
            string ownerName;
            // The last name is added only when it is set and differs from the first name.
            // "Ann"/"Lee" gives "Ann Lee"; "Ann"/"Ann" or "Ann"/"" gives "Ann".
            if (String.IsNullOrEmpty(owner.lastname) || owner.lastname.Equals(owner.firstname))
            {
                ownerName = owner.firstname;
            }
            else
            {
                ownerName = owner.firstname + ' ' + owner.lastname;
            }
 
            string subject;
            string content;
            string sender;
            string senderName;
            // The template also gets %owner% and %owneremail% from the admin who added the user.
            EmailSender.Generate(path, new[]{
                    new { key = "%url%", value = ApplicationInfo.GetOuter(activationLink) },
                    new { key = "%user%", value = user.firstname },
                    new { key = "%owner%", value = ownerName },
                    new { key = "%owneremail%", value = owner.email },
                    new { key = "%expiration%", value = SecurityConfigHelper.Handler.ActivationLinkExpiration.ToString() },
            }.ToDictionary(item => item.key, item => item.value), out subject, out content, out sender, out senderName);
            // The success flag is passed by ref to Send. Exceptions from sending propagate to Add,
            // which answers BadRequest.
            EmailSender.Get().Send(senderName, sender, user.email, subject, content, ref success);
        }
    }
}
