/*
 * Holds a parallel-period call: a time level, a signed period count and the member or member
 * expression to shift. It computes nothing itself. It only exposes its parameters and the
 * dimension and level the call belongs to. ParallelMonth, ParallelQuarter and ParallelYear build
 * instances of it and assign every parameter by name.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [MemberFunctionTypeC]
    public sealed class ParallelPeriodFunction : MemberFunctionBase
    {
        public ParallelPeriodFunction()
        {
            Parameters.Add(new Parameter(this, "Time Level", ParameterValueTypes.Level | ParameterValueTypes.LevelExpression, false));
            // The count defaults to StaticNumber 1 when a caller leaves it unassigned. The
            // Parallel shortcuts always assign it themselves.
            Parameters.Add(new Parameter(this, "Time Period Count", ParameterValueTypes.Number, false, (StaticNumber)1));
            // Time Period must stay third, because ParentDimension reads it as Parameters[2].
            Parameters.Add(new Parameter(this, "Time Period", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false));
        }

        internal ParallelPeriodFunction(string uniqueId) : this()
        {
            uniqueID = uniqueId;
        }

        public override void AssignDefaultsToUnassignedParameters()
        {
            base.AssignDefaultsToUnassignedParameters();
        }

        public override IDimension ParentDimension
        {
            get
            {
                // The inherited parentDimension field is cleared first, so an unassigned Time
                // Period leaves no dimension from an earlier read before the base getter is
                // consulted.
                parentDimension = null;

                if(Parameters[2].IsAssigned)
                {
                    if(Parameters[2].Value.AsIAssignable is ILevel)
                    {
                        parentDimension = ((ILevelExpression)(Parameters[2].Value.AsIAssignable as ILevel)).ParentDimension;
                    }
                    else if(Parameters[2].Value.AsIAssignable is IMemberExpression)
                    {
                        parentDimension = (Parameters[2].Value.AsIAssignable as IMemberExpression).ParentDimension;
                    }
                    else if(Parameters[2].Value.AsIAssignable is IDimension)
                    {
                        parentDimension = Parameters[2].Value.AsIAssignable as IDimension;
                    }
                }

                return base.ParentDimension;
            }
        }

        /// <summary>
        /// The "Time Level" argument as a level; a dimension given there stands for its last level.
        /// </summary>
        internal ILevel TimeLevel
        {
            get
            {
                IAssignable timeLevel = Parameters["Time Level"].Value.AsIAssignable;
                // A value that is not a level is cast to a dimension, so only those two kinds work
                // here.
                return timeLevel is ILevel ? (ILevel)timeLevel : ((IDimension)timeLevel).LastLevel;
            }
        }

        public override ILevel ParentLevel
        {
            // The level reported is the last level of the parent dimension, not the level of the
            // Time Period member.
            get { return ParentDimension.LastLevel; }
        }

        public override string Name
        {
            get { return "ParallelPeriod"; }
        }
    }
}
