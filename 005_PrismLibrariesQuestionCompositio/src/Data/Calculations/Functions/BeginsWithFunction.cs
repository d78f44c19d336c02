/*
 * Renders a two-argument "BeginsWith" test as text. The constructor registers a dimension-side
 * parameter and a string-side parameter under fixed names. Both rendering methods look those
 * parameters up by name and place their text inside "BeginsWith(…, …)". The flat form asks each
 * argument for its flat text, and the other form asks for its normal text.
 */
using System;
using System.Text;
using System.Resources;

using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	public class BeginsWithFunction : BoolFunctionBase
	{
		/// <summary>
		/// The two parameter names double as lookup keys in ToFlatExpression and ToExpression, so
		/// renaming one here means renaming it there too.
		/// </summary>
		public BeginsWithFunction() : base()
		{	
			//Parameter fields.		
			Parameter parameter = new Parameter(this, "Dimension Expression", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression);
			Parameters.Add(parameter);
			parameter = new Parameter(this, "String Expression", ParameterValueTypes.String | ParameterValueTypes.StringExpression);
			Parameters.Add(parameter);
		}

		/// <summary>
		/// Chaining to the default constructor creates both parameters before uniqueID is set.
		/// </summary>
		internal BeginsWithFunction(string uniqueId):this()
		{
			uniqueID = uniqueId;
		}

		public override string Name
		{
			get { return ("BeginsWith"); }
		}

		public override string ToFlatExpression() 
		{
			// If the arguments render as A and B, the result is "BeginsWith(A, B)". The name is
			// written as a literal, separately from the Name property.
			StringBuilder strBld = new StringBuilder(); 
			
			strBld.Append("BeginsWith"); 
			strBld.Append("("); 
			strBld.Append(Parameters["Dimension Expression"].Value.AsIAssignable.ToFlatExpression()); 

			strBld.Append(", "); 

			strBld.Append(Parameters["String Expression"].Value.AsIAssignable.ToFlatExpression()); 
			strBld.Append(")"); 
			
			return(strBld.ToString());
		}

		public override string ToExpression() 
		{
			StringBuilder strBld = new StringBuilder(); 
			
			strBld.Append("BeginsWith"); 
			strBld.Append("("); 
			strBld.Append(Parameters["Dimension Expression"].Value.AsIAssignable.ToExpression()); 

			strBld.Append(", "); 

			strBld.Append(Parameters["String Expression"].Value.AsIAssignable.ToExpression()); 
			strBld.Append(")"); 
			
			return(strBld.ToString());
		}
	}
}
