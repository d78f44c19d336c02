/*
 * Assembles an undelimited identifier node by concatenating the string forms of its
 * already-assembled child objects, in order, once the base class has validated the arguments.
 */
using System.Collections;
using System.Text;

using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers {
	internal class UndelimitedIdentifierAssembler : AssemblerBase {

		public UndelimitedIdentifierAssembler() 
			: base() {
		}

		public override AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects) {

			// validate given arguments
			base.Assemble(node, childObjects, usedObjects);

			//Build formula from child objects
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < childObjects.Count; i++){
				sb.Append(childObjects[i].ToString());
			}
			// An empty child list yields an empty string.
			return new AssemblyResult(sb.ToString());			
		}
	}
}
