namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// Assembles the underlying RenneTia metadata object from the parse tree 
    /// represented by this assembler instance.
    /// </summary>
    internal class FormulaAssembler : AssemblerBase
    {
        #region Fields

        /// <summary>
        /// The dimension that owns the current formula.
        /// </summary>
        private IDimension dimension;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the FormulaAssembler class.
        /// </summary>
        public FormulaAssembler(IDimension dimension)
        {
            this.dimension = dimension;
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
            // A formula whose root is already numeric is returned as is.
            if (childObjects[0] is INumericExpression)
            {
                return new AssemblyResult(childObjects[0]);
            }

            // Any other root is read as the members of a measured value, so a bare member or set
            // becomes a measured value on the default measure.
            MeasuredValueAssembler mva = new MeasuredValueAssembler(dimension);

            return mva.Assemble(node, childObjects, usedObjects);
        }

        #endregion Public Methods

        #endregion Methods
    }
}
