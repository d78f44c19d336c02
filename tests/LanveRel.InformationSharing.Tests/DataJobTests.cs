/*
 * Builds a CSV data source in the local store and runs tests against it. ImportCsv writes the text
 * to a temp file and reads its schema through a CSV database. It then builds a metadata definition
 * with one dimension per column and one summed measure per numeric column, and adds it with the
 * information source manager's add command. One test queries the resulting SQLite store; the other
 * enumerates chart editor data items built on the source's dimensions.
 */
using System;
using System.IO;
using System.Linq;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tests
{
    // The data jobs the dashboards rest on: a CSV file data source in the local store.
    public class DataJobTests
    {
        // A CSV file imported into the local store as the Information Source Wizard ends: one
        // dimension per column, a summed measure per numeric column, added through 031's command.
        internal static DataSourceDocument ImportCsv(Environment env, string text)
        {
            // A new GUID in the file name gives each import its own file, so repeated calls do not
            // write over one another's data.
            string file = Path.Combine(Path.GetTempPath(), "sales" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(file, text);
            // The schema splits on commas and takes the first row as field names. For
            // "Region,Product,Amount\n..." the columns are Region, Product and Amount, and the
            // data starts on the second line.
            var schema = new DelimitedCSVSchema { Delimiter = ",", FirstRowAsFieldsNames = true };
            var db = new CSVDatabase(new CSVConnectionProperties(file, null, null, schema));
            // The table schema is read while the connection is open and handed to the definition;
            // the connection is closed right after.
            db.UpdateSchema();
            db.OpenConnection();
            var mdd = new MetaDataDefinition("Sales", "Sales", "CSV", file, "Sales", db.GetTableSchema(""), schema);
            db.CloseConnection();
            // A single Measures dimension, with one measure level, holds every measure the loop
            // below adds.
            var measures = mdd.CreateDimension("Measures", "Measures", DimensionTypes.Measure).CreateLevel("MeasureLevel", "MeasureLevel", LevelTypes.Measures_Level);
            // For the sales text this yields three standard dimensions, Region, Product and
            // Amount, each with one level of the same name. Because Amount is the numeric column,
            // it also becomes a summed measure.
            foreach (IDataColumn c in mdd.TableSchema.DataColumns)
            {
                mdd.CreateDimension(c.Name, c.Alias, DimensionTypes.Standard).CreateLevel(c.Name, c.Alias);
                if (c.IsNumeric)
                    measures.CreateMeasure(c.Name, c.Alias, AggregationTypes.Sum);
            }
            // The definition is wrapped in a new definition named Sales inside a declaration, and
            // that declaration is what the source info carries.
            var declaration = new MetaDataDeclaration();
            declaration.Definitions.Add(new MetaDataDefinition(mdd, "Sales"));
            var info = new InfosourceInfo("CSV", System.Environment.MachineName, file, "Sales file", null, null, false, declaration, false, string.Empty, -1);
            // The add command is bound to the given environment before it runs. A false
            // ExecutionAborted confirms it went through, and the first data source of the new
            // information source document is returned.
            var add = (AddInformationSourceCommand)InformationSourceManagerDocument.GetManager().CreateCommand(AddInformationSourceCommand.Key);
            add.Env = env;
            SharingApp.Execute(add, () => add.Execute(info));
            Assert.False(add.ExecutionAborted);
            return add.InformationSourceDocument.Datasources[0];
        }

        // Job: a CSV file data source is imported into the local store (SQLite) and the store
        // answers a question on it: the summed measure per member of a dimension.
        [Fact]
        public void CsvSource_ImportedIntoLocalStore_AnswersAQuestion()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                // There are four rows, two of them for East. Summing Amount per Region gives East
                // 10+5=15, West 7 and North 3.
                var dsd = ImportCsv(Dashboards.NewEnvironment(app), "Region,Product,Amount\nEast,Widget,10\nEast,Gadget,5\nWest,Widget,7\nNorth,Gadget,3\n");
                var ds = dsd.DataSource;
                Assert.True(ds.Local);
                // IsType both checks the analytic database and casts it to SQLiteDatabase for the
                // pivot reader below.
                var store = Assert.IsType<SQLiteDatabase>(ds.AnalyticDatabase);

                var question = new Query(ds);
                var rows = new QuerySection();
                // The rows hold all members of the Region dimension's last level, and the columns
                // hold the Amount measure. First throws if no dimension has the caption Region.
                rows.Slicers.Add(DescendantsSlicer.Create(ds.Dimensions.Cast<IDimension>().First(d => d.Caption == "Region").LastLevel));
                question.Rows.Add(rows);
                var columns = new QuerySection();
                columns.Slicers.Add(MemberSlicer.CreateFromMember(ds.FindMeasureByCaption("Amount")[0]));
                question.Columns.Add(columns);

                var answer = new System.Collections.Generic.List<string>();
                // The connection is opened only around the reader and closed in finally, so a
                // failing read still closes it.
                store.OpenConnection();
                try
                {
                    IDbReader reader = store.ExecutePivotReader(question);
                    while (reader.Read())
                        answer.Add(reader.GetValue(0) + "=" + Convert.ToDecimal(reader.GetValue("__Value__")));
                }
                finally
                {
                    store.CloseConnection();
                }
                // The answers are sorted before the comparison, so the order in which the store
                // returns rows does not matter.
                Assert.Equal(new[] { "East=15", "North=3", "West=7" }, answer.OrderBy(r => r).ToArray());
            });
        }

        // The chart editor's data items on the source's dimensions: a foreach over them gives the
        // items in the order they were added.
        [Fact]
        public void ChartEditorDataItems_EnumerateTheItemsInOrder()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                // Only the Region and Product dimensions are used, so one data row is enough.
                var ds = ImportCsv(Dashboards.NewEnvironment(app), "Region,Product,Amount\nEast,Widget,10\n").DataSource;
                var items = new CanvasViews.Sheet.Chart.ChartEditorDataItems();
                foreach (var caption in new[] { "Region", "Product" })
                    items.Add(new CanvasViews.Sheet.Chart.ChartEditorDataItem(DescendantsSlicer.Create(ds.Dimensions.Cast<IDimension>().First(d => d.Caption == caption).LastLevel), caption));
                var listed = new System.Collections.Generic.List<string>();
                // Each item is cast back to ChartEditorDataItem and its UniqueID collected. The
                // expected IDs equal the captions passed to Add, in the same order.
                foreach (CanvasViews.Sheet.Chart.ChartEditorDataItem item in items)
                    listed.Add(item.UniqueID);
                Assert.Equal(new[] { "Region", "Product" }, listed);
            });
        }
    }
}
