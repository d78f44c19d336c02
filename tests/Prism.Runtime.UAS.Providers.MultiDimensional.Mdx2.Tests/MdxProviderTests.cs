using System;
using System.Collections.Generic;
using System.Reflection;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.AnalysisServices;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2;
using Xunit;

public class MdxProviderTests
{
    // Job: 036 hands MDX questions to the provider it loads by assembly and class name.
    [Fact]
    public void ProviderInfo_LoadsMdxProvider()
    {
        IProvider provider = ProviderInfo.GetProvider("MDX.MS");
        Assert.IsType<DotNetProvider>(provider);
        Assert.Equal("MDX.MS", provider.Name);
        Assert.Null(ProviderInfo.GetProvider("olap"));
    }

    // Job: MDX text for member look-ups (children, parent, ancestor, default member, attributes).
    [Fact]
    public void MdxGenerator_BuildsLookupQueries()
    {
        Type gen = typeof(DotNetProvider).Assembly.GetType("Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxGenerator");
        Func<string, object[], string> call = (name, args) => (string)gen.GetMethod(name).Invoke(null, args);

        Assert.Equal("SELECT [Time].[2024].CHILDREN ON 0 FROM [Sales]", call("Children", new object[] { "Sales", "[Time].[2024]" }));
        Assert.Equal("SELECT {Ancestor([Time].[2024].[Q1], [Time].[Year])} ON 0 FROM [Sales]", call("Ancestor", new object[] { "Sales", "[Time].[2024].[Q1]", "[Time].[Year]" }));
        Assert.Equal("SELECT {[Time].DEFAULTMEMBER} ON 0 FROM [Sales]", call("DefaultMember", new object[] { "Sales", "[Time]" }));
        Assert.Equal(
            "WITH MEMBER [Measures].[Attr0] AS '[Store].CURRENTMEMBER.PROPERTIES(\"Size\")' MEMBER [Measures].[Attr1] AS '[Store].CURRENTMEMBER.PROPERTIES(\"Type\")'"
            + "SELECT {[Attr0], [Attr1]} ON 0, {[Store].[S1]} ON 1 FROM [Sales]",
            call("MemberAttributes", new object[] { "Sales", "[Store]", "[Store].[S1]", "[Measures]", new List<string> { "Size", "Type" } }));
    }

    // Error path: results come only from an XmlReader or a CellSet.
    [Fact]
    public void NativeRowReader_RejectsOtherReaders()
    {
        var ex = Assert.Throws<InvalidOperationException>(() => new DotNetProvider().GetNativeRowReader(null, "text", new object[] { null, false }));
        Assert.Equal("System.String", ex.Message);
    }

    // Job: translate a question (a measure by the members of one level, filtered on a member of
    // another dimension) into MDX, through the element templates.
    [Fact]
    public void Translate_TurnsAQuestionIntoMdx()
    {
        try { DatabaseManager.Register(DatabaseManager.PROVIDER_ANALYSISSERVICES2005, typeof(AnalysisServices9Database)); }
        catch (KeyAlreadyExistsException) { }
        var def = new MetaDataDefinition("Sales", "Sales", DatabaseManager.PROVIDER_ANALYSISSERVICES2005, "db", "Sales", new TableSchema() { TableName = "Sales" });
        def.CreateDimension("[Region]", "Region", DimensionTypes.Standard).CreateLevel("[Region].[Region]", "Region");
        def.CreateDimension("[Product]", "Product", DimensionTypes.Standard).CreateLevel("[Product].[Product]", "Product");
        def.CreateDimension("[Measures]", "Measures", DimensionTypes.Measure)
            .CreateLevel("[Measures]", "Measures", LevelTypes.Measures_Level).CreateMeasure("[Measures].[Amount]", "Amount", AggregationTypes.Sum);
        var connection = new UalConnection(DatabaseManager.PROVIDER_ANALYSISSERVICES2005, "olap", "Sales", null, null) { Session = new UalSession() };
        var source = new DataSource(connection, def);
        IDimension region = source.Dimensions[0].Name == "Region" ? source.Dimensions[0] : source.Dimensions[1];
        IDimension product = source.Dimensions[0].Name == "Region" ? source.Dimensions[1] : source.Dimensions[0];

        var question = new Query(source);
        var rows = new QuerySection();
        rows.Slicers.Add(DescendantsSlicer.Create(region.LastLevel));
        question.Rows.Add(rows);
        var measures = new MemberSlicer(source.MeasureDimensions[0], source.MeasureDimensions[0].LastLevel);
        measures.AddUAL((IMetadataElement)source.MeasureDimensions[0].LastLevel.Members[0]);
        var columns = new QuerySection();
        columns.Slicers.Add(measures);
        question.Columns.Add(columns);
        var widget = new MemberSlicer(product, product.LastLevel);
        widget.AddUAL((IMetadataElement)Member.CreateRegularMember(source, product, "[Product].[Product].&[Widget]"));
        question.Scope.Add(widget);

        object[] parameters;
        string mdx = new DotNetProvider().Translate(question, out parameters);

        const string properties = " PROPERTIES MEMBER_NAME, MEMBER_UNIQUE_NAME, MEMBER_CAPTION, CHILDREN_CARDINALITY, LEVEL_UNIQUE_NAME";
        Assert.Equal("SELECT  NON EMPTY [Region].[Region].MEMBERS" + properties + " ON 0,  {([Measures].[Amount])}" + properties
            + " ON 1 FROM [Sales] WHERE ([Product].[Product].&[Widget])", mdx);
        Assert.Equal(true, parameters[1]);
    }
}
