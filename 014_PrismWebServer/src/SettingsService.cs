/*
 * Exposes admin-only REST endpoints that read, save, reset and test the server's LDAP and SMTP
 * settings. Each public method checks that the session user is an admin, parses the JSON body and
 * branches on its "settings" value ("ldap" or "email"). Private helpers then do the work: they
 * open a directory connection or send a test email first, then edit attributes in the
 * security.config or system.config XML files under App_Data through ConfigManager. Helper failures
 * surface as SettingsException or LdapConnectionException inside RunSafe, and HTTP 200 is returned
 * only when RunSafe reports true. The service attributes make WCF use one shared instance for
 * concurrent calls, and the class keeps no fields, so all per-request data lives in locals.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web;
using System.Xml.Linq;
using Maestro.Core;
using Newtonsoft.Json;
// (namespace Prism.PAS.BusinessObjects is declared nowhere and nothing from it is used) using Prism.PAS.BusinessObjects;
using Prism.PAS.Ldap;
// (namespace Prism.Runtime.Base.Interfaces is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Interfaces;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Configuration;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.Mail;

namespace Prism.Web.Server
{
    /// <summary>
    /// Sets are gets RestFul properties from server
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class SettingsService : ServiceBase, ISettingsService
    {
        #region Public Methods

        /// <summary>
        /// Sets server's property by json
        /// </summary>
        /// <param name="input">settings parameters</param>
        public void Set(Stream input)
        {
            // Receives the raw "ssl" entry from TryGet in the email branch; no other branch reads
            // it.
            object value = null;
            // The admin check runs before the body is read, so a non-admin gets 401 and the stream
            // is never parsed; all four endpoints follow this pattern.
            if (!Session.CurrentUser.CheckAdmin())
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }
            // Parses the request body into an object whose entries dobject reads by key.
            object settings = StreamIn(input, true);
            // A missing body or a missing "settings" entry ends the call without any status being
            // set here.
            if (ArgumentsValidator.IsNull(settings) || ArgumentsValidator.IsNull((object)dobject.Get(settings, "settings")))
            {
                return;
            }
            // Any value other than "ldap" or "email" falls through both branches, and no status is
            // set by this method.
            string param1 = dobject.GetString(settings, "settings");
            if (param1 == "ldap")
            {
                var server = dobject.GetString(settings, "server");
                var domain = dobject.GetString(settings, "domain");
                var usersRoot = dobject.GetString(settings, "root");
                var username = dobject.GetString(settings, "user");
                var password = dobject.GetString(settings, "password");
                // The save is passed to RunSafe as a delegate, and 200 is returned only when
                // RunSafe returns true.
                if (RunSafe(() =>
                {
                    this.TrySaveLdapSettings(server, username, password, domain, usersRoot);

                }))
                {
                    Return(HttpStatusCode.OK);
                }
            }
            else if (param1 == "email")
            {
                var host = dobject.GetString(settings, "host");
                // GetInt yields a nullable, so an absent port can be told apart from a present
                // one.
                int? port = dobject.GetInt(settings, "port");
                var enableSSL = false;
                // A missing, zero or negative port falls back to 25; for example -1 becomes 25,
                // while 587 is kept.
                if (!port.HasValue || port < 1)
                {
                    port = 25;
                }
                // "ssl" may arrive as a JSON bool or as a string; any other type leaves SSL off.
                if (dobject.TryGet(settings, "ssl", out value))
                {
                    if (value is bool)
                    {
                        enableSSL = (bool)value;
                    }
                    else if (value is string)
                    {
                        // bool.Parse accepts only "true" or "false", in any case; a string such as
                        // "yes" throws FormatException here, outside RunSafe, before anything is
                        // tested or saved.
                        enableSSL = bool.Parse((string)value);
                    }
                }
                var username = dobject.GetString(settings, "user");
                var password = dobject.GetString(settings, "password");
                // The test email is sent before the save, and TestCustomEmailServer throws on
                // failure, so the settings are written only after a test message has been sent
                // with exactly these values.
                if (RunSafe(() =>
                {
                    this.TestCustomEmailServer(host, port.Value, enableSSL, username, password);
                    // The port is stored as text, so 25 is written as "25".
                    this.TrySaveEmailServerSettings(host, port.ToString(), enableSSL, username, password);

                }))
                {
                    Return(HttpStatusCode.OK);
                }
            }
        }

        /// <summary>
        /// Gets server's property 
        /// </summary>
        /// <param name="type">requested property</param>
        /// <returns>stream of json object</returns>
        public Stream Get(string type)
        {
            // A non-admin gets 401 and a null stream instead of a body.
            if (!Session.CurrentUser.CheckAdmin())
            {
                Return(HttpStatusCode.Unauthorized);
                return null;
            }
            // Builds a dynamic response object; fields are added to it below as needed.
            dynamic settings = newd.Activate().response();
            // Only "email" fills the object; any other type returns it without these fields.
            if (type == "email")
            {
                if (SystemConfigHelper.Handler.SmtpSettings.Enabled)
                {
                    // These fields match the keys that Set reads for the email branch, so a client
                    // can send back what it receives.
                    settings.host = SystemConfigHelper.Handler.SmtpSettings.Host;
                    settings.port = SystemConfigHelper.Handler.SmtpSettings.Port;
                    settings.user = SystemConfigHelper.Handler.SmtpSettings.UserName;
                    settings.password = SystemConfigHelper.Handler.SmtpSettings.Password;
                    settings.ssl = SystemConfigHelper.Handler.SmtpSettings.EnableSSL;
                    settings.custom = true;
                }
                else
                {
                    // When SMTP is disabled, only custom=false is returned and no server values
                    // are included.
                    settings.custom = false;
                }
            }
            return StreamOut(settings);
        }

        /// <summary>
        /// Resets server's property to default.
        /// </summary>
        /// <param name="input">Settings params</param>
        public void Reset(Stream input)
        {
            if (!Session.CurrentUser.CheckAdmin())
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }
            // The body is parsed without the extra flag that Set passes to StreamIn.
            dynamic settings = StreamIn(input);
            if (ArgumentsValidator.IsNull(settings))
            {
                return;
            }
            // Reads the "settings" entry as a string; a null or empty value ends the call with no
            // status set.
            string feature = this.CheckArgumentString(settings, "settings");
            if (string.IsNullOrEmpty(feature))
            {
                return;
            }
            if (feature == "ldap")
            {
                // Both reset branches return 200 only when RunSafe reports success.
                if (RunSafe(() => 
                {
                    this.TryResetLdapSettings();
                }))
                {
                    Return(HttpStatusCode.OK);
                }
            }
            else if (feature == "email")
            {
                if (RunSafe(() => 
                {
                    this.TryResetEmailServerSettings();
                }))
                {
                    Return(HttpStatusCode.OK);
                }
            }
        }

        /// <summary>
        /// Checks feature according to settings protperty
        /// </summary>
        /// <param name="input">setting params</param>
        public void Test(Stream input)
        {
            if (!Session.CurrentUser.CheckAdmin())
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }
            // Unlike Reset, the parsed body goes to CheckArgumentString without a prior null
            // check.
            dynamic settings = StreamIn(input);
            string feature = this.CheckArgumentString(settings, "settings");
            if (string.IsNullOrEmpty(feature))
            {
                return;
            }
            if (feature == "ldap")
            {
                return;
            }
            else if (feature == "email")
            {
                // Tests the SMTP settings that are already saved, not values from the request
                // body.
                if (RunSafe(() => 
                {
                    this.TestSystemEmailServer();
                }))
                {
                    Return(HttpStatusCode.OK);
                }
            }
        }

        #endregion Public Methods

        #region Private Helper Methods

        /// <summary>
        /// Tries to saves the given LDAP settings.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="domain">The domain.</param>
        /// <param name="usersroot">The usersroot.</param>
        /// <exception cref="LdapConnectionException">If connection could not be established.</exception>
        /// <exception cref="SettingsException">Insternal server error.</exception>
        private void TrySaveLdapSettings(string server, string username, string password, string domain, string usersroot)
        {
            // The outer catch logs every failure, rethrows a connection failure as it is, and
            // wraps everything else in a generic SettingsException.
            try
            {
                try
                {
                    LdapConfiguration configuration =
                        new Prism.PAS.Ldap.LdapConfiguration(server, domain, usersroot);

                    // Opening a DirectoryContext with the supplied credentials serves as the
                    // connection check; any exception in this block is replaced by
                    // LdapConnectionException.GenerateDefault, so the caller can tell a bad
                    // connection from a file error.
                    using (var context = new Prism.PAS.Ldap.DirectoryContext(server, username, password))
                    {
                        context.Dispose();
                    }
                }
                catch (Exception)
                {
                    throw LdapConnectionException.GenerateDefault();
                }


                // The path is resolved from the application root through the current HttpContext,
                // so this needs to run inside a request.
                ConfigManager manager = new ConfigManager(
                    HttpContext.Current.Server.MapPath(
                        "~/App_Data/Configurations/security.config"));
                // Elements are matched by local name, which ignores XML namespaces. FirstOrDefault
                // yields null when the element is missing, and the dereference that follows then
                // throws; the catch turns that into a SettingsException.
                XElement providers = manager.XmlDomDoc.Descendants().Where(
                    s => s.Name.LocalName == "authenticationProviders").FirstOrDefault();
                // Selects the provider entry whose name attribute is "Ldap"; that entry is the one
                // enabled below.
                XElement element = providers.Elements().Where(
                    e => (string)e.Attribute("name") == "Ldap").FirstOrDefault();
                XElement ldapSettings = manager.XmlDomDoc.Descendants().Where(
                    s => s.Name.LocalName == "LdapSettings").FirstOrDefault();
                // SetAttributeValue adds each attribute or replaces it, so the element does not
                // need these attributes in advance.
                ldapSettings.SetAttributeValue("serverName", server);
                ldapSettings.SetAttributeValue("connectionUsername", username);
                ldapSettings.SetAttributeValue("connectionPassword", password);
                ldapSettings.SetAttributeValue("connectionDomain", domain);
                ldapSettings.SetAttributeValue("usersRootFolder", usersroot);
                element.SetAttributeValue("enabled", true);
                // Nothing reaches disk until Save, so an exception in any step above leaves the
                // file unchanged.
                manager.Save();
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);

                // Connection failures keep their own exception type; every other failure is
                // reported as an internal error.
                if (ex is LdapConnectionException)
                {
                    throw ex;
                }
                throw new SettingsException("internal server error");
            }
        }

        /// <summary>
        /// Tries to reset the LDAP settings to their default values.
        /// </summary>
        /// <exception cref="SettingsException">Insternal server error.</exception>
        private void TryResetLdapSettings()
        {
            // Uses the same lookups as the save but blanks the five connection attributes and
            // disables the Ldap provider, without testing any connection.
            try
            {
                ConfigManager manager = new ConfigManager(
                    HttpContext.Current.Server.MapPath(
                        "~/App_Data/Configurations/security.config"));
                XElement providers = manager.XmlDomDoc.Descendants().Where(
                    s => s.Name.LocalName == "authenticationProviders").FirstOrDefault();
                XElement element = providers.Elements().Where(
                    e => (string)e.Attribute("name") == "Ldap").FirstOrDefault();
                XElement ldapSettings = manager.XmlDomDoc.Descendants().Where(
                    s => s.Name.LocalName == "LdapSettings").FirstOrDefault();
                ldapSettings.SetAttributeValue("serverName", "");
                ldapSettings.SetAttributeValue("connectionUsername", "");
                ldapSettings.SetAttributeValue("connectionPassword", "");
                ldapSettings.SetAttributeValue("connectionDomain", "");
                ldapSettings.SetAttributeValue("usersRootFolder", "");
                element.SetAttributeValue("enabled", false);
                manager.Save();
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                throw new SettingsException("internal server error");
            }
        }

        /// <summary>
        /// Tries to save email server settings.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <exception cref="SettingsException">Insternal server error.</exception>
        private void TrySaveEmailServerSettings(string host, string port, bool ssl, string username, string password)
        {
            // Edits the smtpSettings element in system.config, the same element that Get reads
            // back through SystemConfigHelper.
            try
            {
                ConfigManager manager = new ConfigManager(
                    HttpContext.Current.Server.MapPath(
                        "~/App_Data/Configurations/system.config"));
                XElement smtp = manager.XmlDomDoc.Descendants().Where(
                    s => s.Name.LocalName == "smtpSettings").FirstOrDefault();
                // Setting enabled to true is what makes Get report custom=true afterwards.
                smtp.SetAttributeValue("enabled", true);
                smtp.SetAttributeValue("host", host);
                smtp.SetAttributeValue("userName", username);
                smtp.SetAttributeValue("password", password);
                smtp.SetAttributeValue("port", port);
                smtp.SetAttributeValue("enableSSL", ssl);
                manager.Save();
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                throw new SettingsException("internal server error");
            }
        }

        /// <summary>
        /// Tries to reset the email server settings to their default values.
        /// </summary>
        /// <exception cref="SettingsException">Insternal server error.</exception>
        private void TryResetEmailServerSettings()
        {
            try
            {
                ConfigManager manager = new ConfigManager(
                    HttpContext.Current.Server.MapPath(
                        "~/App_Data/Configurations/system.config"));
                XElement smtp = manager.XmlDomDoc.Descendants().Where(
                    s => s.Name.LocalName == "smtpSettings").FirstOrDefault();
                // These defaults match those in Set: port 25 and SSL off when nothing else is
                // given.
                smtp.SetAttributeValue("enabled", false);
                smtp.SetAttributeValue("host", "");
                smtp.SetAttributeValue("userName", "");
                smtp.SetAttributeValue("password", "");
                smtp.SetAttributeValue("port", 25);
                smtp.SetAttributeValue("enableSSL", false);
                manager.Save();
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                throw new SettingsException("internal server error");
            }
        }

        /// <summary>
        /// Tests the email server.
        /// </summary>
        ///  <exception cref="SettingsException">Failed to send test email.</exception>
        private void TestSystemEmailServer()
        {
            // ret is passed by reference and set by the sender; if it is still false after the
            // call, the test is treated as failed.
            bool ret = false;
            string subj, text, html, tag;
            // Builds the subject and bodies from the "test_email" resource; only the subject and
            // the text body are sent.
            EmailSender.Generate(ClientApplication.GetResource("test_email"), out subj, out text, out html, out tag);
            // The test message goes to the current admin's own email address.
            EmailSender.Get().Test(Session.CurrentUser.Get().email, subj, text, ref ret);
            if (!ret)
            {
                throw new SettingsException("Failed to send email, check your settings and internet connection");
            }
        }

        /// <summary>
        /// Tests the email server.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="ssl">if set to <c>true</c> [SSL].</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <exception cref="SettingsException">Failed to send test email.</exception>
        private void TestCustomEmailServer(string host, int port, bool ssl, string username, string password)
        {
            // Sends through a separate tester that uses the values given here rather than the
            // saved configuration, so a server can be checked before it is stored.
            bool ret = false;
            string subj, text, html, tag;
            EmailSender.Generate(ClientApplication.GetResource("test_email"), out subj, out text, out html, out tag);
            // A failed send leaves ret false, and the exception thrown below then stops Set before
            // it saves anything.
            EmailSender.GetTester().Test(host, username, password, "", port, ssl, Session.CurrentUser.Get().email, subj, text, ref ret);
            if (!ret)
            {
                throw new SettingsException("Failed to send email, check your settings and internet connection");
            }
        }

        #endregion Private Helper Methods
    }
}
