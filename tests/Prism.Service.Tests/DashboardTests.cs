/*
 * Tests the service host: app and widget-type registration, and building a dashboard from XML.
 * Dashboards are looked up by key and expire after Dispose, and an image widget is read back with
 * its image. Client command names map to handler types, and an unknown command is refused. Several
 * tests first assert ServiceHost.Sales, the data source the dashboard's pivot refers to.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Web.AppServices.Dashboarding;
using Prism.Web.AppServices.StorageLogic;
using Xunit;

namespace Prism.Service.Tests
{
    public class DashboardTests
    {
        [Fact]
        public void ServiceAppRegistersPackagesProvidersAndWidgetHierarchy()
        {
            Assert.NotNull(ServiceHost.Sales);

            Assert.IsType<ServiceApp>(ApplicationInstance.Instance);
            Assert.NotNull(Assemblies.Get("Prism.Service"));
            Assert.NotNull(InformationSourceManagerDocument.GetManager());
            Assert.Equal(typeof(PivotDocument), HierarchyManifest.GetWidgetType("Pivot"));
        }

        [Fact]
        public void DashboardIsBuiltFromXmlFoundByKeyAndExpires()
        {
            string xml = ServiceHost.DashboardXml();
            // The dashboard is created under key "sales-1" for user "bob". While it is alive,
            // GetDashboard returns the same instance.
            var dashboard = DashboardManager.CreateDashboard("sales-1", xml, "bob", true);

            Assert.True(DashboardManager.IsAlive("sales-1"));
            Assert.Same(dashboard, DashboardManager.GetDashboard("sales-1", null, "bob", true, false, true));
            Assert.Equal("Overview", dashboard.Title);
            var pivot = dashboard.Widgets.OfType<PivotDocument>().Single();
            Assert.Equal(ServiceHost.Sales.DID, pivot.Data.DatasourceId);
            Assert.Contains("Amount by region", dashboard.GetXml());

            // Dispose ends the dashboard: IsAlive turns false and GetDashboard returns null.
            dashboard.Dispose();

            Assert.False(DashboardManager.IsAlive("sales-1"));
            PrismDashboard expired = DashboardManager.GetDashboard("sales-1", null, "bob", true, false, true);
            Assert.Null(expired);
            // A handler run on a null dashboard aborts with the NullDashboard message instead of
            // throwing.
            HandlerResult result = ServiceHost.Run("RefreshDashboard", expired, "{}");
            Assert.True(result.IsOperationAborted);
            Assert.Equal(HandlersAbortMessages.NullDashboard, result.AbortMessage);
        }

        [Fact]
        public void ImageWidgetIsReadBackWithItsImage()
        {
            Assert.NotNull(ServiceHost.Sales);
            var doc = new PrismDocument(new ServiceEnvironment()) { Title = "Logo" };
            new ImgDocument("Logo", new SheetDocument("Overview", doc)) { Image = new Bitmap(3, 2) };

            // A fresh GUID key keeps this dashboard apart from "sales-1".
            var dashboard = DashboardManager.CreateDashboard(Guid.NewGuid().ToString(), ServiceHost.Xml(doc), "bob", true);

            // The 3×2 bitmap size survives the XML round trip.
            Assert.Equal(new Size(3, 2), dashboard.Widgets.OfType<ImgDocument>().Single().Image.Size);
        }

        [Fact]
        public void CommandNamesClientsSendFindTheirHandlers()
        {
            // Names in mixed case and with single or double underscores must each map to a handler
            // type, while "dropDashboard" maps to none.
            foreach (string name in new[] { "filter", "removeFilter", "resetfilter", "setscope", "DataHierarchy__DrillDown",
                "DataHierarchy__Expand", "WidgetSelection_Clear", "WidgetSelection_SelectAll", "Widget__SetPage", "Widget__SetPageSize",
                "DataItem__Sort", "DataItem__SetAggregation", "WidgetData__Panel__Add", "WidgetData__Reset", "RefreshWidget",
                "RefreshDashboard", "ExecuteAction" })
                Assert.NotNull(ServiceHost.HandlerType(name));
            Assert.Null(ServiceHost.HandlerType("dropDashboard"));
        }

        // The web service (013) runs a client command by its handler's name: a name no handler has is
        // refused as a bad request before any dashboard is read.
        [Fact]
        public void UnknownCommandNameIsABadRequest()
        {
            Assert.NotNull(ServiceHost.Sales);
            IDashboardModel model;
            var refused = Assert.Throws<WebProtocolException>(() =>
                Commands.ExecuteServiceCommand(null, new System.Dynamic.obj(), "sales-1", "dropDashboard", out model));
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Contains("dropDashboard", refused.Message);
        }
    }
}
