using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Runtime.AES.Documents;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;
using static LanveRel.InformationSharing.Tests.ViewsTests;

namespace LanveRel.InformationSharing.Tests
{
    // The views that work on queried data - the filter view, the data explorer, the data editor -
    // opened from the commands and menus that open them, on a pivot or a data source made from a
    // CSV file in the local store.
    public class DataViewJobTests
    {
        // The grid's cells as text, row by row.
        internal static string Text(GridDocument grid)
        {
            var m = grid.Report.Matrix;
            return string.Join(";", Enumerable.Range(0, m.RowCount).Select(r => string.Join("|", Enumerable.Range(0, m.ColCount).Select(c => m[r, c] == null ? "" : m[r, c].Value))).Where(r => r.Trim('|') != ""));
        }

        // Binds the widget as the data editor applies its panels: all members of a dimension in
        // the rows, a measure in the columns.
        static void Bind(IWidget widget, DataSourceDocument dsd, string dimension, string measure)
        {
            BoundDashboardJobTests.Bind(widget, dsd, dimension, MemberSlicer.CreateFromMember(dsd.DataSource.FindMeasureByCaption(measure)[0]));
        }

        // Selects the pivot's header cell showing the text, as a click on it does.
        internal static void Select(GridDocument grid, string text)
        {
            var m = grid.Report.Matrix;
            var cell = Enumerable.Range(0, m.RowCount).SelectMany(r => Enumerable.Range(0, m.ColCount).Select(c => m[r, c])).First(range => range is MemberRange && range.Value == text);
            var select = (SelectRangesCommand)grid.CreateContextCommand(SelectRangesCommand.Key);
            select.Ranges = new MatrixRangeCollection { cell };
            select.Execute();
        }

        internal static readonly System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

        // Waits until the pivot shows the text and its query has ended (as the user sees it done).
        internal static void Filled(GridDocument pivot, string text)
        {
            // (the matrix may be read while the query thread is still filling it)
            SharingApp.WaitFor(() => { try { return Text(pivot) == text && !pivot.IntelliApp.QueryManager.QueryThread.IsQuerying; } catch (NullReferenceException) { return false; } }, "the pivot did not fill");
        }

        // A dashboard whose pivot shows the sum of Amount by Region of a CSV source in the local store.
        internal static PivotDocument SalesPivot(SharingApp app, out DataSourceDocument dsd)
        {
            var doc = ViewJobTests.NewDashboard(app);
            dsd = DataJobTests.ImportCsv(doc.GetEnvironment(), "Region,Product,Amount\nEast,Widget,10\nEast,Gadget,5\nWest,Widget,7\nNorth,Gadget,3\n");
            var pivot = Dashboards.AddWidget<PivotDocument>((SheetDocument)doc.Children[0], 0);
            Bind(pivot, dsd, "Region", "Amount");
            Filled(pivot, "|Amount;Region|Amount;East|15;North|3;West|7");
            return pivot;
        }

        // Job: filter a pivot's rows - Filter... on a region header (ApplySetFilter) opens the filter
        // view on the regions; the top 2 regions by Amount picked there, OK makes it the pivot's row set.
        // OK stays disabled while the filter is incomplete (no ranking measure yet); the pivot then
        // shows East and West with their sums under the filter's title, and the command has ended.
        [Fact]
        public void Filter_TopRankingPickedInTheSlicerView_BecomesThePivotsRows()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DataSourceDocument dsd;
                var pivot = SalesPivot(app, out dsd);
                Select(pivot, "East");
                bool okBeforeMeasure = true;
                Drive(view =>
                {
                    var slicer = Find<Views.SlicerView.SlicerView>(view, "oSlicerView");
                    var picker = Find<Views.SlicerView.SlicerPicker>(slicer, "oSlicerPicker");
                    var top = Find<LanveRel.Visualization.Canvas.GraphicElements.TextualListItem>(picker, "_topRanking");
                    // the filter type picked in the picker's list
                    picker.GetType().GetMethod("oCombo_SelectionChanged", Private).Invoke(picker, new object[] { null,
                        new LanveRel.Visualization.Canvas.Common.SIComboSelectionChangedEventArgs(new[] { new LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.SIComboContainerItem(top.Text, null, top.Tag, 1) }) });
                    // the count typed, the measure picked in the By editor
                    var count = slicer.GetEditor("Maximum Records To Return");
                    var box = Find<LanveRel.Visualization.Canvas.GraphicElements.SITextBox>(count, "oTextBox");
                    box.Text = "2";
                    count.GetType().GetMethod("oTextBox_FocusLost", Private).Invoke(count, new object[] { box, EventArgs.Empty });
                    okBeforeMeasure = Find<Button>(view, "oOkButton").Enabled;
                    var by = slicer.GetEditor("By");
                    var measure = new Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection();
                    measure.Add((Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable)dsd.DataSource.FindMeasureByCaption("Amount")[0]);
                    by.GetType().GetMethod("MVE_MeasuresChanged", Private).Invoke(by, new object[] { Find<LanveRel.Visualization.Canvas.Common.GraphicElementsCollection>(by, "oMVElements")[0], measure });
                    Find<Button>(view, "oOkButton").PerformClick();
                });
                var filter = pivot.CreateContextCommand(ApplySetFilterCommand.Key);
                filter.Execute();
                Check();
                Assert.False(filter.Running);
                Filled(pivot, "|Amount;Top ranking|Amount;East|15;West|7");
                Assert.False(okBeforeMeasure);
                // the pivot's rows are the filter picked: the top 2 regions by Amount
                var rows = (Set)pivot.Panels.First(p => p.Type == PanelType.Rows).Sets[0];
                var top = Assert.IsType<TopRankingSlicer>(rows.Slicer);
                Assert.Equal("2", top.Parameters["Maximum Records To Return"].Value[0].ToString());
                Assert.Equal("Amount", ((MemberBase)((Prism.Libraries.QuestionComposition.Data.MeasuredValue)top.Parameters["By"].Value[0]).Parameters[0].Value[0]).Caption);
            });
        }

        // The data explorer of the data view (the desktop program's data taskpane), on the data source.
        internal static Views.MetaDataView.DataView DataView(Environment env, DataSourceDocument dsd, Form pane)
        {
            var data = new Views.MetaDataView.DataView(env);
            env.RVT.AddView(data);
            data.Dock = DockStyle.Fill;
            pane.Controls.Add(data);
            pane.Show();
            data.ActivateDataSource(dsd);
            SharingApp.WaitFor(() => data.DataExplorer.GetDimensionNode("Region") != null, "the explorer shows no Region");
            return data;
        }

        // Selects the first two regions under All Region in the explorer's tree, in place of any selection.
        static LanveRel.Visualization.CustomControls.CustomTree.CustomTreeNode[] SelectRegions(Views.MetaDataView.DataExplorer explorer)
        {
            var all = explorer.GetDimensionNode("Region").Nodes.Cast<LanveRel.Visualization.CustomControls.CustomTree.CustomTreeNode>().Last();
            all.Expand();
            SharingApp.WaitFor(() => all.Nodes.Count == 3, "the regions were not listed");
            var members = all.Nodes.Cast<LanveRel.Visualization.CustomControls.CustomTree.CustomTreeNode>().ToArray();
            explorer.Tree.Select(members[0], members[1], true, false);
            return members;
        }

        // Job: a group of members - members selected in the data explorer's tree, Group (CreateMemberSet)
        // names them in the rename box and stores the group in the metadata cache. A second group of
        // the same name is refused with the reason shown.
        [Fact]
        public void DataExplorer_GroupOfSelectedMembers_IsStored_ATakenNameIsRefused()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = ViewJobTests.NewDashboard(app).GetEnvironment();
                var dsd = DataJobTests.ImportCsv(env, "Region,Amount\nEast,10\nWest,7\nNorth,3\n");
                // (the pane is hidden, not disposed, at the end: the data view stays registered with
                // its environment, as the desktop program's taskpane does, and the messages reach it)
                var pane = new Form();
                try
                {
                    var tree = DataView(env, dsd, pane).DataExplorer.Tree;
                    var members = SelectRegions(((Views.MetaDataView.DataView)pane.Controls[0]).DataExplorer);
                    var group = tree.MenuManager.Commands[Views.MetaDataView.MenuCommands.CreateMemberSet._Key];

                    Drive(view =>
                    {
                        Find<TextBox>(view, "oCaptionBox").Text = "Main regions";
                        Find<Button>(view, "oOkButton").PerformClick();
                    });
                    group.Execute(tree, tree.SelectionFilter, tree.SelectedNodes);
                    Check();
                    var region = dsd.DataSource.Dimensions.Cast<IDimension>().First(d => d.Caption == "Region");
                    var stored = LanveRel.InformationSourceManager.Cache.MetadataCache.Instance.GetSets(region).Cast<Set>().Single();
                    Assert.Equal("Main regions", stored.Caption);
                    Assert.Equal(new[] { members[0].Caption, members[1].Caption }, ((MemberSlicer)stored.Slicer).Parameters["Members Of The Same Dimension"].Value.GetActualValues.Cast<MemberBase>().Select(m => m.Caption).ToArray());

                    string shown = null;
                    Drive(view =>
                    {
                        Find<TextBox>(view, "oCaptionBox").Text = "main regions";
                        Find<Button>(view, "oOkButton").PerformClick();
                        shown = Find<DevComponents.DotNetBar.LabelX>(view, "_alreadyExistsLbl").Text;
                        Find<Button>(view, "oCancelButton").PerformClick();
                    });
                    // (the explorer has selected the new group's node: the members are selected again)
                    SelectRegions(((Views.MetaDataView.DataView)pane.Controls[0]).DataExplorer);
                    group.Execute(tree, tree.SelectionFilter, tree.SelectedNodes);
                    Check();
                    Assert.Contains("already exists", shown);
                    Assert.Single(LanveRel.InformationSourceManager.Cache.MetadataCache.Instance.GetSets(region));
                }
                finally
                {
                    pane.Hide();
                }
            });
        }

        // Job: jump to a saved item in the data explorer - a calculation of the Region dimension
        // (not a measure calculation) has no calculation node there, so the explorer stays as it is.
        [Fact]
        public void DataExplorer_JumpToARegionCalculation_LeavesTheExplorerAsItIs()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = ViewJobTests.NewDashboard(app).GetEnvironment();
                var dsd = DataJobTests.ImportCsv(env, "Region,Amount\nEast,10\nWest,7\n");
                var pane = new Form();
                try
                {
                    var tree = DataView(env, dsd, pane).DataExplorer.Tree;
                    var region = dsd.DataSource.Dimensions.Cast<IDimension>().First(d => d.Caption == "Region");
                    var jump = app.Messenger.GetMessageParameters(Views.MetaDataView.JumpTo.Key);
                    jump.SetValue(Views.MetaDataView.JumpTo.PARAM_TAG, new Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember(region.LastLevel, "Region share"));
                    jump.SetValue(Views.MetaDataView.JumpTo.PARAM_ENV, env);
                    bool finished = false;
                    app.Messenger.ExecuteMessage(jump, env, (source, e) => finished = true);
                    Assert.True(finished);
                    Assert.Empty(tree.SelectedNodes);
                }
                finally
                {
                    pane.Hide();
                }
            });
        }

        // Job: remove a saved question - a question saved to the repository on the data source is
        // listed under Questions in the data explorer; selected there, it may be removed (Delete).
        [Fact]
        public void DataExplorer_SavedQuestionSelected_MayBeRemoved()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = ViewJobTests.NewDashboard(app);
                var env = doc.GetEnvironment();
                var dsd = DataJobTests.ImportCsv(env, "Region,Amount\nEast,10\nWest,7\n");
                var question = new QuestionDocument("Sales by region", doc);
                question.DataSourceDID = dsd.DID;
                Assert.True(LanveRel.RepositoryServices.RepositoryDocument.GetInstance().WriteToRepository(LanveRel.RepositoryServices.RepositoryTypes.Query, null, question));
                var pane = new Form();
                try
                {
                    var explorer = DataView(env, dsd, pane).DataExplorer;
                    var questions = (LanveRel.Visualization.CustomControls.CustomTree.CustomTreeNode)explorer.Tree.Nodes.GetNodeByKey(Views.MetaDataView.Nodes.QuestionsNode.GetKey(dsd.DID));
                    questions.Expand();
                    SharingApp.WaitFor(() => questions.Nodes.Count == 1, "the question was not listed");
                    explorer.Tree.Select(questions.Nodes[0], questions.Nodes[0], true, false);
                    var filter = Assert.IsType<Views.MetaDataView.SelectionFilters.QuestionSelectionFilter>(explorer.Tree.SelectionFilter);
                    Assert.True(filter.AllowRemoval(explorer.Tree, explorer.Tree.SelectedNodes));
                }
                finally
                {
                    pane.Hide();
                }
            });
        }

        // Job: the data editor shows where a drop replaces - the pivot's measure in the data
        // editor's measures list, marked as replaced (as a drag over a one-measure panel marks it),
        // is painted on the replace background.
        [Fact]
        public void DataEditor_ReplacedMeasure_IsPaintedOnTheReplaceBackground()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = ViewJobTests.NewDashboard(app);
                var env = doc.GetEnvironment();
                var dsd = DataJobTests.ImportCsv(env, "Region,Amount\nEast,10\nWest,7\n");
                var pivot = Dashboards.AddWidget<PivotDocument>((SheetDocument)doc.Children[0], 0);
                Bind(pivot, dsd, "Region", "Amount");
                Filled(pivot, "|Amount;Region|Amount;East|10;West|7");
                var pane = new Form();
                try
                {
                    var editor = DataView(env, dsd, pane).DLE;
                    editor.Widget = pivot;
                    var measures = editor.MeasuresTree;
                    var row = measures.Nodes[0];
                    ((Views.WidgetDataEditor.EditorViewCustomTreeNodeImplementation)row.Implementation).Replaced = true;
                    using (var shot = new System.Drawing.Bitmap(measures.Width, measures.Height))
                    {
                        measures.DrawToBitmap(shot, new System.Drawing.Rectangle(0, 0, shot.Width, shot.Height));
                        var colours = Enumerable.Range(0, shot.Height).SelectMany(y => Enumerable.Range(0, shot.Width).Select(x => shot.GetPixel(x, y))).ToArray();
                        // the replace background's orange (its fill is the highlight's)
                        Assert.Contains(colours, c => c.R > 235 && c.G > 175 && c.G < 240 && c.B < 150);
                    }
                }
                finally
                {
                    pane.Hide();
                }
            });
        }

        // Job: explore a dimension - the dimension explorer of a CSV source's Region, made and
        // released again before its popup is shown (the popup's window calls have no entry point here).
        [Fact]
        public void DimensionExplorer_OnARegion_IsReleased()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = ViewJobTests.NewDashboard(app).GetEnvironment();
                var dsd = DataJobTests.ImportCsv(env, "Region,Amount\nEast,10\nWest,7\n");
                var region = dsd.DataSource.Dimensions.Cast<IDimension>().First(d => d.Caption == "Region");
                var explorer = new Views.DimensionExplorer.DimensionExplorer(dsd, region, null, env, new LanveRel.IntelliAppServices.Query.QueryThread(env));
                explorer.Dispose();
                Assert.Throws<ObjectDisposedException>(() => explorer.Handle);
            });
        }

        // Job: the data source combo's tooltip - a CSV source whose file is there shows its
        // server, file and table, and no missing-file note.
        [Fact]
        public void DatasourceTooltip_OfACsvSourceWhoseFileIsThere_ShowsItsDetails()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var dsd = DataJobTests.ImportCsv(ViewJobTests.NewDashboard(app).GetEnvironment(), "Region,Amount\nEast,10\n");
                var tip = new Views.MetaDataView.DataSourceCombo.DatasourceTooltip(dsd);
                Assert.DoesNotContain("not found", tip.BodyText);
                Assert.Contains("Server Address", tip.BodyText);
                Assert.Contains("Table Name", tip.BodyText);
            });
        }

        // Job: the data editor (the data view's widget data editor) - a measure picked into the
        // pivot's measures list, Update binds it to the pivot's columns.
        [Fact]
        public void DataEditor_MeasurePickedAndUpdated_BindsToThePivot()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = ViewJobTests.NewDashboard(app);
                var env = doc.GetEnvironment();
                var dsd = DataJobTests.ImportCsv(env, "Region,Amount,Units\nEast,10,1\nEast,5,2\nWest,7,4\n");
                var pivot = Dashboards.AddWidget<PivotDocument>((SheetDocument)doc.Children[0], 0);
                Bind(pivot, dsd, "Region", "Amount");
                Filled(pivot, "|Amount;Region|Amount;East|15;West|7");
                // (the pane is hidden, not disposed, at the end: the data view stays registered with
                // its environment, as the desktop program's taskpane does, and the messages reach it)
                var pane = new Form();
                try
                {
                    var editor = DataView(env, dsd, pane).DLE;
                    editor.Widget = pivot;
                    // the measure dropped at the end of the measures list, as a drag from the explorer does
                    var measures = editor.MeasuresTree;
                    measures.InsertMember(measures.Nodes.Count, (IMember)dsd.DataSource.FindMeasureByCaption("Units")[0], true, false);
                    editor.RefreshUpdateButtonEnabledState();
                    var update = Find<Button>(editor, "btnUpdate");
                    Assert.True(update.Enabled);
                    update.PerformClick();
                    var columns = (Set)pivot.Panels.First(p => p.Type == PanelType.Columns).Sets[0];
                    SharingApp.WaitFor(() => Text(pivot).EndsWith(";Region|Amount|Units;East|15|3;West|7|4"), "the pivot did not show the measure's sums");
                    Assert.Equal(new[] { "Amount", "Units" }, ((MemberSlicer)columns.Slicer).Parameters[0].Value.GetActualValues.Cast<MemberBase>().Select(m => m.Caption).ToArray());
                }
                finally
                {
                    pane.Hide();
                }
            });
        }
    }
}
