/*
 * Runs a Captcha subclass against a one-shot local HTTP listener in place of the verification
 * service. The listener captures the posted form and replies with a rejection.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Prism.PAS.Configuration;
using Prism.Web.AppServices.Http.Security;
using Xunit;

public class CaptchaTests
{
	private sealed class LocalCaptcha : Captcha
	{
		public string Url;
		protected override CaptchaSettings GetCaptchaSettings()
		{
			return new CaptchaSettings { Enabled = true, PrivateKey = "secret", VerificationUrl = Url };
		}
	}

	// Captcha job: the answer is posted with the private key to the verification service, whose first line decides.
	[Fact]
	public void VerificationServiceDecidesTheChallenge()
	{
		// Binding to port 0 lets the OS pick a free port, and the probe is stopped so that
		// HttpListener can claim that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		string posted = null;
		var server = Task.Run(() =>
		{
			var context = listener.GetContext();
			// GetContext blocks until the captcha posts, and the body is kept for the assertions
			// below.
			using (var reader = new StreamReader(context.Request.InputStream)) posted = reader.ReadToEnd();
			using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write("false\nincorrect-captcha-sol");
		});

		var captcha = new LocalCaptcha { Url = "http://127.0.0.1:" + port + "/verify" };
		captcha.Initialize();
		bool passed = captcha.Challenge("c1", "wrong answer", "127.0.0.1");
		// The bounded wait also makes sure posted has been assigned before it is read.
		server.Wait(5000);
		listener.Stop();

		Assert.False(passed);
		Assert.Contains("privatekey=secret", posted);
		// Form encoding turns the space in the answer into a plus.
		Assert.Contains("response=wrong+answer", posted);
	}
}
