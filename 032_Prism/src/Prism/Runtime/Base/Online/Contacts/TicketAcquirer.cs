// Stand-in for the Windows Live ID client sign-in (TicketAcquirer): no sign-in service is served,
// so no ticket is ever issued.
using System.Net;

namespace Prism.Runtime.Base.Online.Contacts
{
    public class TicketAcquirer
    {
        /// <summary>
        /// Returns the Live ID ticket for the credential; null here, since no sign-in service
        /// answers (HotmailImport then returns null).
        /// </summary>
        public string GetTicket(NetworkCredential credential)
        {
            return null;
        }
    }
}
