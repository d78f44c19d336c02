using Maestro.Web;
using Prism.Web.Server;
using Xunit;

public class LicenceTests
{
	// Licence gate: with no web licence (the Oxygen licence is not valid here) the default page sends
	// a signed-in caller to the no-licence page.
	[Fact]
	public void WithoutALicenceTheSiteAnswersWithTheLicencePage()
	{
		var request = WebSite.SignedIn("admin", "GET", "http://127.0.0.1/");
		new DefaultPageHttpHandler().ProcessRequest(request.Context);
		Assert.Equal(302, request.Context.Response.StatusCode);
		Assert.EndsWith(ApplicationUrls.NoLicensePath, request.Context.Response.RedirectLocation);
	}
}
