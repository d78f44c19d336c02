/*
 * Declares an expression that stands for a member and can be assigned to parameters. It names both
 * the dimension and the level the member sits in.
 */
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Calculations
{
	public interface IMemberExpression : IMetadataElement, Parameterization.IAssignable
	{
		IDimension ParentDimension { get; }
		ILevel ParentLevel { get; }
	}
}
