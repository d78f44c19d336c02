/*
 * Declares an expression that stands for a level. It is a metadata element that can be assigned to
 * parameters, and it names the dimension it belongs to.
 */
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Calculations
{
	public interface ILevelExpression
			: IMetadataElement, Parameterization.IAssignable
	{
		IDimension ParentDimension { get; }
	}
}
