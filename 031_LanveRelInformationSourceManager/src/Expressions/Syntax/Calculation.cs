/*
 * Calculation defines one calculation entry, built from values or from an XML element, and
 * supplies an empty CalculationParameters collection whenever MemberBase first needs parameters.
 */
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class Calculation : MemberBase
	{
		#region Constuctors

		public Calculation(string name, string description, ReturnType returnType, CalculationParameters parameters)
			: base(name, description, returnType, parameters)
		{
		}

		public Calculation(XElement calculationXml)
			: base(calculationXml)
		{
		}

		#endregion // Constuctors

		#region Methods
		
		protected override void InitParameters()
		{
			Parameters = new CalculationParameters();
		}

		#endregion // Methods
	}
}
