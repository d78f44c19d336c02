/*
 * Tests the MDX provider end to end: loading it by name through ProviderInfo, building look-up
 * MDX, translating a composed question, quoting literals during translation, and reading result
 * rows from XML. Several internal types are reached by reflection through DotNetProvider's
 * assembly and called with argument arrays that must match their signatures. Database registration
 * is shared by all tests, so each setup registers the Analysis Services provider and ignores
 * KeyAlreadyExistsException when another test has already done it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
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
        // MDX.MS resolves to a DotNetProvider that carries that name, while olap gives null rather
        // than a provider.
        IProvider provider = ProviderInfo.GetProvider("MDX.MS");
        Assert.IsType<DotNetProvider>(provider);
        Assert.Equal("MDX.MS", provider.Name);
        Assert.Null(ProviderInfo.GetProvider("olap"));
    }

    // Job: MDX text for member look-ups (children, parent, ancestor, default member, attributes).
    [Fact]
    public void MdxGenerator_BuildsLookupQueries()
    {
        // MdxGenerator's methods are static, so they are invoked with a null target; each takes
        // the cube name first and returns the query text.
        Type gen = typeof(DotNetProvider).Assembly.GetType("Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxGenerator");
        Func<string, object[], string> call = (name, args) => (string)gen.GetMethod(name).Invoke(null, args);

        Assert.Equal("SELECT [Time].[2024].CHILDREN ON 0 FROM [Sales]", call("Children", new object[] { "Sales", "[Time].[2024]" }));
        Assert.Equal("SELECT {Ancestor([Time].[2024].[Q1], [Time].[Year])} ON 0 FROM [Sales]", call("Ancestor", new object[] { "Sales", "[Time].[2024].[Q1]", "[Time].[Year]" }));
        Assert.Equal("SELECT {[Time].DEFAULTMEMBER} ON 0 FROM [Sales]", call("DefaultMember", new object[] { "Sales", "[Time]" }));
        // Each attribute becomes a calculated measure, Attr0, Attr1 and so on, numbered by its
        // place in the list; the SELECT puts those measures on axis 0 and the member on axis 1.
        Assert.Equal(
            "WITH MEMBER [Measures].[Attr0] AS '[Store].CURRENTMEMBER.PROPERTIES(\"Size\")' MEMBER [Measures].[Attr1] AS '[Store].CURRENTMEMBER.PROPERTIES(\"Type\")'"
            + "SELECT {[Attr0], [Attr1]} ON 0, {[Store].[S1]} ON 1 FROM [Sales]",
            call("MemberAttributes", new object[] { "Sales", "[Store]", "[Store].[S1]", "[Measures]", new List<string> { "Size", "Type" } }));
    }

    // Error path: results come only from an XmlReader or a CellSet.
    [Fact]
    public void NativeRowReader_RejectsOtherReaders()
    {
        // A string is neither an XmlReader nor a CellSet, so GetNativeRowReader throws, with the
        // argument's type name as the message.
        var ex = Assert.Throws<InvalidOperationException>(() => new DotNetProvider().GetNativeRowReader(null, "text", new object[] { null, false }));
        Assert.Equal("System.String", ex.Message);
    }

    // Job: translate a question (a measure by the members of one level, filtered on a member of
    // another dimension) into MDX, through the element templates.
    [Fact]
    public void Translate_TurnsAQuestionIntoMdx()
    {
        // A second registration throws KeyAlreadyExistsException, which is ignored so that test
        // order does not matter.
        try { DatabaseManager.Register(DatabaseManager.PROVIDER_ANALYSISSERVICES2005, typeof(AnalysisServices9Database)); }
        catch (KeyAlreadyExistsException) { }
        var def = new MetaDataDefinition("Sales", "Sales", DatabaseManager.PROVIDER_ANALYSISSERVICES2005, "db", "Sales", new TableSchema() { TableName = "Sales" });
        def.CreateDimension("[Region]", "Region", DimensionTypes.Standard).CreateLevel("[Region].[Region]", "Region");
        def.CreateDimension("[Product]", "Product", DimensionTypes.Standard).CreateLevel("[Product].[Product]", "Product");
        def.CreateDimension("[Measures]", "Measures", DimensionTypes.Measure)
            .CreateLevel("[Measures]", "Measures", LevelTypes.Measures_Level).CreateMeasure("[Measures].[Amount]", "Amount", AggregationTypes.Sum);
        var connection = new UalConnection(DatabaseManager.PROVIDER_ANALYSISSERVICES2005, "olap", "Sales", null, null) { Session = new UalSession() };
        var source = new DataSource(connection, def);
        // The tests do not assume Dimensions keeps creation order, so region and product are
        // picked by name.
        IDimension region = source.Dimensions[0].Name == "Region" ? source.Dimensions[0] : source.Dimensions[1];
        IDimension product = source.Dimensions[0].Name == "Region" ? source.Dimensions[1] : source.Dimensions[0];

        var question = new Query(source);
        var rows = new QuerySection();
        // Rows take all members of the Region level, columns take the Amount measure, and the
        // scope filters on Widget, which becomes the WHERE clause.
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
        // Translate returns the MDX text and fills parameters; only the second entry, true here,
        // is checked.
        string mdx = new DotNetProvider().Translate(question, out parameters);

        const string properties = " PROPERTIES MEMBER_NAME, MEMBER_UNIQUE_NAME, MEMBER_CAPTION, CHILDREN_CARDINALITY, LEVEL_UNIQUE_NAME";
        // Both axis sets carry the same PROPERTIES list, and the row set comes first in the text,
        // on axis 0, with the measure on axis 1.
        Assert.Equal("SELECT  NON EMPTY [Region].[Region].MEMBERS" + properties + " ON 0,  {([Measures].[Amount])}" + properties
            + " ON 1 FROM [Sales] WHERE ([Product].[Product].&[Widget])", mdx);
        Assert.Equal(true, parameters[1]);
    }

    // A cube of one product dimension and one measure, for the translator and row reader cases.
    private static DataSource ProductSales()
    {
        try { DatabaseManager.Register(DatabaseManager.PROVIDER_ANALYSISSERVICES2005, typeof(AnalysisServices9Database)); }
        catch (KeyAlreadyExistsException) { }
        var def = new MetaDataDefinition("Sales", "Sales", DatabaseManager.PROVIDER_ANALYSISSERVICES2005, "db", "Sales", new TableSchema() { TableName = "Sales" });
        def.CreateDimension("[Product]", "Product", DimensionTypes.Standard).CreateLevel("[Product].[Product]", "Product");
        def.CreateDimension("[Measures]", "Measures", DimensionTypes.Measure)
            .CreateLevel("[Measures]", "Measures", LevelTypes.Measures_Level).CreateMeasure("[Measures].[Amount]", "Amount", AggregationTypes.Sum);
        return new DataSource(new UalConnection(DatabaseManager.PROVIDER_ANALYSISSERVICES2005, "olap", "Sales", null, null) { Session = new UalSession() }, def);
    }

    // The MDX text one of the provider's translators gives for an expression in a scope.
    private static string Translated(string translator, object expression, int scope)
    {
        Assembly mdx = typeof(DotNetProvider).Assembly;
        const string ns = "Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.";
        // Translate is matched on its name and five parameters; the arguments are the expression,
        // a null, the scope converted to the TranslationScope enum, another null and a new
        // TranslationInfo.
        MethodInfo translate = Array.Find(mdx.GetType(ns + translator).GetMethods(), m => m.Name == "Translate" && m.GetParameters().Length == 5);
        object[] args = { expression, null, Enum.ToObject(mdx.GetType(ns + "TranslationScope"), scope), null, Activator.CreateInstance(mdx.GetType(ns + "TranslationInfo")) };
        // The result is an IElement, and its StringValue is the MDX text.
        return ((Prism.Runtime.UAS.AbstractLanguage.IElement)translate.Invoke(null, args)).StringValue();
    }

    // Job: a user's text with a double quote stays one MDX string literal.
    [Fact]
    public void StaticString_DoublesItsQuotesInTheLiteral()
    {
        // Each inner double quote is doubled and the whole text is wrapped in quotes, so say "hi"
        // becomes "say ""hi""".
        Assert.Equal("\"say \"\"hi\"\"\"", Translated("NonSlicerTranslator", (StaticString)"say \"hi\"", 0x02));
    }

    // Job: a member named with an apostrophe, inside a calculated member's quoted formula on an axis
    // (scope Axis | CalculatedMember), has the apostrophe doubled.
    [Fact]
    public void Member_InACalculatedMemberOnAnAxis_DoublesItsApostrophe()
    {
        DataSource source = ProductSales();
        var member = Member.CreateRegularMember(source, source.Dimensions[0], "[Product].[Product].&[O'Neil]");
        // Only the apostrophe in O'Neil is doubled; the brackets and the ampersand of the unique
        // name stay as they are.
        Assert.Equal("[Product].[Product].&[O''Neil]", Translated("MemberExpressionTranslator", member, 0x02 | 0x08));
    }

    // Job: a row whose last dimension comes from tuples before the columns, not from a query
    // section, is read; that dimension's slicer field stays empty.
    [Fact]
    public void RowReader_ReadsADimensionOutsideTheQuerySections()
    {
        DataSource source = ProductSales();
        IDimension product = source.Dimensions[0];

        var question = new Query(source);
        var rows = new QuerySection();
        var measures = new MemberSlicer(source.MeasureDimensions[0], source.MeasureDimensions[0].LastLevel);
        measures.AddUAL((IMetadataElement)source.MeasureDimensions[0].LastLevel.Members[0]);
        rows.Slicers.Add(measures);
        question.Rows.Add(rows);
        var tuples = new TupleCollection();
        // Product reaches the query only through TuplesBeforeColumns; the single row section holds
        // only the measure.
        tuples.Add(new Prism.Libraries.QuestionComposition.Data.Tuple(Member.CreateRegularMember(source, product, "[Product].[Product].&[Widget]")));
        question.TuplesBeforeColumns = tuples;

        // The one tuple holds the measure member and then the Widget member; the ampersand is
        // written as &amp; in the XML and is expected back as &.
        string xml = "<root><Axes><Axis name=\"Axis0\"><Tuples><Tuple>"
            + "<Member><MEMBER_UNIQUE_NAME>[Measures].[Amount]</MEMBER_UNIQUE_NAME><MEMBER_CAPTION>Amount</MEMBER_CAPTION><LEVEL_UNIQUE_NAME>[Measures]</LEVEL_UNIQUE_NAME></Member>"
            + "<Member><MEMBER_UNIQUE_NAME>[Product].[Product].&amp;[Widget]</MEMBER_UNIQUE_NAME><MEMBER_CAPTION>Widget</MEMBER_CAPTION><LEVEL_UNIQUE_NAME>[Product].[Product]</LEVEL_UNIQUE_NAME></Member>"
            + "</Tuple></Tuples></Axis></Axes><CellData/></root>";
        // Passing true lets Activator use a non-public constructor of MetadataBinder.
        object binder = Activator.CreateInstance(typeof(DotNetProvider).Assembly.GetType("Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMD_.MetadataBinder"), true);
        // The options array carries the binder first and false second, the same shape as in the
        // rejection test.
        var reader = new DotNetProvider().GetNativeRowReader(question, XmlReader.Create(new StringReader(xml)), new object[] { binder, false });

        Assert.True(reader.MoveNext());
        object[] values = reader.GetValues();
        // Field 0 is the measures slicer's UniqueID, field 9 is product's empty slicer field, and
        // field 11 is the Widget member's unique name.
        Assert.Equal(measures.UniqueID, values[0]);
        Assert.Null(values[9]);
        Assert.Equal("[Product].[Product].&[Widget]", values[11]);
    }
}
