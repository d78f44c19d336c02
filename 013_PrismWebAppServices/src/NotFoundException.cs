/*
 * HTTP 404 exceptions: a general one with an optional inner exception, plus dashboard and user
 * variants whose GenerateDefault supplies a standard message. As WebProtocolException subclasses,
 * they carry their status code with them.
 */
using System;
using System.Net;

namespace Prism.Web.AppServices {
    public class NotFoundException : WebProtocolException {
        public NotFoundException(string message) : base(HttpStatusCode.NotFound, message) { }
        public NotFoundException(string message, Exception innerexception) : base(HttpStatusCode.NotFound, message, innerexception) { }
    }
	public class DashboardNotFoundException : NotFoundException {
		public static DashboardNotFoundException GenerateDefault() {
			return new DashboardNotFoundException("the dashboard was not found");
		}
		public DashboardNotFoundException(string message) : base(message) { }
	}
	public class UserNotFoundException : NotFoundException {
		public static UserNotFoundException GenerateDefault() {
			return new UserNotFoundException("the user was not found");
		}
		public UserNotFoundException(string message) : base(message) { }
	}
}
