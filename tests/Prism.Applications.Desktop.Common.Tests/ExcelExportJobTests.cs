/*
 * Runs an export to Excel end to end. `AlignJobTests.NewSheet` supplies a sheet and its
 * environment window, and a menu item is added to the window's bar manager and tied to a
 * user-defined command handler. `SalesPivot` then builds a pivot over a temporary CSV source and
 * waits until it is filled and no query is running. Clicking the item makes the pivot write a
 * workbook to the temp folder under its title. The test waits for that file, opens it as a zip
 * package and searches the first worksheet's XML for the merged range.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DevComponents.DotNetBar;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.Visualization.Canvas.Commands;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common.Tests
{
    public class ExcelExportJobTests
    {
        // Job: Export to Excel > Merged With Formating (the author window's item, Tag 4) on a pivot
        // of Amount by Region and Product: the menu's click runs the pivot's export with that choice,
        // and the workbook has East merged over its two product rows.
        [Fact]
        public void MenuExportMergedWithFormating_WritesGroupedCellsMerged()
        {
            AlignJobTests.Run(() =>
            {
                Environment env;
                var sheet = AlignJobTests.NewSheet(out env);
                // The environment window is the document control whose DotNetBar manager holds the
                // menu items.
                var control = (PrismDocumentControl)env.GetEnvironmentWindow();
                // the item as the author window's menu holds it; its handler, as the translator makes it
                var item = new ButtonItem { Name = "buttonItem314", GlobalName = "ExportWidgetsToExcel", GlobalItem = false, Tag = "4", Text = "Merged With Formating" };
                control.DNBManager.Items.Add(item);
                // The handler is looked up by `GlobalName`, so it is this registration that makes
                // the item's click reach the export command.
                env.CommandManager.CreateCommandHandler(item.GlobalName, CommandHandlerType.UserDefined).add(item);

                var pivot = SalesPivot(sheet);
                // The workbook path follows from the pivot's title, so the pivot must exist before
                // the expected file name is known.
                string file = Path.Combine(Path.GetTempPath(), pivot.Title + ".xls");
                // Deleting first means the wait below can only succeed on a file written by this
                // click. `File.Delete` does not throw when the file is absent.
                File.Delete(file);
                item.RaiseClick();
                AlignJobTests.WaitFor(() => File.Exists(file), "no workbook was written");
                // Although the name ends in .xls, the file is read as a zip archive, and the
                // merged ranges are taken from `xl/worksheets/sheet1.xml`.
                using (var zip = ZipFile.OpenRead(file))
                using (var xml = new StreamReader(zip.GetEntry("xl/worksheets/sheet1.xml").Open()))
                    Assert.Contains("<mergeCell ref=\"A3:A4\" />", xml.ReadToEnd());
            });
        }

        // A pivot on the sheet: the sum of Amount by Region and Product of a CSV file imported into
        // the local store, bound as the data editor applies its panels.
        static PivotDocument SalesPivot(SheetDocument sheet)
        {
            // The pivot is added to this sheet, and the information source is registered in the
            // same environment.
            var env = sheet.GetEnvironment();
            // A fresh GUID in the file name keeps runs from reading or overwriting each other's
            // CSV.
            string csv = Path.Combine(Path.GetTempPath(), "sales" + Guid.NewGuid().ToString("N") + ".csv");
            // East has two products (Widget and Gadget) and West has one, so only East's label
            // should span two rows, expected at A3:A4.
            File.WriteAllText(csv, "Region,Product,Amount\nEast,Widget,10\nEast,Gadget,5\nWest,Widget,7\n");
            var schema = new DelimitedCSVSchema { Delimiter = ",", FirstRowAsFieldsNames = true };
            var db = new CSVDatabase(new CSVConnectionProperties(csv, null, null, schema));
            // The schema is refreshed before the connection opens, and the table schema is read
            // while the connection is open. The connection is then closed, because only the
            // definition is kept.
            db.UpdateSchema();
            db.OpenConnection();
            var mdd = new MetaDataDefinition("Sales", "Sales", "CSV", csv, "Sales", db.GetTableSchema(""), schema);
            db.CloseConnection();
            var measures = mdd.CreateDimension("Measures", "Measures", DimensionTypes.Measure).CreateLevel("MeasureLevel", "MeasureLevel", LevelTypes.Measures_Level);
            // Every column gets its own standard dimension with one level. Only numeric columns,
            // here Amount, also become Sum measures in the single measures level made above.
            foreach (IDataColumn c in mdd.TableSchema.DataColumns)
            {
                mdd.CreateDimension(c.Name, c.Alias, DimensionTypes.Standard).CreateLevel(c.Name, c.Alias);
                if (c.IsNumeric)
                    measures.CreateMeasure(c.Name, c.Alias, AggregationTypes.Sum);
            }
            var declaration = new MetaDataDeclaration();
            // The declaration carries a copy of the definition named "Sales", and the information
            // source is added with it.
            declaration.Definitions.Add(new MetaDataDefinition(mdd, "Sales"));
            var add = (AddInformationSourceCommand)InformationSourceManagerDocument.GetManager().CreateCommand(AddInformationSourceCommand.Key);
            add.Env = env;
            AlignJobTests.Execute(add, () => add.Execute(new InfosourceInfo("CSV", System.Environment.MachineName, csv, "Sales file", null, null, false, declaration, false, string.Empty, -1)));
            // The pivot is bound to the first data source of the new information source.
            var dsd = add.InformationSourceDocument.Datasources[0];

            var widget = (AddElementCommand)sheet.CreateContextCommand(AddElementCommand.Key);
            // The pivot element is added from its manifest at position (40, 40). `NewDocument`
            // then holds the created pivot.
            AlignJobTests.Execute(widget, () => widget.Execute(HierarchyFactory.GetManifest(typeof(PivotDocument)), 0, new Point(40, 40)));
            var pivot = (PivotDocument)widget.NewDocument;
            var panels = pivot.Panels;
            var dimensions = dsd.DataSource.Dimensions.Cast<IDimension>();
            // Region is added to the row panel before Product, so Region is the outer grouping
            // whose cells can be merged over their products.
            panels.First(p => p.Type == PanelType.Rows).Sets.Add(dimensions.First(d => d.Caption == "Region").CreateAllMembersSet());
            panels.First(p => p.Type == PanelType.Rows).Sets.Add(dimensions.First(d => d.Caption == "Product").CreateAllMembersSet());
            // The column panel gets a single set holding the Amount measure, found by caption.
            panels.First(p => p.Type == PanelType.Columns).Sets.Add(new Set(MemberSlicer.CreateFromMember(dsd.DataSource.FindMeasureByCaption("Amount")[0])));
            var bind = (BatchUpdateWidgetDataCommand)((IContext)pivot).CreateContextCommand(BatchUpdateWidgetDataCommand.key);
            // The whole panel layout is applied in one batch command against the data source's
            // DID, as the data editor does.
            AlignJobTests.Execute(bind, () => bind.Execute(panels, dsd.DID));
            // Both conditions are checked: the matrix must have five rows and the query thread
            // must be idle. This keeps the pivot from being exported while a query is still
            // running.
            AlignJobTests.WaitFor(() => pivot.Report.Matrix.RowCount == 5 && !pivot.IntelliApp.QueryManager.QueryThread.IsQuerying, "the pivot did not fill");
            return pivot;
        }
    }
}
