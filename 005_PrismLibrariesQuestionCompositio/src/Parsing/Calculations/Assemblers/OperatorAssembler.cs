namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;

    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler to assemble operator parse tree nodes into 
    /// operator metadata objects.
    /// </summary>
    internal class OperatorAssembler : AssemblerBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the OperatorAssembler class.
        /// </summary>
        public OperatorAssembler()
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
            // Only the four arithmetic symbols are known; any other text returns null instead of a
            // result.
            switch (node.Text)
            {
                case "+":
                    return new AssemblyResult(new PlusOperator());
                case "-":
                    return new AssemblyResult(new MinusOperator());
                case "*":
                    return new AssemblyResult(new MultiplyOperator());
                case "/":
                    return new AssemblyResult(new DivideOperator());
            }

            return null;
        }

        #endregion Public Methods

        #endregion Methods
    }
}
