/*
 * Represents Google Analytics as a DatabaseServer that keeps an account's email, password,
 * optional authorization code and culture. Connections are built from those values. Listing
 * profiles opens a connection, asks it for profile information and closes it, and databases are
 * created for chosen profile IDs and a date range. A static helper begins OAuth2 authorization by
 * opening the browser at the authorization URL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Resources;
using Prism.Runtime.Base;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics
{
    using System.Collections.Generic;
    using System.Globalization;

    using global::Google.GData.Analytics;
    using global::Google.GData.Client;

    using System.Diagnostics;
    using global::Google.Apis.Analytics.v3;
    using global::Google.Apis.Authentication.OAuth2;
    using global::Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
    using global::Google.Apis.Util;
    using global::DotNetOpenAuth.OAuth2;
    using AnalyticsService = global::Google.Apis.Analytics.v3.AnalyticsService;

    public class GAnalyticsServer : DatabaseServer
    {
        private const string ClientIdentifier = "YOUR_CLIENT_ID.apps.googleusercontent.com";
        private const string ClientSecret = "YOUR_CLIENT_SECRET";

        private readonly CultureInfo culture;

        /// <summary>
        /// Set by the profile-array GetDatabase and reused by the single-profile GetDatabase; null
        /// until the former runs.
        /// </summary>
        private string apiKey;

        /// <summary>
        /// Passed into every connection and database this server creates.
        /// </summary>
        public string AuthCode { get; set; }
        /// <summary>
        /// Chains with a null culture, so the serialization culture is used.
        /// </summary>
        public GAnalyticsServer(string email, string password, string authCode = null) :
            this(email, password, (CultureInfo)null, authCode)
        {
        }

        /// <summary>
        /// Configures a native OAuth2 client with the class's client identifier and secret, then
        /// opens the user's browser at the authorization page. Nothing is returned to the caller.
        /// </summary>
        public static void InvokeAuth2Url()
        {
            // Register the authenticator.
            var provider = new NativeApplicationClient(GoogleAuthenticationServer.Description);
            provider.ClientIdentifier = ClientIdentifier;
            provider.ClientSecret = ClientSecret;

            GetAuthorization(provider);
        }

        /// <summary>
        /// Gets the authorization.
        /// </summary>
        private static IAuthorizationState GetAuthorization(NativeApplicationClient arg)
        {
            // Get the auth URL:
            IAuthorizationState state = new AuthorizationState(new[] { AnalyticsService.Scopes.Analytics.GetStringValue() });
            // The out-of-band callback makes the authorization server show the code to the user
            // instead of redirecting to a local address.
            state.Callback = new Uri(NativeApplicationClient.OutOfBandCallbackUrl);

            Uri authUri = arg.RequestUserAuthorization(state);
            // Request authorization from the user (by opening a browser window):

            Process.Start(authUri.ToString());

            // Always null; the state built above is not handed back.
            return null;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null email or password, and a null culture falls back
        /// to CommonConstants.Serialization_Culture. The server name is fixed.
        /// </summary>
        public GAnalyticsServer(string email, string password, CultureInfo culture, string authCode = null)
        {
            if (email == null)
            {
                throw new ArgumentNullException("email");
            }

            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            if (culture == null)
            {
                culture = CommonConstants.Serialization_Culture;
            }

            this.userName = email;
            this.password = password;
            this.AuthCode = authCode;
            this.culture = culture;
            this.serverName = "Google Analytics";
        }

        /// <summary>
        /// Each call builds a new connection carrying the credentials, culture and auth code, but
        /// no profile IDs or dates.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            return new GAnalyticsConnection(new GAnalyticsConnectionProperties()
            {
                Email = this.userName,
                Password = this.password,
                Culture = this.culture,
                AuthCode = this.AuthCode
            });
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new GAnalyticsExceptionProvider();
        }

        /// <summary>
        /// Covers the widest possible date range and reuses whatever apiKey an earlier call stored.
        /// </summary>
        public override IDatabase GetDatabase(string profileID)
        {
            return GetDatabase(new[] { profileID }, DateTime.MinValue, DateTime.MaxValue, apiKey, AuthCode);
        }

        public override List<string> GetDatabaseNames()
        {
            // The profile names come from GetProfiles, which uses its own connection; this one is
            // closed in the finally block whether or not that call succeeds.
            var connection = (GAnalyticsConnection)GetOpenConnection();
            var databases = new List<string>();

            try
            {
                var accounts = GetProfiles();

                // Database names are the keys of the profile dictionary.
                databases.AddRange(accounts.Keys);

                return databases;
            }
            finally
            {
                CloseConnection(connection);
            }
        }

        /// <summary>
        /// Returns the dictionary produced by GetProfilesInfo; an exception from it propagates
        /// after the connection is closed.
        /// </summary>
        public Dictionary<string, string> GetProfiles()
        {
            GAnalyticsConnection connection = (GAnalyticsConnection)GetOpenConnection();

            var accounts = new Dictionary<string, string>();

            try
            {
                accounts = connection.GetProfilesInfo();
            }
            finally
            {
                CloseConnection(connection);
            }

            return accounts;
        }

        /// <summary>
        /// Throws for a null or empty profile list. Storing apiKey on the server changes what later
        /// single-profile GetDatabase calls use.
        /// </summary>
        public GAnalyticsDatabase GetDatabase(string[] profileIDs, DateTime startDate, DateTime endDate, string apiKey, string authCode)
        {
            if (profileIDs == null)
            {
                throw new ArgumentNullException("profileIDs");
            }

            if (profileIDs.Length == 0)
            {
                throw new ArgumentException("profileIDs.Count=0");
            }

            this.apiKey = apiKey;

            var connectionProperties = new GAnalyticsConnectionProperties(userName, password, this.apiKey, authCode, culture);

            connectionProperties.ProfileIDs = new string[profileIDs.Length];
            // Copied so later changes to the caller's array do not alter the connection
            // properties.
            Array.Copy(profileIDs, connectionProperties.ProfileIDs, profileIDs.Length);
            connectionProperties.StartDate = startDate;
            connectionProperties.EndDate = endDate;

            return new GAnalyticsDatabase(connectionProperties);
        }
    }
}
