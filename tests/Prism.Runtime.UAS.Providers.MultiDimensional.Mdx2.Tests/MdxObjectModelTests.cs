/*
 * Builds an MDX set holding a tuple of two static member names and a number, then checks the
 * rendered text.
 */
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;
using Xunit;
using MdxTuple = Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Tuple;

public class MdxObjectModelTests
{
    // Job: build and serialise MDX sets and tuples from static members and numbers.
    [Fact]
    public void SetAndTuple_RenderTheirElements()
    {
        var tuple = (MdxTuple)MDXElementFactory.CreateElement(MDXElementFactory.TUPLE);
        tuple.Elements.Add(StaticStringElement.Create("[Time].[2024]"));
        tuple.Elements.Add(StaticStringElement.Create("[Measures].[Sales]"));

        var set = (Set)MDXElementFactory.CreateElement("SET");
        // An empty set renders as {}; once filled, its elements are joined by a comma and a space,
        // with the tuple in parentheses.
        Assert.Equal("{}", set.StringValue());
        set.Elements.Add(tuple);
        set.Elements.Add(StaticNumericElement.Create(3));
        Assert.Equal("{([Time].[2024], [Measures].[Sales]), 3}", set.StringValue());
    }
}
