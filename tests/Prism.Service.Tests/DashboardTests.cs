using System.Linq;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.Base;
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
            var dashboard = DashboardManager.CreateDashboard("sales-1", xml, "bob", true);

            Assert.True(DashboardManager.IsAlive("sales-1"));
            Assert.Same(dashboard, DashboardManager.GetDashboard("sales-1", null, "bob", true, false, true));
            Assert.Equal("Overview", dashboard.Title);
            var pivot = dashboard.Widgets.OfType<PivotDocument>().Single();
            Assert.Equal(ServiceHost.Sales.DID, pivot.Data.DatasourceId);
            Assert.Contains("Amount by region", dashboard.GetXml());

            dashboard.Dispose();

            Assert.False(DashboardManager.IsAlive("sales-1"));
            PrismDashboard expired = DashboardManager.GetDashboard("sales-1", null, "bob", true, false, true);
            Assert.Null(expired);
            HandlerResult result = ServiceHost.Run("RefreshDashboard", expired, "{}");
            Assert.True(result.IsOperationAborted);
            Assert.Equal(HandlersAbortMessages.NullDashboard, result.AbortMessage);
        }

        [Fact]
        public void CommandNamesClientsSendFindTheirHandlers()
        {
            foreach (string name in new[] { "filter", "removeFilter", "resetfilter", "setscope", "DataHierarchy__DrillDown",
                "DataHierarchy__Expand", "WidgetSelection_Clear", "WidgetSelection_SelectAll", "Widget__SetPage", "Widget__SetPageSize",
                "DataItem__Sort", "DataItem__SetAggregation", "WidgetData__Panel__Add", "WidgetData__Reset", "RefreshWidget",
                "RefreshDashboard", "ExecuteAction" })
                Assert.NotNull(ServiceHost.HandlerType(name));
            Assert.Null(ServiceHost.HandlerType("dropDashboard"));
        }
    }
}
