// Stand-in for Microsoft.Web.Infrastructure (namespace Microsoft.Web.Infrastructure.DynamicModuleHelper):
// registers an IHttpModule at application start through HttpApplication.RegisterModule (System.Web 4.5+, Mono).
using System;
using System.Web;

namespace Microsoft.Web.Infrastructure.DynamicModuleHelper
{
	public static class DynamicModuleUtility
	{
		/// <summary>Adds the module type to every HttpApplication instance created after this call
		/// (call it before the application starts, e.g. from a PreApplicationStartMethod).</summary>
		public static void RegisterModule(Type moduleType)
		{
			if (moduleType == null) throw new ArgumentNullException("moduleType");
			if (!typeof(IHttpModule).IsAssignableFrom(moduleType))
				throw new ArgumentException("The type must implement IHttpModule.", "moduleType");
			HttpApplication.RegisterModule(moduleType);
		}
	}
}
