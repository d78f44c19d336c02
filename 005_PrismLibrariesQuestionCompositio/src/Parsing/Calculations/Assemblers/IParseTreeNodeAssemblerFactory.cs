/*
 * Internal lookup from a parse node's name to the assembler for that node.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    interface IParseTreeNodeAssemblerFactory
    {
        IParseTreeNodeAssembler GetAssembler(string nodeName);
    }
}
