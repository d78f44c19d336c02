/*
 * Posts an XML publish request to PublishHandler and finds the published dashboard through its
 * folder title and its own title. It then checks that the history's original and the stored psmx
 * both equal the sent markup. A second publish in Override mode must succeed and leave that
 * original unchanged.
 */
using System.Linq;
using System.Web;
using System.Xml.Linq;
using Maestro.Server.Migrate;
using Prism.Web.AppServices;
using Xunit;

public class PublishTests
{
	/// <summary>
	/// One chart widget with a size and a location, written with single-quoted attributes and no
	/// whitespace between elements.
	/// </summary>
	const string Dashboard = "<PrismDocument><Pages><Sheet><Elements>" +
		"<Widget did='w1' title='Sales' wt='chart'><Size Width='300' Height='200' /><Location X='0' Y='0' /></Widget>" +
		"</Elements></Sheet></Pages></PrismDocument>";

	/// <summary>
	/// The title, ID and folder are fixed, so a second call targets the dashboard the first one
	/// created; only the conflict mode varies.
	/// </summary>
	static string Publish(string mode)
	{
		var request = WebSite.Request("POST", "http://127.0.0.1/publish",
			"<PublishRequest User='admin' Password='" + WebSite.AdminPassword + "'><PublishRequest.PSMXS>" +
			"<PSMX Title='Published board' ID='dsb-pub' Folder='Publishing' ConflictMode='" + mode + "'>" + Dashboard + "</PSMX>" +
			"</PublishRequest.PSMXS></PublishRequest>", null, "text/xml");
		((IHttpHandler)new PublishHandler()).ProcessRequest(request.Context);
		// The handler's written output is JSON whose "isError" field the callers test.
		return request.Output;
	}

	// Job: publish a dashboard from the desktop (PublishHandler) under Mongo storage: it is created, its
	// request is kept as its original (the history controller) and read back, and publishing over it
	// (Override) merges against that original.
	[Fact]
	public void PublishedDashboardKeepsItsOriginalAndIsReadBack()
	{
		WebSite.Start();
		string first = Publish("Override");
		Assert.True(first.Contains("\"isError\":false"), first);

		var admin = AppControllers.User.TryGetByName("admin");
		// Single fails if no tag, or more than one tag, has the title "Publishing".
		var folder = AppControllers.SharedObjects.GetTags(admin.id).Single(t => t.title == "Publishing");
		var board = AppControllers.SharedObjects.GetSharedObjectsByTagId(admin.id, folder.id, "dashboard", 0, 0, null).Single(d => d.title == "Published board");
		// Reparsing and writing without formatting gives the markup in the form XElement writes
		// it, with double-quoted attributes, which is the form the stored copies are compared in.
		string sent = XElement.Parse(Dashboard).ToString(SaveOptions.DisableFormatting);
		Assert.Equal(sent, AppControllers.History.GetOriginalDashboard(board.id));
		Assert.Equal(sent, AppControllers.SharedObjects.GetDashboard(admin.id, board.id, false).psmx);

		string again = Publish("Override");
		Assert.True(again.Contains("\"isError\":false"), again);
		// The original stays the markup from the first publish after publishing over it.
		Assert.Equal(sent, AppControllers.History.GetOriginalDashboard(board.id));
	}
}
