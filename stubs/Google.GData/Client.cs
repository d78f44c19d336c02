// Stand-in for Google GData (Google.GData.Client): service, query, feed and sign-in failure.
using System;
using System.Collections.Generic;

namespace Google.GData.Client
{
    /// <summary>
    /// Raised when ClientLogin does not accept the user's credentials.
    /// </summary>
    public class InvalidCredentialsException : Exception
    {
        public InvalidCredentialsException(string message) : base(message)
        {
        }
    }

    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }

    public class AtomEntry
    {
        private readonly AtomLinkCollection _links = new AtomLinkCollection();

        public AtomTextConstruct Title { get; set; }

        public AtomLinkCollection Links
        {
            get { return _links; }
        }
    }

    public class FeedQuery
    {
        public FeedQuery(string baseUri)
        {
            Uri = new Uri(baseUri);
        }

        public Uri Uri { get; private set; }

        public int NumberToRetrieve { get; set; }
    }

    public class AtomFeed
    {
        private readonly AtomEntryCollection _entries = new AtomEntryCollection();

        public AtomEntryCollection Entries
        {
            get { return _entries; }
        }
    }

    /// <summary>
    /// A GData service signing in with ClientLogin (user name and password).
    /// </summary>
    public class Service
    {
        public Service(string applicationName)
        {
            ApplicationName = applicationName;
        }

        public string ApplicationName { get; private set; }

        protected string UserName { get; private set; }

        public void setUserCredentials(string username, string password)
        {
            UserName = username;
        }

        /// <summary>
        /// Signs in before a query. No sign-in service answers here, so this always refuses.
        /// </summary>
        protected void Authenticate()
        {
            throw new InvalidCredentialsException("Invalid credentials");
        }
    }
}
