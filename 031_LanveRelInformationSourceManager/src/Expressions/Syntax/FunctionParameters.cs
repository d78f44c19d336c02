/*
 * Holds a function's parameters; GenerateParameter turns each XML Parameter element added through
 * ParametersBase.Add into a FunctionParameter, which MemberBase's XML constructor relies on.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class FunctionParameters : ParametersBase
	{
		#region Constructors

		public FunctionParameters()
		{
		}

		public FunctionParameters(IEnumerable<ParameterBase> parameters)
			: base(parameters)
		{
		}

		#endregion // Constructors

		#region Methods

		protected override ParameterBase GenerateParameter(XElement parameterXML)
		{
			return new FunctionParameter(parameterXML);
		}

		#endregion // Methods
	}
}
