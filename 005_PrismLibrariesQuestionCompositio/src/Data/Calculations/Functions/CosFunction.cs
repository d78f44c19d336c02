/*
 * Declares Cos as a numeric function with a single numeric-expression parameter, tagged with the
 * NumericFunctionTypeB attribute.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	[NumericFunctionTypeB]
	public sealed class CosFunction : NumericFunctionBase
	{

		public CosFunction() : base()
		{
			Parameter parameter = new Parameter(this, "Numeric Expression", 
				ParameterValueTypes.NumericExpression, false);
			Parameters.Add(parameter);
		}
		/// <summary>
		/// Chains to the parameterless constructor so the parameter exists before the id is set.
		/// </summary>
		public CosFunction(string uniqueID) : this()
		{
			this.uniqueID = uniqueID;
		}

		public override string Name
		{
			get
			{
				// The returned Name is Cos.
				return "Cos";
			}
		}
	}
}
