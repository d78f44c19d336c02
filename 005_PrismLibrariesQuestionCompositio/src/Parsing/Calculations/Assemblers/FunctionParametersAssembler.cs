/*
 * Assembles a function's parameter node by running the base null checks, then wrapping the
 * already-assembled child objects, in their order, as the node's result; its DataSource stays
 * null.
 */
using System.Collections;
using Prism.Runtime.Common.Parsing;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
	internal class FunctionParametersAssembler : AssemblerBase
	{
		public FunctionParametersAssembler() : base() { }

		public override AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects)
		{
			base.Assemble(node, childObjects, usedObjects);
			return new AssemblyResult(childObjects);
		}
	}
}
