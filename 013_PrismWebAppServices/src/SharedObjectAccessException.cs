/*
 * Exceptions for denied access to shared objects, all carrying HTTP 401 Unauthorized; the
 * dashboard and folder variants each offer GenerateDefault with a standard message for their
 * object kind.
 */
using System.Net;
namespace Prism.Web.AppServices {
	public class SharedObjectAccessException : WebProtocolException {
		public SharedObjectAccessException(string message) : base(HttpStatusCode.Unauthorized, message) { }
	}
	public class DashboardAccessException : SharedObjectAccessException {
		public static DashboardAccessException GenerateDefault() {
			return new DashboardAccessException("dashboard access is not allowed");
		}
		public DashboardAccessException(string message) : base(message) { }
	}
	public class FolderAccessException : SharedObjectAccessException {
		public static FolderAccessException GenerateDefault() {
			return new FolderAccessException("folder access is not allowed");
		}
		public FolderAccessException(string message) : base(message) { }
	}
}
