namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using System;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Management;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Common.Parsing;
    using Prism.Runtime.Base.Exceptions;

    /// <summary>
    /// UAS Metadata function
    /// </summary>
    [MemberFunctionTypeB]
    public sealed class AncestorFunction : MemberFunctionBase, IShortcut
    {
        /// <summary>
        /// Defines the member expression and level expression parameters.
        /// </summary>
        public AncestorFunction()
        {
            this.Parameters.Add(new Parameter(this, "Member Expression", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false));
            this.Parameters.Add(new Parameter(this, "Level Expression", ParameterValueTypes.Level | ParameterValueTypes.LevelExpression, false));
        }

        /// <summary>
        /// Constructor used by the prototype.
        /// </summary>
        /// <param name="uniqueId">Unique ID</param>
        internal AncestorFunction(String uniqueId)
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

                if (this.Parameters["Member Expression"].IsAssigned)
                {
                    IAssignable o = (IAssignable)this.Parameters["Member Expression"].Value.AsIAssignable;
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
                this.parentLevel = null;

                if (this.Parameters["Level Expression"].IsAssigned)
                {
                    this.parentLevel = this.Parameters["Level Expression"].Value.AsIAssignable as ILevel;
                }

                return base.ParentLevel;
            }
        }

        /// <summary>
        /// Gets the Name of this function - this property is to be deprecated in favor of new properties.
        /// </summary>
        public override String Name
        {
            get { return "Ancestor"; }
        }

        /// <summary>
        /// This implements the IShortcut.Evaluate function.
        /// </summary>
        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            // if dim is assigned, we need to convert this member expression to "Ancestor(Current(Dim), ...)"
            // So take: Dim, [default member], [level] into
            // Current(Dim)
            if (this.Parameters["Member Expression"].Value.AsIAssignable is IDimension)
            {
                IDimension d = this.Parameters["Member Expression"].Value.AsIAssignable as IDimension;

                CurrentFunction current = new CurrentFunction();
                current.Parameters["Dimension Expression"].Assign(new IAssignable[] { d });

                // Assigning replaces the bare dimension, so the evaluator only ever sees a member
                // expression.
                this.Parameters["Member Expression"].Assign(new IAssignable[] { current });
            }

            return new AssemblyResult(this);
        }
    }
}
