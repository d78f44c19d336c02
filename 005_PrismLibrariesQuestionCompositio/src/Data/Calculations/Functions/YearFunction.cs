/*
 * Year turns a time dimension, or a member expression on one, into that member's ancestor at the
 * year level. ParentDimension and ParentLevel report the dimension and its year level for the
 * assigned value. IShortcut.Evaluate replaces the function with an AncestorFunction, or returns a
 * build message when the dimension is not a time dimension or lacks a year level.
 */
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Management;

using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	[MemberFunctionTypeB]
	public class YearFunction : MemberFunctionBase, IShortcut
	{
		public YearFunction()
			: base()
		{
			Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression, false));
		}

        public YearFunction(string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
        }

		#region MemberFunctionBase Overrides
		public override string Name { get { return "Year"; } }

		/// <summary>
		/// Null when unassigned; otherwise a dimension is returned as is, and any other value is
		/// cast to IMemberExpression and its parent dimension used, so a value of neither type
		/// throws InvalidCastException.
		/// </summary>
		public override IDimension ParentDimension
		{
			get
			{
				if (Parameters["Time Dimension"].IsAssigned == false)
					return null;
				else
				{
					IAssignable value = Parameters["Time Dimension"].Value.AsIAssignable;
					return value is IDimension ? (IDimension)value : ((IMemberExpression)value).ParentDimension;
				}
			}
		}

		/// <summary>
		/// Null both for a non-time dimension and for an unassigned parameter, because
		/// ParentDimension is then null and the type test fails.
		/// </summary>
		public override ILevel ParentLevel
		{
			get
			{
				IDimension timeDimension = ParentDimension;
				if (timeDimension is ITimeDimension)
				{
					ITimeDimension timeDim = timeDimension as ITimeDimension;
					return timeDim.YearLevel;
				}
				else
					return null;
			}
		}
		#endregion
		#region IShortcut Members
		AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
		{
			IAssignable valueProvider;
			IMemberExpression memberExpressionProvider;

			// Reads the parameter without checking IsAssigned, so Evaluate expects "Time
			// Dimension" to be assigned first.
			valueProvider = Parameters["Time Dimension"].Value.AsIAssignable;

			// A bare dimension is turned into the current member of its level 1, which the
			// ancestor call below receives.
			if (valueProvider is IDimension)
				memberExpressionProvider = new CurrentFunction((valueProvider as IDimension).Levels[1]);
			else
				memberExpressionProvider = (IMemberExpression)valueProvider;

			IDimension dim = memberExpressionProvider.ParentDimension;
			if (dim is ITimeDimension == false)
				return new AssemblyResult(node, BuildMessage.NotATimeDimension(dim.Caption));

			ITimeDimension timeDim = dim as ITimeDimension;
			// The year level is read from the dimension returned by the data source's
			// FindRealDimension, not from the one taken from the expression.
			timeDim = timeDim.ParentDataSource.FindRealDimension(timeDim) as ITimeDimension;

			if (timeDim.YearLevel == null)
				return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(timeDim.Caption, "Years"));
			
			ILevel target = timeDim.YearLevel;

			// The ancestor combines the member expression (either the given one or the
			// CurrentFunction built above) with the year level of the resolved dimension.
			AncestorFunction expr = new AncestorFunction();
			expr.Parameters["Member Expression"].Assign((IAssignable)memberExpressionProvider);
			expr.Parameters["Level Expression"].Assign(target);

			return new AssemblyResult(expr);
		}
		#endregion
	}
}
