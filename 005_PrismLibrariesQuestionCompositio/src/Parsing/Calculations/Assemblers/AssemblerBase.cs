/*
 * Base parse-tree node assembler that holds an optional DataSource for subclasses and gives them a
 * shared argument check. Overrides call Assemble first to reject a null node or childObjects, then
 * build their own result.
 */
using System;
using System.Collections;
using Prism.Runtime.Common.Parsing;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
	internal class AssemblerBase : IParseTreeNodeAssembler
	{
		protected DataSource dataSource;

		public AssemblerBase() : this(null) { }

		public AssemblerBase(DataSource dataSource)
		{
			this.dataSource = dataSource;
		}

		#region IParseTreeNodeAssembler Members
		/// <summary>
		/// usedObjects is not checked here, and once the checks pass the base always returns null.
		/// </summary>
		public virtual AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects)
		{
			if(node == null)
			{
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("node"));
			}
			if (childObjects == null)
			{
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("childObjects"));
			}

			return null;
		}
		#endregion
	}
}
