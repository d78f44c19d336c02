using System;
using System.Collections.Generic;
using System.Reflection;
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
}
