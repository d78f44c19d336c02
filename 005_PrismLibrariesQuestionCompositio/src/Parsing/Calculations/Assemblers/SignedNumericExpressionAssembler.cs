namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler to assemble signed numeric expression parse trees into RenneTia
    /// function objects.
    /// </summary>
    internal class SignedNumericExpressionAssembler : AssemblerBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SignedNumericExpressionAssembler class.
        /// </summary>
        public SignedNumericExpressionAssembler()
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
            string sign = childObjects[0] as string;

            // The sign must be "+" or "-"; anything else is a build error on the sign node.
            if (sign != "-" && sign != "+")
            {
                return new AssemblyResult(node.ChildNodes[0], BuildMessage.InvalidNumericSign(sign));
            }

            if (sign == "-")
            {
                // A static number is negated directly through a double cast, so a fractional part is
                // kept; for example, -2.5 stays -2.5.
                if (childObjects[1] is StaticNumber)
                {
                    return new AssemblyResult((StaticNumber)(-1 * (double)(childObjects[1] as StaticNumber)));
                }
                // Other operands become (-1 * operand), marked as bracketed.
                StaticNumber neg1 = (StaticNumber)(-1);
                MultiplyOperator func = new MultiplyOperator();
                ((INumericExpression)func).WithinParenthesis = true;
                func.Parameters[0].Assign(neg1);
                func.Parameters[1].Assign(childObjects[1] as IAssignable);
                return new AssemblyResult(func);
            }
            // A plus sign leaves the operand unchanged.
            return new AssemblyResult(childObjects[1]);
        }

        #endregion Public Methods

        #endregion Methods
    }
}
