using System;

using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// Returns the last child of a member, one level below the member's level.
	/// </summary>
	[MemberFunctionTypeB]
	public sealed class LastChildFunction : MemberFunctionBase
	{
		#region Constructors

		public LastChildFunction()
		{
			this.Parameters.Add(new Parameter(this, "Member Expression", 
				ParameterValueTypes.Member | ParameterValueTypes.MemberExpression));
		}

		internal LastChildFunction(string uniqueId) : 
			this()
		{
			this.uniqueID = uniqueId;
		}

		#endregion
		
		#region MemberFunctionBase Members

		/// <summary>
		/// Gets the IDimension of the parent of this IDimensionExpression
		/// </summary>
		public override IDimension ParentDimension
		{
			get
			{
				// Cleared on each read so the base property reflects the current parameter state.
				dimension = null;
				if (this.Parameters["Member Expression"].IsAssigned)
				{
					dimension = (this.Parameters["Member Expression"].Value.AsIAssignable as IMemberExpression).ParentDimension;
				}
				
				return base.ParentDimension;
			}
		}

		/// <summary>
		/// Gets the ILevel of the parent of this IMemberExpression
		/// </summary>
		public override ILevel ParentLevel
		{
			get
			{
				this.parentLevel = null;
				if (this.Parameters["Member Expression"].IsAssigned)
				{
					IMemberExpression expression = this.Parameters["Member Expression"].Value.AsIAssignable as IMemberExpression;
					ILevel exprLevel = expression.ParentLevel;
					// A member at the bottom level has no children, so the parent level stays
					// null. For example, with four levels a member at ordinal 3 gets no level.
					if (exprLevel.Ordinal < expression.ParentDimension.Levels.Count - 1)
					{
						// Ordinal is converted because the level index needs an int.
						this.parentLevel = expression.ParentDimension.Levels[Convert.ToInt32(exprLevel.Ordinal + 1)];
					}
				}
				return base.ParentLevel;
			}
		}

		/// <summary>
		/// Gets the name of the function.
		/// </summary>
		/// <para>
		/// A human readable string name representing the function.  This cannot be empty.
		/// </para>
		public override string Name
		{
			get { return "LastChild"; }
		}

		#endregion
	}
}
