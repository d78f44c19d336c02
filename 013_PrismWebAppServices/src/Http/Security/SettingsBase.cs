/*
 * Base for the security helpers; Validate throws SettingsException when no security configuration
 * handler is loaded, before any key is read from it.
 */
using Prism.PAS.Configuration;
using System.Configuration;
using System.Web.Configuration;
using LanveRel.InformationSharing;
using Prism.Web.AppServices;

namespace Prism.Web.AppServices.Http.Security {
	public class SettingsBase {
		public static void Validate() {
            if (SecurityConfigHelper.Handler == null) {
				throw new SettingsException("Security settings are invalid or missing");
			}
		}
	}
}
