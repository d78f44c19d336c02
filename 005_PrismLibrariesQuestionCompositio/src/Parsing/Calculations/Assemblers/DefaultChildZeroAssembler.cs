namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;

    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler that uses the assembled child object at index zero as the assembled object
    /// for this parse tree node.
    /// </summary>
    internal class DefaultChildZeroAssembler : AssemblerBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DefaultChildZeroAssembler class.
        /// </summary>
        public DefaultChildZeroAssembler()
        {
        }

        #endregion Constructors

        #region Methods

        #region Public Methods

        /// <summary>
        /// Assembles and returns an object that represents this parse tree node.
        /// </summary>
        /// <param name="childObjects">The assembled child objects of this object.</param>
        /// <param name="usedObjects">The objects used by the current parse tree's assembled object.</param>
        /// <returns>The RenneTia data object for this parse tree node.</returns>
        public override AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects)
        {
            // Assumes the node has at least one assembled child; an empty child list throws when
            // index zero is read.
            base.Assemble(node, childObjects, usedObjects);
            return new AssemblyResult(childObjects[0]);
        }

        #endregion Public Methods

        #endregion Methods
    }
}
