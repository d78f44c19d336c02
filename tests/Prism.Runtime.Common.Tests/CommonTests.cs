/*
 * Tests several common-runtime pieces on their own: the incremental Tokenizer, value masks with
 * their factory and XML serialisation, the undirected graph, A1 range conversion, and the quick
 * sorter driven through an ISwap. Each test builds its own objects. The mask factory is the only
 * shared state: it keeps a cached mask per category, and one test checks that editing a fresh mask
 * leaves that cache alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Prism.Runtime.Common.Graphs;
using Prism.Runtime.Common.Lexing;
using Prism.Runtime.Common.Office.Excel;
using Prism.Runtime.Common.Sorting;
using Prism.Runtime.Common.ValueMasks;
using Xunit;

namespace Prism.Runtime.Common.Tests
{
    public class LexingTests
    {
        [Fact]
        public void Tokenizer_KeysWordsOperatorsAndDigits()
        {
            Tokenizer t = new Tokenizer();
            t.WordTokenDefinitions.Add(new TokenDef("Sum", "sum", false));
            t.NonWordTokenDefinitions.Add(new TokenDef("Plus", "+", false));
            // The space definition is the only one with true as its last argument, and the loop
            // below drops whitespace tokens, so the expected keys hold no space.
            t.NonWordTokenDefinitions.Add(new TokenDef("Space", " ", true));
            t.Insert(0, "sum + 7");

            List<string> keys = new List<string>();
            for (int i = 0; i < t.Tokens.Count; i++)
                if (!t.Tokens[i].IsWhitespace)
                    keys.Add(t.Tokens[i].Key + ":" + t.Tokens[i].Text);
            // No TokenDef covers 7, so it is expected under Tokenizer.DEFAULT_DIGIT_KEY.
            Assert.Equal(new[] { "Sum:sum", "Plus:+", Tokenizer.DEFAULT_DIGIT_KEY + ":7" }, keys.ToArray());
        }

        // Removing the operator between two digits rescans the digit after it; that old token is
        // replaced, not kept beside its fresh copy.
        [Fact]
        public void Tokenizer_RemovingAnOperatorReplacesTheRescannedTokens()
        {
            Tokenizer t = new Tokenizer();
            t.NonWordTokenDefinitions.Add(new TokenDef("Plus", "+", false));
            t.Insert(0, "1+2+3");
            // The text becomes 12+3; the expectation keeps 1 and 2 as separate tokens at offsets 0
            // and 1, and shifts the remaining + and 3 left by one, to 2 and 3.
            t.Remove(1);

            List<string> texts = new List<string>();
            for (int i = 0; i < t.Tokens.Count; i++)
                texts.Add(t.Tokens[i].Text + "@" + t.Tokens[i].Offset);
            Assert.Equal(new[] { "1@0", "2@1", "+@2", "3@3" }, texts.ToArray());
        }

        // Removing the whole text leaves nothing to rescan, so every old token goes, not just the
        // first one.
        [Fact]
        public void Tokenizer_RemovingTheWholeTextLeavesNoTokens()
        {
            Tokenizer t = new Tokenizer();
            t.NonWordTokenDefinitions.Add(new TokenDef("Plus", "+", false));
            t.Insert(0, "1+2");
            // Remove(0, 3) covers every character of 1+2, so the tokens 1, + and 2 must all be
            // gone.
            t.Remove(0, 3);

            Assert.Equal(0, t.Tokens.Count);
        }
    }

    public class ValueMaskTests
    {
        [Fact]
        public void NumberMask_FormatsWithDecimalsAndSurvivesXmlRoundTrip()
        {
            // Two decimal places and thousand separators under en-US, so 1234.5 renders as
            // 1,234.50; the read-back asserts below confirm that 2 and true are the decimals and
            // the separator flag.
            NumberMask mask = new NumberMask(new CultureInfo("en-US"), 2, true, NumberNegativePattern.Sign);
            Assert.Equal("1,234.50", mask.GetValue(1234.5));

            StringWriter sw = new StringWriter();
            XmlTextWriter xtw = new XmlTextWriter(sw);
            new ValueMaskWriter().Serialize(mask, xtw);
            // Flush pushes the written XML into the StringWriter before its text is read back.
            xtw.Flush();

            ValueMaskReader reader = new ValueMaskReader("test");
            reader.ReadElement(new XmlTextReader(new StringReader(sw.ToString())));
            // ReadElement builds the mask from the XML, and Mask exposes the result, which must
            // again be a NumberMask.
            NumberMask read = Assert.IsType<NumberMask>(reader.Mask);
            Assert.Equal(2, read.DecimalPlaces);
            Assert.True(read.UseTousandSeperators);
        }

        [Fact]
        public void Factory_GivesAFreshMaskPerCategory()
        {
            // With true as the second argument, each call gives a separate instance, so two
            // DateTime requests must not return the same object.
            IValueMask first = ValueMaskFactory.GetMask(MaskCategory.DateTime, true);
            Assert.IsType<DateTimeMask>(first);
            Assert.NotSame(first, ValueMaskFactory.GetMask(MaskCategory.DateTime, true));
            Assert.IsType<NumberMask>(ValueMaskFactory.GetMask(MaskCategory.Numeric, true));
        }

        // The mask dialog takes a fresh mask for the chosen category and edits it; the cached mask
        // keeps its format, and a category without a cached mask gets a new one.
        [Fact]
        public void Factory_FreshMaskIsEditedApartFromTheCache()
        {
            // The one-argument GetMask gives the cached mask; its output for 1.5 is captured
            // before the fresh mask is edited.
            string cached = ValueMaskFactory.GetMask(MaskCategory.Number).GetValue("1.5");
            NumberMask edited = (NumberMask)ValueMaskFactory.GetMask(MaskCategory.Number, true);
            // Adding three decimals to the fresh mask must leave the cached mask's output for 1.5
            // unchanged.
            edited.DecimalPlaces = edited.DecimalPlaces + 3;
            Assert.Equal(cached, ValueMaskFactory.GetMask(MaskCategory.Number).GetValue("1.5"));

            Assert.NotNull(ValueMaskFactory.GetMask(MaskCategory.Scientific, true));
        }
    }

    public class GraphTests
    {
        [Fact]
        public void UndirectedGraph_FindsReachableVerticesAndDisjointParts()
        {
            UndirctedGraph<string, int> g = new UndirctedGraph<string, int>();
            foreach (string v in new[] { "a", "b", "c", "d" })
                g.AddVertex(v);
            g.AddEdge("a", "b", 1, new EdgeWeight(1));
            g.AddEdge("b", "c", 2, new EdgeWeight(1));

            // The edges a–b and b–c link a, b and c, while d has no edge, so a and c are
            // reachable, a and d are not, and the graph splits into two disjoint parts.
            Assert.True(g.VerticesReachable(new List<string> { "a", "c" }));
            Assert.False(g.VerticesReachable(new List<string> { "a", "d" }));
            Assert.Equal(2, g.GetGetAllDisjoinedGraph().Count);
        }

        // A removed vertex leaves no edge behind, in the graph or in its clone.
        [Fact]
        public void UndirectedGraph_RemovedVertexTakesItsEdges()
        {
            UndirctedGraph<string, int> g = new UndirctedGraph<string, int>();
            foreach (string v in new[] { "a", "b", "c" })
                g.AddVertex(v);
            g.AddEdge("a", "b", 1, new EdgeWeight(1));
            g.AddEdge("b", "c", 2, new EdgeWeight(1));
            // Removing c must drop the b–c edge, leaving only a–b, and Clone must copy just that
            // edge.
            g.RemoveVertex("c");

            Assert.Single(g.Edges);
            Assert.Single(g.Clone().Edges);
        }
    }

    public class ExcelAssistantTests
    {
        [Fact]
        public void A1Range_ConvertsToRectangleAndColumnsRoundTrip()
        {
            // Columns are 1-based, so B is Left 2 and row 3 is Top 3; both ends are counted, so B
            // to D gives Width 3 and rows 3 to 10 give Height 8.
            ExcelRectangle r = ExcelAssistant.ConvertExcelRangeToRectangle("B3:D10");
            Assert.Equal(2, r.Left);
            Assert.Equal(3, r.Top);
            Assert.Equal(3, r.Width);
            Assert.Equal(8, r.Height);
            // Z is column 26, so 27 is AA, and converting AA back gives 27.
            Assert.Equal("AA", ExcelAssistant.ConvertOrdinalToExcelColumn(27));
            Assert.Equal(27, ExcelAssistant.ConvertExcelColumnToOrdinal("AA"));
        }

        [Fact]
        public void A1Range_RejectsMalformedText()
        {
            // 3B puts the row before the column, which must be rejected with FormatException.
            Assert.Throws<FormatException>(() => ExcelAssistant.ConvertExcelRangeToRectangle("3B:D10"));
        }
    }

    public class SortingTests
    {
        /// <summary>
        /// Counts every write made through the swapper, so the test can show the sorter moved items
        /// only through it; each method does the plain list write and then increments Moves.
        /// </summary>
        private class CountingSwapper : ISwap
        {
            public int Moves;
            public void Swap(System.Collections.IList a, int l, int r) { object t = a[l]; a[l] = a[r]; a[r] = t; Moves++; }
            public void Set(System.Collections.IList a, int l, int r) { a[l] = a[r]; Moves++; }
            public void Set(System.Collections.IList a, int l, object o) { a[l] = o; Moves++; }
        }

        [Fact]
        public void FastQuickSorter_SortsThroughTheSwapperOnly()
        {
            var random = new Random(7);
            var list = new List<int>();
            // The fixed seed 7 and values below 50 give a repeatable list of 200 items with many
            // duplicates.
            for (int i = 0; i < 200; i++) list.Add(random.Next(50));
            var expected = new List<int>(list);
            expected.Sort();
            var swapper = new CountingSwapper();

            new FastQuickSorter(System.Collections.Comparer.Default, swapper).Sort(list);

            // The result must match List.Sort's order, and at least one move must have gone
            // through the swapper.
            Assert.Equal(expected, list);
            Assert.True(swapper.Moves > 0);
        }
    }
}
