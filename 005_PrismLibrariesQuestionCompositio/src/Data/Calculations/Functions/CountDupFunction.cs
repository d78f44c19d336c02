/*
 * Declares DupCount, a numeric function that takes an Of parameter accepting either a slicer or a
 * level expression, plus a function context parameter of measured-value type.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	public class CountDupFunction : NumericFunctionBase
	{

		public CountDupFunction() : base()
        {
			// The value types are OR-combined flags, so Of accepts either a slicer or a level
			// expression.
			Parameters.Add(new Parameter(this, "Of", ParameterValueTypes.Slicer | 
                ParameterValueTypes.LevelExpression, false));

			Parameters.Add(new Parameter(this, "Function Context", 
                ParameterValueTypes.MeasuredValue, false));
		}
		/// <summary>
		/// Chains to the parameterless constructor so the parameters are registered before the id
		/// is set.
		/// </summary>
		public CountDupFunction(string uniqueID) : this()
		{
			this.uniqueID= uniqueID;
		}

		public override string Name
		{
			get
			{
				// The Name is DupCount, not the CountDup of the class name.
				return "DupCount";
			}
		}
	}
}
