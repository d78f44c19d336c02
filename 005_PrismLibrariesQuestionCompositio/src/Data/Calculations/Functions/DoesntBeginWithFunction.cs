/*
 * Renders a two-argument negated begins-with test as text under the name "NotBeginsWith". The
 * constructor registers a dimension-side parameter and a string-side parameter under fixed names.
 * Both rendering methods look those parameters up by name and wrap their text. The flat form asks
 * each argument for its flat text, and the other form asks for its normal text.
 */
using System;
using System.Text;
using System.Resources;

using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	public class DoesntBeginWithFunction : BoolFunctionBase
	{
		/// <summary>
		/// The two parameter names double as lookup keys in both rendering methods, so they must
		/// stay identical in the three places.
		/// </summary>
		public DoesntBeginWithFunction() : base()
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
		internal DoesntBeginWithFunction(string uniqueId):this()
		{
			uniqueID = uniqueId;
		}

		public override string Name
		{
			get { return ("NotBeginsWith"); }
		}

		public override string ToFlatExpression() 
		{
			// If the arguments render as A and B, the result is "NotBeginsWith(A, B)". The literal
			// here must match Name by hand, because Name is not read.
			StringBuilder strBld = new StringBuilder(); 
			
			strBld.Append("NotBeginsWith"); 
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
			
			strBld.Append("NotBeginsWith"); 
			strBld.Append("("); 
			strBld.Append(Parameters["Dimension Expression"].Value.AsIAssignable.ToExpression()); 

			strBld.Append(", "); 

			strBld.Append(Parameters["String Expression"].Value.AsIAssignable.ToExpression()); 
			strBld.Append(")"); 
			
			return(strBld.ToString());
		}
	}
}
