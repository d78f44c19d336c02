/*
 * Runs CloudManager and CloudTestManager against an in-process WCF service on a loopback port.
 * FakeCubeService answers each call with a value derived from its arguments, so one assertion
 * checks both that the manager reached the expected operation and how it shaped the reply; the
 * operations the fake does not expect throw NotSupportedException. A test that needs a server
 * picks a free port, opens the three contracts on it through Host, talks to it, and closes the
 * host in a finally block. The last test opens no host, so using the manager must fail.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using Xunit;

namespace Abacus.Tests
{
    /// <summary>
    /// InstanceContextMode.Single is needed because Host hands this very object to ServiceHost, and
    /// WCF will not open a host built on an instance otherwise. It also means every call in one
    /// test reaches the same object and its Version.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    class FakeCubeService : IRenneTiaService, IQueryService, ICloudTestingService
    {
        /// <summary>
        /// Returned by GetInfo. It is 1.5 by default, and the V2 test sets 2.1; the tests expect
        /// IsServiceV2 to be false and true for these.
        /// </summary>
        public Version Version = new Version(1, 5);
        public bool TestService() { return true; }
        public bool Ping() { return true; }
        public ServerInfo GetInfo() { return new ServerInfo { ServiceVersion = Version }; }

        /// <summary>
        /// Builds a tab-separated preview: a header, then one row per index from offset up to
        /// offset + numberOfRows - 1, named cloudID plus the index. Values are written escaped:
        /// index 1 gets the two characters backslash and N, and every other index gets v, a
        /// backslash, t and the index. This lets the tests check that the loader turns the first
        /// into DBNull and the second into a real tab.
        /// </summary>
        public Stream GetQueryPreview(string cloudID, string commandText, long offset, long numberOfRows)
        {
            var text = new StringBuilder("Name\tValue\n");
            for (long i = offset; i < offset + numberOfRows; i++) text.Append(cloudID + i + "\t" + (i == 1 ? "\\N" : "v\\t" + i) + "\n");
            return new MemoryStream(Encoding.UTF8.GetBytes(text.ToString()));
        }

        /// <summary>
        /// Puts v1- in front before forwarding. A Name starting with v1- shows that the manager
        /// called this int overload, as the first test expects, while the second test's plain cube4
        /// shows the long overload was used.
        /// </summary>
        public Stream GetQueryPreview(string cloudID, string commandText, int offset, int numberOfRows)
        {
            return GetQueryPreview("v1-" + cloudID, commandText, (long)offset, numberOfRows);
        }

        /// <summary>
        /// Returns the command's length, so SELECT 1 gives 8.
        /// </summary>
        public long GetQueryNumberOfRows(string database, string cloudID, string commandText) { return commandText.Length; }
        /// <summary>
        /// Operations ending in V301 throw, so if the manager called one of them in these tests,
        /// the call would fail with a WCF fault instead of returning a value.
        /// </summary>
        public Stream GetLastLogXMLsV301(ECube ecube, int processID, int nextLogIdToFetch) { throw new NotSupportedException(); }
        /// <summary>
        /// Gives two Log elements, one per argument, so the test counts two.
        /// </summary>
        public string[] GetLastLogXMLs(int processID, int nextLogIdToFetch) { return new[] { "<Log id=\"" + nextLogIdToFetch + "\"/>", "<Log id=\"" + processID + "\"/>" }; }
        public int[] GetProcessIDsV301(ECube ecube) { throw new NotSupportedException(); }
        /// <summary>
        /// Returns the CloudID's length as the only ID; the test expects 4, the length of cube.
        /// </summary>
        public int[] GetProcessIDs(CloudInfo cloudInfo) { return new[] { cloudInfo.CloudID.Length }; }
        public bool IsProcessSucceededV301(ECube ecube, int processID) { throw new NotSupportedException(); }
        /// <summary>
        /// Only process 7 counts as succeeded.
        /// </summary>
        public bool IsProcessSucceeded(int processID) { return processID == 7; }
        public int GetLastLogEntryID(ECube ecube, int processID) { throw new NotSupportedException(); }
        /// <summary>
        /// The test expects 9 from these three IDs: the largest of them, neither the first nor the
        /// last.
        /// </summary>
        public int[] GetLastLogEntryIDs_byLogID(int processID, int fromLogID) { return new[] { 3, 9, 4 }; }
        // operations of the contracts that CloudManager does not call
        public Stream GetTablePreview(string cloudID, string tableName, int start, int numberOfRows) { throw new NotSupportedException(); }
        public void AbortCloudFullStep1(string key) { throw new NotSupportedException(); }
        public void Attach(string folder) { throw new NotSupportedException(); }
        public int BuildCube(ECube ecube, ProcessInfo processInfo, bool isAsync) { throw new NotSupportedException(); }
        public string CreateCloudFullStep1(Stream cloudXml) { throw new NotSupportedException(); }
        public string CreateCloudFullStep1Zipped(Stream zippedCloudXml) { throw new NotSupportedException(); }
        public int CreateCloudFullStep2(string key, string cloudID, ProcessInfo processInfo) { throw new NotSupportedException(); }
        public int CreateCloudFullStep2Synchronous(string key, string cloudID, ProcessInfo processInfo) { throw new NotSupportedException(); }
        public void Detach(ECube ecube) { throw new NotSupportedException(); }
        public void Export(ECube ecube, string fileName) { throw new NotSupportedException(); }
        public CloudMetaData[] GetAllClouds() { throw new NotSupportedException(); }
        public DateTime GetCloudLastUpdateTime(CloudInfo cloudInfo) { throw new NotSupportedException(); }
        public Stream GetCloudXML(CloudInfo cloudInfo) { throw new NotSupportedException(); }
        public Stream GetCloudXmlCompressed(CloudInfo cloudInfo) { throw new NotSupportedException(); }
        public ECube GetCubeMetadataOnly(string cloudID) { throw new NotSupportedException(); }
        public ECube[] GetCubes() { throw new NotSupportedException(); }
        public RenneTia.Shared.DataContext.UserContext GetDataContext(string cloudID, string userName) { throw new NotSupportedException(); }
        public Stream GetLogXML(ECube ecube, int processID, int fromLogID) { throw new NotSupportedException(); }
        public long GetNumberOfRows(string cloudID, string tableName) { throw new NotSupportedException(); }
        public ServerPreferences GetPreferences() { throw new NotSupportedException(); }
        public string GetProcessStatus(int processID) { throw new NotSupportedException(); }
        public string GetSchedulingXML(string cloudID) { throw new NotSupportedException(); }
        public string GetServerUniversalTime() { throw new NotSupportedException(); }
        public TableInfo GetTableInfo(string cloudID, string tableName) { throw new NotSupportedException(); }
        public bool HasCloud(string cloudID) { throw new NotSupportedException(); }
        public void Import(string fileName) { throw new NotSupportedException(); }
        public bool IsDeltaDetected(string key, string cloudID) { throw new NotSupportedException(); }
        public bool IsHeadquartersInitialized() { throw new NotSupportedException(); }
        public void RemoveCloud(CloudInfo cloudInfo) { throw new NotSupportedException(); }
        public void RestartRenneTia(ECube ecube, bool waitForStart) { throw new NotSupportedException(); }
        public void SetDataContext(string cloudID, string dataContext) { throw new NotSupportedException(); }
        public void SetPreferences(ServerPreferences preferences) { throw new NotSupportedException(); }
        public void StartRenneTia(ECube ecube) { throw new NotSupportedException(); }
        public void StopBuildCube(ECube ecube, bool waitForStop) { throw new NotSupportedException(); }
        public void StopRenneTia(ECube ecube) { throw new NotSupportedException(); }
        public bool TableExists(string cloudID, string tableName) { throw new NotSupportedException(); }
        public void UpdateSchedulingXML(CloudInfo cloudInfo, string schedulingXml) { throw new NotSupportedException(); }
        public string GetVersion() { throw new NotSupportedException(); }
        public void Restart(string key) { throw new NotSupportedException(); }
    }

    public class CloudManagerTests
    {
        /// <summary>
        /// Gets a free loopback port by binding port 0, reads the port the system assigned, and
        /// releases it for the host or client to use.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Exposes the three contracts on one port, with the HTTP binding and address that
        /// WcfBindings builds for each contract. It opens the host before returning so that clients
        /// can connect at once.
        /// </summary>
        static ServiceHost Host(FakeCubeService service, int port)
        {
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(IRenneTiaService), WcfBindings.GetBinding<IRenneTiaService>(BindingType.HTTP, true),
                WcfBindings.GetEndPointAddressUri<IRenneTiaService>(BindingType.HTTP, "127.0.0.1", port));
            host.AddServiceEndpoint(typeof(IQueryService), WcfBindings.GetBinding<IQueryService>(BindingType.HTTP, true),
                WcfBindings.GetEndPointAddressUri<IQueryService>(BindingType.HTTP, "127.0.0.1", port));
            host.AddServiceEndpoint(typeof(ICloudTestingService), WcfBindings.GetBinding<ICloudTestingService>(BindingType.HTTP, true),
                WcfBindings.GetEndPointAddressUri<ICloudTestingService>(BindingType.HTTP, "127.0.0.1", port));
            host.Open();
            return host;
        }

        [Fact]
        public void CloudManager_TalksToV1ServerOverWcf()
        {
            int port = FreePort();
            var host = Host(new FakeCubeService(), port);
            try
            {
                using (var manager = new CloudManager(BindingType.HTTP, "127.0.0.1:" + port, 0))
                {
                    // Value throws if IsServiceV2 is null, so this assertion also fails when the
                    // manager holds no version answer.
                    Assert.False(manager.IsServiceV2.Value);

                    var table = new DataTable();
                    table.Columns.Add("Name");
                    table.Columns.Add("Value");
                    // Offset 0 and three rows: the fake sends v1-cube0 with v\t0, v1-cube1 with
                    // \N, and v1-cube2 with v\t2, all escaped, and the asserts below check the
                    // unescaped results.
                    manager.LoadDataTable(table, "cube", "SELECT 1", 0, 3);
                    Assert.Equal(3, table.Rows.Count);
                    Assert.Equal("v\t2", table.Rows[2]["Value"]);
                    Assert.Equal("v1-cube0", table.Rows[0]["Name"]);
                    Assert.Equal(DBNull.Value, table.Rows[1]["Value"]);

                    Assert.Equal(8, manager.GetQueryNumberOfRows("db", "cube", "SELECT 1"));
                    Assert.Equal(2, manager.GetLastLogXMLs(new ECube("cube"), 5, 1).Elements("Log").Count());
                    Assert.Equal(9, manager.GetLastLogEntryID(new ECube("cube"), 5));
                    Assert.True(manager.IsProcessSucceeded(new ECube("cube"), 7));
                    Assert.Equal(new[] { 4 }, manager.GetProcessIDs(new CloudInfo("cube", "cube", "Cube")));
                }
            }
            finally
            {
                // Closed in finally so that a failing assertion still frees the port and the
                // singleton service.
                host.Close();
            }
        }

        [Fact]
        public void V2Server_PreviewsThroughQueryService_AndTestingChannelOpens()
        {
            int port = FreePort();
            var host = Host(new FakeCubeService { Version = new Version(2, 1) }, port);
            try
            {
                using (var manager = new CloudManager(BindingType.HTTP, "127.0.0.1:" + port, -1))
                {
                    Assert.True(manager.IsServiceV2.Value);
                    var table = new DataTable();
                    table.Columns.Add("Name");
                    table.Columns.Add("Value");
                    // Offset 4 and two rows give cube4 and cube5; index 1 is never reached, so no
                    // value is null.
                    manager.LoadDataTable(table, "cube", "SELECT 1", 4, 2);
                    Assert.Equal(new object[] { "cube4", "v\t4" }, table.Rows[0].ItemArray);
                }
                // Opens a second client on the same host; its cloudTestManager channel reaches the
                // fake's TestService, which returns true.
                using (var testing = new CloudTestManager(BindingType.HTTP, "127.0.0.1", port))
                {
                    Assert.True(testing.cloudTestManager.TestService());
                }
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void CloudManager_UnreachableServerThrows()
        {
            // Nothing listens on this freshly freed port. Building the manager must not throw;
            // only using it should.
            var manager = new CloudManager(BindingType.HTTP, "127.0.0.1", FreePort());
            // ThrowsAny also accepts subclasses, such as the EndpointNotFoundException WCF may
            // raise when nothing listens.
            Assert.ThrowsAny<CommunicationException>(() => manager.cloudManager);
            // A null table must give an ArgumentException or a subclass of it, such as
            // ArgumentNullException.
            Assert.ThrowsAny<ArgumentException>(() => manager.LoadDataTable(null, "cube", "SELECT 1", 0, 1));
        }
    }
}
