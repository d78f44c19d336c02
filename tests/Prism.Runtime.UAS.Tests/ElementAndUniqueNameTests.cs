/*
 * Tests rendering when one placeholder name is a prefix of another, and reading back parameters
 * and tags that have no value. It also tests how ElementCollection keeps ordinals in step with
 * positions, and how unique names without brackets are split on dots.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MetaDataInformation;
using Xunit;

namespace Prism.Runtime.UAS.Tests
{
    public class ElementAndUniqueNameTests
    {
        [Fact]
        public void ParameterWhoseNameStartsAnotherRendersItsOwnValue()
        {
            Element e = new Element { Name = "Add", Type = "Numeric", Expression = "@x+@xy" };
            e.Parameters.Add(new Parameter("x", "Numeric") { Value = new Element { Name = "One", Type = "Numeric", Expression = "1" } });
            e.Parameters.Add(new Parameter("xy", "Numeric") { Value = new Element { Name = "Two", Type = "Numeric", Expression = "2" } });
            e.NumberOfParameters = 2;
            // "@x" is a prefix of "@xy". If "@x" were replaced inside "@xy", the result would be
            // "1+1y" instead of "1+2".
            Assert.Equal("1+2", e.StringValue());

            // "@Tag1" starts "@Tag10" too.
            e.Expression = "@Tag1 @Tag10";
            for (int i = 1; i <= 10; i++)
            {
                e.Tags.Add(new Tag("Tag" + i, "t" + i + "."));
            }
            e.NumberOfTags = 10;
            // A wrong match would turn "@Tag10" into "t1." followed by "0", giving "t1. t1.0".
            Assert.Equal("t1. t10.", e.StringValue());
        }

        [Fact]
        public void ParametersAndTagsWithoutValueAreReadBack()
        {
            Element e = new Element { Name = "Pair", Type = "Set", Expression = "(@a, @b) @Tag1@Tag2" };
            e.Parameters.Add(new Parameter("a", "Set"));
            e.Parameters.Add(new Parameter("b", "Set"));
            e.NumberOfParameters = 2;
            // Tag1 has no value and renders nothing, so "end" follows the space directly. The
            // parameters a and b have no value and render their names.
            e.Tags.Add(new Tag("Tag1"));
            e.Tags.Add(new Tag("Tag2", "end"));
            e.NumberOfTags = 2;

            IElement back = new ElementReader(e.Serialize()) { ReaderFactory = new ReaderFactory() }.creatElement();
            Assert.Equal(2, back.Parameters.Count);
            Assert.Equal(2, back.Tags.Count);
            Assert.Equal("(a, b) end", back.StringValue());
        }

        [Fact]
        public void RemovingOrSwappingElementsKeepsOrdinalsAtTheirPositions()
        {
            ElementCollection elements = new ElementCollection();
            Element first = new Element { Name = "A", Type = "Set" };
            Element last = new Element { Name = "C", Type = "Set" };
            elements.Add(first);
            elements.Add(new Element { Name = "B", Type = "Set" });
            elements.Add(last);

            // Removing B from index 1 moves C from ordinal 2 to ordinal 1.
            elements.Remove(elements[1].UniqueName);
            Assert.Equal(1, last.Ordinal);
            // Replace swaps positions 0 and 1, and the ordinals follow the positions: C becomes 0
            // and A becomes 1.
            elements.Replace(0, 1);
            Assert.Equal(0, last.Ordinal);
            Assert.Equal(1, first.Ordinal);
        }

        [Fact]
        public void UnbracketedUniqueNamesSplitIntoTheirOwnParts()
        {
            // "Time.2004.2.15" is read with the bracket flag false, giving year 2004, month 2 and
            // day 15.
            Assert.Equal(new[] { "Time", "2004", "Q1" }, new MemberInfo("Q1", "Time.2004.Q1", "Q1", false).MemberUniqueNameParts);

            DateTime day;
            Assert.True(new UniqueNameTimeParser().ParseDay("Time.2004.2.15", 0, null, false, out day));
            Assert.Equal(new DateTime(2004, 2, 15), day);
        }
    }
}
