using System;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Service;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Jaql;
using Xunit;

public class JaqlTests
{
	// JAQL query job: a query that names no datasource is refused with 400 before anything runs.
	[Fact]
	public void QueryWithoutDatasourceIsABadRequest()
	{
		var missing = Assert.Throws<DynamicUalException>(() => JaqlQuery.Create(obj.FromJson("{\"metadata\":[]}")));
		Assert.Equal(400, missing.ErrorCode);
	}

	// JAQL query job: a pivot query's rows written through the dynamic result writer keep each row's
	// own values. The CSV source is added as the data wizard adds one, into the local store.
	[Fact]
	public void PivotQueryRowsThroughTheDynamicWriterKeepTheirValues()
	{
		if (ServiceApp.Instance == null)
			new ServiceApp().Init();
		string file = Path.Combine(Path.GetTempPath(), "jaqlsales" + Guid.NewGuid().ToString("N") + ".csv");
		File.WriteAllText(file, "Region,Amount\nEast,10\nEast,5\nWest,7\nNorth,3\n");
		var csv = new CSVDatabase(file, null) { CSVSchema = new DelimitedCSVSchema { Delimiter = ",", FirstRowAsFieldsNames = true } };
		csv.UpdateSchema();
		csv.OpenConnection();
		var sales = new MetaDataDefinition("JaqlSales", "JaqlSales", "CSV", file, "JaqlSales", csv.GetTableSchema(""), (IDelimitedCSVSchema)csv.CSVSchema);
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
		add.Execute(new InfosourceInfo("CSV", Environment.MachineName, file, "Jaql sales file", null, null, false, declaration, false, string.Empty, -1));
		var waited = Stopwatch.StartNew();
		while (add.Running && waited.Elapsed < TimeSpan.FromSeconds(30))
			Thread.Sleep(20);
		Assert.False(add.ExecutionAborted || add.ExecutionException, "the CSV source was not added");

		var query = JaqlQuery.Create(obj.FromJson("{\"datasource\":\"" + add.InformationSourceDocument.Datasources[0].Title + "\",\"isMaskedResponse\":false,\"metadata\":[{\"dim\":\"Region\"},{\"dim\":\"Amount\",\"agg\":\"sum\"}]}"));
		Assert.IsAssignableFrom<JaqlPivotQuery>(query);
		var writer = new DyamicResultWriter(query);
		QueryService.ExecuteJaql(query, writer);
		var rows = ((System.Collections.IEnumerable)((dynamic)writer.Result)["values"]).Cast<object[]>().Select(r => string.Join(",", r)).ToArray();
		Assert.Equal(new[] { "East,15", "North,3", "West,7" }, rows);
	}
}
