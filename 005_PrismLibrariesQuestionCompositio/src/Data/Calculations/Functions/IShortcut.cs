using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Exceptions;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismDD = Prism.Libraries.QuestionComposition.Data.Delegates;
using PrismExc = Prism.Libraries.QuestionComposition.Exceptions;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using PrismParsingDD = Prism.Libraries.QuestionComposition.Parsing.Calculations.Delegates;
using ResSvc = Prism.Libraries.QuestionComposition.Resources.Services;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Exceptions.Internal;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Collections.ReadOnly;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// A function that expands a parse-tree node directly into an assembled result instead of being
	/// called with parameters.
	/// </summary>
	internal interface IShortcut : IFunction
	{
		AssemblyResult Evaluate(ParseTreeNode node);
	}
}
