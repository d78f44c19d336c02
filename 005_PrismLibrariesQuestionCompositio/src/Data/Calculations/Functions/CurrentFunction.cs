namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using System;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Management;
    using Prism.Runtime.Base.Exceptions;

    /// <summary>
    /// UAS Metadata function.
    /// </summary>
    [MemberFunctionTypeB]
    public sealed class CurrentFunction : MemberFunctionBase
    {
        /// <summary>
        /// Creates a CurrentFunction for the specified dimension.
        /// </summary>
        public static CurrentFunction Create(IDimension dimension)
        {
            if (dimension == null)
            {
                // Unlike CalculationFormula.GetDefaultFormula, this throws ArgumentNullException
                // rather than ArgumentException.
                throw new ArgumentNullException("dimension");
            }

            CurrentFunction current = new CurrentFunction();
            current.Parameters["Dimension Expression"].Assign(new IAssignable[] { dimension });

            return current;
        }

        /// <summary>
        /// Initializes a new instance of CurrentFunction.
        /// </summary>
        public CurrentFunction()
        {
            this.Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.DimensionExpression, false));
        }

        /// <summary>
        /// Initializes a new instancec of CurrentFunction with the specified parent level
        /// </summary>
        public CurrentFunction(ILevel parentLevel)
            : this()
        {
            if (parentLevel == null)
            {
                throw new ArgumentNullException("parentLevel");
            }

            // Sets parentLevel beforehand so ParentLevel returns this exact level and not the
            // dimension's last level.
            this.parentLevel = parentLevel;
            this.bx = ((ILevelExpression)parentLevel).ParentDimension;
            this.Parameters["Dimension Expression"].Assign(new IAssignable[] { (parentLevel as ILevelExpression).ParentDimension });
        }

        /// <summary>
        /// Constructor used by the prototype.
        /// </summary>
        /// <param name="uniqueId">Unique ID</param>
        internal CurrentFunction(String uniqueId)
            : this()
        {
            this.uniqueID = uniqueId;
        }

        /// <summary>
        /// Gets the dimension of the level parameter.
        /// </summary>
        public override IDimension ParentDimension
        {
            get
            {
                this.bx = null;

                if (this.Parameters[0].IsAssigned)
                {
                    if (this.Parameters[0].Value.AsIAssignable is IDimension)
                    {
                        this.bx = this.Parameters[0].Value.AsIAssignable as IDimension;
                    }
                    else
                    {
                        // A non-dimension value is assumed to be a level; any other type throws at
                        // the cast.
                        this.bx = ((ILevelExpression)(ILevel)this.Parameters[0].Value.AsIAssignable).ParentDimension;
                    }
                }

                // Returns bx directly without going through the base, and gives null when the
                // parameter is unassigned.
                return this.bx;
            }
        }

        /// <summary>
        /// Gets the level of the level parameter.
        /// </summary>
        public override ILevel ParentLevel
        {
            get
            {
                // Computed once and then cached, so later changes to the parameter do not change
                // the level returned.
                if (this.parentLevel == null)
                {
                    // Throws NullReferenceException when the parameter is unassigned, because
                    // ParentDimension is then null.
                    this.parentLevel = this.ParentDimension.LastLevel;
                }

                return this.parentLevel;
            }
        }

        /// <summary>
        /// Gets the Name of this function - this property is to be deprecated in favor of new properties.
        /// </summary>
        public override String Name
        {
            get { return "Current"; }
        }
    }
}
