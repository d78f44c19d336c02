/*
 * Defines the Default member function, which takes one dimension or dimension expression. Each
 * getter resets its base field, fills it from the parameter and then returns the base property.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	[MemberFunctionTypeB]
	public sealed class DefaultFunction : MemberFunctionBase
	{
		#region Constructor
		
		public DefaultFunction()
		{
			this.Parameters.Add(new Parameter(
				this, "Dimension Expression", ParameterValueTypes.Dimension 
				| ParameterValueTypes.DimensionExpression));
		}

		internal DefaultFunction(string uniqueId) : 
			this()
		{
			this.uniqueID = uniqueId;
		}

		#endregion

		#region MemberFunctionBase Overrides

		public override IDimension ParentDimension
		{
			get
			{
				// The field is cleared first, so the base property returns null when the parameter
				// is unassigned or holds something other than an IDimension.
				this.dimension = null;
				if (this.Parameters[0].IsAssigned)
				{
					this.dimension = this.Parameters[0].Value.AsIAssignable as IDimension;
				}
				return base.ParentDimension;
			}
		}

		public override ILevel ParentLevel
		{
			get
			{
				this.parentLevel = null;
				if (this.Parameters[0].IsAssigned)
				{
					IDimension parentDimension = this.ParentDimension;
					if (parentDimension != null)
					{
						// The reported level is the one at index 0 of the dimension's Levels.
						this.parentLevel = parentDimension.Levels[0];
					}
				}
				return base.ParentLevel;
			}
		}

		public override string Name
		{
			get { return "Default"; }
		}

		#endregion
	}
}
