/*
 * Builds a result for one parse tree node from the objects already built for its children, while
 * recording the bound objects it uses.
 */
using Prism.Runtime.Common.Parsing;
using System.Collections;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    public interface IParseTreeNodeAssembler
    {
        AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects);
    }
}
