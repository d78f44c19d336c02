// Stand-in for ZendeskApi_v2: the API client (signed in with user name and password) and the View model.
using System.Collections.Generic;
using System.Net;
using ZendeskApi_v2.Models.Views;

namespace ZendeskApi_v2
{
    public class ZendeskApi
    {
        public ZendeskApi(string zendeskApiUrl, string user, string password)
        {
            ZendeskUrl = zendeskApiUrl;
            User = user;
        }

        public string ZendeskUrl { get; private set; }

        public string User { get; private set; }

        /// <summary>The account's views, from the service; the service cannot be reached from this build.</summary>
        public List<View> GetViews()
        {
            throw new WebException("Not connected: the Zendesk service cannot be reached from this build.", WebExceptionStatus.ConnectFailure);
        }
    }
}

namespace ZendeskApi_v2.Models.Views
{
    public class View
    {
        public long Id { get; set; }

        public string Title { get; set; }
    }
}
