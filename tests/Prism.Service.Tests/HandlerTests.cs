/*
 * Tests that run client commands through ServiceHost.Run, which finds the IRequestHandler type
 * whose ServiceHandler name matches the command, ignoring case, and passes it the client JSON with
 * the dashboard under "PDI". Most tests start from ServiceHost.NewDashboard, a sheet holding a
 * pivot of Amount by Region and a member list of Product over the in-memory Sales source. Commands
 * name a widget by "widgetdid" and a panel or field by its name. Assertions then read the changed
 * scope, panels or widget state, together with the result's IsOperationAborted flag and
 * AbortMessage.
 */
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Xunit;

namespace Prism.Service.Tests
{
    // Client commands on a loaded dashboard: each answers a HandlerResult and changes the dashboard.
    public class HandlerTests
    {
        /// <summary>
        /// Single throws unless the dashboard holds exactly one pivot, and the dashboard built by
        /// NewDashboard holds one.
        /// </summary>
        static PivotDocument Pivot(PrismDashboard dashboard)
        {
            return dashboard.Widgets.OfType<PivotDocument>().Single();
        }

        [Fact]
        public void FilterCommandsSetRemoveAndResetTheScope()
        {
            var dashboard = ServiceHost.NewDashboard();
            // The scope is read once, and later assertions check this same object, so the commands
            // must change it in place.
            var scope = dashboard.Scope;

            // Without a "widgetdid", the filter goes to the dashboard scope as a set on the named
            // dimension with its members.
            var result = ServiceHost.Run("filter", dashboard, "{\"items\":[{\"dim\":\"[Orders.Region]\",\"members\":[\"East\"]}]}");
            // AbortMessage is passed as the failure text, so a failing assertion shows why the
            // handler refused.
            Assert.False(result.IsOperationAborted, result.AbortMessage);
            Assert.True(result.IsDirty);
            Assert.Equal("[Orders.Region]", scope.Sets.Single().Dimensionality.UniqueID);

            // resetfilter replaces the scope's sets, so only the Product set remains and the
            // Region set is gone.
            ServiceHost.Run("resetfilter", dashboard, "{\"items\":[{\"dim\":\"[Orders.Product]\",\"members\":[\"Widget\"]}]}");
            Assert.Equal("[Orders.Product]", scope.Sets.Single().Dimensionality.UniqueID);

            // The command name is "removeFilter" here and "filter" above, and both resolve because
            // the handler lookup ignores case.
            ServiceHost.Run("removeFilter", dashboard, "{\"items\":[{\"dim\":\"[Orders.Product]\",\"members\":[\"Widget\"]}]}");
            Assert.Empty(scope.Sets);

            var pivot = Pivot(dashboard);
            // With a "widgetdid", the filter lands in the pivot's BgPanel instead, and the next
            // assertion checks that the scope stays empty.
            ServiceHost.Run("filter", dashboard, "{\"widgetdid\":\"" + pivot.DID + "\",\"items\":[{\"dim\":\"[Orders.Product]\",\"members\":[\"Widget\"]}]}");
            Assert.Equal("[Orders.Product]", pivot.Data.Panels.Get<BgPanel>().Items.Single().Dimensionality.UniqueID);
            Assert.Empty(scope.Sets);

            Assert.False(ServiceHost.Run("setscope", dashboard, "{}").IsOperationAborted);
            // setscope accepts empty JSON, but filter with no items is refused.
            Assert.True(ServiceHost.Run("filter", dashboard, "{}").IsOperationAborted);
        }

        [Fact]
        public void WidgetDataCommandsChangeThePanels()
        {
            var dashboard = ServiceHost.NewDashboard();
            var pivot = Pivot(dashboard);
            // A shared JSON prefix is left unclosed, and each call below finishes it with its own
            // fields.
            string widget = "{\"widgetdid\":\"" + pivot.DID + "\",\"refresh\":false,";
            // The ROWS panel object is kept, and the later checks on it show that the commands
            // change panels in place.
            DataPanel rows = pivot.Data.Panels["ROWS"];

            Assert.False(ServiceHost.Run("WidgetData__Panel__Add", dashboard, widget + "\"panel\":\"ROWS\",\"items\":[{\"dim\":\"[Orders.Product]\"}]}").IsOperationAborted);
            // Add appends, so Product follows the Region item that NewDashboard put at index 0.
            Assert.Equal(new[] { "[Orders.Region]", "[Orders.Product]" }, rows.Items.Select(i => i.Dimensionality.UniqueID));

            // This moves index 1 of ROWS, which holds Product, to index 0 of COLUMNS.
            ServiceHost.Run("WidgetData__Item__Move", dashboard, widget + "\"panel\":\"ROWS\",\"index\":1,\"targetPanel\":\"COLUMNS\",\"targetIndex\":0}");
            Assert.Equal("[Orders.Product]", pivot.Data.Panels["COLUMNS"].Items.Single().Dimensionality.UniqueID);

            ServiceHost.Run("WidgetData__Panel__Remove", dashboard, widget + "\"panel\":\"COLUMNS\",\"index\":0}");
            Assert.True(pivot.Data.Panels["COLUMNS"].IsEmpty);

            ServiceHost.Run("WidgetData__Panel__Clear", dashboard, widget + "\"panel\":\"ROWS\"}");
            Assert.True(rows.IsEmpty);

            // An unknown panel name aborts the command, and the abort message names that panel.
            var unknown = ServiceHost.Run("WidgetData__Panel__Clear", dashboard, widget + "\"panel\":\"NOPANEL\"}");
            Assert.True(unknown.IsOperationAborted);
            Assert.Contains("NOPANEL", unknown.AbortMessage);
        }

        [Fact]
        public void DataItemCommandsSortAndAggregate()
        {
            var dashboard = ServiceHost.NewDashboard();
            var pivot = Pivot(dashboard);
            string widget = "{\"widgetdid\":\"" + pivot.DID + "\",";
            // The item's Caption is the "field" value by which the DataItem commands find it.
            var region = pivot.Data.Panels["ROWS"].Items.OfType<SetItem>().Single();

            // The "Type" string "desc" is parsed to SortTypes.desc.
            Assert.False(ServiceHost.Run("DataItem__Sort", dashboard, widget + "\"field\":\"" + region.Caption + "\",\"Type\":\"desc\"}").IsOperationAborted);
            Assert.Equal(SortTypes.desc, region.SortInfo.Type);

            // State "show" with Type "Sum" leaves exactly one aggregation on the item, of type
            // Sum.
            ServiceHost.Run("DataItem__SetAggregation", dashboard, widget + "\"field\":\"" + region.Caption + "\",\"Type\":\"Sum\",\"State\":\"show\"}");
            Assert.Equal(AggregationTypes.Sum, region.Aggregations.Single().PrimitiveType);

            // A field caption that matches no item is refused.
            Assert.True(ServiceHost.Run("DataItem__Sort", dashboard, widget + "\"field\":\"Nothing\"}").IsOperationAborted);
        }

        [Fact]
        public void PagingAndSelectionCommandsChangeTheWidget()
        {
            var dashboard = ServiceHost.NewDashboard();
            var pivot = Pivot(dashboard);
            string widget = "{\"widgetdid\":\"" + pivot.DID + "\",";

            // The page size is set before the page, and the offset follows as page times size: 2 ×
            // 10 = 20, so page 2 is the third page when counting from 0.
            ServiceHost.Run("Widget__SetPageSize", dashboard, widget + "\"value\":10}");
            ServiceHost.Run("Widget__SetPage", dashboard, widget + "\"value\":2}");
            Assert.Equal(10, pivot.Data.QueryBuilder.PagedResultRowCount);
            Assert.Equal(20, pivot.Data.QueryBuilder.PagedResultRowOffset);
            // A page size of 0 is refused.
            Assert.True(ServiceHost.Run("Widget__SetPageSize", dashboard, widget + "\"value\":0}").IsOperationAborted);

            // NewDashboard's member list is the widget whose SelectionPanel these commands toggle.
            var list = dashboard.Widgets.OfType<MemberListDocument>().Single();
            string listWidget = "{\"widgetdid\":\"" + list.DID + "\"}";
            ServiceHost.Run("WidgetSelection_SelectAll", dashboard, listWidget);
            Assert.True(list.SelectionPanel.IsAllSelected);
            ServiceHost.Run("WidgetSelection_Clear", dashboard, listWidget);
            Assert.False(list.SelectionPanel.IsAllSelected);
        }

        [Fact]
        public void SettingATextBoxIsAnnouncedAsAChange()
        {
            Assert.NotNull(ServiceHost.Sales);
            // The dashboard is built by hand here because NewDashboard has no text box, and the
            // constructors attach the box to the sheet and the sheet to the document.
            var doc = new LanveRel.InformationSharing.Documents.PrismDocument(new ServiceEnvironment()) { Title = "Sales" };
            new StringBoxDocument("Name", new LanveRel.InformationSharing.Documents.SheetDocument("Overview", doc));
            var dashboard = DashboardManager.CreateDashboard(System.Guid.NewGuid().ToString(), ServiceHost.Xml(doc), "bob", true);
            var box = dashboard.Widgets.OfType<StringBoxDocument>().Single();
            SelectionChangedArgs change = null;
            // The handler keeps the last SelectionChangedArgs it received so the assertion can
            // read the change type.
            System.EventHandler<SelectionChangedArgs> handler = (s, e) => change = e;
            box.SelectionPanel.SelectionChanged += handler;

            ServiceHost.Run("SetSelection", dashboard, "{\"widgetdid\":\"" + box.DID + "\",\"selection\":\"East\"}");
            Assert.Equal(SelectionChangedArgs.SelectionChangedTypes.Changed, change.Change);
            // KeepAlive keeps the handler delegate reachable until after the assertion.
            System.GC.KeepAlive(handler);
        }

        [Fact]
        public void HierarchyCommandsDrillDownAndUpOrRefuse()
        {
            var dashboard = ServiceHost.NewDashboard();
            var pivot = Pivot(dashboard);
            var region = pivot.Data.Panels["ROWS"].Items.OfType<SetItem>().Single();
            // The widget's drill path: Region, then Product.
            pivot.Data.HierarchyManager.Hierarchies.Add(new Hierarchy("Geography", new HierarchyItem(
                new Set((ISlicer)ServiceHost.Slicer("[Orders.Region]")), new Set((ISlicer)ServiceHost.Slicer("[Orders.Product]")))));
            string field = "{\"widgetdid\":\"" + pivot.DID + "\",\"field\":\"" + region.Caption + "\"";

            // Collapsing an item that was never drilled is refused with a "not expanded" message.
            var refused = ServiceHost.Run("DataHierarchy__Collapse", dashboard, field + "}");
            Assert.True(refused.IsOperationAborted);
            Assert.Contains("not expanded", refused.AbortMessage);

            // Drilling into East marks Region as drilled and adds a Product item somewhere in the
            // panels, which is why the next line searches all of them.
            Assert.False(ServiceHost.Run("DataHierarchy__DrillDown", dashboard, field + ",\"Members\":[\"East\"]}").IsOperationAborted);
            Assert.True(region.IsDrilled);
            var product = pivot.Data.Panels.EnumerateAll().OfType<SetItem>().Single(i => i.Dimensionality.UniqueID == "[Orders.Product]");

            // DrillUp is addressed by the Product item's caption and returns Region to its
            // undrilled state.
            ServiceHost.Run("DataHierarchy__DrillUp", dashboard, "{\"widgetdid\":\"" + pivot.DID + "\",\"field\":\"" + product.Caption + "\"}");
            Assert.False(region.IsDrilled);
        }

        [Fact]
        public void RefreshCommandsQueryTheWidgetsDataSource()
        {
            var dashboard = ServiceHost.NewDashboard();
            var events = new List<DashboardEventArgs>();
            // All dashboard events are collected so the outcome of the data source query can be
            // read after the commands return.
            dashboard.DashboardEvent += (sender, e) => events.Add(e);

            // Both refresh commands report success even though the query fails, and the failure
            // arrives only as an event.
            Assert.False(ServiceHost.Run("RefreshWidget", dashboard, "{\"widgetdid\":\"" + Pivot(dashboard).DID + "\"}").IsOperationAborted);
            Assert.False(ServiceHost.Run("RefreshDashboard", dashboard, "{}").IsOperationAborted);

            // The query reached the data source; no cube server answers here.
            var error = events.OfType<DatasourceConnectionErrorEventArgs>().First();
            Assert.Equal(ServiceHost.Sales.DID, error.DatasourceId);
            Assert.True(error.IsError);
        }

        [Fact]
        public void ExecuteActionRefusesAWidgetWithoutAction()
        {
            var dashboard = ServiceHost.NewDashboard();
            // CreateWidget makes an action widget that has no action set.
            var button = (ActionDocument)dashboard.CreateWidget(typeof(ActionDocument));

            var result = ServiceHost.Run("ExecuteAction", dashboard, "{\"widgetdid\":\"" + button.DID + "\"}");

            Assert.True(result.IsOperationAborted);
            // The expected message is the null-action format string filled in with the widget's
            // title.
            Assert.Equal(string.Format(HandlersAbortMessages.InvalidActionExecute_NullAction, button.Title), result.AbortMessage);
        }

        [Fact]
        public void ExecuteActionRefusesAWidgetThatIsNoAction()
        {
            var dashboard = ServiceHost.NewDashboard();

            // A pivot is not an action widget, so ExecuteAction refuses it.
            var result = ServiceHost.Run("ExecuteAction", dashboard, "{\"widgetdid\":\"" + Pivot(dashboard).DID + "\"}");

            Assert.True(result.IsOperationAborted);
        }
    }
}
