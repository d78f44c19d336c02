namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler function that assembles string metadata objects from
    /// equation parse tree nodes.
    /// </summary>
    internal class StringAssembler : AssemblerBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the StringAssembler class.
        /// </summary>
        public StringAssembler()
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
            // The node text becomes the string value exactly as the parser hands it over.
            return new AssemblyResult((StaticString)node.Text);
        }

        #endregion Public Methods

        #endregion Methods
    }
}
