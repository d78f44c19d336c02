/*
 * Wraps WCF client access to a remote service and its companion query service, and picks between
 * older and newer remote calls based on the version the server reports. The constructor only
 * stores the address, port and binding type. The cloudManager and queryService getters build each
 * channel on first use and ping it on every access, and they drop the channel when the ping fails.
 * IsServiceV2 asks the server once and caches the answer, and the data, log and process methods
 * branch on it. Close, also reached through Dispose, shuts both channels and their factories.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Data;
using System.IO;
using System.Xml;
using System.Threading;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.WCF;
using RenneTia.Shared.Types;
using System.Xml.Linq;
using Exceptions = Prism.Runtime.Base.Exceptions;

namespace Abacus
{
    /// <summary>
    /// Delegates cloud services of RenneTia
    /// </summary>
    public class CloudManager : IDisposable
    {
        /// <summary>
        /// Used by the three-argument constructor as both the user name and the password.
        /// </summary>
        internal static string DefaultUserPass = "monetdb";

        string _ip;
        int _port;
        /// <summary>
        /// Cached result of the version check; it stays null until IsServiceV2 has reached the
        /// server.
        /// </summary>
        bool? _isServiceV2;
        BindingType _connectionType;
        /// <summary>
        /// The factory is kept so Close can release it together with the IRenneTiaService
        /// channel.
        /// </summary>
        ChannelFactory<IRenneTiaService> _factory;

        IRenneTiaService _cloudManager;
        IQueryService _queryService;
        /// <summary>
        /// Kept beside the query channel so that a failed ping or Close can abort or close the
        /// factory as well.
        /// </summary>
        ChannelFactory<IQueryService> _queryFactory;

        public IQueryService queryService
        {
            get 
            {
                // A channel is created and opened only when none exists, including after a failed
                // ping has set the field back to null.
                if (_queryService == null)
                {
                    Binding binding = WcfBindings.GetBinding<IQueryService>(_connectionType, false);
                    // The query service listens one port above the main service; for example, port
                    // 8000 gives 8001.
                    EndpointAddress endPointAddress = WcfBindings.GetEndPointAddress<IQueryService>(_connectionType, _ip, _port+1);
                    ChannelFactory<IQueryService> channel = new ChannelFactory<IQueryService>(binding);
                    _queryFactory = channel;
                    _queryService = channel.CreateChannel(endPointAddress);
                    ((IClientChannel)_queryService).Open();
                }

                bool isSuccess = false;
                int count = 0;
                Exception exc = new Exception();
                // The condition allows a single attempt: count becomes 1 during the first pass, so
                // the loop ends whether the ping returned or threw.
                while (!isSuccess && count < 1)
                {
                    try
                    {
                        count++;
                        isSuccess = _queryService.Ping();
                        isSuccess = true;
                    }
                    catch (Exception e)
                    {
                        // On failure the channel and factory are aborted and cleared, so the next
                        // access builds fresh ones. The thread then waits count * 600 = 600 ms
                        // before the exception is rethrown below.
                        exc = e;
                        ((IClientChannel)_queryService).Abort();
                        _queryService = null;
                        if (_queryFactory != null)
                        {
                            _queryFactory.Abort();
                            _queryFactory = null;
                        }
                        Thread.Sleep(count * 600);
                    }
                }
                if (isSuccess)
                {
                    return _queryService;
                }
                else
                {
                    throw exc;
                }

            }
        }

        public IRenneTiaService cloudManager
        {
            get
            {
                // Uses the same lazy open and single ping as queryService, but on the configured
                // port and with TestService as the ping. A failure clears both _cloudManager and
                // _factory.
                if (_cloudManager == null)
                {
                    Binding binding = WcfBindings.GetBinding<IRenneTiaService>(_connectionType, false);
                    EndpointAddress endPointAddress = WcfBindings.GetEndPointAddress<IRenneTiaService>(_connectionType, _ip, _port);
                    _factory = new ChannelFactory<IRenneTiaService>(binding);
                    _cloudManager = _factory.CreateChannel(endPointAddress);
                    ((IClientChannel)_cloudManager).Open();
                }

                bool isSuccess = false;
                int count = 0;
                Exception exc = new Exception();
                while (!isSuccess && count < 1)
                {
                    try
                    {
                        count++;
                        isSuccess = _cloudManager.TestService();
                        isSuccess = true;
                    }
                    catch (Exception e)
                    {
                        exc = e;
                        ((IClientChannel)_cloudManager).Abort();
                        _cloudManager = null;
                        if (_factory != null)
                        {
                            _factory.Abort();
                            _factory = null;
                        }
                        Thread.Sleep(count * 600);
                    }
                }
                if (isSuccess)
                {
                    return _cloudManager;
                }
                else
                {
                    throw exc;
                }
            }
        }

        public CloudManager(BindingType connectionType, string ip, int port)
            : this(connectionType, ip, port, DefaultUserPass, DefaultUserPass)  
        {
        }

        public CloudManager(BindingType connectionType, string ip, int port, string username, string password)
        {
            // A non-positive port means none was given. The code first tries to read a port from
            // the address string, then falls back to the binding's default client port for the
            // main service.
            if (port <= 0)
            {
                // Get port from named pipe ip
                port = WcfBindings.TryGetPort(ip);
                if (port <= 0)
                {
                    port = WcfBindings.GetDefaultClientPort<IRenneTiaService>(connectionType);
                }
            }

            _ip = ip;
            _port = port;
            _connectionType = connectionType;
        }

        /// <summary>
        /// Returns the binding type for rennetia service
        /// </summary>
        public BindingType BindingType
        {
            get { return _connectionType; }
        }
        
        /// <summary>
        /// Returns true if the server is of version 2.0
        /// </summary>
        public bool? IsServiceV2
        {
            get
            {
                // The version is fetched only once; later reads return the cached value.
                if (!_isServiceV2.HasValue)
                {
                    // TestService runs outside the try, so an unreachable server throws here and
                    // leaves the cache empty for the next read.
                    cloudManager.TestService();
                    try
                    {
                        Version version = cloudManager.GetInfo().ServiceVersion;
                        // Any major version above 1 counts as version 2; for example, 2.0 and 3.1
                        // give true and 1.9 gives false.
                        _isServiceV2 = version.Major > 1;
                    }
                    catch
                    {
                        // If the server answered TestService but GetInfo fails, the server is
                        // treated as the older version.
                        _isServiceV2 = false;
                    }
                }
                return _isServiceV2;
            }
        }

        public void Close()
        {
            // The query channel and its factory are closed first. A timeout or communication error
            // aborts both instead, and after either path the fields are cleared.
            if (_queryService != null)
            {
                try
                {
                    ((IClientChannel)_queryService).Close();
                    _queryFactory.Close();
                }
                catch (TimeoutException)
                {
                    ((IClientChannel)_queryService).Abort();
                    _queryFactory.Abort();
                }
                catch (CommunicationException)
                {
                    ((IClientChannel)_queryService).Abort();
                    _queryFactory.Abort();
                }
                _queryService = null;
                _queryFactory = null;
            }
            // When no main channel was ever opened, there is nothing more to release.
            if (_cloudManager == null)
            {
                return;
            }
            // A timeout or communication error while closing aborts the main channel instead.
            try
            {
                ((IClientChannel)_cloudManager).Close();
                _cloudManager = null;
                _factory.Close();
                _factory = null;
            }
            catch (TimeoutException)
            {
                ((IClientChannel)_cloudManager).Abort();
            }
            catch (CommunicationException)
            {
                ((IClientChannel)_cloudManager).Abort();
            }
        }

        /// <summary>
        /// Copies each remaining reader row into the table as one object array sized to the
        /// reader's field count. Rows.Add rejects arrays longer than the table's column list, so
        /// the table needs at least as many columns as the result.
        /// </summary>
        void LoadDataTable(DataTable table, AbacusADO.AbacusDataReader reader)
        {
            while (reader.Read())
            {
                var values = new object[reader.FieldCount];
                reader.GetValues(values);
                table.Rows.Add(values);
            }
        }

        public void LoadDataTable(System.Data.DataTable table, string cloudID, string commandText, long offSet, long numberOfRows)
        {
            Exceptions.PrismNullArgumentException.VerifyNotNull(table, "table");
            Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(cloudID, "cloudID");
            Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(commandText, "commandText");

            // Newer servers are read through a separate AbacusConnection bound to the cloud, while
            // older ones are read through the main channel with the offset and row count passed as
            // int.
            if (IsServiceV2 != null)
            {
                if (IsServiceV2.Value)
                {
                    using (AbacusADO.AbacusConnection conn = new AbacusADO.AbacusConnection(_connectionType, _ip, -1, null, null, new ECube(cloudID)))
                    {
                        conn.Open();
                        using (StreamReader sw = new StreamReader(conn.abacusClient.GetQueryPreview(cloudID, commandText, offSet, numberOfRows)))
                        using (AbacusADO.AbacusDataReader reader = new AbacusADO.AbacusDataReader(sw))
                        {
                            LoadDataTable(table, reader);
                        }
                    }
                }
                else
                {
                    using (StreamReader sw = new StreamReader(cloudManager.GetQueryPreview(cloudID, commandText, (int)offSet, (int)numberOfRows)))
                    using (AbacusADO.AbacusDataReader reader = new AbacusADO.AbacusDataReader(sw))
                    {
                        LoadDataTable(table, reader);
                    }
                }
            }
        }

        public long GetQueryNumberOfRows(string database, string cloudID, string commandText)
        {
            if (IsServiceV2 != null)
            {
                if (IsServiceV2.Value)
                {
                    // Newer servers are queried through RenneTiaClient on the binding's default
                    // query-service port, not on the _port + 1 endpoint that queryService uses.
                    return RenneTiaClient<IQueryService>.InvokeFunction(_connectionType, _ip, WcfBindings.GetDefaultClientPort<IQueryService>(_connectionType),
                        null, null, qs => qs.GetQueryNumberOfRows(database, cloudID, commandText));
                }
                return this.cloudManager.GetQueryNumberOfRows(database, cloudID, commandText);
            }
            // -1 is returned when no version is known.
            return -1;
        }

        public XElement GetLastLogXMLs(ECube ecube, int processID, int nextLogIdToFetch)
        {
            // Starts as an empty Logs element. Newer servers replace it with the element read from
            // the returned stream; for older ones, each returned string is parsed and added as a
            // child.
            XElement logsElm = new XElement("Logs");

            if (this.IsServiceV2.Value)
            {
                using (Stream stream = cloudManager.GetLastLogXMLsV301(ecube, processID, nextLogIdToFetch))
                using (XmlReader xml = stream.CreateXmlReader())
                {
                     logsElm = XElement.Load(xml);
                }
            }
            else
            {
                string[] logs = cloudManager.GetLastLogXMLs(processID, nextLogIdToFetch);
                logsElm.Add(logs.Select(l =>
                {
                    return XElement.Parse(l);
                }));
            }

            return logsElm;
        }

        public int[] GetProcessIDs(CloudInfo cloudinfo)
        {
            // The newer call takes an ECube, built here from the cloud's ID and name.
            ECube cube = new ECube() { ID = cloudinfo.CloudID, Title = cloudinfo.CloudName };
            if (this.IsServiceV2.Value)
            {
                return this.cloudManager.GetProcessIDsV301(cube);
            }
            return this.cloudManager.GetProcessIDs(cloudinfo);
        }

        /// <summary>
        /// The method checks whether a process succeeded
        /// </summary>
        public bool IsProcessSucceeded(ECube ecube, int processID)
        {
            if (this.IsServiceV2.Value)
            {
                return this.cloudManager.IsProcessSucceededV301(ecube, processID);
            }
            return cloudManager.IsProcessSucceeded(processID);
        }

        /// <summary>
        /// The method gets the last log entry id of a process
        /// </summary>
        public int GetLastLogEntryID(ECube ecube, int processID)
        {
            if (this.IsServiceV2.Value)
            {
                return this.cloudManager.GetLastLogEntryID(ecube, processID);
            }
            // Older servers return entry IDs counted from log ID 0, and the largest one is
            // returned; an empty array makes Max throw InvalidOperationException.
            int[] ids = cloudManager.GetLastLogEntryIDs_byLogID(processID, 0);
            return ids.Max(); 
        }

        /// <summary>
        /// Disposes the object by terminating the connection to the cloud server
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }
}
