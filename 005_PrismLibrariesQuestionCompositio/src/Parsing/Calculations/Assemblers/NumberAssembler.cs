namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;
    using System.Globalization;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler function to assemble the float parse trees into a 
    /// static number metadata object.
    /// </summary>
    internal class NumberAssembler : AssemblerBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NumberAssembler class.
        /// </summary>
        public NumberAssembler()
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
            // Numbers always parse with en-US rules, so "1.5" means one and a half whatever the
            // server culture; text that does not parse throws.
            return new AssemblyResult((StaticNumber)double.Parse(node.Text, new CultureInfo("en-us")));
        }

        #endregion Public Methods

        #endregion Methods
    }
}
