/*
 * A single shared instance serves three contracts. Ping, version and info calls answer directly
 * from the assembly and the preferences. Preferences are read and replaced under one lock. Restart
 * runs a callback from the hosting runtime on a thread-pool worker. Every call that names a cube
 * passes the id from its CloudInfo or ECube to NotFound, which throws. Every build-type call goes
 * through Build, which also always throws. Upload drains and disposes the stream and hands back a
 * fresh key. Process and log calls that name no cube answer empty, false or -1 instead of
 * faulting.
 */
using System;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Prism.Runtime.Base.Tools;
using RenneTia.Shared;
using RenneTia.Shared.DataContext;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;

namespace RenneTia.ManagementService.Model
{
    /// <summary>
    /// The cube management service of the server. The cube engine (ElastiCube builds, the
    /// column store) is not part of this tree: the catalog starts empty, calls on a cube that is
    /// not in it answer RenneTiaNotFoundFault, and builds, after the licence check, answer
    /// AbacusDBfarmNotUpFault.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RenneTiaService : IRenneTiaService, ICloudTestingService, IManagementEventsService
    {
        /// <summary>
        /// Callback from the host. ManagementServiceRuntime passes one that stops and then starts
        /// the runtime. It may be null, which Restart checks.
        /// </summary>
        readonly Action _restart;
        /// <summary>
        /// ConcurrencyMode.Multiple lets calls run at once on this single instance, so every read
        /// and write of _preferences takes this lock.
        /// </summary>
        readonly object _sync = new object();
        ServerPreferences _preferences;

        public RenneTiaService(ServerPreferences preferences, Action restart)
        {
            _preferences = preferences;
            _restart = restart;
        }

        /// <summary>
        /// The object returned is the one held here, not a copy. Until SetPreferences replaces it,
        /// that is the same object as the runtime's Preferences.
        /// </summary>
        internal ServerPreferences Preferences { get { lock (_sync) return _preferences; } }

        public bool Ping() { return true; }

        public bool TestService() { return true; }

        // Management events: a client subscribes to be called back on cube changes; with no engine
        // the catalog never changes, so no subscriber is ever called back and none is kept.
        public void Subscribe()
        {
        }

        public void Unsubscribe()
        {
        }

        public string GetVersion() { return typeof(RenneTiaService).Assembly.GetName().Version.ToString(); }

        /// <summary>
        /// Only a caller that knows the service key (hash of the contract name) may restart it.
        /// </summary>
        public void Restart(string key)
        {
            // The expected key is the hash of the contract name "IRenneTiaService". Any other key
            // throws a plain FaultException and nothing restarts.
            if (key != StringTools.Hash_old(typeof(IRenneTiaService).Name))
                throw new FaultException("Invalid restart key.");
            // Queuing lets this call send its reply before the callback stops the host that is
            // serving it.
            if (_restart != null)
                ThreadPool.QueueUserWorkItem(_ => _restart());
        }

        public ServerInfo GetInfo()
        {
            // DataLocation goes through the locked property, so it reflects the latest
            // SetPreferences.
            return new ServerInfo { ServiceVersion = typeof(RenneTiaService).Assembly.GetName().Version, DataLocation = Preferences.DefaultDataDirectory };
        }

        public bool IsHeadquartersInitialized() { return true; }

        /// <summary>
        /// The invariant culture keeps the text the same whatever culture the server runs under.
        /// </summary>
        public string GetServerUniversalTime() { return DateTime.UtcNow.ToString(CultureInfo.InvariantCulture); }

        public ServerPreferences GetPreferences() { return Preferences; }

        public void SetPreferences(ServerPreferences preferences)
        {
            if (preferences == null) throw new FaultException<AbacusCatalogManagementFault>(new AbacusCatalogManagementFault("No preferences."), "No preferences.");
            // Only this instance sees the new object. The runtime's Preferences, which a restart
            // hands to the next service it creates, keeps the old reference.
            lock (_sync) _preferences = preferences;
        }

        public CloudMetaData[] GetAllClouds() { return new CloudMetaData[0]; }

        public ECube[] GetCubes() { return new ECube[0]; }

        public bool HasCloud(string cloudID) { return false; }

        /// <summary>
        /// A null CloudInfo or ECube gives a null id, which string.Format prints as empty. For
        /// example, a null cloudInfo yields "Cube '' not found." and GetCubeMetadataOnly("sales")
        /// yields "Cube 'sales' not found."
        /// </summary>
        public int[] GetProcessIDs(CloudInfo cloudInfo) { return NotFound<int[]>(cloudInfo == null ? null : cloudInfo.CloudID); }
        public int[] GetProcessIDsV301(ECube ecube) { return NotFound<int[]>(Id(ecube)); }
        public ECube GetCubeMetadataOnly(string cloudID) { return NotFound<ECube>(cloudID); }
        /// <summary>
        /// NotFound&lt;object&gt; is used only to throw; its return value never arises.
        /// </summary>
        public void RemoveCloud(CloudInfo cloudInfo) { NotFound<object>(cloudInfo == null ? null : cloudInfo.CloudID); }
        public Stream GetCloudXML(CloudInfo cloudInfo) { return NotFound<Stream>(cloudInfo == null ? null : cloudInfo.CloudID); }
        public Stream GetCloudXmlCompressed(CloudInfo cloudInfo) { return NotFound<Stream>(cloudInfo == null ? null : cloudInfo.CloudID); }
        /// <summary>
        /// DateTime, bool and long results also never arise, because NotFound throws before
        /// returning.
        /// </summary>
        public DateTime GetCloudLastUpdateTime(CloudInfo cloudInfo) { return NotFound<DateTime>(cloudInfo == null ? null : cloudInfo.CloudID); }
        public string GetSchedulingXML(string cloudID) { return NotFound<string>(cloudID); }
        public void UpdateSchedulingXML(CloudInfo cloudInfo, string schedulingXml) { NotFound<object>(cloudInfo == null ? null : cloudInfo.CloudID); }
        public TableInfo GetTableInfo(string cloudID, string tableName) { return NotFound<TableInfo>(cloudID); }
        public bool TableExists(string cloudID, string tableName) { return NotFound<bool>(cloudID); }
        public long GetNumberOfRows(string cloudID, string tableName) { return NotFound<long>(cloudID); }
        public UserContext GetDataContext(string cloudID, string userName) { return NotFound<UserContext>(cloudID); }
        public void SetDataContext(string cloudID, string dataContext) { NotFound<object>(cloudID); }
        public void StartRenneTia(ECube ecube) { NotFound<object>(Id(ecube)); }
        public void StopRenneTia(ECube ecube) { NotFound<object>(Id(ecube)); }
        public void RestartRenneTia(ECube ecube, bool waitForStart) { NotFound<object>(Id(ecube)); }
        public void StopBuildCube(ECube ecube, bool waitForStop) { NotFound<object>(Id(ecube)); }
        public void Export(ECube ecube, string fileName) { NotFound<object>(Id(ecube)); }
        public void Detach(ECube ecube) { NotFound<object>(Id(ecube)); }
        public Stream GetQueryPreview(string cloudID, string commandText, int offset, int numberOfRows) { return NotFound<Stream>(cloudID); }
        public long GetQueryNumberOfRows(string database, string cloudID, string commandText) { return NotFound<long>(cloudID); }

        // No build has run on this server, so no process id is known.
        public string GetProcessStatus(int processID) { return null; }
        /// <summary>
        /// Log calls that take an ECube fault on the cube. Calls that take only a process id answer
        /// empty values for any id.
        /// </summary>
        public Stream GetLogXML(ECube ecube, int processID, int fromLogID) { return NotFound<Stream>(Id(ecube)); }
        public Stream GetLastLogXMLsV301(ECube ecube, int processID, int nextLogIdToFetch) { return NotFound<Stream>(Id(ecube)); }
        public string[] GetLastLogXMLs(int processID, int nextLogIdToFetch) { return new string[0]; }
        public bool IsProcessSucceededV301(ECube ecube, int processID) { return false; }
        public bool IsProcessSucceeded(int processID) { return false; }
        /// <summary>
        /// -1 is answered for every cube and process id.
        /// </summary>
        public int GetLastLogEntryID(ECube ecube, int processID) { return -1; }
        public int[] GetLastLogEntryIDs_byLogID(int processID, int fromLogID) { return new int[0]; }

        // Uploading a cube definition needs no engine; building it does.
        public string CreateCloudFullStep1(Stream cloudXml) { return Upload(cloudXml); }
        /// <summary>
        /// The zipped stream is not unpacked; it is drained exactly like the plain one.
        /// </summary>
        public string CreateCloudFullStep1Zipped(Stream zippedCloudXml) { return Upload(zippedCloudXml); }
        public bool IsDeltaDetected(string key, string cloudID) { return false; }
        /// <summary>
        /// Upload keeps nothing under its key, so there is nothing to abort.
        /// </summary>
        public void AbortCloudFullStep1(string key) { }
        /// <summary>
        /// The key from step 1 is not looked up; Build throws whatever key is given.
        /// </summary>
        public int CreateCloudFullStep2(string key, string cloudID, ProcessInfo processInfo) { return Build(); }
        public int CreateCloudFullStep2Synchronous(string key, string cloudID, ProcessInfo processInfo) { return Build(); }
        public int BuildCube(ECube ecube, ProcessInfo processInfo, bool isAsync) { return Build(); }
        /// <summary>
        /// Import and Attach discard Build's int; they exist only to raise its fault.
        /// </summary>
        public void Import(string fileName) { Build(); }
        public void Attach(string folder) { Build(); }

        /// <summary>
        /// Reads the stream to its end into Stream.Null, and the using disposes it. The key is a
        /// new Guid in "N" format: 32 hex digits with no hyphens.
        /// </summary>
        static string Upload(Stream stream)
        {
            using (stream) stream.CopyTo(Stream.Null);
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The licence is checked first. An unlicensed server gets a LicensingFault carrying
        /// license.State, and only a licensed one reaches the engine fault. The int return type
        /// fits the callers' signatures; the method never returns.
        /// </summary>
        static int Build()
        {
            var license = Prism.OxygenLicense.Instance;
            if (!license.HasValidLicense)
            {
                string message = "The server has no valid licence.";
                throw new FaultException<LicensingFault>(new LicensingFault(license.State, message), message);
            }
            throw new FaultException<AbacusDBfarmNotUpFault>(new AbacusDBfarmNotUpFault("The cube engine is not available."), "The cube engine is not available.");
        }

        static string Id(ECube ecube) { return ecube == null ? null : ecube.ID; }

        /// <summary>
        /// The generic return type lets one throwing helper sit in any return expression. Fault
        /// detail and reason share the same message.
        /// </summary>
        static T NotFound<T>(string cloudID)
        {
            string message = string.Format("Cube '{0}' not found.", cloudID);
            throw new FaultException<RenneTiaNotFoundFault>(new RenneTiaNotFoundFault(message), message);
        }
    }
}
