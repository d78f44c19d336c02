namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using System;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Management;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// UAS Compound Metadata function (uses an intermediate "root member" tuple to correlate merged results)
    /// </summary>
    [MemberFunctionTypeA]
    public sealed class AllFunction : MemberFunctionBase
    {
        /// <summary>
        /// Defines the dimension and level expression parameter.
        /// </summary>
        public AllFunction()
        {
            ParameterValueTypes pt = ParameterValueTypes.Slicer | ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression;
            this.Parameters.Add(new Parameter(this, "Dimension Expression", pt, false));
        }

        /// <summary>
        /// Constructor used by the prototype.
        /// </summary>
        /// <param name="uniqueId">Unique ID</param>
        internal AllFunction(String uniqueId)
            : this()
        {
            this.uniqueID = uniqueId;
        }

        /// <summary>
        /// Gets the dimension of the dimension parameter.
        /// </summary>
        public override IDimension ParentDimension
        {
            get
            {
                this.bx = null;

                if (this.Parameters["Dimension Expression"].IsAssigned)
                {
                    // A slicer gives its dimensionality; any other value that is not an
                    // IDimension leaves bx null.
                    IAssignable assigned = this.Parameters["Dimension Expression"].Value.AsIAssignable;
                    this.bx = (assigned is Slicers.ISlicer) ? ((Slicers.ISlicer)assigned).Dimensionality : assigned as IDimension;
                }

                return base.ParentDimension;
            }
        }

        /// <summary>
        /// Gets the root level of the level parameter.
        /// </summary>
        public override ILevel ParentLevel
        {
            get
            {
                this.parentLevel = null;

                // This relies on bx set by ParentDimension; if ParentDimension has not been read,
                // the level stays null.
                if (this.bx != null)
                {
                    // Levels[0] is the root level, so All refers to the top of the dimension.
                    this.parentLevel = this.bx.Levels[0L];
                }

                return base.ParentLevel;
            }
        }

        /// <summary>
        /// Gets the Name of this function - this property is to be deprecated in favor of new properties.
        /// </summary>
        public override String Name
        {
            get { return "All"; }
        }
    }
}
