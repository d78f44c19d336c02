/*
 * Declares Count, a numeric function whose Of parameter takes a slicer or a level expression and
 * whose second parameter is a measured-value function context. Unlike DupCount, it carries the
 * NumericFunctionTypeA attribute.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	[NumericFunctionTypeA]
	public sealed class CountFunction : NumericFunctionBase
	{

		public CountFunction() : base()
        {
			// Of is registered first and Function Context second, the same order and names the Avg
			// functions rely on when they fill their own parameters by name.
			Parameters.Add(new Parameter(this, "Of", ParameterValueTypes.Slicer | 
                ParameterValueTypes.LevelExpression, false));

			Parameters.Add(new Parameter(this, "Function Context", ParameterValueTypes.MeasuredValue, false ));
		}
		/// <summary>
		/// Chains to the parameterless constructor so both parameters exist before the id is
		/// stored.
		/// </summary>
		public CountFunction(string uniqueID) : this()
		{
			this.uniqueID = uniqueID;
		}

		public override string Name
		{
			get
			{
				return "Count";
			}
		}
	}
}
