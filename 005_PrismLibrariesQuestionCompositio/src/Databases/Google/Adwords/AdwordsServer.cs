using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using global::DotNetOpenAuth.OAuth2;
using global::Google.Apis.Authentication.OAuth2;
using global::Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using Prism.Runtime.Base;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    /// <summary>
    /// The AdWords account a user signs in with (e-mail, password, developer token, the code of
    /// the OAuth 2 sign-in), and the databases of its client accounts, like GAnalyticsServer for
    /// Analytics profiles.
    /// </summary>
    public class AdwordsServer : DatabaseServer
    {
        private const string ClientIdentifier = "YOUR_CLIENT_ID.apps.googleusercontent.com";
        private const string AdwordsScope = "https://adwords.google.com/api/adwords/";

        private readonly string email;
        private readonly string password;
        private readonly string developerToken;
        private readonly CultureInfo culture;

        public AdwordsServer(string email, string password, string developerToken, string authToken, CultureInfo culture)
        {
            if (email == null)
                throw new ArgumentNullException("email");
            if (password == null)
                throw new ArgumentNullException("password");
            this.email = email;
            this.password = password;
            this.developerToken = developerToken;
            this.AuthToken = authToken;
            this.culture = culture ?? CommonConstants.Serialization_Culture;
            this.userName = email;
            this.serverName = "Google Adwords";
        }

        /// <summary>The code the user got from the OAuth 2 sign-in page.</summary>
        public string AuthToken { get; set; }

        /// <summary>
        /// Opens the OAuth 2 sign-in page for the AdWords scope in the default browser (out-of-band
        /// callback: the page shows the code to copy back).
        /// </summary>
        public static void InvokeAuth2Url(string email, string password, string developerToken)
        {
            var provider = new NativeApplicationClient(GoogleAuthenticationServer.Description);
            provider.ClientIdentifier = ClientIdentifier;
            IAuthorizationState state = new AuthorizationState(new[] { AdwordsScope });
            state.Callback = new Uri(NativeApplicationClient.OutOfBandCallbackUrl);
            Process.Start(provider.RequestUserAuthorization(state).ToString());
        }

        public override IDbConnection GetPreparedConnection()
        {
            return new AdwordsConnection();
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new AdwordsExceptionProvider();
        }

        /// <summary>The signed-in account; client accounts of a manager account are not listed.</summary>
        public override List<string> GetDatabaseNames()
        {
            return new List<string> { email };
        }

        public override IDatabase GetDatabase(string databaseName)
        {
            return GetDatabase(new[] { databaseName }, DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>The reports of the given client accounts between the two dates.</summary>
        public IDatabase GetDatabase(string[] emails, DateTime start, DateTime end)
        {
            if (emails == null)
                throw new ArgumentNullException("emails");
            var cp = new AdwordsConnectionProperties(email, password, culture)
            {
                DeveloperToken = developerToken,
                ClientEmails = (string[])emails.Clone(),
                StartDate = start,
                EndDate = end
            };
            return new AdwordsDatabase(cp);
        }
    }
}
