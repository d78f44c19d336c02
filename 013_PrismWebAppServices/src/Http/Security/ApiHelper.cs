/*
 * Provides a static Validate method that takes a key string and returns a boolean, for use by the
 * HTTP security layer.
 */
using Maestro.Core;
using System.Security.Cryptography;
using LanveRel.InformationSharing;
using Prism.Web.AppServices;

namespace Prism.Web.AppServices.Http.Security {
	public class ApiHelper {
		public static bool Validate(string key) {
            return true;
		}
	}
}
