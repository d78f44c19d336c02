/*
 * Hosts the query service and mirrors ManagementServiceRuntime. Each runtime can start the other
 * as a child with the child's back-start flag off, so starting either one brings both up exactly
 * once. Stopping either one stops its child first. The child gets the same host name and the same
 * Preferences object. QueryService answers ping, version and restart itself and faults on every
 * table or query call.
 */
using System.IO;
using System.ServiceModel;
using Prism.Runtime.Base.Tools;
using RenneTia.ManagementService.Model;
using RenneTia.Server;
using RenneTia.Shared;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;

namespace RenneTia.QueryService.Model
{
    /// <summary>
    /// Hosts the query service on the query port of the preferences; starts the management
    /// runtime too unless told not to.
    /// </summary>
    public class QueryServiceRuntime : ServiceHostRuntime
    {
        /// <summary>
        /// Set only while this runtime has started a child. It stays null when
        /// IsStartingManagementService is false, and again after StopCore.
        /// </summary>
        ManagementServiceRuntime _managementService;

        public bool IsStartingManagementService { get; set; } = true;

        public ServerPreferences Preferences { get; set; } = new ServerPreferences();

        protected override void StartCore()
        {
            base.StartCore();
            // The restart callback stops and starts this runtime, and through StopCore and
            // StartCore its management child as well.
            Open<IQueryService>(new QueryService(() => { Stop(); Start(); }), Preferences.QueryServiceTcpPort);
            if (IsStartingManagementService)
            {
                // IsStartingQueryService is off so the child does not start a query runtime back,
                // which would repeat without end. The logger and exception mode are left to this
                // runtime.
                _managementService = new ManagementServiceRuntime { IsStartingLogger = false, IsStartingQueryService = false, IsSettingUnhandledExceptionMode = false, HostName = HostName, Preferences = Preferences };
                _managementService.Start();
            }
        }

        protected override void StopCore()
        {
            // The child stops before the base host closes. Nulling it makes a second StopCore skip
            // it and makes the next StartCore build a fresh child.
            if (_managementService != null)
            {
                _managementService.Stop();
                _managementService = null;
            }
            base.StopCore();
        }
    }

    /// <summary>
    /// Query service of the server. Queries run in the cube engine, which is not part of this
    /// tree: no cube is loaded, so every query answers AbacusDBNotFoundFault.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class QueryService : IQueryService
    {
        readonly System.Action _restart;

        public QueryService(System.Action restart) { _restart = restart; }

        public bool Ping() { return true; }

        public string GetVersion() { return typeof(QueryService).Assembly.GetName().Version.ToString(); }

        public void Restart(string key)
        {
            // This key is the hash of "IQueryService", so it differs from the management service's
            // restart key.
            if (key != StringTools.Hash_old(typeof(IQueryService).Name))
                throw new FaultException("Invalid restart key.");
            // Queued so the reply leaves before the callback stops this host.
            if (_restart != null)
                System.Threading.ThreadPool.QueueUserWorkItem(_ => _restart());
        }

        public Stream GetTablePreview(string cloudID, string tableName, int start, int numberOfRows) { return NotLoaded<Stream>(cloudID); }
        public Stream GetQueryPreview(string cloudID, string commandText, long offset, long numberOfRows) { return NotLoaded<Stream>(cloudID); }
        public long GetQueryNumberOfRows(string database, string cloudID, string commandText) { return NotLoaded<long>(cloudID); }

        /// <summary>
        /// For example, cloudID "sales" throws AbacusDBNotFoundFault with "Cube 'sales' is not
        /// loaded."; a null id prints as empty.
        /// </summary>
        static T NotLoaded<T>(string cloudID)
        {
            string message = string.Format("Cube '{0}' is not loaded.", cloudID);
            throw new FaultException<AbacusDBNotFoundFault>(new AbacusDBNotFoundFault(message), message);
        }
    }
}
