using Prism.Libraries.QuestionComposition.Data;
using PrismData = Prism.Libraries.QuestionComposition.Data;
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
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// A combination of one member from each of DimensionCount dimensions, read by index.
	/// </summary>
	public interface ITuple
	{
		IMember this[int index] { get; }
		int DimensionCount { get; }
	}
}
