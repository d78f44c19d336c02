using FuncEnum = Prism.Libraries.QuestionComposition.Data.Calculations.Functions.Enumerations;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Exceptions;
using PrismExc = Prism.Libraries.QuestionComposition.Exceptions;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Resources;
using ResSvc = Prism.Libraries.QuestionComposition.Resources.Services;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Exceptions.Internal;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Collections.ReadOnly;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// A named function whose arguments are given through parameters and which can itself be passed
	/// as a parameter value.
	/// </summary>
	public interface IFunction : IParameterized, IAssignable
	{
		string Name { get; }
	}
}
