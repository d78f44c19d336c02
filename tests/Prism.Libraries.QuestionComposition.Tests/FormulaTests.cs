/*
 * Exercises the calculation formula layer. Formula text is put into a FormulaString and either
 * only parsed by CalcParseTree, or built against the sales data source from TranslationTests into
 * an expression object tree whose root type and operands are checked. Other tests round-trip a
 * function and a static number through their XML writer and reader pairs, and build level
 * functions against bound dimension objects. The last test compares the IntelliSense catalogue's
 * counts, descriptions and tooltips with the UAL function collections.
 */
using System.Globalization;
using System.Threading;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Xunit;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Jobs: parse formula text (the UAL calculation grammar); formula function catalogue and
    // IntelliSense read from the embedded UALFunctions.xml.
    public class FormulaTests
    {
        /// <summary>
        /// A syntax check only: the tree gets no data source, and the result is the parser's
        /// success flag, so broken text gives false rather than an exception.
        /// </summary>
        private static bool Parses(string text)
        {
            var formula = new FormulaString();
            formula.Insert(0, text);
            return new CalcParseTree().Parse(formula);
        }

        /// <summary>
        /// Unlike Parses, the tree is bound to the sales data source so names can resolve, and
        /// Build produces the object tree; the root of its numeric expression is returned for type
        /// checks.
        /// </summary>
        private static object BuildRoot(string text)
        {
            var tree = new CalcParseTree(TranslationTests.SalesQuestion().DataSource);
            tree.FormulaString.Insert(0, text);
            return tree.Build().NumericExpressionRootObject;
        }

        [Fact]
        public void ArithmeticFormulaParses()
        {
            Assert.True(Parses("1 + 2 * (3 - 4) / 5"));
        }

        [Fact]
        public void BrokenFormulaIsRejected()
        {
            // Each case fails in a different way: an unclosed parenthesis, an operator with no
            // right operand, and two numbers with nothing between them.
            Assert.False(Parses("(1 + 2"));
            Assert.False(Parses("1 +"));
            Assert.False(Parses("1 2"));
        }
    
        [Fact]
        public void InsertedFormulaTakesAnEdit()
        {
            var formula = new FormulaString();
            formula.Insert(0, "[Amount] + 23");
            // In the 13-character text, index 12 holds only the trailing 3, so the edit leaves
            // "[Amount] + 2"; both the raw Value and the token stream must follow it before the
            // reparse.
            formula.Remove(12);

            Assert.Equal("[Amount] + 2", formula.Value);
            Assert.Equal("[Amount] + 2", formula.Tokens.GetText());
            Assert.True(new CalcParseTree().Parse(formula));
        }

        [Fact]
        public void InverseTrigFunctionSurvivesXmlRoundTrip()
        {
            // The reader needs a session and a data-source name; the test checks only that the
            // same function type comes back.
            string xml = new FunctionWriter().Write(new ACosFunction(), new SerializationContext(), SerializationType.Deep);

            Assert.IsType<ACosFunction>(new FunctionReader(new UalSession(), "Sales").Read(xml, new SerializationContext()));
        }

        [Fact]
        public void SubtractionThenAdditionGroupsFromTheLeft()
        {
            // Grouping from the left makes 10 - 4 + 3 into (10 - 4) + 3 = 9, so the root is the
            // plus with the minus as its left operand; grouping from the right would give 10 - 7 =
            // 3.
            var plus = Assert.IsType<PlusOperator>(BuildRoot("10 - 4 + 3"));
            Assert.IsType<MinusOperator>(plus.Parameters["Operator Left"].Value.AsIAssignable);
        }

        [Fact]
        public void NegativeFractionKeepsItsFraction()
        {
            Assert.Equal(-2.5, (double)(StaticNumber)BuildRoot("-2.5"));
        }

        [Fact]
        public void LatestMonthBuildsOnTheMonthLevel()
        {
            // A separate definition is built because the sales definition has no time dimension;
            // month is declared as a level below year.
            var def = new MetaDataDefinition("Calendar", "sales", DatabaseManager.PROVIDER_SQLITE, "db", "sales", null);
            MetaDataDimension time = def.CreateDimension("time", "Time", DimensionTypes.Time);
            time.CreateLevel("year", "Year", LevelTypes.Time_Years);
            time.CreateLevel("month", "Month", LevelTypes.Time_Months);
            def.CreateDimension("Measures", "Measures", DimensionTypes.Measure)
                .CreateLevel("Measures", "Measures", LevelTypes.Measures_Level).CreateMeasure("amount", "Amount", AggregationTypes.Sum);
            var source = new DataSource(TranslationTests.SalesQuestion().DataSource.ParentConnection, def);
            var tree = new CalcParseTree(source);
            // Binding maps the name in brackets to the dimension found by its base column, so
            // [Time] resolves when the tree is built.
            tree.BoundObjectDefinitions.Add("Time", source.FindVisibleDimensionByBaseColumn("time"));
            tree.FormulaString.Insert(0, "LatestMonth([Time])");

            Assert.NotNull(tree.Build());
        }

        [Fact]
        public void SliceAverageTakesALevel()
        {
            Query question = TranslationTests.SalesQuestion();
            var tree = new CalcParseTree(question.DataSource);
            tree.BoundObjectDefinitions.Add("Region", question.Rows[0].Slicers[0].Dimensionality.LastLevel);
            tree.FormulaString.Insert(0, "SAvg([Region])");

            Assert.NotNull(tree.Build());
        }

        [Fact]
        public void MeasuredValueTakesAnAbsoluteReference()
        {
            // The ampersand marks an absolute reference, and both orders of the parenthesised pair
            // must parse.
            Assert.True(Parses("(&[Amount], [Region])"));
            Assert.True(Parses("([Region], &[Amount])"));
        }

        [Fact]
        public void NumberSavedUnderCommaCultureLoadsUnderAnother()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // The number is written under a culture whose decimal separator is a comma and
                // read under one that uses a point, so the stored text must not depend on the
                // current culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                string xml = new StaticNumberWriter().Write((StaticNumber)1.5, new SerializationContext(), SerializationType.Deep);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                Assert.Equal(1.5, (double)(StaticNumber)new StaticNumberReader().Read(xml, new SerializationContext()));
            }
            finally
            {
                // Restores the culture even when an assertion fails, so later tests on this thread
                // keep the original culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void IntelliSenseListsTheFunctionsOfTheCatalogue()
        {
            UALIntelliSense intelliSense = UALIntelliSense.IntelliSense;

            var numeric = intelliSense.GetFunctionsByType(UALIntelliSense.UALIntelliSenseFunctionTypes.Numeric);
            Assert.Equal(UAL.NumericFunctions.Count, numeric.Count);
            Assert.Contains(numeric.ToArray(), f => ((UALIntelliSenseFunction)f).Name == "SumYTD");
            Assert.Equal(UAL.MemberFunctions.Count, intelliSense.GetFunctionsByType(UALIntelliSense.UALIntelliSenseFunctionTypes.Member).Count);
            // Range is both a set function and a slicer, and is listed once.
            Assert.Equal(UAL.AllFunctions.Count + UAL.AllSlicers.Count - 1,
                intelliSense.GetFunctionsByType(UALIntelliSense.UALIntelliSenseFunctionTypes.All).Count);

            Assert.Equal("Sum Description.", UALIntelliSense.GetFunctionDescription("Sum"));
            // With parameter index 1 (counting from zero) the second parameter, End Member, is the
            // bold one.
            Assert.StartsWith("Range(Start Member, <b>End Member</b>)", UALIntelliSense.GetFunctionToolTip("Range", 1, 3));
            // An unknown function name gets a fallback text, not null or an exception.
            Assert.Equal("no description for Nothing", UALIntelliSense.GetFunctionDescription("Nothing"));
        }
    }
}
