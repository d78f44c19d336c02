/*
 * Licence-state tests against OxygenLicense.Instance, a shared singleton whose state changes only
 * when Refresh is called. OxygenPort redirects the registry port setting to a free loopback port;
 * with no listener there the service reads as down, and after Answer a local HTTP listener serves
 * Body for the licence request. Each test sets up the port, optionally a body, refreshes and
 * checks State and Info; disposal stops the listener and restores the setting. The "Base"
 * collection keeps these tests from running in parallel against the shared singleton.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Prism;
using Prism.Licensing;
using Prism.Runtime.Base.Oxygen;
using Prism.Runtime.Base.Tools;
using Xunit;

namespace PrismRuntimeBaseTests
{
    /// <summary>
    /// Points the Oxygen port setting (OxygenTracking's registry value) at a free loopback port, where a
    /// test may answer /Prism.Oxygen/l/get with a given body; the setting is put back afterwards.
    /// </summary>
    public sealed class OxygenPort : IDisposable
    {
        /// <summary>
        /// Value found in the registry before the test, or null when there was none; Dispose puts
        /// it back.
        /// </summary>
        private readonly object _previous;
        private HttpListener _listener;
        /// <summary>
        /// Sent for the licence request; a test may change it between refreshes because the
        /// listener reads it on each request.
        /// </summary>
        public string Body = string.Empty;
        public readonly int Port;

        public OxygenPort()
        {
            // Binding to port 0 lets the system pick a free port; the probe is stopped at once so
            // the HTTP listener can take that port later.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var key = Settings())
            {
                _previous = key.GetValue(OxygenTracking.RegOxygenKey);
                key.SetValue(OxygenTracking.RegOxygenKey, Port.ToString(CultureInfo.InvariantCulture));
            }
        }

        private static RegistryKey Settings()
        {
            // CreateSubKey opens the key for writing and creates it when absent; each caller
            // disposes the key it gets.
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(OxygenTracking.RegFolderFenbeno);
        }

        public void Answer()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://localhost:" + Port + "/Prism.Oxygen/l/");
            _listener.Start();
            new Thread(() =>
            {
                try
                {
                    // Requests are served one at a time until Stop closes the listener, when
                    // GetContext throws and the catch ends the loop; IsBackground keeps the thread
                    // from holding the process open.
                    while (true)
                    {
                        var context = _listener.GetContext();
                        // The get path answers 200 with Body; other paths under the prefix answer
                        // 404 with no body.
                        byte[] bytes = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/Prism.Oxygen/l/get" ? Body : "");
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/Prism.Oxygen/l/get" ? 200 : 404;
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            // Clearing the field makes further calls, such as the one from Dispose after a test's
            // own Stop, do nothing.
            if (_listener != null) _listener.Close();
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
            using (var key = Settings())
            {
                // With no earlier value the setting is removed; false keeps DeleteValue from
                // throwing if it is already gone.
                if (_previous == null) key.DeleteValue(OxygenTracking.RegOxygenKey, false);
                else key.SetValue(OxygenTracking.RegOxygenKey, _previous);
            }
        }
    }

    [Collection("Base")]
    public class OxygenLicenseTests
    {
        /// <summary>
        /// A licence text in the form Prism.Licensing writes it (its own writer; the only key it needs
        /// is the machine id), for the given machine and expiry date.
        /// </summary>
        private static string LicenceText(string machine, string expires)
        {
            // The expiry is passed in as text so a test can make a licence valid far ahead or long
            // expired.
            string xml = "<License><Licence>L1</Licence><LicenseType>false</LicenseType><Customer>C1</Customer>" +
                         "<Machine>" + machine + "</Machine><ExpirationDate>" + expires + "</ExpirationDate>" +
                         "<User><Email>user@example.com</Email></User></License>";
            return DynamicLicensing.EncryptLicenseStr(xml, MachineID.Value);
        }

        [Fact]
        public void ServiceNotRunning_ReadsOxygenDown()
        {
            // Without Answer nothing listens on the port, so Refresh finds the service down and no
            // licence is valid, yet invalid-licence details are still available.
            using (new OxygenPort())
            {
                OxygenLicense.Instance.Refresh();
                Assert.Equal(OxygenLicensing.State.OxygenDown, OxygenLicense.Instance.State);
                Assert.False(OxygenLicense.Instance.HasValidLicense);
                Assert.NotNull(OxygenLicense.Instance.Info.GetInvalidLicenseDetails());
            }
        }

        [Fact]
        public void ServiceWithoutLicence_ReadsNotValid_AndUnreadableTextToo()
        {
            using (var oxygen = new OxygenPort())
            {
                // An empty Body is an answer with no licence; Info then reads an empty email and
                // default property values.
                oxygen.Answer();
                OxygenLicense.Instance.Refresh();
                Assert.Equal(OxygenLicensing.State.NotValid, OxygenLicense.Instance.State);
                Assert.Equal(string.Empty, OxygenLicense.Instance.Info.Email);
                Assert.Equal(0, OxygenLicense.Instance.Info.GetPropertyOrDefault("web_cntusrs", 0));

                // Text that is not a licence also reads as NotValid rather than making Refresh
                // fail.
                oxygen.Body = "not a licence";
                OxygenLicense.Instance.Refresh();
                Assert.Equal(OxygenLicensing.State.NotValid, OxygenLicense.Instance.State);
            }
        }

        [Fact]
        public void LicenceForAnotherMachine_ReadsNotValid_AndExpiredLicence_ReadsExpired()
        {
            using (var oxygen = new OxygenPort())
            {
                oxygen.Answer();
                // A licence built for another machine id is rejected as NotValid, and none of its
                // fields, such as the email, are taken over.
                oxygen.Body = LicenceText("OTHER-MACHINE", "2100-01-01T00:00:00");
                OxygenLicense.Instance.Refresh();
                Assert.Equal(OxygenLicensing.State.NotValid, OxygenLicense.Instance.State);
                Assert.Equal(string.Empty, OxygenLicense.Instance.Info.Email);

                // A licence for this machine whose date has passed reads Expired: its fields are
                // loaded, but no licence is valid and zero days are left rather than a negative
                // count.
                oxygen.Body = LicenceText(MachineID.Value, "2001-01-01T00:00:00");
                OxygenLicense.Instance.Refresh();
                Assert.Equal(OxygenLicensing.State.Expired, OxygenLicense.Instance.State);
                Assert.False(OxygenLicense.Instance.HasValidLicense);
                Assert.Equal("user@example.com", OxygenLicense.Instance.Info.Email);
                Assert.Equal(2001, OxygenLicense.Instance.Info.Expires.Year);
                Assert.Equal(0, OxygenLicense.Instance.Info.GetDaysToExpiration());
            }
        }

        [Fact]
        public void LicenseStateChange_FiresWhenARefreshFindsAnotherState()
        {
            var changes = new List<string>();
            // The handler gets the new state first, then the old, and records them as old>new.
            OxygenLicensing.ChangeStateEventHandler handler = (n, o, sender) => changes.Add(o + ">" + n);
            using (var oxygen = new OxygenPort())
            {
                oxygen.Answer();
                // This first Refresh, before subscribing, absorbs any state left by earlier tests,
                // so the handler hears only changes made here.
                OxygenLicense.Instance.Refresh();
                OxygenLicense.Instance.Info.LicenseStateChange += handler;
                try
                {
                    // The same answer again keeps the state at NotValid, so no event is raised.
                    OxygenLicense.Instance.Refresh();
                    oxygen.Stop();
                    // reading the state does not ask the service again
                    Assert.Equal(OxygenLicensing.State.NotValid, OxygenLicense.Instance.State);
                    Assert.Empty(changes);

                    OxygenLicense.Instance.Refresh();
                    // The refresh after Stop finds nothing listening and moves NotValid to
                    // OxygenDown, raising the event once.
                    Assert.Equal(new[] { "NotValid>OxygenDown" }, changes);
                }
                finally
                {
                    // Info belongs to the shared singleton, so a handler left attached would keep
                    // adding to this list during later tests.
                    OxygenLicense.Instance.Info.LicenseStateChange -= handler;
                }
            }
        }
    }
}
