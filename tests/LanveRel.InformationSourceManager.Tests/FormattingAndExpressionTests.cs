using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Expressions.Quering;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class FormattingAndExpressionTests
    {
        // Job: conditional formatting - a condition with no expression yet (an icon pack's first
        // row) is passed over and the default condition still applies.
        [Fact]
        public void ConditionalFormat_SkipsAConditionWithoutExpression()
        {
            var format = new ConditionalFormat();
            var fallback = new Condition { IsDefault = true };
            format.Conditions.Add(new Condition { Format = new ExplicitFormat() });
            format.Conditions.Add(fallback);

            var result = (ConditionalFormatEvaluationResult)format.Evaluate(new FormatEvaluationArgs(r => null));

            Assert.Same(fallback, result.Result);
        }

        // Job: number masks - a mask made for a number style formats numbers in that style.
        [Fact]
        public void NumericMask_FormatsInItsStyle()
        {
            Assert.Equal(1234.5.ToString("n"), new NumericMask(NumberStyle.Numeric).ApplyOn(1234.5));
        }

        // Job: formulas - a formula edited and saved again evaluates its new text.
        [Fact]
        public void Evaluator_RunsTheFormulaSavedLast()
        {
            var evaluator = new DoubleEvaluator { Expression = "1 + 1" };
            evaluator.Save(null, null);
            Assert.Equal(2.0, evaluator.Evaluate());

            evaluator.Expression = "2 + 3";
            evaluator.Save(null, null);
            Assert.Equal(5.0, evaluator.Evaluate());
        }
    }
}
