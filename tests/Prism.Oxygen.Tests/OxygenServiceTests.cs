/*
 * Runs the Oxygen service in-process and drives its REST endpoints over HTTP on localhost port
 * 18000. A subclass exposes the protected start and stop hooks, so no service control manager is
 * needed. With no licence file, the licence endpoint returns an empty body with the licence
 * content type and the tracking posts are accepted. A probe service on port 18001 shows how
 * RunSafe turns thrown exceptions into status codes and descriptions. Call returns error responses
 * instead of throwing, so every test can assert on any status.
 */
using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using Prism.Licensing;
using Prism.Oxygen.Controllers;
using Prism.Oxygen.Service;
using Xunit;

namespace Prism.Oxygen.Tests
{
    public class OxygenServiceTests
    {
        const string Base = "http://localhost:18000/Prism.Oxygen/";

        /// <summary>
        /// Calls the protected start and stop hooks directly; Start passes an empty argument array.
        /// </summary>
        class TestedService : PrismOxygenService
        {
            public void Start() { OnStart(new string[0]); }
            public void Stop() { OnStop(); }
        }

        /// <summary>
        /// POST bodies go out as UTF-8 text/plain with an explicit length; HttpWebRequest throws
        /// WebException for error statuses, and the filter returns the attached response, so only
        /// failures with no response at all still throw.
        /// </summary>
        static HttpWebResponse Call(string method, string url, string body = "")
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            if (method == "POST")
            {
                request.ContentType = "text/plain";
                var bytes = Encoding.UTF8.GetBytes(body);
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            try { return (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { return (HttpWebResponse)e.Response; }
        }

        /// <summary>
        /// Disposes the response once the status is read, so the connection is released.
        /// </summary>
        static HttpStatusCode Status(string method, string url, string body = "")
        {
            using (var response = Call(method, url, body))
                return response.StatusCode;
        }

        /// <summary>
        /// Takes ownership of the response and disposes it together with the reader.
        /// </summary>
        static string Read(HttpWebResponse response)
        {
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        [Fact]
        public void ServiceWithoutLicenceServesNoLicenceAndAcceptsTracking()
        {
            // Creates the directory named by CommonApplicationDataSisene before start, while the
            // licence file itself must stay absent.
            Directory.CreateDirectory(LicenseManagement.CommonApplicationDataSisene);
            Assert.False(File.Exists(LicenseManagement.LicenceFile));
            var service = new TestedService();
            service.Start();
            try
            {
                // Start is expected to leave an opened WCF host in ServiceHost.
                Assert.Equal(CommunicationState.Opened, service.ServiceHost.State);
                using (var response = Call("GET", Base + "l/get"))
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal(LicenseManagement.ContentType, response.ContentType);
                    Assert.Equal(string.Empty, Read(response));
                }
                // Refresh answers 200 even when there is no licence to load.
                Assert.Equal(HttpStatusCode.OK, Status("POST", Base + "l/refresh"));
                // what Prism.OxygenTracking posts; the service takes it (forwarding is switched off in PushTrack)
                Assert.Equal(HttpStatusCode.OK, Status("POST", Base + "t/push", "[{\"action\":\"ecfopen\"}]"));
                Assert.Equal(HttpStatusCode.OK, Status("POST", Base + "t/pushm", "{\"campaignid\":\"1839\"}"));
                // The update check is expected to answer 500 in this setup.
                Assert.Equal(HttpStatusCode.InternalServerError, Status("GET", Base + "u/check"));
            }
            finally
            {
                service.Stop();
            }
            // Stop is expected to release the host and leave ServiceHost null.
            Assert.Null(service.ServiceHost);
        }

        [Fact]
        public void RejectedLicenceTextIsNotStored()
        {
            Directory.CreateDirectory(LicenseManagement.CommonApplicationDataSisene);
            // Text that is not a licence is expected to be rejected without writing the licence
            // file, and the controller keeps serving an empty licence.
            LicenseController.Instance.SetLicense("not a licence");
            Assert.False(File.Exists(LicenseManagement.LicenceFile));
            Assert.Equal(string.Empty, LicenseController.Instance.GetOxygenLicense());
        }

        [ServiceContract]
        public interface IProbe
        {
            /// <summary>
            /// The UriTemplate binds the code query value to the int parameter.
            /// </summary>
            [OperationContract, WebGet(UriTemplate = "fail?code={code}")]
            void Fail(int code);
        }

        public class Probe : WebServiceBase, IProbe
        {
            public void Fail(int code)
            {
                // Code 0 throws a plain exception and any other code a WebProtocolException with
                // that status, so both paths through RunSafe can be compared.
                RunSafe(() =>
                {
                    if (code == 0)
                        throw new InvalidOperationException("boom");
                    throw new WebProtocolException((HttpStatusCode)code, "no such dashboard");
                });
            }
        }

        [Fact]
        public void FailuresBecomeHttpStatusCodes()
        {
            // WebServiceHost adds the web HTTP endpoint for the contract by itself, so no
            // configuration is needed.
            var host = new WebServiceHost(typeof(Probe), new Uri("http://localhost:18001/probe/"));
            host.Open();
            try
            {
                using (var response = Call("GET", "http://localhost:18001/probe/fail?code=404"))
                {
                    Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
                    // The exception message comes back as the status description, both for the
                    // chosen status and for the 500 from a plain exception.
                    Assert.Equal("no such dashboard", response.StatusDescription);
                }
                using (var response = Call("GET", "http://localhost:18001/probe/fail?code=0"))
                {
                    Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                    Assert.Equal("boom", response.StatusDescription);
                }
            }
            finally
            {
                // Closing in finally frees port 18001 even when an assertion fails.
                host.Close();
            }
        }
    }
}
