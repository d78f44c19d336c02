/*
 * Declares the FirstNonEmptyPeriod member function with three parameters: a time level, a time
 * period member and a measured value. Only Time Level drives the reported parent level and
 * dimension. ParentDimension reads ParentLevel first and derives the dimension from that level, so
 * both base fields are refreshed on each read.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	[MemberFunctionTypeC]
	public sealed class FirstNonEmptyPeriodFunction : MemberFunctionBase
	{
		public FirstNonEmptyPeriodFunction()
		{
			this.Parameters.Add(new Parameter(this, "Time Level",
				ParameterValueTypes.Level | ParameterValueTypes.LevelExpression));
			this.Parameters.Add(new Parameter(this, "Time Period", 
				ParameterValueTypes.Member | ParameterValueTypes.MemberExpression));
			this.Parameters.Add(new Parameter(this, "Measured Value", 
				ParameterValueTypes.MeasuredValue));
		}

		internal FirstNonEmptyPeriodFunction(string uniqueId) : 
			this()
		{
			this.uniqueID = uniqueId;
		}

		#region MemberFunctionBase Members

		public override IDimension ParentDimension
		{
			get
			{
				this.dimension = null;
				ILevel level = this.ParentLevel;
				if (level != null)
				{
					// The level is cast to ILevelExpression to reach its ParentDimension; a level
					// that does not implement it throws here.
					this.dimension = ((ILevelExpression) level).ParentDimension;
				}
				return base.ParentDimension;
			}
		}

		public override ILevel ParentLevel
		{
			get
			{
				this.parentLevel = null;
				if (this.Parameters["Time Level"].IsAssigned)
				{
					// "as ILevel" yields null when the assigned value is not an ILevel, which
					// leaves both the level and the dimension null.
					this.parentLevel = this.Parameters["Time Level"].Value.AsIAssignable as ILevel;
				}
				return base.ParentLevel;
			}
		}

		public override string Name
		{
			get { return "FirstNonEmptyPeriod"; }
		}

		#endregion
	}
}
