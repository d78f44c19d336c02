using System.Collections;

using Prism.Runtime.Common.Parsing;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;


namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    /// <summary>
    /// Assembles AbsoluteMetadataExpressions.  
    /// 
    /// Objects syntactically and semantically analyzed and assembled by this class
    /// should reference a specific dimension rather than its associated metadata 
    /// hierarchy.
    /// </summary>
    internal class AbsoluteMetadataExpressionAssembler : MetadataExpressionAssembler
    {

        /// <summary>
        /// Initializes the assembler with the required data source and 
        /// objects definitions to build an assembly result.
        /// </summary>
        /// <param name="dataSource">
        /// The data source to retrieve object definitions from.
        /// </param>
        /// <param name="boundObjectsDefinitions">
        /// Collection of validly defined objects to consult.
        /// </param>
        public AbsoluteMetadataExpressionAssembler(DataSource dataSource, BoundObjectCollection boundObjectsDefinitions)
            : base(dataSource, boundObjectsDefinitions) { }


        /// <summary>
        /// Assembles several objects to build an AbsoluteMetadataExpression object.
        /// </summary>
        /// <param name="node">
        /// The root node of the parsing tree representing this object grammar.
        /// </param>
        /// <param name="childObjects">
        /// The objects representing child nodes.
        /// </param>
        /// <param name="usedObjects">
        /// Collection of objects referenced by this formula.
        /// </param>
        /// <returns></returns>
        public override AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects)
        {
            // An absolute reference turns off dimensional scope on the set's slicer, which the
            // base assembler turns on. Any other object passes through unchanged.
            if (childObjects[0] is ISet)
            {
                (childObjects[0] as ISet).Slicer.UseDimensionalScope = false;
            }

            // Always succeeds, and assumes at least one child object.
            return new AssemblyResult(childObjects[0]);
        }
    }
}
