/*
 * Holds an Analytics service object that Open creates and Close drops, and that field alone
 * decides State. The profile and report calls go through the Service property, which throws until
 * Open has run. Only the sign-in and query members do work. Connection strings, transactions,
 * database changes and commands are not supported. Dispose just closes, so the same instance can
 * be opened again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using global::Google.GData.Analytics;
using global::Google.GData.Client;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics
{
    /// <summary>
    /// A signed-in session with the Analytics data export service: lists the account's profiles
    /// and reads report pages. Open only prepares the service; the sign-in happens with the first
    /// query, so wrong credentials surface there.
    /// </summary>
    public class GAnalyticsConnection : IDbConnection
    {
        private const string ApplicationName = "Prism";

        private readonly GAnalyticsConnectionProperties properties;
        /// <summary>
        /// Null while closed. Open replaces it with a fresh service each time it is called.
        /// </summary>
        private AnalyticsService service;

        public GAnalyticsConnection(GAnalyticsConnectionProperties properties)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            this.properties = properties;
        }

        public GAnalyticsConnectionProperties Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Guards every query, so a closed connection fails with InvalidOperationException instead
        /// of a null reference.
        /// </summary>
        private AnalyticsService Service
        {
            get
            {
                if (service == null)
                    throw new InvalidOperationException("The connection is not open.");
                return service;
            }
        }

        /// <summary>The profiles the account may read: profile id (ga:NNN) -> profile title.</summary>
        public Dictionary<string, string> GetProfilesInfo()
        {
            var profiles = new Dictionary<string, string>();
            AccountFeed feed = Service.Query(new AccountQuery());
            foreach (AtomEntry entry in feed.Entries)
            {
                var account = entry as AccountEntry;
                // The first entry seen for a profile id wins and later duplicates are skipped. A
                // missing title falls back to the id itself.
                if (account != null && !profiles.ContainsKey(account.ProfileId))
                    profiles.Add(account.ProfileId, account.Title == null ? account.ProfileId : account.Title.Text);
            }
            return profiles;
        }

        /// <summary>
        /// One page of a report of a profile: pageSize rows from startIndex (1-based), between the
        /// two dates; dimensions and metrics are comma-separated Analytics names (ga:...).
        /// </summary>
        public DataFeed GetDataFeed(string profileId, string dimensions, string metrics, DateTime start, DateTime end, int startIndex, int pageSize)
        {
            // Each call builds a fresh query, so the caller keeps the paging state, not the
            // connection.
            var query = new DataQuery
            {
                Ids = profileId,
                Dimensions = dimensions,
                Metrics = metrics,
                GAStartDate = start,
                GAEndDate = end,
                StartIndex = startIndex,
                NumberToRetrieve = pageSize
            };
            return Service.Query(query);
        }

        public void Open()
        {
            service = new AnalyticsService(ApplicationName);
            // Credentials are read from the properties object each time Open runs, so changes to
            // Email or Password take effect on the next Open.
            service.setUserCredentials(properties.Email, properties.Password);
        }

        public void Close()
        {
            service = null;
        }

        public ConnectionState State
        {
            // Derived from the service field alone, so there is no Connecting or Broken state.
            get { return service == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        public string ConnectionString
        {
            // Settings live in the properties object, so the string is always empty and cannot be
            // set.
            get { return string.Empty; }
            set { throw new NotSupportedException(); }
        }

        public int ConnectionTimeout
        {
            get { return 0; }
        }

        public string Database
        {
            get { return string.Empty; }
        }

        public IDbTransaction BeginTransaction()
        {
            throw new NotSupportedException();
        }

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            throw new NotSupportedException();
        }

        public void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public IDbCommand CreateCommand()
        {
            throw new NotSupportedException("Analytics reports are read through GAnalyticsDatabase.ExecuteReportReader.");
        }

        public void Dispose()
        {
            Close();
        }
    }
}
