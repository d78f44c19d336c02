/*
 * Handles an account activation link whose route carries an encrypted token. The token is
 * decrypted into an expiry tick count and a user name, and the named user is looked up. An
 * inactive user with a stored activation digest is redirected to the activation form only when the
 * link has not expired and the digest decrypts to the user's email; otherwise that user gets the
 * invalid-link page from Abort. Users who are already active, or have no digest, are sent to a
 * login page. Exceptions are logged and swallowed, without writing a page.
 */
using System;
using Maestro.Core;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.StorageLogic;
using System.IO;
using Prism.Web.AppServices;
using Prism.Web.Server;
using Prism.Web.AppServices.ActiveDirectory;
using Prism.PAS.Configuration;
using Prism.Web.Server.Routing;

namespace Maestro.Web
{
    public class AccountActivationLinkHandler : HttpHandlerBase, IHttpHandlerBase, System.Web.IHttpHandler
    {
        public string ContentType
        {
            get { return "text/html"; }
        }

        public string ManifastTemplate
        {
            get { return "account/activation/request"; }
        }
       
        private string ManifastInvalidTemplate
        {
            get { return "account/activation/invalidlink"; }
        }

        public void ProcessRequest(System.Web.HttpContext context)
        {
            // When the route has no Token value, nothing is written and the method simply returns.
            if (RequestContext.RouteData.Values.Count > 0 &&
                RequestContext.RouteData.Values.ContainsKey("Token"))
            {
                var path = RequestContext.RouteData.Values["Token"].ToString();

                //translate '*' to '/' to validate as route path
                path = path.Replace('*','/');

                // Continue is optional and is passed through unchanged to the form URL, or empty
                // when absent.
                var queryString = RequestContext.RouteData.Values["Continue"] != null ? RequestContext.RouteData.Values["Continue"].ToString() : string.Empty;

                if (!String.IsNullOrWhiteSpace(path))
                {
                    try
                    {
                        // A token that fails to decrypt throws into the catch below, which only
                        // logs; Abort is not called on that path.
                        var decryptedPath = Symmetric.DecryptData(path);
                        if (!string.IsNullOrEmpty(decryptedPath))
                        {
                            // The decrypted text is expected as "ticks|username"; for example
                            // "638000000000000000|someuser" gives an expiry in parts[0] and the
                            // name in parts[1]. A name containing '|' yields more than two parts
                            // and is rejected.
                            var parts = decryptedPath.Split('|');
                            if(parts.Length == 2)
                            {
                                var user = Prism.Web.AppServices.AppControllers.User.TryGetByName(parts[1]);
                                if (user != null)
                                {
                                    string accountActivationdDigest = user.Get<string>("accountactivationdigest");
                                    // Only a user whose active flag is set and false, and who has
                                    // a digest, goes through link validation. A null active flag
                                    // falls through to the login redirect below.
                                    if (user.active.HasValue && !user.active.Value && !string.IsNullOrEmpty(accountActivationdDigest))
                                    {
                                        // parts[0] must be a whole tick count; a non-numeric value
                                        // makes long.Parse throw, which is caught and logged.
                                        var expTime = new DateTime(long.Parse(parts[0]));
                                        if (ValidateLink(expTime, accountActivationdDigest, user.email))
                                        {
                                            // The form URL is built from the token after the '*'
                                            // to '/' translation, not from the raw route value.
                                            Redirect.ToAddress(context, UrlManager.GetAccountActivationFormUrl(path, queryString));
                                        }
                                        else
                                        {
                                            Abort(context);
                                        }
                                        // Returning here keeps an inactive user from also reaching
                                        // the login redirects below.
                                        return;
                                    }

                                    // Active users are sent to the Active Directory login only
                                    // when LDAP is enabled and is the default authentication
                                    // provider; otherwise they go to the normal login.
                                    if (LdapController.IsEnabled && SecurityConfigHelper.Handler.AuthenticationProviders.Default == "Ldap")
                                    {
                                        Redirect.ToAddress(context, ApplicationUrls.ActiveDirectoryLogin);
                                    }
                                    else
                                    {
                                        Redirect.ToLogin(context);
                                    }
                                }
                                else
                                {
                                    Abort(context);
                                }
                            }
                            else
                            {
                                Abort(context);
                            }
                        }
                        else
                        {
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
        /// Writes the invalid-link template as text/html. The finally block completes the request
        /// even when writing the template fails.
        /// </summary>
        private void Abort(System.Web.HttpContext context)
        {
            try
            {
            PrepareResponse(context, ContentType);
            using (StreamWriter tw = new StreamWriter(context.Response.OutputStream))
            {
                Prism.Web.ClientApplication.WriteResource(tw, ManifastInvalidTemplate);
            }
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
        /// The link is valid while its expiry ticks are at or after the local current time, and the
        /// stored digest decrypts to exactly the user's email (ordinal, case-sensitive). For
        /// example, an expiry of 10:00 passes a request at 09:59 and fails one at 10:01.
        /// </summary>
        private bool ValidateLink(DateTime expTime, string linkDigest, string email)
        {
            string digestPath = Symmetric.DecryptData(linkDigest);
            return expTime.Ticks >= DateTime.Now.Ticks && digestPath == email;
        }
    }
}
