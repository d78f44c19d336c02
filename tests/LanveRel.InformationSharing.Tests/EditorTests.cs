using System;
using System.Linq;
using System.Windows.Forms;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.CustomControls.CustomTree;
using Xunit;
using static LanveRel.InformationSharing.Tests.ViewsTests;

namespace LanveRel.InformationSharing.Tests
{
    // The data explorer's selection and the filter view's By editor, driven as the user drives them
    // on a data source made from a CSV file in the local store.
    public class EditorTests
    {
        // Job: select aggregations in the data explorer - an aggregation is selected, then the
        // selection is stretched over the next one (Shift+PageDown); the selection holds both.
        [Fact]
        public void DataExplorer_SelectionStretchedOverTheNextAggregation_HoldsBoth()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = ViewJobTests.NewDashboard(app).GetEnvironment();
                var dsd = DataJobTests.ImportCsv(env, "Region,Amount\nEast,10\nWest,7\n");
                var pane = new Form();
                try
                {
                    var explorer = DataViewJobTests.DataView(env, dsd, pane).DataExplorer;
                    var region = explorer.GetDimensionNode("Region");
                    region.Expand();
                    var aggregations = region.Nodes.OfType<DimensionAggregationsNode>().Single();
                    aggregations.Expand();
                    SharingApp.WaitFor(() => aggregations.Nodes.Count >= 2, "the aggregations were not listed");
                    CustomTreeNode first = aggregations.Nodes[0], second = aggregations.Nodes[1];
                    explorer.Tree.Select(first);

                    // (as Shift+PageDown stretches the selection from the focused node)
                    Assert.True(explorer.Tree.Select(first, second, false, true));
                    Assert.True(second.Selected);
                    var held = ((AggregationsSelectionFilter)explorer.Tree.SelectionFilter).Selection;
                    Assert.Equal(new[] { first.Key, second.Key }.OrderBy(k => (string)k), held.Select(n => n.Key).OrderBy(k => (string)k));
                }
                finally
                {
                    pane.Hide();
                }
            });
        }

        // Job: filter a pivot's rows by a ranking on two measured values - the measure of the first
        // one is changed in the By editor, then that one is removed from its menu; the By
        // parameter keeps the other one only.
        [Fact]
        public void Filter_MeasuredValueRemovedAfterItsMeasureChanged_LeavesTheByParameter()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                // Filter... on the East header, as the user opens it
                DataViewJobTests.Select(pivot, "East");
                int left = -1;
                Drive(view =>
                {
                    var slicer = Find<Views.SlicerView.SlicerView>(view, "oSlicerView");
                    var picker = Find<Views.SlicerView.SlicerPicker>(slicer, "oSlicerPicker");
                    var top = Find<LanveRel.Visualization.Canvas.GraphicElements.TextualListItem>(picker, "_topRanking");
                    picker.GetType().GetMethod("oCombo_SelectionChanged", DataViewJobTests.Private).Invoke(picker, new object[] { null,
                        new LanveRel.Visualization.Canvas.Common.SIComboSelectionChangedEventArgs(new[] { new LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.SIComboContainerItem(top.Text, null, top.Tag, 1) }) });
                    var by = (Views.SlicerView.Editors.ByEditor)slicer.GetEditor("By");
                    // a second measured value added from the editor's menu
                    string add = Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_AddMeasuredValue;
                    by.OnMenuItemExecuted(new Prism.Runtime.Common.Menus.PrismContextMenuItem(add, add), EventArgs.Empty);
                    var elements = Find<LanveRel.Visualization.Canvas.Common.GraphicElementsCollection>(by, "oMVElements");
                    Assert.Equal(2, elements.Count);
                    // the first one's measure picked
                    var measure = new Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection();
                    measure.Add((Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable)dsd.DataSource.FindMeasureByCaption("Amount")[0]);
                    by.GetType().GetMethod("MVE_MeasuresChanged", DataViewJobTests.Private).Invoke(by, new object[] { elements[0], measure });
                    // then removed from its menu (opened on it)
                    by.GetType().GetField("oContextMenuElement", DataViewJobTests.Private).SetValue(by, elements[0]);
                    string remove = Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.ByEditor_RemoveMeasuredValue;
                    by.OnMenuItemExecuted(new Prism.Runtime.Common.Menus.PrismContextMenuItem(remove, remove), EventArgs.Empty);
                    left = by.Parameter.Value.Count;
                    Find<Button>(view, "oCancelButton").PerformClick();
                });
                var filter = pivot.CreateContextCommand(ApplySetFilterCommand.Key);
                filter.Execute();
                Check();
                Assert.Equal(1, left);
            });
        }
    }
}
