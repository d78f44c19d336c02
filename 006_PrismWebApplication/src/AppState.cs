using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Hosting;
// (namespace Prism.Services is declared nowhere and nothing from it is used) using Prism.Services;
using Prism.Runtime.Base;
// (namespace Prism.Runtime.Bootstraping is declared nowhere and nothing from it is used) using Prism.Runtime.Bootstraping;
using Prism.Runtime.Base.Tools;
using Prism.Web.Server;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;
// (namespace Activities is declared nowhere and nothing from it is used) using Activities;
// (namespace ValvaRo.Web is declared nowhere and nothing from it is used) using ValvaRo.Web;
// (namespace Prism.Runtime.Base.ClientApp is declared nowhere and nothing from it is used) using Prism.Runtime.Base.ClientApp;
// (namespace Prism.Runtime.Service is declared nowhere and nothing from it is used) using Prism.Runtime.Service;
using Prism.Web.AppServices.Configuration;
using Prism.Web.AppServices;

namespace Prism.Web.Application
{
	public enum AppState
	{
		Initializing				= 0,
		BaseError					= 1,
		LoggerError					= 2,
		StorageError				= 3,
		/// <summary>
		/// Has the same value as StorageError, so the two cannot be told apart.
		/// </summary>
		CacheError					= 3,
		PrismServiceError			= 4,
		OtherError					= 5,
		/// <summary>
		/// An app initializer (IAppInitializer) failed.
		/// </summary>
		NotReady					= 6,
		Running						= 15,
		/// <summary>
		/// Equals 32, a value no other state uses.
		/// </summary>
		Killed						= 1 << 5
	}
}
