using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// A function is one of the building blocks for a Query. They are used to transform or calculate data in the Query or
	/// allow for the Assignment of parameters to data sources. All functions inherit properties from FunctionBase, but they
	/// also share some functionality with ResultSetRowsRetriever.
	/// </summary>
	public sealed class DateFunction : MemberFunctionBase
	{
		/// <summary>
		/// Parameter order matters: DeepClone matches parameters by index, and expressions list
		/// them in this order.
		/// </summary>
		public DateFunction()
		{
			Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.DimensionExpression, false));
			Parameters.Add(new Parameter(this, "Year", ParameterValueTypes.MemberExpression, false));
			Parameters.Add(new Parameter(this, "Quarter", ParameterValueTypes.MemberExpression, false));
			Parameters.Add(new Parameter(this, "Month", ParameterValueTypes.MemberExpression, false));
			Parameters.Add(new Parameter(this, "Day", ParameterValueTypes.MemberExpression, false));
		}

		#region IUALExpression Members

		/// <summary>
		/// This restores a known id instead of the generated Guid.
		/// </summary>
		internal DateFunction(string uniqueId) : this()
		{
			this.uniqueID = uniqueId;
		}

		#endregion

		#region IMemberExpression Members

		public override IDimension ParentDimension
		{
			get
			{
			    // The value is recomputed on every read and reset to null first, so an unassigned
			    // dimension yields null rather than a stale value.
			    bx = null;
				if (Parameters["Dimension Expression"].IsAssigned)
					bx = (IDimension) Parameters["Dimension Expression"].Value.AsIAssignable;
				return bx;
            }
		}

		/// <summary>
		/// Dimension Expression must be assigned before this is read.
		/// </summary>
		public override ILevel ParentLevel { 
			get { return this.ParentDimension.LastLevel; }
		}

		#endregion

		#region IUalExpression Members

		public override string Name
		{
			get { return "Date"; }
		}

		#endregion

		/// <summary>
		/// Year, Month and Day return null when unassigned.
		/// </summary>
		public IAssignable Year
		{
			get { return this.Parameters["Year"].IsAssigned? this.Parameters["Year"].Value.AsIAssignable : null; }
		}

		public IAssignable Month
		{
			get { return this.Parameters["Month"].IsAssigned? this.Parameters["Month"].Value.AsIAssignable : null; }
		}

		public IAssignable Day
		{
			get { return this.Parameters["Day"].IsAssigned? this.Parameters["Day"].Value.AsIAssignable : null; }
		}
	}
}
