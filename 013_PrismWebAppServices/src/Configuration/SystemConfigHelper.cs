/*
 * Reads the systemConfiguration section once, when the class is first used, and hands the same
 * handler to every caller.
 */
using System.Configuration;

namespace Prism.Web.AppServices.Configuration
{
    public class SystemConfigHelper
    {
        private static SystemSectionHandler _handler = (SystemSectionHandler)ConfigurationManager.GetSection("systemConfiguration");
        public static SystemSectionHandler Handler
        {
            get
            {
                return _handler;
            }
        }
    }
}
