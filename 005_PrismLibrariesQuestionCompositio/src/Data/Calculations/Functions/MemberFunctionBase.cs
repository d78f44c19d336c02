using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// A function is one of the building blocks for a Query. They are used to transform or calculate data in the Query or
	/// allow for the Assignment of parameters to data sources. All functions inherit properties from FunctionBase, but they
	/// also share some functionality with ResultSetRowsRetriever.
	/// </summary>
	public abstract class MemberFunctionBase : FunctionBase, IMemberFunction
	{
		/// <summary>
		/// This is the backing field for ParentDimension, and subclasses may overwrite it.
		/// </summary>
		protected IDimension bx;
		// Subclasses write the same backing field under these two names.
		protected IDimension dimension { get { return bx; } set { bx = value; } }
		protected IDimension parentDimension { get { return bx; } set { bx = value; } }
		protected ILevel parentLevel;

		public virtual DataSource ParentDataSource { 
			get 
			{ 
				// This returns null when there is no parent dimension.
				if (ParentDimension != null)
					return ParentDimension.ParentDataSource;
				else
					return null;
			} 
		}

		public virtual IDimension ParentDimension
		{
			get { return bx; }
		}

		public virtual ILevel ParentLevel {
			get { return parentLevel; }
		}

		#region IMemberExpression Members

		/// <summary>
		/// The caption is always empty, and setting it throws.
		/// </summary>
		public virtual string Caption
		{
			get { return string.Empty; }
			set { throw new System.NotSupportedException(); }
		}

		/// <summary>
		/// The unique name is the UniqueID.
		/// </summary>
		public virtual string UniqueName
		{
			get { return this.UniqueID; }
		}

		#endregion

		public override ParameterValueTypes GetValueType()
		{
			return ParameterValueTypes.MemberExpression;
		}

		protected MemberFunctionBase()
		{

		}
        #region IMemberFunction Members

        /// <summary>
        /// This path never keeps the ID.
        /// </summary>
        public IAssignable DeepClone()
        {
            return base.DeepClone(false);
        }

        #endregion
    }
}
