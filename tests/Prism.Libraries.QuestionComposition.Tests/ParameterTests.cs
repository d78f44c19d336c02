/*
 * Checks the named-parameter mechanism of question objects. Operator operands are assigned to
 * parameters looked up by name, cleared again, rejected when null, and rendered as flat expression
 * text. A member variable is deep-cloned to check that it still refers to the original dimension
 * object.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Xunit;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Job: parameters on question objects (a calculated-measure operator takes its operands
    // through named parameters).
    public class ParameterTests
    {
        [Fact]
        public void OperatorOperandsAreAssignedAndCleared()
        {
            var plus = new PlusOperator();
            Parameter left = plus.Parameters["Operator Left"];
            Assert.False(left.IsAssigned);
            Assert.False(left.IsMultiValue);

            // The StaticNumber casts wrap plain numbers so they can be assigned; the right operand
            // is filled as well, but only the left one is inspected.
            left.Assign((StaticNumber)2);
            plus.Parameters["Operator Right"].Assign((StaticNumber)3);

            Assert.True(left.IsAssigned);
            Assert.Equal(2, (int)(StaticNumber)left.Value.AsIAssignable);

            left.Unassign();
            Assert.False(left.IsAssigned);
        }

        [Fact]
        public void AssigningNothingIsRejected()
        {
            var plus = new PlusOperator();
            // The cast selects the array overload, so a null array reaches Assign, which must
            // throw instead of storing nothing.
            Assert.Throws<ArgumentNullException>(() => plus.Parameters["Operator Left"].Assign((IAssignable[])null));
        }

        [Fact]
        public void ClonedLevelVariableKeepsItsDimension()
        {
            IDimension region = TranslationTests.SalesQuestion().Rows[0].Slicers[0].Dimensionality;
            // Assert.Same requires the clone to refer to the very same dimension instance, not to
            // an equal copy.
            var clone = (MemberVariable)new MemberVariable(region.LastLevel).DeepClone();

            Assert.Same(region, clone.Dimensionality);
        }

        [Fact]
        public void NegationKeepsItsCompoundOperandTogether()
        {
            var above = new GreaterThanOperator();
            above.Parameters["Left Boolean Expression"].Assign((StaticNumber)3);
            above.Parameters["Right Boolean Expression"].Assign((StaticNumber)5);
            var below = new LessThanOperator();
            below.Parameters["Left Boolean Expression"].Assign((StaticNumber)3);
            below.Parameters["Right Boolean Expression"].Assign((StaticNumber)1);
            var or = new OrOperator();
            // The OR takes both comparisons through a single multi-valued parameter. The NOT must
            // then put the whole OR in parentheses, because NOT 3>5 OR 3<1 would negate only the
            // first comparison.
            or.Parameters["BooleanExpressionInput"].Assign(above, below);
            var not = new NotOperator();
            not.Parameters["Right Boolean Expression"].Assign(or);

            Assert.Equal("NOT (3>5 OR 3<1)", not.ToFlatExpression());
        }
    }
}
