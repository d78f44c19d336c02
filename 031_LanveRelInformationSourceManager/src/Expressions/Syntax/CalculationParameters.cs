/*
 * Holds a calculation's parameters; when ParametersBase.Add receives an XML element,
 * GenerateParameter turns it into a CalculationParameter, so parsed lists contain that concrete
 * type.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class CalculationParameters : ParametersBase
	{
		#region Constructors

		public CalculationParameters()
		{
		}

		public CalculationParameters(IEnumerable<ParameterBase> parameters)
			: base(parameters)
		{
		}

		#endregion // Constructors

		#region Methods

		protected override ParameterBase GenerateParameter(XElement parameterXML)
		{
			return new CalculationParameter(parameterXML);
		}

		#endregion // Methods
	}
}
