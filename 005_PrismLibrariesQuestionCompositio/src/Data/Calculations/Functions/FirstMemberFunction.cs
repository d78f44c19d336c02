namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using System;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Serialization;

    /// <summary>
    /// UAS Metadata function (must return a valid result if No parameters exist)
    /// </summary>
    public class FirstMemberFunction : MemberFunctionBase
    {
        /// <summary>
        /// Initializes a new instance of the FirstMemberFunction class.
        /// </summary>
        public FirstMemberFunction()
        {
            // Only a dimension expression is accepted here; the ParentDimension getter also
            // handles a level being assigned.
            this.Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.DimensionExpression, false));
        }

        /// <summary>
        /// Constructor used by the prototype.
        /// </summary>
        /// <param name="uniqueId">Unique ID</param>
        public FirstMemberFunction(String uniqueId)
            : this()
        {
            base.uniqueID = uniqueId;
        }

        /// <summary>
        /// Gets the Name of this function - this property is to be deprecated in favor of new properties.
        /// </summary>
        public override String Name
        {
            get { return "FirstMember"; }
        }

        /// <summary>
        /// Gets the dimension of the level parameter.
        /// </summary>
        public override IDimension ParentDimension
        {
            get
            {
                if (!this.Parameters["Dimension Expression"].IsAssigned)
                {
                    // An unassigned parameter gives null rather than throwing, so the function
                    // still answers with no parameters set.
                    return null;
                }

                IDimension dimension = this.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
                if (dimension != null)
                {
                    return dimension;
                }

                // Anything assigned that is not a dimension is cast to ILevel, which throws if it
                // is neither.
                ILevel level = (ILevel)this.Parameters["Dimension Expression"].Value.AsIAssignable;
                return ((ILevelExpression)level).ParentDimension;
            }
        }

        /// <summary>
        /// Gets the level of the level parameter.
        /// </summary>
        public override ILevel ParentLevel
        {
            get
            {
                if (!this.Parameters["Dimension Expression"].IsAssigned)
                {
                    return null;
                }

                IDimension dimension = this.Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
                if (dimension != null)
                {
                    // When a dimension is given, its last level is used as the parent level.
                    return dimension.LastLevel;
                }

                ILevel level = (ILevel)this.Parameters["Dimension Expression"].Value.AsIAssignable;
                return level;
            }
        }
    }
}
