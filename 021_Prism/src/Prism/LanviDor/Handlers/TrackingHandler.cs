using System.Net;
using System.Text;

namespace Prism.LanviDor.Handlers
{
    /// <summary>
    /// Client of the online usage-tracking service: posts a batch of tracking records (JSON) to the
    /// service address, which is a setting of the calling program.
    /// </summary>
    public static class TrackingHandler
    {
        /// <summary>Sends the records; a failed request throws, so the caller can log the dropped batch.</summary>
        public static bool PushTracking(string url, string json)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadData(url, "POST", Encoding.UTF8.GetBytes(json));
            }
            return true;
        }
    }
}
