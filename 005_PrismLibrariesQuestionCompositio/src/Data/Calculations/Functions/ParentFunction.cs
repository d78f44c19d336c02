/*
 * Represents the Parent member function over one member expression. IShortcut.Evaluate only
 * normalises the argument: it replaces a bare dimension with a CurrentFunction over it, then
 * returns this same function. ParentLevel reports the level one above the expression's level,
 * found by ordinal. ParentDimension reports the expression's dimension.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [MemberFunctionTypeB]
    public sealed class ParentFunction : MemberFunctionBase, IShortcut
    {
        public ParentFunction()
        {
            // The properties below read this as Parameters[0], so it must remain the first
            // parameter.
            Parameters.Add(new Parameter(this, "Member Expression", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false));
        }

        internal ParentFunction(string uniqueId) : this()
        {
            uniqueID = uniqueId;
        }

        public override IDimension ParentDimension
        {
            get
            {
                // The inherited field is reset on every read, so an unassigned parameter leaves no
                // dimension from an earlier call before the base getter runs.
                parentDimension = null;

                if(Parameters[0].IsAssigned)
                {
                    IAssignable mbrExp = Parameters[0].Value.AsIAssignable;

                    if(mbrExp is IDimension)
                    {
                        parentDimension = mbrExp as IDimension;
                    }
                    else if(mbrExp is IMemberExpression)
                    {
                        parentDimension = (mbrExp as IMemberExpression).ParentDimension;
                    }
                }

                return base.ParentDimension;
            }
        }

        public override ILevel ParentLevel
        {
            get
            {
                // This follows the same reset pattern as ParentDimension, using the inherited
                // parentLevel field.
                parentLevel = null;

                if(Parameters[0].IsAssigned)
                {
                    IMemberExpression mbrExp = Parameters[0].Value.AsIAssignable as IMemberExpression;

                    // A level with ordinal 3 maps to Levels[2]. Ordinal 0 has no level above it,
                    // so parentLevel stays null.
                    if(mbrExp.ParentLevel != null && mbrExp.ParentLevel.Ordinal > 0)
                    {
                        parentLevel = mbrExp.ParentDimension.Levels[Convert.ToInt32(mbrExp.ParentLevel.Ordinal - 1)];
                    }
                }

                return base.ParentLevel;
            }
        }

        public override string Name
        {
            get { return "Parent"; }
        }

        #region IShortcut Members

        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            // A bare dimension is swapped for its current member, so the parameter holds a member
            // expression from here on.
            if(Parameters["Member Expression"].Value.AsIAssignable is IDimension)
            {
                IDimension dimExp = Parameters["Member Expression"].Value.AsIAssignable as IDimension;

                CurrentFunction currDataObj = new CurrentFunction();
                currDataObj.Parameters["Dimension Expression"].Assign(dimExp);

                Parameters["Member Expression"].Assign(currDataObj);
            }

            return new AssemblyResult(this);
        }

        #endregion
    }
}
