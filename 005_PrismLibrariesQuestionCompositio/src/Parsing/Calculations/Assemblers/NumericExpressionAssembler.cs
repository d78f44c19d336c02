/*
 * Turns a flat child list that alternates operand, operator, operand into one numeric function
 * tree. A first pass binds each multiply and divide operator to its two neighbours, left to right,
 * replacing the three items with the operator. A second pass chains the remaining plus and minus
 * operators left-associatively. Operands must be member expressions, numeric expressions or
 * numeric dimensions; the first pass also accepts placeholders. Any other operand returns a type
 * mismatch on its child node. Each numeric-expression operand, and the formula root of each
 * calculated member, is marked as within parentheses. The child list is rewritten in place.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Management;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler class to assemble numeric expression parse trees
    /// into a numeric function metadata object.
    /// </summary>
    internal class NumericExpressionAssembler : AssemblerBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NumericExpressionAssembler class.
        /// </summary>
        public NumericExpressionAssembler()
        {
        }

        #endregion Constructors

        #region Methods

        #region Public Methods

        /// <summary>
        /// Assembles the RenneTia object that represents the specified <see cref="ParseTreeNode"/>.
        /// </summary>
        /// <param name="childObjects">The already assembled child objects of this node.</param>
        /// <param name="usedObjects">The objects used by the current parse tree's assembled object.</param>
        /// <returns>The RenneTia data object that represents this parse tree node.</returns>
        public override AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects)
        {            
            base.Assemble(node, childObjects, usedObjects);

            // A single child is a lone operand and is returned as is.
            if (childObjects.Count == 1)
            {
                return new AssemblyResult(childObjects[0]);
            }

            // opCount walks the operator positions 1, 3, 5 and so on. After a collapse it steps
            // back by 2 so the same index is checked again. For [a,*,b,+,c], the * collapses to
            // give [M(a,b),+,c], then index 1 holds +, which is left alone. For a*b*c the result
            // is M(M(a,b),c).
            for (int opCount = 1; opCount < childObjects.Count - 1; opCount += 2)
            {
                int i1 = opCount - 1;
                int i2 = opCount + 1;

                // Operators at odd positions are expected to be the operator objects from the
                // operator assembler.
                object operation = childObjects[opCount];
                object p1 = childObjects[i1];
                object p2 = childObjects[i2];

                if (!(p1 is IMemberExpression) && !(p1 is AssignablesPlaceholder) && !(p1 is INumericExpression))
                {
                    // A dimension is accepted as an operand only when it is numeric.
                    if (!(p1 is IDimension) || !(childObjects[i1] as IDimension).IsNumeric)
                    {
                        return new AssemblyResult(node.ChildNodes[i1], BuildMessage.TypeMismatch("Numeric Expression", LiteralTypes.GetFromInstance(childObjects[i1])));
                    }
                }

                if (!(p2 is IMemberExpression) && !(p2 is AssignablesPlaceholder) && !(p2 is INumericExpression))
                {
                    if (!(p2 is IDimension) || !(childObjects[i2] as IDimension).IsNumeric)
                    {
                        return new AssemblyResult(node.ChildNodes[i2], BuildMessage.TypeMismatch("Numeric Expression",LiteralTypes.GetFromInstance(childObjects[i2])));
                    }
                }

                // Marks the operands that are about to be nested as parenthesized; for a
                // calculated member, the mark goes on its formula's root expression.
                if (childObjects[i1] is INumericExpression)
                {
                    (childObjects[i1] as INumericExpression).WithinParenthesis = true;
                }
                else if (childObjects[i1] is CalculatedMember)
                {
                    (childObjects[i1] as CalculatedMember).Formula.NumericExpressionRootObject.WithinParenthesis = true;
                }

                if (childObjects[i2] is INumericExpression)
                {
                    (childObjects[i2] as INumericExpression).WithinParenthesis = true;
                }
                else if (childObjects[i2] is CalculatedMember)
                {
                    (childObjects[i2] as CalculatedMember).Formula.NumericExpressionRootObject.WithinParenthesis = true;
                }

                // Only multiply and divide are bound in this pass, which gives them precedence
                // over plus and minus.
                if (operation is DivideOperator || operation is MultiplyOperator)
                {
                    INumericFunction currentFunc = (INumericFunction)operation;
                    currentFunc.Parameters[0].Assign(p1 as IAssignable);
                    currentFunc.Parameters[1].Assign(p2 as IAssignable);

                    // Replaces operand, operator, operand with the bound operator, which shortens
                    // the list by two.
                    childObjects.RemoveRange(i1, 3);
                    childObjects.Insert(i1, currentFunc);
                    opCount -= 2;
                }
            }

            // More than one item left means a chain of plus and minus operators around the
            // collapsed products.
            if (childObjects.Count > 1)
            {
                INumericFunction prev = null;
                for (int j = 1; j < childObjects.Count - 1; j += 2)
                {
                    int i1 = j - 1;
                    int i2 = j + 1;
                    // Unlike the first pass, placeholders are not accepted here as operands.
                    if (!(childObjects[i1] is IMemberExpression) && !(childObjects[i1] is INumericExpression))
                    {
                        if (!(childObjects[i1] is IDimension) || !(childObjects[i1] as IDimension).IsNumeric)
                        {
                            return new AssemblyResult(node.ChildNodes[i1], BuildMessage.TypeMismatch("Numeric Expression", LiteralTypes.GetFromInstance(childObjects[i1])));
                        }
                    }

                    if (!(childObjects[i2] is IMemberExpression) && !(childObjects[i2] is INumericExpression))
                    {
                        if (!(childObjects[i2] is IDimension) || !(childObjects[i2] as IDimension).IsNumeric)
                        {
                            return new AssemblyResult(node.ChildNodes[i2], BuildMessage.TypeMismatch("Numeric Expression", LiteralTypes.GetFromInstance(childObjects[i2])));
                        }
                    }

                    if (childObjects[i1] is INumericExpression)
                    {
                        (childObjects[i1] as INumericExpression).WithinParenthesis = true;
                    }
                    else if (childObjects[i1] is CalculatedMember)
                    {
                        (childObjects[i1] as CalculatedMember).Formula.NumericExpressionRootObject.WithinParenthesis = true;
                    }

                    if (childObjects[i2] is INumericExpression)
                    {
                        (childObjects[i2] as INumericExpression).WithinParenthesis = true;
                    }
                    else if (childObjects[i2] is CalculatedMember)
                    {
                        (childObjects[i2] as CalculatedMember).Formula.NumericExpressionRootObject.WithinParenthesis = true;
                    }

                    // Each operator takes the previous operator as parameter 0 and the following
                    // operand as parameter 1. For example, a-b+c becomes Plus(Minus(a, b), c), and
                    // prev ends up holding the outermost operator.
                    if (prev == null)
                    {
                        prev = (INumericFunction)childObjects[j];
                        prev.Parameters[0].Assign((IAssignable)childObjects[i1]);
                    }
                    else
                    {
                        //bind new function and last function
                        INumericFunction current = (INumericFunction)childObjects[j];
                        // The operand before the current operator closes the previous operator,
                        // and the previous operator becomes the left parameter of the current one.
                        prev.Parameters[1].Assign((IAssignable)childObjects[i1]);
                        current.Parameters[0].Assign(prev);
                        prev = current;
                    }
                }
                // The last operand is the right parameter of the outermost operator.
                prev.Parameters[1].Assign((IAssignable)childObjects[childObjects.Count - 1]);

                return new AssemblyResult(prev);
            }

            // Reached when the first pass reduced everything to one object, for example a*b, which
            // becomes just M(a,b).
            return new AssemblyResult(childObjects[0]);
        }

        #endregion Public Methods

        #endregion Methods
    }
}
