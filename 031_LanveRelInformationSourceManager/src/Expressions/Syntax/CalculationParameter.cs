/*
 * Represents one parameter of a calculation; ParameterBase does all the work, including reading
 * the Name and ReturnType attributes and the Description element from XML.
 */
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class CalculationParameter : ParameterBase
	{
		#region Constructors

		public CalculationParameter(string name, string description, ReturnType type)
			: base(name, description, type)
		{
		}

		public CalculationParameter(XElement parameterXml)
			: base(parameterXml)
		{
		}

		#endregion // Constructors
	}
}
