// Stand-in for System.ServiceModel.Activation.ServiceHostFactory: makes the host of a service named by its
// type name (Mono's copy throws NotImplementedException). Hosts run in ASP.NET compatibility mode: each
// operation runs with the HttpContext of the request it answers. A request body reaches the operation as
// its Stream parameter whatever its content type, as in the framework (Mono reads a JSON body into the
// parameter's type and fails on Stream, so the operation never ran and a POST answered 200 empty).
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;

namespace System.ServiceModel.Activation
{
	public class ServiceHostFactory : ServiceHostFactoryBase
	{
		public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
		{
			Type serviceType = AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(constructorString, false))
				.FirstOrDefault(t => t != null);
			if (serviceType == null)
				throw new InvalidOperationException("The service type " + constructorString + " was not found.");
			ServiceHost host = CreateServiceHost(serviceType, baseAddresses);
			host.Description.Behaviors.Add(new AspNetContextBehavior());
			return host;
		}

		protected virtual ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
		{
			return new ServiceHost(serviceType, baseAddresses);
		}

		/// <summary>
		/// Sets HttpContext.Current on the thread that runs an operation to the context of the request
		/// (Mono's ASP.NET transport holds it as RequestContext.Context.Source).
		/// </summary>
		class AspNetContextBehavior : IServiceBehavior, ICallContextInitializer
		{
			public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) { }

			/// <summary>Runs before the endpoints' channels are built: web endpoints read every body as raw.</summary>
			public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
			{
				foreach (ServiceEndpoint endpoint in serviceDescription.Endpoints)
				{
					var binding = endpoint.Binding as WebHttpBinding;
					if (binding != null) binding.ContentTypeMapper = new RawContentTypeMapper();
				}
			}

			public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
			{
				foreach (ChannelDispatcher channel in serviceHostBase.ChannelDispatchers)
					foreach (EndpointDispatcher endpoint in channel.Endpoints)
						foreach (DispatchOperation operation in endpoint.DispatchRuntime.Operations)
							operation.CallContextInitializers.Add(this);
			}

			public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
			{
				HttpContext previous = HttpContext.Current;
				object request = OperationContext.Current == null ? null : OperationContext.Current.RequestContext;
				object info = Property(request, "Context");
				HttpContext context = Property(info, "Source") as HttpContext;
				if (context != null)
					HttpContext.Current = context;
				return previous;
			}

			public void AfterInvoke(object correlationState)
			{
				HttpContext.Current = (HttpContext)correlationState;
			}

			static object Property(object target, string name)
			{
				var property = target == null ? null : target.GetType().GetProperty(name);
				return property == null ? null : property.GetValue(target, null);
			}
		}

		/// <summary>Every request body as raw bytes, handed to the operation's Stream parameter.</summary>
		class RawContentTypeMapper : WebContentTypeMapper
		{
			public override WebContentFormat GetMessageFormatForContentType(string contentType)
			{
				return WebContentFormat.Raw;
			}
		}
	}
}
