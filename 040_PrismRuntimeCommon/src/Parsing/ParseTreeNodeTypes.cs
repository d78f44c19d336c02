/*
 * Three parse tree node kinds, with ErrorNode as the zero value.
 */
namespace Prism.Runtime.Common.Parsing
{
	public enum ParseTreeNodeTypes
	{
		ErrorNode,
		BestMatchNode,
		ValidNode
	}
}
