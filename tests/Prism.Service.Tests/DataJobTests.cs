/*
 * Tests data jobs end to end on a CSV source. CsvSales writes a temp CSV file and builds metadata
 * with one dimension per column and a summed measure per numeric column. It adds the source
 * through the information-source manager and waits for the import. The tests then run widget
 * queries through a dashboard refresh, and a JAQL pivot query directly. They check the results as
 * JSON, as .xlsx and as dynamic rows.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Web.AppServices.Jaql;
using Xunit;

namespace Prism.Service.Tests
{
    public class DataJobTests
    {
        // The sales rows in a CSV file, added as the data wizard adds one: a CSV information source
        // whose rows are imported into the local SQLite store.
        static DataSourceDocument CsvSales()
        {
            Assert.NotNull(ServiceHost.Sales);  // the service started
            // A new file name on each call keeps repeated calls from sharing a file.
            string file = Path.Combine(Path.GetTempPath(), "sales" + Guid.NewGuid().ToString("N") + ".csv");
            // The rows sum by region to East 10+5=15, West 7 and North 3, and by product to Widget
            // 10+7=17 and Gadget 5+3=8.
            File.WriteAllText(file, "Region,Product,Amount\nEast,Widget,10\nEast,Gadget,5\nWest,Widget,7\nNorth,Gadget,3\n");
            var csv = new CSVDatabase(file, null) { CSVSchema = new DelimitedCSVSchema { Delimiter = ",", FirstRowAsFieldsNames = true } };
            // The schema is updated and the connection opened before the table schema is taken.
            // The connection is closed once the metadata has it.
            csv.UpdateSchema();
            csv.OpenConnection();
            var sales = new MetaDataDefinition("Sales", "Sales", "CSV", file, "Sales", csv.GetTableSchema(""), (IDelimitedCSVSchema)csv.CSVSchema);
            csv.CloseConnection();
            // One Measures dimension with one measures level collects the measures. Each column
            // also gets its own standard dimension with one level.
            var measures = sales.CreateDimension("Measures", "Measures", DimensionTypes.Measure).CreateLevel("Measures", "Measures", LevelTypes.Measures_Level);
            foreach (IDataColumn column in sales.TableSchema.DataColumns)
            {
                var dimension = sales.CreateDimension(column.Name, column.Alias, DimensionTypes.Standard);
                dimension.IsNumeric = column.IsNumeric;
                dimension.CreateLevel(column.Name, column.Alias);
                // Each numeric column also gets a Sum measure captioned "Total " plus its alias.
                if (column.IsNumeric)
                    measures.CreateMeasure(column.Name, "Total " + column.Alias, AggregationTypes.Sum);
            }
            var declaration = new MetaDataDeclaration();
            declaration.Definitions.Add(sales);
            var add = (AddInformationSourceCommand)InformationSourceManagerDocument.GetManager().CreateCommand(AddInformationSourceCommand.Key);
            add.Env = new ServiceEnvironment();
            // Execute starts the import. The loop polls Running every 20 ms for at most 30
            // seconds.
            add.Execute(new InfosourceInfo("CSV", Environment.MachineName, file, "Sales file", null, null, false, declaration, false, string.Empty, -1));
            var waited = Stopwatch.StartNew();
            while (add.Running && waited.Elapsed < TimeSpan.FromSeconds(30))
                Thread.Sleep(20);
            Assert.False(add.ExecutionAborted || add.ExecutionException, "the CSV source was not added");
            // The caller gets the first datasource of the added information source.
            return add.InformationSourceDocument.Datasources[0];
        }

        // The pivot, chart and generic (scatter) builders' questions run through the service's query manager on
        // the CSV source's SQLite store; the results are kept per widget and go out as JSON and as .xlsx.
        [Fact]
        public void WidgetQueriesRunOnACsvSourceAndComeBackAsJsonAndXlsx()
        {
            var source = CsvSales();
            var doc = new PrismDocument(new ServiceEnvironment()) { Title = "Sales" };
            var sheet = new SheetDocument("Overview", doc);
            var pivot = new PivotDocument("Amount by region", sheet);
            // Each Add puts a JSON dimension spec, bound to the CSV source, into the named panel
            // of the widget.
            ServiceHost.Add(pivot, "ROWS", "{\"dim\":\"Region\"}", source);
            ServiceHost.Add(pivot, "MEASURES", "{\"dim\":\"Amount\",\"agg\":\"sum\"}", source);
            var chart = new ChartDocument("Chart", sheet);
            ServiceHost.Add(chart, "x", "{\"dim\":\"Region\"}", source);
            ServiceHost.Add(chart, "MEASURES", "{\"dim\":\"Amount\",\"agg\":\"sum\"}", source);
            var scatter = new ScatterChartDocument("Scatter", sheet);
            ServiceHost.Add(scatter, "details", "{\"dim\":\"Product\"}", source);
            ServiceHost.Add(scatter, "X", "{\"dim\":\"Amount\",\"agg\":\"sum\"}", source);
            // No key is passed here, unlike in the dashboard tests.
            var dashboard = DashboardManager.CreateDashboard(ServiceHost.Xml(doc), "bob", true);

            // RefreshDashboard runs the widget queries, and each widget's result is then read from
            // ServiceStorage.
            Assert.False(ServiceHost.Run("RefreshDashboard", dashboard, "{}").IsOperationAborted);

            var table = (DataTable)ServiceStorage.GetWidgetQueryResult(dashboard.Widgets.OfType<PivotDocument>().Single());
            var json = new StringWriter();
            table.ToLightJson(json);
            // The pivot rows come in region order: East 15, North 3, West 7.
            Assert.Equal("[[\"East\",15],[\"North\",3],[\"West\",7]]", JObject.Parse(json.ToString())["data"].ToString(Formatting.None));
            var xlsx = new MemoryStream();
            // An .xlsx file is a zip archive, so the cell text is looked for in sheet1.xml.
            table.WriteExcel(xlsx);
            using (var package = new ZipArchive(new MemoryStream(xlsx.ToArray())))
                Assert.Contains("North", new StreamReader(package.GetEntry("xl/worksheets/sheet1.xml").Open()).ReadToEnd());

            var series = JObject.Parse(ServiceStorage.GetWidgetQueryResult(dashboard.Widgets.OfType<ChartDocument>().Single()).ToString())["data"]["series"];
            // The chart's first series holds the same sums in the same region order.
            Assert.Equal(new[] { 15, 3, 7 }, series[0]["data"].Select(p => (int)p["value"]));

            // The scatter's points go out as JSON: each point's fields with their captions.
            var points = JArray.Parse((string)ServiceStorage.GetWidgetQueryResult(dashboard.Widgets.OfType<ScatterChartDocument>().Single()));
            // The points are sorted before comparing, since their order is not asserted: Gadget
            // sums to 8 and Widget to 17.
            Assert.Equal(new[] { "Gadget=8", "Widget=17" }, points.Select(p => string.Join("=", p.Values().Select(v => (string)v["Caption"]))).OrderBy(p => p));
        }

        // JAQL query job: a pivot query's rows written through the dynamic result writer keep each
        // row's own values.
        [Fact]
        public void JaqlPivotQueryRowsThroughTheDynamicWriterKeepTheirValues()
        {
            var source = CsvSales();
            // The query names the source by DID, is unmasked, and asks for Region with summed
            // Amount. Create returns a pivot query for it.
            var query = JaqlQuery.Create(obj.FromJson("{\"datasource\":\"" + source.DID + "\",\"isMaskedResponse\":false,\"metadata\":[{\"dim\":\"Region\"},{\"dim\":\"Amount\",\"agg\":\"sum\"}]}"));
            Assert.IsAssignableFrom<JaqlPivotQuery>(query);
            var writer = new DyamicResultWriter(query);
            QueryService.ExecuteJaql(query, writer);
            // The writer's result holds the rows under "values" as object arrays, which are joined
            // into comma-separated strings.
            var rows = ((System.Collections.IEnumerable)((dynamic)writer.Result)["values"]).Cast<object[]>().Select(r => string.Join(",", r)).ToArray();
            Assert.Equal(new[] { "East,15", "North,3", "West,7" }, rows);
        }
    }
}
