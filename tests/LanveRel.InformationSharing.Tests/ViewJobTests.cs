using System;
using System.Linq;
using System.Windows.Forms;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.InformationSharing.Serialization;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common.Menus;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;
using static LanveRel.InformationSharing.Tests.ViewsTests;

namespace LanveRel.InformationSharing.Tests
{
    // The dashboard's WinForms views opened from the commands and menus that open them, on a real
    // dashboard, and driven as the user would; their OK paths change the document.
    public class ViewJobTests
    {
        // A desktop authoring environment whose window shows floating views in frames, with a new dashboard.
        internal static PrismDocument NewDashboard(SharingApp app)
        {
            var env = Dashboards.NewEnvironment(app);
            ((Prism.Runtime.AES.Windows.EmptyEnvWindow)env.GetEnvironmentWindow()).ViewHandler = new ViewsTestViewHandler { Env = env };
            return Dashboards.New(env);
        }

        static readonly object _registered = new object();
        static bool _widgets;

        // The input widgets the jobs use, registered as the desktop program's HierarchyManifest (004) does.
        internal static void RegisterWidgets()
        {
            lock (_registered)
            {
                if (_widgets) return;
                _widgets = true;
                var manifest = new LmntManifest(typeof(TextSearchDocument), typeof(SheetDocument), typeof(TextSearchDocumentWriter), typeof(TextSearchDocumentReader), "TextSearchDoc", da: true);
                manifest.AddAppearance(new LmntVisualManifest(typeof(CanvasViews.Sheet.TextSearchView), 0, "Input Member Search Box", new System.Drawing.Size(200, 26)));
                HierarchyFactory.Register(manifest);
            }
        }

        // The widget's view, made by its sheet's visual.
        internal static object ShowOnCanvas(ElementDocument widget)
        {
            ((SheetDocument)widget.Parent).Visual.CreateElements();
            return widget.View;
        }

        // The item of a widget's header menu (the menu button on its header), found by its key.
        internal static PrismContextMenuItem MenuItem(object widgetView, string key)
        {
            var args = new ButtonExeArgs(new HeaderMenuButton(((LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase)widgetView).Canvas));
            widgetView.GetType().GetMethod("HeaderButton_Menu_Execute").Invoke(widgetView, new object[] { args });
            var found = Find(((PopupMenuArgs)args.Result).CustomMenu, key);
            Assert.NotNull(found);
            return found;
        }

        static PrismContextMenuItem Find(System.Collections.IEnumerable items, string key)
        {
            foreach (PrismContextMenuItem item in items)
            {
                if (item.UniqueID == key) return item;
                var inner = item.HasItems ? Find(item.Items, key) : null;
                if (inner != null) return inner;
            }
            return null;
        }

        // Jobs: rename a widget and edit its tooltip - Rename... and Edit Tooltip Text... of the widget's
        // header menu open the rename box and the markup editor; OK renames the widget and stores the tooltip.
        [Fact]
        public void WidgetMenu_RenameAndTooltip_ChangeTheWidget()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                RegisterWidgets();
                var sheet = (SheetDocument)NewDashboard(app).Children[0];
                var search = Dashboards.AddWidget<TextSearchDocument>(sheet, 0);

                Drive(view =>
                {
                    Assert.Equal(search.Title, Find<TextBox>(view, "oCaptionBox").Text);
                    Find<TextBox>(view, "oCaptionBox").Text = "Find a customer";
                    Find<Button>(view, "oOkButton").PerformClick();
                });
                var view = ShowOnCanvas(search);
                var rename = MenuItem(view, "RenameWidget");
                rename.ExecutionCallback(rename, EventArgs.Empty);
                Check();
                Assert.Equal("Find a customer", search.Title);

                Drive(view =>
                {
                    Find<TextBox>(view, "_tbox").Text = "Type a name" + System.Environment.NewLine + "then Enter";
                    Find<Button>(view, "_ok").PerformClick();
                });
                search.IsDirty = false;
                var tooltip = MenuItem(view, "EditTooltip");
                tooltip.ExecutionCallback(tooltip, EventArgs.Empty);
                Check();
                Assert.Equal("Type a name<br></br>then Enter", search.Tooltip);
                Assert.True(search.IsDirty);
            });
        }

        // Job: page setup - Page Size... on a sheet opens the page settings, OK stores a custom size.
        [Fact]
        public void PageSettings_OkStoresTheCustomSize()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                Prism.Runtime.Base.Exceptions.ExceptionHandler.IsHandlingExceptions = false;
                var sheet = (SheetDocument)NewDashboard(app).Children[0];
                Drive(view =>
                {
                    Find<RadioButton>(Find<Control>(view, "_pageSize"), "_customSizeButton").Checked = true;
                    Find<TextBox>(Find<Control>(view, "_pageSize"), "_customWidth").Text = "800";
                    Find<TextBox>(Find<Control>(view, "_pageSize"), "_customHeight").Text = "600";
                    Find<Button>(view, "_okButton").PerformClick();
                });
                SharingApp.Execute(sheet.CreateContextCommand(ShowPageSettingsCommand.Key));
                Check();
                Assert.Equal(PageSizeType.Custom, sheet.SizeSettings.Type);
                Assert.Equal(new System.Drawing.Size(800, 600), sheet.SizeSettings.RectangleInPixels.Size);
            });
        }
    
        // Error path: a width that is not a whole number turns red and is not taken; Cancel puts back
        // the size the page had.
        [Fact]
        public void PageSettings_BadWidthIsRefused_CancelRestores()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var sheet = (SheetDocument)NewDashboard(app).Children[0];
                var before = sheet.SizeSettings.RectangleInPixels.Size;
                System.Drawing.Color shown = System.Drawing.Color.Empty;
                int previewed = 0;
                Drive(view =>
                {
                    var size = Find<Control>(view, "_pageSize");
                    Find<RadioButton>(size, "_customSizeButton").Checked = true;
                    Find<TextBox>(size, "_customWidth").Text = "80.5";
                    shown = Find<TextBox>(size, "_customWidth").ForeColor;
                    Find<TextBox>(size, "_customHeight").Text = "300";
                    previewed = sheet.SizeSettings.RectangleInPixels.Height;
                    Find<Button>(view, "_cancelButton").PerformClick();
                });
                SharingApp.Execute(sheet.CreateContextCommand(ShowPageSettingsCommand.Key));
                Check();
                Assert.Equal(System.Drawing.Color.Red, shown);
                Assert.Equal(300, previewed);
                Assert.Equal(before, sheet.SizeSettings.RectangleInPixels.Size);
            });
        }

        // Job: schedule an automatic refresh - Schedule Automatic Refresh... opens the schedule picker,
        // OK stores the time of day chosen as the dashboard's refresh schedule.
        [Fact]
        public void SchedulePicker_OkStoresTheDashboardsRefreshSchedule()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = NewDashboard(app);
                doc.IsDirty = false;   // as after a save
                Drive(view =>
                {
                    Find<RadioButton>(view, "rdBtnHourOfDay").Checked = true;
                    dynamic picker = Find<Control>(view, "hourOfDayPicker");
                    picker.Hour = 7;
                    picker.Minute = 30;
                    Find<Button>(view, "btnOK").PerformClick();
                });
                SharingApp.Execute(doc.CreateContextCommand("PDOC_EditPrismDocumentScheduledCommand"));
                Check();
                var schedule = Assert.IsType<Prism.Runtime.AES.Managers.Timelines.ScheduleHourOfDay>(doc.ScheduleRefresh.ScheduleInfo);
                Assert.Equal(7, schedule.Hour);
                Assert.Equal(30, schedule.Minute);
                Assert.True(doc.IsDirty);
            });
        }
    
        // Job: export to PDF - Export to PDF... opens the export dialog listing the sheets with widgets
        // (a pivot of Amount by Region and a members combo on Product; a pivot); OK writes the PDF
        // under the name typed (".pdf" added), a page per sheet with each widget's picture on it,
        // then asks whether to view it.
        [Fact]
        public void ExportToPdf_OkWritesTheSheetsToThePdfFile()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                Prism.Runtime.Base.Exceptions.ExceptionHandler.IsHandlingExceptions = false;
                lock (_registered)
                    DocumentGenerationJobTests.RegisterWidgets();
                LanveRel.InformationSourceManager.Documents.DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                var doc = pivot.Root;
                var combo = Dashboards.AddWidget<MembersComboBoxDocument>((SheetDocument)pivot.Parent, 0);
                combo.Set = new Prism.Libraries.QuestionComposition.Data.Sets.AllMemberSet(dsd.DataSource.Dimensions.Cast<Prism.Libraries.QuestionComposition.Data.IDimension>().First(d => d.Caption == "Product"));
                SharingApp.Execute(doc.CreateContextCommand(AddSheetCommand.Key));
                Dashboards.AddWidget<PivotDocument>((SheetDocument)doc.Children[1], 0);
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                int listed = -1;
                Drive(view =>
                {
                    listed = Find<DataGridView>(view, "gridPages").Rows.Count;
                    Find<TextBox>(view, "txtBoxFileName").Text = file;
                    Find<Button>(view, "btnOK").PerformClick();
                });
                using (var boxes = new MessageBoxes("No"))
                {
                    SharingApp.Execute(doc.CreateContextCommand(ExportToPDFCommand.Key));
                    Check();
                    Assert.Equal(new[] { "Notice" }, boxes.Captions);
                }
                try
                {
                    Assert.Equal(2, listed);
                    string pdf = System.IO.File.ReadAllText(file + ".pdf");
                    Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(pdf, @"/Type\s*/Page\b").Count);
                    Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(pdf, @"/Subtype\s*/Image\b").Count);
                }
                finally
                {
                    System.IO.File.Delete(file + ".pdf");
                }
            });
        }

        // Job: indicator preferences - Indicator Preferences... on an indicator opens its editor; OK
        // stores the appearance chosen (the threshold ranges shown) on the gauge.
        [Fact]
        public void IndicatorEditor_OkStoresTheAppearanceOnTheGauge()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                Prism.Runtime.Base.Exceptions.ExceptionHandler.IsHandlingExceptions = false;
                lock (_registered)
                    DocumentGenerationJobTests.RegisterWidgets();
                var indicator = Dashboards.AddWidget<IndicatorDocument>((SheetDocument)NewDashboard(app).Children[0], 0);
                var gauge = (LanveRel.Visualization.Widgets.IndicatorInterfaces.IGauge)indicator.IndicatorElement;
                bool shown = gauge.ShowThreshold;
                Drive(view =>
                {
                    var main = Find<Control>(view, "oIndicatorMainControl");
                    Find<CheckBox>(Find<Control>(main, "oIndicatorAppearance"), "ShowRangesCheckBox").Checked = !shown;
                    Find<Button>(main, "oOkButton").PerformClick();
                });
                SharingApp.Execute(indicator.CreateContextCommand("EditIndicatorData"));
                Check();
                Assert.Equal(!shown, gauge.ShowThreshold);
            });
        }

        // Job: pick a data source for a question - the Define Data Source dialog lists the data
        // sources; Continue returns the one picked (No until one is picked).
        [Fact]
        public void DefineDatasource_ContinueReturnsThePickedSource()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = NewDashboard(app).GetEnvironment();
                var sales = NewDatasource();
                bool before = true;
                Drive(view =>
                {
                    before = Find<Button>(view, "_continueBtn").Enabled;
                    Find<LanveRel.InformationSourceManager.Controls.DSCombo>(view, "_combo").DataSource = sales.DataSource;
                    Find<Button>(view, "_continueBtn").PerformClick();
                });
                var result = env.FrameManager.ShowFloatingModal(typeof(Dialogs.QuestionComposition.DefineDatasourceView), new object[0]);
                Check();
                Assert.False(before);
                Assert.Equal(DialogResult.Yes, result.DialogResult);
                Assert.Same(sales, result.ReturnValues[0]);
            });
        }

        // A data source "Sales" (table Orders: Region, Amount), made from its model as the data source wizard does.
        internal static LanveRel.InformationSourceManager.Documents.DataSourceDocument NewDatasource()
        {
            var cloud = new LanveRel.InformationSourceManager.Abacus.Model.Cloud { Name = "Sales" + Guid.NewGuid().ToString("N") };
            var orders = new LanveRel.InformationSourceManager.Abacus.Model.Table(cloud, "Orders");
            orders.Columns.Add(new LanveRel.InformationSourceManager.Abacus.Model.Column(orders, LanveRel.InformationSourceManager.Abacus.Model.ColumnType.Base, "Region", System.Data.SqlDbType.NVarChar));
            orders.Columns.Add(new LanveRel.InformationSourceManager.Abacus.Model.Column(orders, LanveRel.InformationSourceManager.Abacus.Model.ColumnType.Base, "Amount", System.Data.SqlDbType.Decimal));
            cloud.Tables.Add(orders);
            return LanveRel.InformationSourceManager.Documents.DataSourceDocument.CreateDatasource(cloud.Views.First());
        }

        // Formula check (CheckFormula) of a pivot on a data source: a formula that builds is valid;
        // a broken one is refused and its parse errors are shown.
        [Fact]
        public void CheckFormula_AcceptsAFormulaThatBuilds_RefusesABrokenOne()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var grid = Dashboards.AddWidget<PivotDocument>((SheetDocument)NewDashboard(app).Children[0], 0);
                var sales = NewDatasource();
                grid.DataSourceDID = sales.DID;
                var dimension = sales.DataSource.MeasureDimensions[0];

                var check = (CheckFormulaCommand)grid.CreateContextCommand("CheckFormula");
                check.Execute("1 + 2 * 3", dimension, null);
                Assert.True(check.IsValid);
                Assert.NotNull(check.NewFormula);

                using (var boxes = new MessageBoxes("OK"))
                {
                    check = (CheckFormulaCommand)grid.CreateContextCommand("CheckFormula");
                    check.Execute("(1 + 2", dimension, null);
                    Assert.False(check.IsValid);
                    Assert.NotEqual("", check.ParseErrors);
                    Assert.Single(boxes.Captions);
                }
            });
        }

        // The data source sync view (no command opens it; the package registers it) does not load:
        // it tells the user the data source is of an unsupported version and closes.
        [Fact]
        public void DatasourceSyncView_RefusesToLoadWithUnsupportedSourceMessage()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = NewDashboard(app).GetEnvironment();
                var sales = NewDatasource();
                using (var boxes = new MessageBoxes("OK"))
                {
                    Assert.NotEqual(DialogResult.OK, env.FrameManager.ShowFloatingModal(typeof(Views.Datasource.DatasourceSyncView), new Views.Datasource.DatasourceSyncView.Args(sales)).DialogResult);
                    Assert.Equal(new[] { "Unsupported Data source" }, boxes.Captions);
                }
            });
        }
    }

    // Answers the message boxes the program shows with the named button, keeping their captions.
    sealed class MessageBoxes : IDisposable
    {
        readonly Timer _timer = new Timer { Interval = 50 };
        public readonly System.Collections.Generic.List<string> Captions = new System.Collections.Generic.List<string>();

        public MessageBoxes(string answer)
        {
            _timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                {
                    Captions.Add(box.Text);
                    box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick();
                }
            };
            _timer.Start();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
