using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismExc = Prism.Libraries.QuestionComposition.Exceptions;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using ResSvc = Prism.Libraries.QuestionComposition.Resources.Services;
using Prism.Runtime.Base.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Exceptions.Internal;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Collections.ReadOnly;

namespace Prism.Libraries.QuestionComposition.Data.Calculations
{
	/// <summary>
	/// Any expression that resolves to a member, known along with its level and dimension.
	/// </summary>
	public interface IMemberExpression : IMetadataElement, Parameterization.IAssignable
	{
		IDimension ParentDimension { get; }
		ILevel ParentLevel { get; }
	}
}
