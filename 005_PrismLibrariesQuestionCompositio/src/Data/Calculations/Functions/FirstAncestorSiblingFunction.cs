namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using System;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Serialization;

    /// <summary>
    /// UAS Function
    /// </summary>
    public class FirstAncestorSiblingFunction : MemberFunctionBase
    {
        /// <summary>
        /// Defines the member expression and level expression parameters.
        /// </summary>
        public FirstAncestorSiblingFunction()
        {
            this.Parameters.Add(new Parameter(this, "Member Expression", (ParameterValueTypes.Member | ParameterValueTypes.MemberExpression), false));
            this.Parameters.Add(new Parameter(this, "Level Expression", (ParameterValueTypes.Level | ParameterValueTypes.LevelExpression), false));
        }

        /// <summary>
        /// Constructor used by the prototype.
        /// </summary>
        /// <param name="uniqueId">Unique ID</param>
        public FirstAncestorSiblingFunction(String uniqueId)
            : this()
        {
            this.uniqueID = uniqueId;
        }

        #region IMemberFunction Members

        /// <summary>
        /// Gets the dimension of the level parameter.
        /// </summary>
        public override IDimension ParentDimension
        {
            get
            {
                // bx is cleared first so the base property never returns a dimension left over
                // from an earlier read.
                this.bx = null;

                if (this.Parameters["Member Expression"].IsAssigned)
                {
                    IAssignable o = (IAssignable)this.Parameters["Member Expression"].Value.AsIAssignable;
                    // A bare dimension is taken as it is; a member expression gives its own parent
                    // dimension.
                    if (o is IDimension)
                        this.bx = o as IDimension;
                    else if (o is IMemberExpression)
                        this.bx = (o as IMemberExpression).ParentDimension;
                }
                else if (this.Parameters["Level Expression"].IsAssigned)
                {
                    this.bx = (this.Parameters["Level Expression"].Value.AsIAssignable as ILevelExpression).ParentDimension;
                }

                return base.ParentDimension;
            }
        }

        /// <summary>
        /// Gets the level of the level parameter.
        /// </summary>
        public override ILevel ParentLevel
        {
            get
            {
                // Cleared each time so an unassigned level parameter gives the base value with no
                // level set.
                this.parentLevel = null;

                if (this.Parameters["Level Expression"].IsAssigned)
                {
                    // Becomes null when the level parameter holds a level expression that is not
                    // an ILevel.
                    this.parentLevel = this.Parameters["Level Expression"].Value.AsIAssignable as ILevel;
                }

                return base.ParentLevel;
            }
        }

        #endregion

        /// <summary>
        /// Gets the Name of this function - this property is to be deprecated in favor of new properties.
        /// </summary>
        public override String Name
        {
            get { return "FirstAncestorSib"; }
        }
    }
}
