/*
 * Tests the publish client and the saved-server model. The first test points `HttpRestClient` at
 * an in-process `HttpListener` on a free loopback port. A background thread answers exactly two
 * requests, one for `Validate` and one for `GetFolders`, and records the query string of the
 * validation call. The second test round-trips a `PublishServer` through XML, then checks its
 * address-and-user matching and that a copy gets a new identity.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Applications.Desktop.Common.ViewModels.Publish;
using Xunit;

namespace Prism.Applications.Desktop.Common.Tests
{
    public class PublishTests
    {
        // Publish dialog: login and folder list come from the web server's REST answers.
        [Fact]
        public void LoginAndFoldersAreReadFromTheServer()
        {
            int port;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            // Binding to port 0 lets the OS choose a free port. The probe is stopped so the
            // `HttpListener` can take that same port.
            probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
            string requested = null;
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                var server = new Thread(() =>
                {
                    // Exactly two requests are served, so a third client call would get no answer.
                    for (int i = 0; i < 2; i++)
                    {
                        var ctx = listener.GetContext();
                        string path = ctx.Request.Url.AbsolutePath;
                        // Only the validation request's query is kept, because that call carries
                        // the credentials under test.
                        if (path == "/validate") requested = ctx.Request.Url.Query;
                        byte[] body = Encoding.UTF8.GetBytes(path == "/validate"
                            ? "{\"IsValid\":true,\"CanUpload\":false}"
                            : "[{\"Path\":\"/Sales\"},{\"Path\":\"/Sales/2016\"}]");
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        // Closing the response ends it, so the client's read completes.
                        ctx.Response.Close();
                    }
                });
                server.Start();
                using (var client = new HttpRestClient("http://127.0.0.1:" + port))
                {
                    // The space, @ and & in the credentials exercise URL encoding: they become +,
                    // %40 and %26.
                    var user = client.Validate("a b@x.com", "p&w");
                    Assert.True(user.IsValid);
                    Assert.False(user.CanUpload);
                    Assert.Equal(new[] { "/Sales", "/Sales/2016" }, client.GetFolders("a b@x.com", "p&w").Select(f => f.Path));
                }
                // The join waits up to five seconds for the server thread, so `requested` is set
                // before it is asserted.
                server.Join(5000);
                // user and password travel URL-encoded
                Assert.Equal("?u=a+b%40x.com&p=p%26w", requested);
            }
        }

        // Servers list: a saved server reads back whole; duplicates match by address and user only.
        [Fact]
        public void SavedServerReadsBackAndMatchesByAddressAndUser()
        {
            var s = new PublishServer("http://host:8081", "Me@Corp.com", "secret") { IsRecent = true };
            var back = PublishServer.FromXml(s.GetXml());
            Assert.Equal(s.ID, back.ID);
            Assert.Equal("secret", back.Password);
            Assert.True(back.IsRecent);
            // The address is matched ignoring case and surrounding spaces, and the user ignoring
            // case. A different user fails even at the same address.
            Assert.True(back.EqualsByAddressAndUser(" HTTP://HOST:8081 ", "me@corp.com"));
            Assert.False(back.EqualsByAddressAndUser("http://host:8081", "other@corp.com"));
            // A copy made with `FromServer` gets a new ID and does not carry the recent flag.
            var copy = PublishServer.FromServer(s);
            Assert.NotEqual(s.ID, copy.ID);
            Assert.False(copy.IsRecent);
        }
    }
}
