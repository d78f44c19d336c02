// Stand-in for the Prism marketing-activity client (Prism.LanviDor.Lib.MarketoSyncer): nothing is sent.
namespace Prism.LanviDor.Lib
{
    public static class MarketoSyncer
    {
        /// <summary>Reports a marketing activity for the e-mail; returns whether it was delivered (never, here).</summary>
        public static bool TriggerActivity(string email, string activityId, bool isNewUser)
        {
            return false;
        }
    }
}
