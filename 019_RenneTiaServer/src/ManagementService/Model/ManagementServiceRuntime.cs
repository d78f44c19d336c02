using RenneTia.QueryService.Model;
using RenneTia.Server;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;

namespace RenneTia.ManagementService.Model
{
    /// <summary>
    /// Hosts the cube management service (IRenneTiaService) with its management events service, and
    /// the cube testing service, on the management port of the preferences; starts the query runtime too unless told not to.
    /// </summary>
    public class ManagementServiceRuntime : ServiceHostRuntime
    {
        QueryServiceRuntime _queryService;

        public bool IsStartingQueryService { get; set; } = true;

        public ServerPreferences Preferences { get; set; } = new ServerPreferences();

        public RenneTiaService Service { get; private set; }

        protected override void StartCore()
        {
            base.StartCore();
            Service = new RenneTiaService(Preferences, () => { Stop(); Start(); });
            // The management events service answers on the management port, where its clients look.
            Open<IRenneTiaService, IManagementEventsService>(Service, Preferences.ManagementServiceTcpPort);
            // The testing service sits as far above the management port as its default port above the management default.
            Open<ICloudTestingService>(Service, Preferences.ManagementServiceTcpPort + WcfBindings.GetDefaultClientPort<ICloudTestingService>(BindingType) - WcfBindings.GetDefaultClientPort<IRenneTiaService>(BindingType));
            if (IsStartingQueryService)
            {
                _queryService = new QueryServiceRuntime { IsStartingLogger = false, IsStartingManagementService = false, IsSettingUnhandledExceptionMode = false, HostName = HostName, Preferences = Preferences };
                _queryService.Start();
            }
        }

        protected override void StopCore()
        {
            if (_queryService != null)
            {
                _queryService.Stop();
                _queryService = null;
            }
            base.StopCore();
        }
    }
}
