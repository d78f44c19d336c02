using FuncEnum = Prism.Libraries.QuestionComposition.Data.Calculations.Functions.Enumerations;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismExc = Prism.Libraries.QuestionComposition.Exceptions;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using ResSvc = Prism.Libraries.QuestionComposition.Resources.Services;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Exceptions.Internal;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Collections.ReadOnly;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables
{
	/// <summary>
	/// A variable whose values are restricted to one dimension.
	/// </summary>
	public interface IDataboundVariable : IVariable
	{
		IDimension Dimensionality { get; set; }
	}
}
