using System.ServiceModel.Activation;
using System.Web;
using System.Web.Routing;
using Prism.Web.Server;
using Xunit;

public class PostStatusTests
{
	// Job: an operation's status reaches the client for a POST under the site's host, as for a GET: the
	// users service's route (ServiceRoute with the web host factory, as InitAppRoutes adds it) hands a
	// POST to UsersService.Add, which answers 401 to a caller who is not signed in.
	[Fact]
	public void PostWhoseOperationSets401Answers401()
	{
		WebSite.Start();
		var route = new ServiceRoute("api/users", new WebServiceHostFactory(), typeof(UsersService));
		var request = WebSite.Request("POST", "http://127.0.0.1/api/users/add", "[{\"email\":\"eve@example.com\"}]", null, "application/json");
		var data = route.GetRouteData(new HttpContextWrapper(request.Context));
		data.RouteHandler.GetHttpHandler(new RequestContext(new HttpContextWrapper(request.Context), data)).ProcessRequest(request.Context);
		Assert.Equal(401, request.Context.Response.StatusCode);
	}
}
