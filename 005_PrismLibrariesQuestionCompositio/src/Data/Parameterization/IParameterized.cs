/*
 * Declares an object that owns a read-only set of parameters, can fill unassigned ones with
 * defaults, and deep-clones to IParameterized.
 */
using PrismData = Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
	/// <summary>
	/// IParameterized represents any function or set
	/// </summary>
	public interface IParameterized : IValidatable, ISerializable
	{
		void AssignDefaultsToUnassignedParameters();
		/// <summary>
		/// IAssignable also declares a parameterless DeepClone with a different return type, so a
		/// class implementing both must implement at least one of them explicitly.
		/// </summary>
		IParameterized DeepClone();
		ParameterReadOnlyCollection Parameters { get; }
	}
}
