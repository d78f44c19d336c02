/*
 * Starts the aggregated management and query services in process on loopback TCP ports and calls
 * them through NetTcp clients. Each test uses its own pair of ports so the hosts of different
 * tests do not collide. Each stops the runtime in a finally block, so a failed assertion still
 * releases the ports. Cube calls are checked to fault with typed details when there is no engine
 * or licence.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading;
using RenneTia.Server;
using RenneTia.Shared;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using Xunit;

namespace RenneTia.Server.Tests
{
    public class ServerHostTests
    {
        static AggregatedServiceRuntime StartOnLoopback(int managementPort, int queryPort)
        {
            var runtime = new AggregatedServiceRuntime();
            foreach (var r in new ServiceHostRuntime[] { runtime.ManagementService, runtime.QueryService })
            {
                r.HostName = "127.0.0.1";
            }
            runtime.ManagementService.Preferences.ManagementServiceTcpPort = managementPort;
            runtime.QueryService.Preferences.QueryServiceTcpPort = queryPort;
            runtime.Start();
            return runtime;
        }

        [Fact]
        public void InProcessHostAnswersManagementAndQueryCallsOnLoopback()
        {
            var runtime = StartOnLoopback(18710, 18711);
            try
            {
                using (var client = RenneTiaClient<IRenneTiaService>.CreateClient(BindingType.NetTcp, "127.0.0.1:18710"))
                {
                    Assert.True(client.Ping(true));
                    Assert.Empty(client.Service.GetAllClouds());
                    // The preferences read back over the wire report the management port set in
                    // StartOnLoopback.
                    Assert.Equal(18710, client.Service.GetPreferences().ManagementServiceTcpPort);
                }
                using (var query = RenneTiaClient<IQueryService>.CreateClient(BindingType.NetTcp, "127.0.0.1:18711"))
                {
                    Assert.True(query.Service.Ping());
                }
            }
            finally
            {
                runtime.Stop();
            }
            Assert.False(runtime.IsRunning);
        }

        [Fact]
        public void CubeCallsFaultWithoutEngineOrLicence()
        {
            var runtime = StartOnLoopback(18720, 18721);
            try
            {
                using (var client = RenneTiaClient<IRenneTiaService>.CreateClient(BindingType.NetTcp, "127.0.0.1:18720"))
                {
                    // Starting a cube with no engine available faults with a typed
                    // RenneTiaNotFoundFault.
                    Assert.Throws<FaultException<RenneTiaNotFoundFault>>(() => client.Service.StartRenneTia(new ECube("cube1")));
                }
                using (var client = RenneTiaClient<IRenneTiaService>.CreateClient(BindingType.NetTcp, "127.0.0.1:18720"))
                {
                    var fault = Assert.Throws<FaultException<LicensingFault>>(() => client.Service.BuildCube(new ECube("cube1"), new ProcessInfo(ProcessType.Full), true));
                    // The licensing fault carries the process-wide licence state, so the expected
                    // value is read from the same OxygenLicense instance.
                    Assert.Equal(Prism.OxygenLicense.Instance.State, fault.Detail.LicenseState);
                }
            }
            finally
            {
                runtime.Stop();
            }
        }

        // The console lists a server's cubes through its management events client, which subscribes
        // at the server's management address.
        [Fact]
        public void ManagementEventsClientSubscribesAtTheManagementAddress()
        {
            var runtime = StartOnLoopback(18730, 18731);
            try
            {
                Exception fault = null;
                var started = new ManualResetEventSlim();
                var client = ManagementEventsClient.CreateClient(BindingType.NetTcp, "127.0.0.1:18730");
                // Faulted stores the error so the check after Dispose can show that nothing failed
                // while subscribing or unsubscribing.
                client.Faulted += (s, e) => fault = e.Args;
                client.BeforeClientInitialized += (s, e) => started.Set();
                // BeforeClientInitialized signals that the client has begun connecting, and up to
                // 30 seconds are allowed for it.
                Assert.True(started.Wait(TimeSpan.FromSeconds(30)));
                // Disposing waits for the first ping (the subscription) and unsubscribes; a call to
                // a service the host lacks is left unanswered here.
                Assert.True(System.Threading.Tasks.Task.Run(() => client.Dispose()).Wait(TimeSpan.FromSeconds(30)));
                Assert.Null(fault);
            }
            finally
            {
                runtime.Stop();
            }
        }

        [Fact]
        public void ApplicationLicenceCheckRefusesWithoutValidLicence()
        {
            Assert.False(Prism.OxygenLicense.Instance.HasValidLicense);
            // Validating Application throws LicenseException when the shared licence is not valid,
            // as asserted on the line above.
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(Application)));
        }
    }
}
