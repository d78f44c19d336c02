/*
 * Covers Tracker, which keeps usage counters and posts them when pushed, the JavaScript header,
 * the client resource watcher and the licence defaults when no licence is installed. In the
 * tracker test an HttpListener on a background task plays the receiving service. The order is
 * listener start, Tracker.Start, the counts, Push, Stop, and then a wait for the requests it
 * received.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Prism.Runtime.Base;
using Xunit;

namespace Prism.Web.Tests
{
    public class WebTests
    {
        [Fact]
        public void TrackerPushesUsageCountersToOxygenThenMarketo()
        {
            // Before Tracker.Start, Increase throws, so counting needs the tracker to be started
            // first.
            Assert.Throws<Exception>(() => Tracker.Increase("ann", "dash1", "opened-rt", "firefox"));

            // stands in for the Oxygen service on its default port (Prism.OxygenTracking posts to localhost:8000)
            using (var oxygen = new HttpListener())
            {
                oxygen.Prefixes.Add("http://localhost:8000/Prism.Oxygen/t/");
                oxygen.Start();
                var received = Task.Run(() =>
                {
                    var requests = new List<KeyValuePair<string, string>>();
                    // Exactly two posts are awaited, push and then pushm. GetContext blocks, so if
                    // a post is missing the task keeps waiting until the 20-second wait below
                    // fails.
                    for (int i = 0; i < 2; i++)
                    {
                        var context = oxygen.GetContext();
                        using (var reader = new StreamReader(context.Request.InputStream))
                            requests.Add(new KeyValuePair<string, string>(context.Request.Url.AbsolutePath, reader.ReadToEnd()));
                        context.Response.Close();
                    }
                    return requests;
                });

                Tracker.Start();
                try
                {
                    Tracker.Increase("ann", "dash1", "opened-rt", "firefox");
                    Tracker.Increase("ann", "dash1", "opened-rt", "firefox");
                    Tracker.Push();
                }
                finally
                {
                    Tracker.Stop();
                }

                Assert.True(received.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal("/Prism.Oxygen/t/push", received.Result[0].Key);
                // The two Increase calls have the same user, resource, counter and browser, so
                // they merge into one entry whose opened-rt count is 2.
                var counter = (obj)((arr)obj.FromJson(received.Result[0].Value))[0];
                Assert.Equal(2L, Convert.ToInt64(counter["opened-rt"]));
                Assert.Equal("ann", counter["webuser"]);
                Assert.Equal("dash1", counter["rsrc"]);
                Assert.Equal("/Prism.Oxygen/t/pushm", received.Result[1].Key);
                Assert.Equal("1839", obj.FromJson(received.Result[1].Value)["campaignid"]);
            }
        }

        [Fact]
        public void HeaderCarriesBuildBrandAndLicenceFlagsAndWatcherThrottlesChanges()
        {
            var header = new StringWriter();
            new PrismJavascriptHeader().WriteTo(header);
            Assert.StartsWith("var DEBUG = false;", header.ToString());
            // outside a web request there is no server address; no custom branding is configured
            Assert.Contains("prism.server={address: \"\"};", header.ToString());
            Assert.Contains("prism.branding = { product: \"" + AppStatics.Product + "\"", header.ToString());
            Assert.Contains("isLicenseRequired: \"" + AppStatics.IsLicenseRequired + "\"", header.ToString());

            // off the test's synchronization context, where System.Reactive (behind the Rx v1 stand-in) would post the handler attach
            Task.Run(() =>
            {
                var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
                int changes = 0;
                // The count is changed with Interlocked because the handler can run on a thread
                // other than this task's.
                var watcher = new ClientResourceWatcher(folder, (s, e) => Interlocked.Increment(ref changes));
                watcher.Start();
                // The first pause lets the watcher begin listening before the writes. The
                // 2.5-second pause lets the three writes settle into the single report asserted
                // below.
                Thread.Sleep(300);
                for (int i = 0; i < 3; i++)
                    File.WriteAllText(Path.Combine(folder, i + ".xml"), "<App />");
                Thread.Sleep(2500);
                // a burst of changes is reported once
                Assert.Equal(1, changes);
            }).GetAwaiter().GetResult();
        }

        [Fact]
        public void WebLicenceLimitsWithoutALicence()
        {
            Assert.False(License.IsValid);
            // Without a licence the limits depend on whether the build requires one: 0 users when
            // it does and 9999 when it does not.
            if (AppStatics.IsLicenseRequired)
            {
                // nothing granted: no users, no anonymous access, no rebranding
                Assert.Equal(0, License.UserLimit);
                Assert.False(License.AllowAnonymous || License.CanRebrand);
            }
            else
                Assert.Equal(9999, License.UserLimit);
            // DataFolder sits under the common application data folder, inside the brand's company
            // subfolder.
            Assert.StartsWith(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Prism.Runtime.Common.Resources.Branding.Brand.Folder_company), FileSystemProxy.DataFolder);
        }
    }
}
