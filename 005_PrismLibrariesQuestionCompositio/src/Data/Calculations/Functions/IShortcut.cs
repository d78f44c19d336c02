/*
 * Declares an internal kind of function that is evaluated straight from its parse-tree node and
 * produces an AssemblyResult.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	internal interface IShortcut : IFunction
	{
		/// <summary>
		/// Because the interface is internal, it can be implemented and called only inside this
		/// assembly.
		/// </summary>
		AssemblyResult Evaluate(ParseTreeNode node);
	}
}
