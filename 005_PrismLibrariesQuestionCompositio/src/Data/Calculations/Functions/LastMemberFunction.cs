/*
 * Defines the LastMember function over one Dimension Expression parameter, which may hold a
 * dimension or a level. ParentDimension and ParentLevel inspect that value the same way. A
 * dimension gives itself and its LastLevel, and any other value is treated as a level that gives
 * its own parent dimension and itself. LatestDay, LatestHour and LatestMinute build this function
 * with a level.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Common;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Provides access to the last member of the given Dimension or Level.
	/// </summary>
	public class LastMemberFunction : MemberFunctionBase, IMemberFunction
	{
		#region Constructors

		public LastMemberFunction()
		{
			this.Parameters.Add(new Parameter(
				this, "Dimension Expression", ParameterValueTypes.DimensionExpression));
		}

		public LastMemberFunction(string uniqueId) : 
			this()
		{
			this.uniqueID = uniqueId;
		}

		#endregion

		#region MemberFunctionBase Members
		public override string Name
		{
			get { return "LastMember"; }
		}

		public override IDimension ParentDimension
		{
			get
			{
				if (!this.Parameters["Dimension Expression"].IsAssigned) return null;
				
				IDimension dim = this.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
				if (dim != null)
					return dim;

				// A value that is neither an IDimension nor an ILevel makes this cast throw. Both
				// getters return null only when the parameter is unassigned.
				ILevel level = (ILevel)this.Parameters["Dimension Expression"].Value.AsIAssignable;
				return ((ILevelExpression) level).ParentDimension;
			}
		}

		public override ILevel ParentLevel
		{
			get
			{
				if (!this.Parameters["Dimension Expression"].IsAssigned) return null;

				IDimension dim = this.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
				// For a dimension the reported level is its LastLevel; for a level it is that
				// level itself.
				if (dim != null)
					return dim.LastLevel;
				
				ILevel level = (ILevel)this.Parameters["Dimension Expression"].Value.AsIAssignable;
				return level;
			}
		}
		#endregion
	}
}
