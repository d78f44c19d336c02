using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Exceptions;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismDD = Prism.Libraries.QuestionComposition.Data.Delegates;
using PrismExc = Prism.Libraries.QuestionComposition.Exceptions;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using FuncEnum = Prism.Libraries.QuestionComposition.Data.Calculations.Functions.Enumerations;
using ResSvc = Prism.Libraries.QuestionComposition.Resources.Services;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Exceptions.Internal;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Collections.ReadOnly;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// A placeholder function that resolves to a concrete function only once the target query, axis
	/// and dimension are known.
	/// </summary>
	public interface IRuntimeEvaluationFunction : IFunction
	{
		/// <summary>
		/// explicitMember may narrow the resolution to a given member; a null value is accepted by
		/// the signature.
		/// </summary>
		IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, Data.Parameterization.IAssignable explicitMember);
	}
}
