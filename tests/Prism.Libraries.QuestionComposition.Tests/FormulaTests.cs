using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Xunit;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Job: parse formula text (the UAL calculation grammar).
    public class FormulaTests
    {
        private static bool Parses(string text)
        {
            var formula = new FormulaString();
            formula.Insert(0, text);
            return new CalcParseTree().Parse(formula);
        }

        [Fact]
        public void ArithmeticFormulaParses()
        {
            Assert.True(Parses("1 + 2 * (3 - 4) / 5"));
        }

        [Fact]
        public void BrokenFormulaIsRejected()
        {
            Assert.False(Parses("(1 + 2"));
            Assert.False(Parses("1 +"));
            Assert.False(Parses("1 2"));
        }
    }
}
