/*
 * Acts as an ASP.NET routing handler. For each routed request it makes a fresh handler of type T
 * and passes it the request context and the HandlerType given at construction.
 */
using Newtonsoft.Json;
using Prism.Runtime.AES;
using Prism.Web.AppServices.ActiveDirectory;
// (namespace Prism.Web.AppServices.ActiveDirectory.ImportModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.ActiveDirectory.ImportModels;
using Prism.Web.AppServices.Http;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.StorageLogic;
using IDictionary = System.Collections.Generic.IDictionary<string, string>;
using IDictionaryInternal = System.Collections.Generic.IDictionary<string, object>;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.Routing;
using System.Dynamic;


namespace Maestro.Web
{
	public class GenericRouteHandler<T> : IRouteHandler where T : IHttpHandlerBase, new()
	{

		public GenericRouteHandler(HandlerType type)
		{
			this.HandlerType = type;

		}

		public HandlerType HandlerType { get; set; }

		/// <summary>
		/// A new T per call means per-request fields on a handler are never shared between
		/// requests. The as cast yields null if T does not implement IHttpHandler.
		/// </summary>
		public IHttpHandler GetHttpHandler(RequestContext requestContext)
		{
			T handlerBase = new T();
			handlerBase.RequestContext = requestContext;
			handlerBase.HandlerType = HandlerType;
			return handlerBase as IHttpHandler;
		}
	}
}
