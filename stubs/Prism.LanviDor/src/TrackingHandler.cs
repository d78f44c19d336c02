// Stand-in for the Prism online usage-tracking client (Prism.LanviDor.Handlers.TrackingHandler): nothing is sent.
namespace Prism.LanviDor.Handlers
{
    public static class TrackingHandler
    {
        /// <summary>Sends a tracking record (JSON) to the service at url; returns whether it was delivered (never, here).</summary>
        public static bool PushTracking(string url, string json)
        {
            return false;
        }
    }
}
