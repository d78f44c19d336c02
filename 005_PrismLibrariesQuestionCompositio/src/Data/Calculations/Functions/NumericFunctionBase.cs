using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// A function is one of the building blocks for a Query. They are used to transform or calculate data in the Query or
	/// allow for the Assignment of parameters to data sources. All functions inherit properties from FunctionBase, but they
	/// also share some functionality with ResultSetRowsRetriever.
	/// </summary>
	public abstract class NumericFunctionBase : FunctionBase, INumericFunction
	{
		#region Fields

		/// <summary>
		/// The base clone copies only parameters. withinParenthesis and valueIfNull are not
		/// parameters, so they are copied here.
		/// </summary>
		protected override FunctionBase DeepClone(bool keepID)
		{
			NumericFunctionBase retVal = base.DeepClone(keepID) as NumericFunctionBase;
			if (keepID)
				retVal.uniqueID = this.uniqueID;
			retVal.withinParenthesis= this.withinParenthesis;
			retVal.valueIfNull = this.valueIfNull;
			return retVal;
		}

		public override ParameterValueTypes GetValueType()
		{
			return ParameterValueTypes.NumericExpression;
		}

		#endregion

        #region IAssignable Members

        /// <summary>
        /// This path never keeps the ID.
        /// </summary>
        Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable.DeepClone()
        {
            return DeepClone(false);
        }

        #endregion

		private bool withinParenthesis;
		public bool WithinParenthesis
		{
			get { return this.withinParenthesis; }
			set { this.withinParenthesis = value; }
		}

        protected NumericFunctionBase() { }

        /// <summary>
        /// Deep clone the object.
        /// </summary>
        /// <returns>A deep clone.</returns>
        INumericExpression INumericExpression.DeepClone()
        {
            // This path never keeps the ID.
            return (INumericExpression)DeepClone(false);
        }

        /// <summary>
        /// Deep clone the object with the option to keep its ID.
        /// </summary>
        /// <param name="keepID">Should the generated object retain the same ID?</param>
        /// <returns>A clone of the object with the option to provide the same ID unto the clone.</returns>
        INumericExpression INumericExpression.DeepClone(bool keepID)
        {
            return (INumericExpression)DeepClone(keepID);
        }

		/// <summary>
        /// What to do when a NULL value is encountered.
		/// </summary>
		private object valueIfNull;
		/// <summary>
        /// What to do when a NULL value is encountered. 
		/// </summary>
		public object ValueIfNull
		{
			get { return this.valueIfNull; }
			set { this.valueIfNull = value; }
		}
	}
}
