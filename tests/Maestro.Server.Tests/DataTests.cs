using System;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Xml;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Service;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Jaql;
using Prism.Web.Server;
using Xunit;
using ChartDocument = Prism.Service.ChartDocument;
using MemberListDocument = Prism.Service.MemberListDocument;
using PivotDocument = Prism.Service.PivotDocument;
using PrismDocument = LanveRel.InformationSharing.Documents.PrismDocument;
using SheetDocument = LanveRel.InformationSharing.Documents.SheetDocument;

/// <summary>
/// The site with its dashboard service as PrismApplication's "PrismService" step joins it (the data
/// source and cache bridges, ServiceApp), and a CSV file added as a data source (the data wizard's
/// command), its rows copied into the local SQLite store and its definition kept in the site's storage.
/// </summary>
public static class DataSite
{
	static DataSourceDocument _sales;

	public static DataSourceDocument Sales
	{
		get
		{
			lock (typeof(DataSite))
			{
				if (_sales == null)
				{
					WebSite.Start();
					LocalManagerService.Storage = new DatasourceBridge();
					CacheGateway.Bridge = new CacheBridge();
					new ServiceApp().Init();
					_sales = AddCsv();
				}
				return _sales;
			}
		}
	}

	static DataSourceDocument AddCsv()
	{
		string file = Path.Combine(Path.GetTempPath(), "websales" + Guid.NewGuid().ToString("N") + ".csv");
		File.WriteAllText(file, "Region,Product,Amount\nEast,Widget,10\nEast,Gadget,5\nWest,Widget,7\nNorth,Gadget,3\n");
		var csv = new CSVDatabase(file, null) { CSVSchema = new DelimitedCSVSchema { Delimiter = ",", FirstRowAsFieldsNames = true } };
		csv.UpdateSchema();
		csv.OpenConnection();
		var sales = new MetaDataDefinition("WebSales", "WebSales", "CSV", file, "WebSales", csv.GetTableSchema(""), (IDelimitedCSVSchema)csv.CSVSchema);
		csv.CloseConnection();
		var measures = sales.CreateDimension("Measures", "Measures", DimensionTypes.Measure).CreateLevel("Measures", "Measures", LevelTypes.Measures_Level);
		foreach (IDataColumn column in sales.TableSchema.DataColumns)
		{
			var dimension = sales.CreateDimension(column.Name, column.Alias, DimensionTypes.Standard);
			dimension.IsNumeric = column.IsNumeric;
			dimension.CreateLevel(column.Name, column.Alias);
			if (column.IsNumeric)
				measures.CreateMeasure(column.Name, "Total " + column.Alias, AggregationTypes.Sum);
		}
		var declaration = new MetaDataDeclaration();
		declaration.Definitions.Add(sales);
		var add = (AddInformationSourceCommand)InformationSourceManagerDocument.GetManager().CreateCommand(AddInformationSourceCommand.Key);
		add.Env = new ServiceEnvironment();
		add.Execute(new InfosourceInfo("CSV", Environment.MachineName, file, "Web sales file", null, null, false, declaration, false, string.Empty, -1));
		var waited = Stopwatch.StartNew();
		while (add.Running && waited.Elapsed < TimeSpan.FromSeconds(30))
			Thread.Sleep(20);
		Assert.False(add.ExecutionAborted || add.ExecutionException, "the CSV source was not added");
		return add.InformationSourceDocument.Datasources[0];
	}
}

public class DataTests
{
	static string Read(Stream s) { return s == null ? null : new StreamReader(s, Encoding.UTF8).ReadToEnd(); }
	static Stream Json(string s) { return new MemoryStream(Encoding.UTF8.GetBytes(s)); }

	// A REST operation's context (the answer's status and content type), as WCF gives the services.
	static OperationContextScope Operation()
	{
		return new OperationContextScope((IContextChannel)new ChannelFactory<IJaqlService>(new WebHttpBinding(), "http://127.0.0.1:9/").CreateChannel());
	}

	static OutgoingWebResponseContext Answer { get { return WebOperationContext.Current.OutgoingResponse; } }

	// Job: a data source's dimensions and measures (MetadataService), for signed-in callers; an
	// unknown data source is not found.
	[Fact]
	public void MetadataListsTheCsvSourcesDimensionsAndMeasures()
	{
		var sales = DataSite.Sales;
		using (Operation())
		{
			WebSite.Request("GET", "http://127.0.0.1/api/metadata");
			Assert.Null(new MetadataService().GetDimensions(sales.DID, null, null, null, null, 0, 0, null));
			Assert.Equal(HttpStatusCode.Unauthorized, Answer.StatusCode);

			WebSite.SignedIn("admin");
			string dims = Read(new MetadataService().GetDimensions(sales.DID, null, null, null, null, 0, 0, null));
			Assert.Contains("\"title\":\"Region\"", dims);
			Assert.Contains("\"title\":\"Product\"", dims);
			Assert.Contains("\"title\":\"sum Amount\"", Read(new MetadataService().GetAggregations(sales.Title, null, null, null, 0, 0, null)));

			Assert.Null(new MetadataService().GetDimensions("no such source", null, null, null, null, 0, 0, null));
			Assert.Equal(HttpStatusCode.NotFound, Answer.StatusCode);
		}
	}

	// Job: a JAQL query on the CSV source (JaqlService), run on its store and answered as JSON and as
	// CSV; a query on an unknown data source is not found.
	[Fact]
	public void JaqlQueryOnTheCsvSourceAnswersJsonAndCsv()
	{
		string metadata = "\"metadata\":[{\"dim\":\"Region\"},{\"dim\":\"Amount\",\"agg\":\"sum\"}]";
		string source = "\"datasource\":\"" + DataSite.Sales.Title + "\"";
		using (Operation())
		{
			WebSite.SignedIn("admin");
			string json = Read(new JaqlService().Query(Json("{" + source + "," + metadata + "}")));
			Assert.Equal("application/json", Answer.ContentType);
			Assert.Contains("\"headers\":[\"Region\",\"sum Amount\"]", json);
			Assert.Contains("[{\"data\":\"North\",\"text\":\"North\"},{\"data\":3,\"text\":3}]", json);

			string csv = Read(new JaqlService().Query(Json("{" + source + ",\"format\":\"csv\",\"isMaskedResponse\":false," + metadata + "}")));
			Assert.Equal("text/csv", Answer.ContentType);
			Assert.Equal(new[] { "Region,sum Amount", "East,15", "North,3", "West,7" }, csv.Split(new[] { Environment.NewLine }, StringSplitOptions.None));

			Assert.Null(new JaqlService().Query(Json("{\"datasource\":\"no such source\"," + metadata + "}")));
			Assert.Equal(HttpStatusCode.NotFound, Answer.StatusCode);
		}
	}

	static void Add(WidgetDocumentX widget, string panel, string jaql)
	{
		widget.Data.Panels[panel].AddRange(UalFactory.GetAssignables(obj.FromJson(jaql), new UalContext(DataSite.Sales)));
	}

	static string Render(string dashboardId, string type, string widgetDid)
	{
		var request = WebSite.SignedIn("admin", "GET", "http://127.0.0.1/widget?format=native&dashboardid=" + dashboardId
			+ "&token=" + Guid.NewGuid().ToString("N") + "&type=" + type + "&widgetdid=" + widgetDid);
		new Prism.Web.Server.Widget.HttpHandler().HandleNativeRequest(request.Context, null);
		return request.Context.Response.ContentType + " " + request.Output;
	}

	// Job: a saved dashboard's widgets rendered by the widget handler (014 Widget/HttpHandler) through
	// 038's renderers: the pivot as HTML, the member list and the chart as JSON.
	[Fact]
	public void WidgetsOfASavedDashboardRenderThroughTheirRenderers()
	{
		Assert.NotNull(DataSite.Sales);
		var doc = new PrismDocument(new ServiceEnvironment()) { Title = "Sales" };
		var sheet = new SheetDocument("Overview", doc);
		// the pivot's style as the client sets it: the formatting of its members and of its values
		var pivot = new PivotDocument("Amount by region", sheet) { Style = "{\"members\":{\"isMeasure\":false,\"header\":{},\"borderColor\":\"#ccc\"},\"values\":{\"isMeasure\":true,\"header\":{},\"borderColor\":\"#ccc\"}}" };
		Add(pivot, "ROWS", "{\"dim\":\"Region\"}");
		// a total under the regions, as the client's "aggregations" of a row ask for it
		((LanveRel.IntelliAppServices.Data.Panels.Items.SetItem)pivot.Data.Panels["ROWS"][0]).Aggregations.Add(new LanveRel.IntelliAppServices.Data.SumAggregation());
		Add(pivot, "MEASURES", "{\"dim\":\"Amount\",\"agg\":\"sum\"}");
		var list = new MemberListDocument("Products", sheet);
		Add(list, "ROWS", "{\"dim\":\"Product\"}");
		var chart = new ChartDocument("Chart", sheet);
		Add(chart, "x", "{\"dim\":\"Region\"}");
		Add(chart, "MEASURES", "{\"dim\":\"Amount\",\"agg\":\"sum\"}");
		var text = new StringWriter();
		using (var writer = new XmlTextWriter(text))
			new ServicePrismDocumentWriter(doc).Serialize(writer);
		ServiceApp.Instance.CloseEnvironment(doc.GetEnvironment());
		var admin = AppControllers.User.TryGetByName("admin");
		string id = AppControllers.SharedObjects.CreateDashboard(admin.id, AppControllers.SharedObjects.CreateTag(admin.id, "Widgets"), "dsb-w", "Sales widgets", text.ToString()).id;

		string html = Render(id, "table/pivottable", pivot.DID);
		Assert.StartsWith("text/html", html);
		// each region's amount summed, and the total of all of them
		Assert.Contains("dataItem=\"North\"><div field_title=\"Region\"></div></td><td class=\"pivot-value\" field=\"Total Amount\">3</td>", html);
		Assert.Contains(">Total</td><td class=\"pivot-value\" field=\"Total Amount\">25</td>", html);
		Assert.Contains("td.pivot-data_TotalAmount.pivot-value{border-color:#ccc;white-space:nowrap;overflow:hidden;}</style>", html);

		string members = Render(id, "selector/listbox", list.DID);
		Assert.StartsWith("application/json", members);
		Assert.Contains("{\"text\":\"Gadget\",\"value\":\"Gadget\",\"selected\":false}", members);
		Assert.Contains("\"Message\":\"Showing 3 items\"", members);

		string series = Render(id, "chart/column", chart.DID);
		Assert.StartsWith("application/json", series);
		Assert.Contains("\"series\":[{\"title\":\"sum Amount\",\"data\":[{\"value\":15},{\"value\":3},{\"value\":7}]}]", series);
	}
}
