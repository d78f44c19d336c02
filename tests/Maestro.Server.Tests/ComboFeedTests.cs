using System.Linq;
using LanveRel.IntelliAppServices.Data.Results;
using Maestro.Server.Data.Combo;
using Prism.Service;
using Prism.Web.AppServices;
using Xunit;

public class ComboFeedTests
{
	// The members of a filter widget's query result, kept by the dashboard service per dashboard token.
	static CustomComboBoxContext Ask(string dashboardId, int numberOfItems, string text)
	{
		var members = Enumerable.Range(0, 150).Select(i => new LightArrayItem("City " + i.ToString("000"), null, null)).ToArray();
		ServiceStorage.SetWidgetQueryResult(ServiceStorage.GetWidgetQueryResultKey("tok-c", "w-city"),
			new LightArrayResult { Items = members, SelectedItems = new[] { "City 120" }, SelectedDataItems = new[] { "City 120" } });
		var context = new CustomComboBoxContext { NumberOfItems = numberOfItems, Text = text };
		context["dashboardID"] = dashboardId;
		context["token"] = "tok-c";
		context["widgetDID"] = "w-city";
		return context;
	}

	// Job: the combo-box item feed of a dashboard filter (ComboBoxService.FetchComboItems): the widget's
	// members in pages of 100 with the selected ones on the first page, or those whose caption holds the
	// typed text; a caller not signed in, or who may not open the dashboard, gets none.
	[Fact]
	public void FeedPagesTheWidgetMembersForCallersWhoMayOpenTheDashboard()
	{
		WebSite.Start();
		var admin = AppControllers.User.TryGetByName("admin");
		var folder = AppControllers.SharedObjects.CreateTag(admin.id, "Filters");
		string id = AppControllers.SharedObjects.CreateDashboard(admin.id, folder, "dsb-c", "Cities", "<Prism><Pages><Sheet><Elements /></Sheet></Pages></Prism>").id;

		WebSite.Request("POST", "http://127.0.0.1/ComboBoxService.svc/FetchComboItems");
		Assert.Null(new ComboBoxService().FetchComboItems(Ask(id, 0, null)));

		WebSite.SignedIn("admin");
		var first = new ComboBoxService().FetchComboItems(Ask(id, 0, "All Members"));
		Assert.Equal(101, first.Items.Length);
		Assert.Equal("City 000", first.Items[0].Text);
		Assert.Equal(true, first.Items.Single(item => item.Value == "City 120").Attributes["selected"]);

		var second = new ComboBoxService().FetchComboItems(Ask(id, 101, null));
		Assert.Equal(49, second.Items.Length);
		Assert.True(second.EndOfItems);
		Assert.DoesNotContain(second.Items, item => item.Value == "City 120");

		var typed = new ComboBoxService().FetchComboItems(Ask(id, 0, "city 14"));
		Assert.Equal(Enumerable.Range(140, 10).Select(i => "City " + i), typed.Items.Select(item => item.Text));

		if (AppControllers.User.TryGetByName("eve@example.com") == null)
		{
			var eve = AppControllers.User.Convert(new System.Dynamic.obj().Set("email", "eve@example.com").Set("username", "eve@example.com").Set("firstname", "Eve"));
			eve.active = true;
			AppControllers.User.AddUser(eve);
		}
		WebSite.SignedIn("eve@example.com");
		Assert.Null(new ComboBoxService().FetchComboItems(Ask(id, 0, null)));
	}
}
