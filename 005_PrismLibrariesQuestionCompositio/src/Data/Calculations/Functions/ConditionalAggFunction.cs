/*
 * Declares the numeric function named CondAgg with three numeric-expression parameters;
 * validation, cloning and expression output all come from the base classes.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// This class provides for the aggregation of a measured value according
	/// to some conditional value.
	/// </summary>
	[System.Serializable]
	public sealed class ConditionalAggFunction : NumericFunctionBase
	{
		public ConditionalAggFunction()
		{
			// Order matters here: ToExpression and DeepClone in the base class walk Parameters by
			// index, so this sequence fixes the argument order in written expressions.
			Parameters.Add(new Parameter(this, "Aggregation Type", ParameterValueTypes.NumericExpression, false));
			Parameters.Add(new Parameter(this, "Measured Value", ParameterValueTypes.NumericExpression, false));
			Parameters.Add(new Parameter(this, "By", ParameterValueTypes.NumericExpression, false));
		}

		public ConditionalAggFunction(string uniqueID) : this()
		{
			this.uniqueID = uniqueID;
		}

		#region IUalExpression Members

		public override string Name
		{
			get {return "CondAgg";}
		}

		#endregion
	}
}
