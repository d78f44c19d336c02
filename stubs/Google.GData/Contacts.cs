// Stand-in for Google GData (Google.GData.Contacts): the contacts service and feed.
using System.Collections.Generic;
using Google.GData.Client;
using Google.GData.Extensions;

namespace Google.GData.Contacts
{
    public class ContactEntry : AtomEntry
    {
        private readonly List<Organization> _organizations = new List<Organization>();

        public IList<Organization> Organizations
        {
            get { return _organizations; }
        }

        public EMail PrimaryEmail { get; set; }
    }

    public class ContactsFeed : AtomFeed
    {
    }

    public class ContactsQuery : FeedQuery
    {
        public ContactsQuery(string baseUri) : base(baseUri)
        {
        }

        /// <summary>
        /// Feed address of the given user's contacts ("default" is the signed-in user).
        /// </summary>
        public static string CreateContactsUri(string userEmail)
        {
            return "https://www.google.com/m8/feeds/contacts/" + userEmail + "/full";
        }
    }

    public class ContactsService : Service
    {
        public ContactsService(string applicationName) : base(applicationName)
        {
        }

        public ContactsFeed Query(ContactsQuery query)
        {
            Authenticate();
            return new ContactsFeed();
        }
    }
}
