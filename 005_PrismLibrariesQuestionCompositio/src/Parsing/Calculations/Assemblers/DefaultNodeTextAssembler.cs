namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;

    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler that returns the text of the associated parse tree node as the 
    /// assembled object for the parse tree node.
    /// </summary>
    internal class DefaultNodeTextAssembler : AssemblerBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DefaultNodeTextAssembler class.
        /// </summary>
        public DefaultNodeTextAssembler()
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
            // The raw node text is the result, so parent assemblers receive a string and must
            // interpret it themselves.
            return new AssemblyResult(node.Text);
        }

        #endregion Public Methods

        #endregion Methods
    }
}
