/*
 * Signs in to the Google contacts service with the given username and password and fetches up to
 * 1000 entries from the user's default contacts feed. Each entry that has both a primary email and
 * a title becomes a Contact. The first listed organization is used as the company, or an empty
 * string when none is listed. Service errors are not caught here.
 */
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;

namespace Prism.Runtime.Base.Online.Contacts
{
    public class GoogleImport : IContactsProvider
    {
        public Contacts getContacts(string username, string password)
        {
            ContactsService cs = new ContactsService("GoogleImport");
            cs.setUserCredentials(username, password);
            
            ContactsQuery query = new ContactsQuery(ContactsQuery.CreateContactsUri("default"));
            query.NumberToRetrieve = 1000;

            ContactsFeed cf = cs.Query(query);
            
            Contacts contacts = new Contacts();


            string org = "";
            foreach (ContactEntry c in cf.Entries)
            {
                org = "";
                if (c.Organizations.Count > 0)
                {
                    org = c.Organizations[0].Name;
                }

                if (c.PrimaryEmail != null && c.Title != null)
                {
                    contacts.AddContact(new Contact(c.PrimaryEmail.Address, c.Title.Text, org));
                }
            }
            return contacts;
        }

        public string Name
        {
            get
            {
                return "Gmail";
            }
        }
    }  
}
