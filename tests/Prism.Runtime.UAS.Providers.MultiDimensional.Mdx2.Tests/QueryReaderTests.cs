/*
 * Tests two MDX details: numeric elements render with a decimal point under a German culture, and
 * the XML result iterator reads a one-tuple axis when CellData is empty. The thread culture is
 * restored in finally, so later code on the same thread keeps its culture. The iterator is an
 * internal type, created and driven by reflection.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;
using Xunit;

public class QueryReaderTests
{
    // Job: numbers in the MDX text keep a decimal point whatever the user's culture.
    [Fact]
    public void StaticNumber_RendersDecimalPointInAnyCulture()
    {
        CultureInfo before = Thread.CurrentThread.CurrentCulture;
        // de-DE uses a comma as its decimal separator, so a culture-dependent format would give
        // 1,5.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal("1.5", StaticNumericElement.Create(1.5).StringValue());
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = before;
        }
    }

    // Job: a result whose cells are all empty (an empty CellData node) is read row by row.
    [Fact]
    public void XmlResult_WithEmptyCellData_ReadsItsRows()
    {
        string xml = "<root><Axes><Axis name=\"Axis0\"><Tuples><Tuple><Member Hierarchy=\"[Time]\">"
            + "<MEMBER_UNIQUE_NAME>[Time].[2024]</MEMBER_UNIQUE_NAME><MEMBER_NAME>2024</MEMBER_NAME></Member>"
            + "</Tuple></Tuples></Axis></Axes><CellData/></root>";
        Type iteratorType = typeof(DotNetProvider).Assembly.GetType("Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMDNet.XmlReaderIterator");
        // The constructor takes one boolean, false here, and Initialize receives the XmlReader
        // before the first MoveNext.
        object iterator = Activator.CreateInstance(iteratorType, new object[] { false });
        iteratorType.GetMethod("Initialize").Invoke(iterator, new object[] { XmlReader.Create(new StringReader(xml)) });

        Assert.True((bool)iteratorType.GetMethod("MoveNext").Invoke(iterator, null));
        Assert.Equal("[Time].[2024]", ((string[])iteratorType.GetProperty("MemberUniqueNames").GetValue(iterator))[0]);
        // With no cells the value is null, and the second MoveNext returns false because the axis
        // holds only one tuple.
        Assert.Null(iteratorType.GetProperty("Value").GetValue(iterator));
        Assert.False((bool)iteratorType.GetMethod("MoveNext").Invoke(iterator, null));
    }
}
