/*
 * Declares anything that can be a parameter's value. Such a value is validated, serialized, gives
 * the text forms of IUalExpression, reports its ParameterValueTypes and owning parameters, and can
 * be deep-cloned.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Schema;
using System.Xml.Serialization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
	public interface IAssignable : IValidatable, ISerializable, IUalExpression, IDictionaryElement
	{
		ParameterValueTypes GetValueType();
		IAssignable DeepClone();
		IAssignable DeepClone(bool keepID);
		OwnerParameterReadOnlyCollection OwnerParameters { get; }
		/// <summary>
		/// UniqueID is settable, whereas Name is read-only.
		/// </summary>
		string UniqueID { get; set; }
		string Name { get; }
	}
}
