using Prism.Web.AppServices;
using Prism.Web.Server;
using Xunit;

public class ServiceTests
{
	// Job: the login API (LoginUtils.HandleLoginAPI, as Maestro.Web.Login calls it) answers its result as JSON.
	[Fact]
	public void LoginApiAnswersItsResult()
	{
		UsersTests.NewUser("lou@example.com", "pw");
		var request = WebSite.Request("POST", "http://127.0.0.1/api/login", "{\"username\":\"lou@example.com\",\"password\":\"pw\",\"key\":\"k\"}", null, "application/json");
		LoginUtils.HandleLoginAPI(request.Context);
		Assert.Contains("\"success\":true", request.Output);
	}

	// Job: a user's profile (UsersService.GetUser) is read by signed-in callers only.
	[Fact]
	public void UserProfileNeedsSignIn()
	{
		var ida = UsersTests.NewUser("ida@example.com", "pw");
		WebSite.Request("GET", "http://127.0.0.1/api/users/get");
		Assert.Null(new UsersService().GetUser(ida.id));

		WebSite.SignedIn("admin");
		Assert.Contains("ida@example.com", UsersTests.Read(new UsersService().GetUser(ida.id)));
	}
}
