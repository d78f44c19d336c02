/*
 * Imports Live contacts by first getting a ticket for the given credentials. It then calls the
 * LiveContacts web API over HTTPS with that ticket in the Authorization header and reads the
 * returned XML. An empty ticket ends the import with null. Any exception thrown after that is
 * swallowed, and the method returns whatever contacts were added before it.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;

namespace Prism.Runtime.Base.Online.Contacts
{
    public class HotmailImport : IContactsProvider
    {
        public Contacts getContacts(string username, string password)
        {
            Contacts contacts = new Contacts();
            NetworkCredential netCred = new NetworkCredential(username, password);

            try
            {

                TicketAcquirer ticketAcq = new TicketAcquirer();

                string strTicket = ticketAcq.GetTicket(netCred);
                // This is the only path that returns null; every other outcome returns a
                // collection, possibly an empty one.
                if (string.IsNullOrEmpty(strTicket))
                {
                    return null;
                }

                UriBuilder uri = new UriBuilder();
                uri.Scheme = "HTTPS";
                uri.Path = string.Format("/{0}/LiveContacts", netCred.UserName);
                uri.Host = "cumulus.services.live.com";
                uri.Port = 443;

                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(uri.Uri);
                // Construct Authorization header to consume Live Contacts Web API
                string strAuth = string.Format("WLID1.0 t=\"{0}\"", strTicket);
                httpReq.Headers.Add("Authorization", strAuth);

                using (WebResponse wr = httpReq.GetResponse())
                {
                    // A length of -1, meaning unknown, still goes on to parsing; only a body
                    // reported as empty is skipped.
                    if (wr.ContentLength != 0)
                    {
                        XmlDocument xDoc = new XmlDocument();
                        // Turning off the resolver keeps the parser from fetching external
                        // resources that the response refers to.
                        xDoc.XmlResolver = null;
                        xDoc.Load(wr.GetResponseStream());
                        XmlNodeList xnEmail = xDoc.SelectNodes("/LiveContacts/Contacts/Contact");
                        foreach(XmlNode xn in xnEmail)
                        {
                            XmlNode xnFirstName = xn.SelectSingleNode("Profiles/Personal/FirstName");
                            XmlNode xnLastName = xn.SelectSingleNode("Profiles/Personal/LastName");
                            XmlNode xnAddress = xn.SelectSingleNode("Emails/Email/Address");

                            string Email = "";
                            string DisplayName ="";

                            // The name is built from the first name, then a space and the last
                            // name; for example, "Ann" and "Lee" give "Ann Lee".
                            if(xnFirstName != null)
                                DisplayName = xnFirstName.InnerText;

                            if(xnLastName != null)
                                DisplayName = DisplayName + " " + xnLastName.InnerText;

                            // Entries without an address are skipped, and only the first
                            // Email/Address node is used. An empty address makes the Contact
                            // constructor throw, and the catch below then ends the loop early.
                            if(xnAddress != null)
                            {
                                Email = xnAddress.InnerText;
                                Contact c = new Contact(Email, DisplayName, "");
                                contacts.AddContact(c);
                            }
                        }

                    }
                }
            
            }
            catch
            {
                
            }
            return contacts;
        }

        public string Name
        {
            get
            {
                return "Hotmail";
            }
        }
    }
}
