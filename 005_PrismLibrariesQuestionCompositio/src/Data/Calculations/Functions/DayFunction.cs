/*
 * Describes a Day member function with one Time Dimension parameter, and reports its dimension and
 * day level while a calculation is composed. ParentDimension accepts either a dimension or a
 * member expression in that parameter, and ParentLevel builds on it. When used as a shortcut,
 * Evaluate rewrites the call into an AncestorFunction that lifts a member expression to the day
 * level. If the dimension is not a time dimension or has no day level, it returns a build message
 * for the parse node instead.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	[MemberFunctionTypeB]
	public class DayFunction : MemberFunctionBase, IShortcut
	{
		#region Constructors

		public DayFunction() 
		{
			// The parameter is registered as "Time Dimension", and every other member looks it up
			// by that exact string, so renaming it here breaks them.
			this.Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression));
		}

		public DayFunction(string uniqueId) : 
			this()
		{
			this.uniqueID = uniqueId;
		}

		#endregion

		#region MemberFunctionBase Overrides

		public override string Name
		{
			get { return "Day"; }
		}

		public override IDimension ParentDimension
		{
			get
			{
				if (!this.Parameters["Time Dimension"].IsAssigned) return null;
				IAssignable assignable = this.Parameters["Time Dimension"].Value.AsIAssignable;
				if (assignable is IDimension)
					return (IDimension) assignable;
				// Any value that is neither an IDimension nor an IMemberExpression ends up as a
				// null dimension.
				IMemberExpression memberExp = assignable as IMemberExpression;
				return memberExp == null ? null : memberExp.ParentDimension;
			}
		}

		public override ILevel ParentLevel
		{
			get
			{
				IDimension dimension = this.ParentDimension;
				if (dimension is ITimeDimension)
				{
					ITimeDimension timeDim = dimension as ITimeDimension;
					return timeDim.DayLevel;
				}
				else
				{
					return null;
				}
			}
		}

		#endregion

		#region IShortcut Members

		AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
		{
			// Create the member expression to use
			IMemberExpression dimExp;
			IAssignable assignable = this.Parameters["Time Dimension"].Value.AsIAssignable;
			// A bare dimension becomes a CurrentFunction on its level at index 1, so both branches
			// leave a member expression in dimExp. Any other value is cast and throws if it is not
			// an IMemberExpression.
			if (assignable is IDimension)
				dimExp = new CurrentFunction((assignable as IDimension).Levels[1]);
			else
				dimExp = (IMemberExpression) assignable;

			// Get time dimension object
			IDimension dim = dimExp.ParentDimension;
			if (!(dim is ITimeDimension))
				return new AssemblyResult(node, BuildMessage.NotATimeDimension(dim.Caption));
			ITimeDimension timeDim = dim as ITimeDimension;
			// The day-level check and the result use the dimension returned by the data source's
			// FindRealDimension, not the one held by the parameter.
			timeDim = timeDim.ParentDataSource.FindRealDimension(timeDim) as ITimeDimension;

			// Lookup the Day level of the time dim
			if (timeDim.DayLevel == null) 
				return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(
					timeDim.Caption, "Days"));
			ILevel dayLevel = timeDim.DayLevel;

			// Good to go, return the proper level
			AncestorFunction ancFunc = new AncestorFunction();
			// The member expression, not the dimension, feeds Member Expression, and the day level
			// is the target level.
			ancFunc.Parameters["Member Expression"].Assign(new IAssignable[] { (IAssignable) dimExp });
			ancFunc.Parameters["Level Expression"].Assign(new IAssignable[] { dayLevel });
			return new AssemblyResult(ancFunc);
		}
		#endregion
	}
}
