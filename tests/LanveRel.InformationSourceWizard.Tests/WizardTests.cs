using System;
using System.IO;
using System.Reflection;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.ODBC;
using Prism.Libraries.QuestionComposition.Data;
using Xunit;

public class WizardTests
{
    // Job: pick tables and write delimited/custom queries.
    [Fact]
    public void TableQueries_DelimitAndOverride()
    {
        var queries = new TableQueries(new[] {
            new TableQueries.TableNameToSchemaTuple("Orders", "dbo"),
            new TableQueries.TableNameToSchemaTuple("Items", null) });
        Assert.Equal("SELECT * FROM [dbo].[Orders]", queries["Orders"].Query);

        queries.ApplyAll(new TableQueryDelimiter(TableQueryDelimiter.AvailableDelimiter.DoubleQuatation));
        Assert.Equal("SELECT * FROM \"Items\"", queries["Items"].Query);

        // A user query wins until it is cleared; an unknown table changes nothing.
        var q = queries["Orders"];
        q.UserDefinedQuery = "SELECT Id FROM Orders";
        Assert.True(q.IsUserDefined);
        Assert.Equal("SELECT Id FROM Orders", q.Query);
        queries.ApplyTable("Nope", "x");
        q.Delimiter = null;
        Assert.Equal(string.Empty, q.DelimitedDefinedQuery);
    }

    // Job: 32/64-bit platform handling (PE machine type of a native dll).
    [Fact]
    public void PlatformHandler_ReadsMachineType_AndResolvesBadFiles()
    {
        Type handler = typeof(TableQuery).Assembly.GetType("LanveRel.InformationSourceWizard.Handlers.PlatformHandler");
        MethodInfo get = handler.GetMethod("GetUnmanagedDllIsPlatform", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
        MethodInfo safe = handler.GetMethod("GetUnmanagedDllIsPlatform", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(string), handler.GetNestedType("Platforms", BindingFlags.NonPublic).MakeByRefType() }, null);

        // This test assembly is an AnyCPU image: machine type I386.
        Assert.Equal("x86", get.Invoke(null, new object[] { typeof(WizardTests).Assembly.Location }).ToString());

        string notPe = Path.GetTempFileName();
        File.WriteAllBytes(notPe, new byte[128]);
        try
        {
            var ex = Assert.Throws<TargetInvocationException>(() => get.Invoke(null, new object[] { notPe }));
            Assert.Equal("Can't find PE header", ex.InnerException.Message);
            object[] args = { notPe, null };
            safe.Invoke(null, args);
            Assert.Equal("Unresolved", args[1].ToString());
        }
        finally { File.Delete(notPe); }
    }

    // Job: map dimensions, measures and levels - each field keeps its own level list, a level name once.
    [Fact]
    public void Levels_PerFieldAndTypeAndUndetermined()
    {
        var fields = new LevelFields();
        Levels date = fields.Add("OrderDate", System.Data.SqlDbType.DateTime);
        fields.Add("OrderDate", System.Data.SqlDbType.NVarChar);
        date.Add("Year", "Year", LevelTypes.Time_Years);
        date.Add("Year", "Other", LevelTypes.Time_Months);
        Assert.Equal(1, date.Count);
        Assert.Same(date, fields["OrderDate", System.Data.SqlDbType.DateTime]);
        Assert.Null(date["Year", LevelTypes.Time_Months]);
        Assert.False(date.IsAllLevelTypesUndetermined());

        var text = new Levels("OrderDate", System.Data.SqlDbType.NVarChar);
        text.Add("Raw", "Raw", LevelTypes.Undetermined);
        Assert.True(text.IsAllLevelTypesUndetermined());

        // Replace drops the first list of that field name and appends the new one.
        fields.Replace(date, text);
        Assert.Equal(2, fields.Count);
        Assert.Equal(System.Data.SqlDbType.NVarChar, fields["OrderDate"].FieldDataType);
    }

    // Job: map a date field - its calendar and single-part time dimensions get level columns named
    // after the field and the level type ("OrderDate.Time_Years").
    [Fact]
    public void DateField_LevelColumnsNameTheLevelTypes()
    {
        Type handler = typeof(TableQuery).Assembly.GetType("LanveRel.InformationSourceWizard.Views.Handlers.DimensionsWizardHandler");
        var def = new Prism.Libraries.QuestionComposition.Metadata.MetaDataDefinition("Sales", "Sales", "CSV", "db", "orders", null);
        var field = new Prism.Libraries.QuestionComposition.Databases.DataColumn("OrderDate", "OrderDate", System.Data.SqlDbType.DateTime, 8);
        handler.GetMethod("CreateDateTimeDimension").Invoke(Activator.CreateInstance(handler, true), new object[] { def, field, true });

        var columns = new System.Collections.Generic.List<string>();
        for (int i = 0; i < def.Dimensions.Count; i++)
            for (int j = 0; j < def.Dimensions[i].Levels.Count; j++)
                columns.Add(def.Dimensions[i].Levels[j].BaseColumn);
        columns.Sort(StringComparer.Ordinal);
        Assert.Equal(new[] { "OrderDate.Time_Days", "OrderDate.Time_DaysOfWeek", "OrderDate.Time_Hours", "OrderDate.Time_Months",
            "OrderDate.Time_Months", "OrderDate.Time_Quarters", "OrderDate.Time_Weeks", "OrderDate.Time_Years" }, columns.ToArray());
    }

    // Job: data source properties - each dimension of a definition is read back as a field row; a
    // date field's own dimension (DateTime) is a dimension and a time field, a standard one is not time.
    [Fact]
    public void DefinitionDimensions_ReadBackAsFieldRows()
    {
        var def = new Prism.Libraries.QuestionComposition.Metadata.MetaDataDefinition("Sales", "Sales", "CSV", "db", "orders", null);
        var region = def.CreateDimension("Region", "Region", DimensionTypes.Standard);
        var orderDate = def.CreateDimension("OrderDate", "OrderDate", DimensionTypes.DateTime);
        var view = new LanveRel.InformationSourceWizard.Views.DatasourceProperties.DimensionsProperties();
        MethodInfo read = view.GetType().GetMethod("CreateNewDimensionArgsFromDimension", BindingFlags.Instance | BindingFlags.NonPublic);

        var regionRow = (LanveRel.InformationSourceWizard.Views.DatasourceProperties.DimensionArgs)read.Invoke(view, new object[] { region });
        var dateRow = (LanveRel.InformationSourceWizard.Views.DatasourceProperties.DimensionArgs)read.Invoke(view, new object[] { orderDate });

        Assert.True(regionRow.IsDimension);
        Assert.False(regionRow.IsTime);
        Assert.True(dateRow.IsDimension);
        Assert.True(dateRow.IsTime);
    }

    // Job: synchronisation properties - refresh interval and unit; units outside the list are ignored.
    [Fact]
    public void SynchronizationProperties_IntervalAndUnit()
    {
        using (var sync = new LanveRel.InformationSourceWizard.Views.DatasourceProperties.SynchronizationProperties())
        {
            Assert.Equal(5, sync.TimeToRefresh);
            Assert.Equal("Minutes", sync.TimeToRefreshUnits);

            sync.TimeToRefreshUnits = "hours";
            Assert.Equal("Minutes", sync.TimeToRefreshUnits);
            sync.TimeToRefreshUnits = "Hours";
            sync.TimeToRefresh = 12;
            Assert.Equal("Hours", sync.TimeToRefreshUnits);
            Assert.Equal(12, sync.TimeToRefresh);
        }
    }
}
