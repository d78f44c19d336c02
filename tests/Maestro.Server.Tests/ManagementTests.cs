/*
 * Creates a folder and a dashboard in it for admin, then calls the publisher's management model
 * directly to check validation, the folder and dashboard listings, ping and version. Each listing
 * call takes the same user and password pair that Validate accepts.
 */
using System.Linq;
using Maestro.Server.Services.Publishing;
using Prism.Web.AppServices;
using Xunit;

public class ManagementTests
{
	// Jobs: the management service the desktop publisher calls (validate, folders, dashboards, ping, version).
	[Fact]
	public void PublisherSeesItsFoldersAndDashboards()
	{
		WebSite.Start();
		var admin = AppControllers.User.TryGetByName("admin");
		var folder = AppControllers.SharedObjects.CreateTag(admin.id, "Published");
		// The dashboard is filed under the tag that CreateTag returns, so GetDashboards finds it
		// by the folder name "Published".
		AppControllers.SharedObjects.CreateDashboard(admin.id, folder, "dsb-p", "Board", "<Prism><Pages><Sheet><Elements /></Sheet></Pages></Prism>");

		var model = new MaestroServiceModel();
		var valid = model.Validate("admin", WebSite.AdminPassword);
		Assert.True(valid.IsValid);
		Assert.True(valid.CanUpload);
		// Only the password differs from the call above, so IsValid turning false comes from the
		// password check.
		Assert.False(model.Validate("admin", "wrong").IsValid);
		Assert.Contains("Published", model.GetFolders("admin", WebSite.AdminPassword).Select(f => f.Path));
		Assert.Contains("Board", model.GetDashboards("admin", WebSite.AdminPassword, "Published").Select(d => d.Title));
		Assert.True(model.Ping());
		Assert.False(string.IsNullOrEmpty(model.GetVersion()));
	}
}
