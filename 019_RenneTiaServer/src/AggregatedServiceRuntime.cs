/*
 * Runs the query and management service runtimes in one process as a single service. It builds
 * both with their own startup extras turned off, then starts and stops them around one shared
 * logger.
 */
using RenneTia.ManagementService.Model;
using RenneTia.QueryService.Model;
using RenneTia.Shared;
using RenneTia.Shared.WindowsServices;

using Prism.Runtime.Common.Resources.Branding;

namespace RenneTia.Server
{
	internal sealed class AggregatedServiceRuntime : ServiceRuntimeBase
	{
		public static readonly string LogsFolderName;

		#region Properties

		internal QueryServiceRuntime QueryService { get; private set; }
		internal ManagementServiceRuntime ManagementService { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Both child runtimes are only constructed here. Each is told not to start its logger, its
		/// sibling service, the unhandled-exception mode or the default environment settings,
		/// because StartCore starts both itself.
		/// </summary>
		internal AggregatedServiceRuntime()
		{
			// instantiate only
			QueryService = new QueryServiceRuntime
			{
				IsStartingLogger = false,
				IsStartingManagementService = false,
				IsSettingUnhandledExceptionMode = false,
				IsLoadingDefaultEnvironmentSettings = false
			};

			ManagementService = new ManagementServiceRuntime
			{
				IsStartingLogger = false,
				IsStartingQueryService = false,
				IsSettingUnhandledExceptionMode = false,
				IsLoadingDefaultEnvironmentSettings = false
			};
		}

		#endregion

		protected override sealed void StaticInitialization()
		{
			base.StaticInitialization();
		}

		protected override void StartCore()
		{
			base.StartCore();

			SharedEnvironment.SetupLogger(LogsFolderName);

			ManagementService.Start();
			QueryService.Start();
		}

		protected override void StopCore()
		{
			base.StopCore();

			ManagementService.Stop();
			QueryService.Stop();

			// The shared logger is shut down only after both runtimes have stopped.
			SharedEnvironment.ShutdownLogger();
		}

		static AggregatedServiceRuntime()
		{
			LogsFolderName = Brand.Folder_prismserverLogs;
		}
	}
}
