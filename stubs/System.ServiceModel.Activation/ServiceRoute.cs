// Stand-in for System.ServiceModel.Activation.ServiceRoute (Mono has none): requests for the route's prefix
// are handed to the service through Mono's ASP.NET transport for WCF (System.ServiceModel.Channels.SvcHttpHandler,
// the handler Mono uses for .svc files), which makes the host with the factory given.
using System.Collections;
using System.Reflection;
using System.Web;
using System.Web.Routing;

namespace System.ServiceModel.Activation
{
	public class ServiceRoute : Route
	{
		public ServiceRoute(string routePrefix, ServiceHostFactoryBase serviceHostFactory, Type serviceType)
			: base(routePrefix + "/{*pathInfo}", new ServiceRouteHandler(routePrefix, serviceHostFactory, serviceType))
		{
		}

		/// <summary>A service route makes no links (as in the framework).</summary>
		public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values)
		{
			return null;
		}

		class ServiceRouteHandler : IRouteHandler, IHttpHandler
		{
			static readonly Assembly ServiceModel = typeof(ServiceHost).Assembly;
			readonly string _prefix;
			readonly Type _factoryType;
			readonly Type _serviceType;
			IHttpHandler _handler;

			public ServiceRouteHandler(string prefix, ServiceHostFactoryBase factory, Type serviceType)
			{
				_prefix = prefix;
				_factoryType = factory.GetType();
				_serviceType = serviceType;
			}

			public bool IsReusable { get { return true; } }

			public IHttpHandler GetHttpHandler(RequestContext requestContext) { return this; }

			public void ProcessRequest(HttpContext context)
			{
				lock (this)
				{
					if (_handler == null)
					{
						// channel listeners opened from now on take their requests from ASP.NET
						ServiceModel.GetType("System.ServiceModel.ServiceHostingEnvironmentInternal", true)
							.GetProperty("InAspNet", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, true, null);
						var handlerType = ServiceModel.GetType("System.ServiceModel.Channels.SvcHttpHandler", true);
						_handler = (IHttpHandler)Activator.CreateInstance(handlerType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
							new object[] { _serviceType, _factoryType, VirtualPathUtility.ToAbsolute("~/" + _prefix) }, null);
						_handler.GetType().GetMethod("EnsureServiceHost", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_handler, null);
					}
				}
				// Mono finds the listener of a request by its URL less the last segment; a URL further below
				// the prefix (a UriTemplate such as /f/{id}) is pointed at the listener of the service's address.
				var host = (ServiceHostBase)_handler.GetType().GetProperty("Host").GetValue(_handler, null);
				var table = ServiceModel.GetType("System.ServiceModel.Channels.Http.HttpListenerManagerTable", true)
					.GetMethod("GetOrCreate").Invoke(null, new object[] { host });
				var listeners = (IDictionary)table.GetType().GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(table);
				Uri url = context.Request.Url;
				bool alias;
				lock (listeners)
				{
					alias = !listeners.Contains(url);
					if (alias) listeners[url] = listeners[host.BaseAddresses[0]];
				}
				try
				{
					_handler.ProcessRequest(context);
				}
				finally
				{
					if (alias) lock (listeners) listeners.Remove(url);
				}
			}
		}
	}
}
