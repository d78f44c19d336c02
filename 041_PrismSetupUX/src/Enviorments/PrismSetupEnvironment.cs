/*
 * Exposes the license server base address through a read-only static property.
 */
namespace Prism.Setup.UX.Enviorments
{
    public static class PrismSetupEnvironment
    {
        private const string ServerUrlConst = "https://license.vendor.example";

        public static string ServerUrl
        {
            get { return ServerUrlConst; }
        }
    }
}
