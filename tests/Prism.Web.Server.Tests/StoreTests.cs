/*
 * Stores a key/value pair and a dashboard script through the web services as the signed-in admin,
 * then reads them back.
 */
using Prism.Web.AppServices;
using Prism.Web.Server;
using Xunit;

public class StoreTests
{
	// Job: the key/value storage (StorageService), for signed-in callers only.
	[Fact]
	public void KeyValuesAreStoredForSignedInCallers()
	{
		WebSite.SignedIn("admin");
		var storage = new StorageService();
		storage.Set(UsersTests.Json("{\"key\":\"theme\",\"data\":\"dark\"}"));
		Assert.True(storage.Contains("theme"));
		Assert.Equal("dark", storage.Get("theme"));

		// Starting a new request with no sign-in leaves the caller anonymous, so Get returns null
		// instead of the stored value.
		WebSite.Request("GET", "http://127.0.0.1/api/storage/get");
		Assert.Null(new StorageService().Get("theme"));
	}

	// Job: dashboard scripts (ScriptingService): a saved script is read back for the dashboard.
	[Fact]
	public void DashboardScriptIsSavedAndReadBack()
	{
		WebSite.Start();
		var admin = AppControllers.User.TryGetByName("admin");
		var dashboard = AppControllers.SharedObjects.CreateDashboard(admin.id, AppControllers.SharedObjects.CreateTag(admin.id, "Scripts"), "dsb-s", "Scripted", DashboardTests.Psmx);
		WebSite.SignedIn("admin");
		var scripting = new ScriptingService();
		// The script is posted as a JSON body that names the dashboard by the id CreateDashboard
		// returned.
		scripting.SetScript(UsersTests.Json("{\"dashboardid\":\"" + dashboard.id + "\",\"script\":\"dashboard.on('load', f);\"}"));
		Assert.Contains("dashboard.on('load', f);", UsersTests.Read(scripting.GetScript(dashboard.id, null)));
	}
}
