using Prism.Web.AppServices;
using Prism.Web.Server;
using Xunit;

public class DashboardTests
{
	internal const string Psmx = "<Prism><Pages><Sheet><Elements>" +
		"<Widget did='w1' title='Revenue' wt='chart'><Size Width='300' Height='200' /><Location X='10' Y='20' /></Widget>" +
		"</Elements></Sheet></Pages></Prism>";

	// Jobs: save a dashboard with its widget into a folder, list the dashboards (ObjectsService.Get) and
	// read one back with its widgets (ObjectsService.GetDashboard); other users do not see it.
	[Fact]
	public void SavedDashboardIsListedAndReadBackWithItsWidget()
	{
		WebSite.Start();
		var admin = AppControllers.User.TryGetByName("admin");
		var folder = AppControllers.SharedObjects.CreateTag(admin.id, "Sales");
		var saved = AppControllers.SharedObjects.CreateDashboard(admin.id, folder, "dsb-1", "Quarterly", Psmx);

		WebSite.SignedIn("admin");
		string list = UsersTests.Read(new ObjectsService().Get(0, 0, "dashboard", null, null));
		Assert.Contains("Quarterly", list);
		string read = UsersTests.Read(new ObjectsService().GetDashboard(saved.id));
		Assert.Contains("Revenue", read);
		Assert.Contains("\"width\":300", read);

		UsersTests.NewUser("dee@example.com", "pw");
		WebSite.SignedIn("dee@example.com");
		Assert.DoesNotContain("Quarterly", UsersTests.Read(new ObjectsService().Get(0, 0, "dashboard", null, null)));
	}
}
