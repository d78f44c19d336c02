/*
 * Represents one parameter of a function; ParameterBase handles construction from values and from
 * XML.
 */
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class FunctionParameter : ParameterBase
	{
		#region Constructors

		public FunctionParameter(string name, string description, ReturnType type)
			: base(name, description, type)
		{
		}

		public FunctionParameter(XElement parameterXml)
			: base(parameterXml)
		{
		}

		#endregion // Constructors
	}
}
