using System.IO;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using Prism.Service;
using Prism.Web;
using Prism.Web.AppServices;
using Prism.Web.Server.Widget;
using Xunit;
using ChartDocument = Prism.Service.ChartDocument;
using PrismDocument = LanveRel.InformationSharing.Documents.PrismDocument;
using SheetDocument = LanveRel.InformationSharing.Documents.SheetDocument;

public class WidgetPageTests
{
	// Job: the widget's HTML page (format=html, WidgetHtmlRenderer) for its signed-in owner under Mongo
	// storage: the page holds the widget and the signed-in user, marked as the dashboard's owner.
	[Fact]
	public void WidgetPageRendersForItsSignedInOwner()
	{
		Assert.NotNull(DataSite.Sales);
		var doc = new PrismDocument(new ServiceEnvironment()) { Title = "Page" };
		var chart = new ChartDocument("Chart", new SheetDocument("Overview", doc));
		var text = new StringWriter();
		using (var writer = new XmlTextWriter(text))
			new ServicePrismDocumentWriter(doc).Serialize(writer);
		ServiceApp.Instance.CloseEnvironment(doc.GetEnvironment());
		var admin = AppControllers.User.TryGetByName("admin");
		string id = AppControllers.SharedObjects.CreateDashboard(admin.id, AppControllers.SharedObjects.CreateTag(admin.id, "Pages"), "dsb-h", "Widget page", text.ToString()).id;

		// the page's head, as the site's start (InitClientApplication) registers it
		ClientApplication.Register(new ClientApplicationManifest(new EmbeddedSource("Prism.Web", "manifests/styles.xml")));
		WebSite.SignedIn("admin", "GET", "http://127.0.0.1/api/widgetdata/?format=html&did=" + id + "&wid=" + chart.DID);
		var page = new StringWriter();
		new WidgetHtmlRenderer(id, chart.DID).Render(page);
		Assert.Contains("<div id=\"wr_" + chart.DID + "\" class=\"wr\">", page.ToString());
		Assert.Contains("\"username\":\"admin\"", page.ToString());
		Assert.Contains("\"isOwner\":true", page.ToString());
	}
}
