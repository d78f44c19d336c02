using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Hosting;
using Prism.Services;
using Prism.Runtime.Base;
using Prism.Runtime.Bootstraping;
using Prism.Runtime.Base.Tools;
using Prism.Web.Server;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;
using Activities;
using ValvaRo.Web;
using Prism.Runtime.Base.ClientApp;
using Prism.Runtime.Service;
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
		Running						= 15,
		/// <summary>
		/// Equals 32, a value no other state uses.
		/// </summary>
		Killed						= 1 << 5
	}
}
