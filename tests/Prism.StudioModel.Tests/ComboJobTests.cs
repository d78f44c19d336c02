using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.StudioModel.Tests
{
    public class ComboJobTests
    {
        static bool _providers;

        internal static void Execute(ICommand command, Action start = null)
        {
            if (start != null) start(); else command.Execute();
            var waited = Stopwatch.StartNew();
            while (command.Running && waited.Elapsed < TimeSpan.FromSeconds(30))
                Application.DoEvents();
            Assert.False(command.Running, command.Name + " did not finish");
        }

        // A CSV file imported as the Information Source Wizard ends: one dimension per column, a
        // summed measure per numeric column.
        internal static DataSourceDocument ImportCsv(Environment env, string file)
        {
            var schema = new DelimitedCSVSchema { Delimiter = ",", FirstRowAsFieldsNames = true };
            var db = new CSVDatabase(new CSVConnectionProperties(file, null, null, schema));
            db.UpdateSchema();
            db.OpenConnection();
            var mdd = new MetaDataDefinition("Sales", "Sales", "CSV", file, "Sales", db.GetTableSchema(""), schema);
            db.CloseConnection();
            var measures = mdd.CreateDimension("Measures", "Measures", DimensionTypes.Measure).CreateLevel("MeasureLevel", "MeasureLevel", LevelTypes.Measures_Level);
            foreach (IDataColumn c in mdd.TableSchema.DataColumns)
            {
                mdd.CreateDimension(c.Name, c.Alias, DimensionTypes.Standard).CreateLevel(c.Name, c.Alias);
                if (c.IsNumeric)
                    measures.CreateMeasure(c.Name, c.Alias, AggregationTypes.Sum);
            }
            var declaration = new MetaDataDeclaration();
            declaration.Definitions.Add(new MetaDataDefinition(mdd, "Sales"));
            var info = new InfosourceInfo("CSV", System.Environment.MachineName, file, "Sales file", null, null, false, declaration, false, string.Empty, -1);
            var add = (AddInformationSourceCommand)InformationSourceManagerDocument.GetManager().CreateCommand(AddInformationSourceCommand.Key);
            add.Env = env;
            Execute(add, () => add.Execute(info));
            return add.InformationSourceDocument.Datasources[0];
        }

        // The CSV provider and the local store's, as the desktop program registers them (the engine
        // registers Abacus only).
        internal static void RegisterProviders()
        {
            if (_providers)
                return;
            DatabaseManager.Register("CSV", typeof(CSVDatabase));
            DatabaseManager.Register("SQLite", typeof(Prism.Libraries.QuestionComposition.Databases.SQLite.SQLiteDatabase));
            _providers = true;
        }

        // A new dashboard on the CSV file's source, built by the caller with 010's own classes and
        // saved with the dashboard storage, as the Studio model's SaveAs writes it.
        static void SaveDashboard(string csv, string file, Action<LanveRel.InformationSharing.Documents.PrismDocument, DataSourceDocument> build)
        {
            RegisterProviders();
            var env = ApplicationInstance.Instance.CreateEnvironment(PrismEnvironmentType.Authoring | PrismEnvironmentType.Desktop);
            var create = NewPrismDocumentCommand.GetCommand(env);
            Execute(create);
            var doc = create.CreatedDocument;
            build(doc, ImportCsv(env, csv));
            using (var storage = new PrismDocumentStorage(doc, file))
            {
                storage.Connect(false);
                Assert.True(storage.UpdateStorage());
                storage.Disconnect(true, false);
            }
        }

        // A members combo on the source's dimension, the element AddElement makes (its command is
        // attached for desktop hosts only).
        static MembersComboBoxDocument AddCombo(SheetDocument sheet, DataSourceDocument dsd, string dimension)
        {
            var combo = (MembersComboBoxDocument)HierarchyFactory.CreateElement(sheet, typeof(MembersComboBoxDocument), 0);
            combo.Set = new AllMemberSet(dsd.DataSource.Dimensions.Cast<IDimension>().First(d => d.Caption == dimension));
            Execute(combo.CreateContextCommand("IntelliApp_RefreshElement"));
            return combo;
        }

        // Jobs: a dashboard saved with a multi-selection members combo on a CSV source's Region opens
        // in the Studio model with its combo; Select picks members of the combo and ClearSelection
        // drops them.
        [Fact]
        public void SavedCombo_Opens_SelectAndClearSelection()
        {
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".psm");
            File.WriteAllText(csv, "Region,Amount\nEast,10\nWest,7\nNorth,3\n");
            try
            {
                StudioHost.Run(() =>
                {
                    SaveDashboard(csv, file, (doc, dsd) =>
                    {
                        var combo = AddCombo((SheetDocument)doc.Children[0], dsd, "Region");
                        // More Settings > Multi Selection (a new combo selects one member)
                        var multi = (UpdateComboToMultiSelectionCommand)combo.CreateContextCommand(UpdateComboToMultiSelectionCommand.Key);
                        multi.State = true;
                        Execute(multi);
                    });
                    using (var opened = PSM.Open(file))
                    {
                        var widget = opened.Pages.SelectMany(p => p.Widgets).OfType<PrismMembersComboWidget>().Single();
                        Assert.Equal("Region", widget.Dimensionality);
                        opened.Refresh();
                        Assert.Equal(new[] { "East", "North", "West" }, widget.Members.OrderBy(m => m));
                        widget.Select("East", "North");
                        Assert.Equal(new[] { "East", "North" }, widget.SelectedMembers.OrderBy(m => m));
                        widget.ClearSelection();
                        Assert.Empty(widget.SelectedMembers);
                    }
                });
            }
            finally
            {
                File.Delete(csv);
                File.Delete(file);
            }
        }

        // Job: a dashboard whose first sheet holds a pivot of Amount by Region and a members combo on
        // Product, and whose second sheet holds a pivot, saved as PDF from the Studio model: one page
        // per sheet, each widget drawn on its page (the combo too).
        [Fact]
        public void PivotAndCombo_SaveAsPdf_OnePagePerSheet()
        {
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            string file = Path.ChangeExtension(csv, ".psm"), pdf = Path.ChangeExtension(csv, ".pdf");
            File.WriteAllText(csv, "Region,Product,Amount\nEast,Widget,10\nEast,Gadget,5\nWest,Widget,7\nNorth,Gadget,3\n");
            try
            {
                StudioHost.Run(() =>
                {
                    SaveDashboard(csv, file, (doc, dsd) =>
                    {
                        var sheet = (SheetDocument)doc.Children[0];
                        // from the widgets gallery, bound as the data editor applies its panels
                        var add = (AddElementCommand)sheet.CreateContextCommand(AddElementCommand.Key);
                        Execute(add, () => add.Execute(HierarchyFactory.GetManifest(typeof(PivotDocument)), 0));
                        var pivot = (PivotDocument)add.NewDocument;
                        var panels = pivot.Panels;
                        panels.First(p => p.Type == PanelType.Rows).Sets.Add(dsd.DataSource.Dimensions.Cast<IDimension>().First(d => d.Caption == "Region").CreateAllMembersSet());
                        panels.First(p => p.Type == PanelType.Columns).Sets.Add(new Set(MemberSlicer.CreateFromMember(dsd.DataSource.FindMeasureByCaption("Amount")[0])));
                        var bind = (BatchUpdateWidgetDataCommand)pivot.CreateContextCommand(BatchUpdateWidgetDataCommand.key);
                        Execute(bind, () => bind.Execute(panels, dsd.DID));
                        AddCombo(sheet, dsd, "Product");
                        // a second sheet, as the new-document command attaches its first
                        HierarchyFactory.CreateElement(new SheetDocument("Regions", doc), typeof(PivotDocument), 0);
                    });
                    using (var opened = PSM.Open(file))
                    {
                        opened.Refresh();
                        opened.SaveAsPdf(pdf);
                    }
                });
                string text = Encoding.ASCII.GetString(File.ReadAllBytes(pdf));
                Assert.Equal(2, Regex.Matches(text, @"/Type\s*/Page\b").Count);
                // the pivots' pictures and the combo's
                Assert.Equal(3, Regex.Matches(text, @"/Subtype\s*/Image\b").Count);
            }
            finally
            {
                File.Delete(csv);
                File.Delete(file);
                File.Delete(pdf);
            }
        }
    }
}
