/*
 * Describes a LatestDay function on one Time Dimension parameter, and reports the time dimension
 * and its day level. As a shortcut, Evaluate checks that the parameter holds a time dimension with
 * a day level, then replaces the call with a LastMemberFunction on that day level. Failed checks
 * return a build message for the parse node instead.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	public class LatestDayFunction : MemberFunctionBase, IShortcut, IMemberFunction
	{
		#region Constructors

		public LatestDayFunction() 
		{
			this.Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression));
		}

		public LatestDayFunction(string uniqueId) : 
			this()
		{
			this.uniqueID = uniqueId;
		}

		#endregion

		#region MemberFunctionBase Overrides

		public override string Name
		{
			get { return "LatestDay"; }
		}

		public override IDimension ParentDimension
		{
			get
			{
				if (!this.Parameters["Time Dimension"].IsAssigned) 
					return null;
				// The cast to ITimeDimension throws for an assigned dimension that is not a time
				// dimension.
				return (ITimeDimension) this.Parameters["Time Dimension"].Value.AsIAssignable;
			}
		}

		public override ILevel ParentLevel
		{
			get
			{
				IDimension dimension = this.ParentDimension;
				// An unassigned parameter yields a null level; a time dimension without a day
				// level also yields null through DayLevel.
				if (dimension == null) 
					return null;
				else
					return ((ITimeDimension) dimension).DayLevel;
			}
		}

		#endregion

		#region IShortcut Members

		AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
		{
			IDimension dim = (IDimension) this.Parameters["Time Dimension"].Value.AsIAssignable;
			if (!(dim is ITimeDimension))
			{
				return new AssemblyResult(
					node, 
					BuildMessage.NotATimeDimension(dim.Caption));
			}
			ITimeDimension timeDim = dim as ITimeDimension;
			if (timeDim.DayLevel == null)
			{
				return new AssemblyResult(
					node, 
					BuildMessage.NotTheRightTimeLevelType(timeDim.Caption, "Days"));
			}

			LastMemberFunction lastMemberFunction = new LastMemberFunction();
			// Passing the day level rather than the dimension makes LastMemberFunction take its
			// level branch, so its parent level is this day level.
			lastMemberFunction.Parameters["Dimension Expression"].Assign(new IAssignable[] {timeDim.DayLevel});
			return new AssemblyResult(lastMemberFunction);
		}
		#endregion
	}
}
