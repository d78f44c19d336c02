/*
 * Expands the "SumRP" function into a plain Sum over a rolling window of time members. The
 * constructor registers a time dimension, a period count and a function context, and the shortcut
 * Evaluate reads them back by name. Evaluate negates the count and builds a relative member that
 * many steps away from the current member of the time dimension. That member starts a range slicer
 * that ends at the current member. The range is wrapped in a Set and summed by a new SumFunction,
 * which receives the function context only when one was assigned.
 */
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Time;

using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionTypeC]
    public sealed class RollingPeriodSumFunction : NumericFunctionBase, IShortcut
    {
        #region Constructor

        /// <summary>
        /// The parameter names registered here must match the strings that Evaluate looks up.
        /// </summary>
        public RollingPeriodSumFunction()
        {
            // "Time Dimension", "Time Period Count", "Function Context"
            //
            this.Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression, false));
            this.Parameters.Add(new Parameter(this, "Time Period Count", ParameterValueTypes.Number, false));
            this.Parameters.Add(new Parameter(this, "Function Context", ParameterValueTypes.MeasuredValue, false));
        }

        public RollingPeriodSumFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }
        #endregion


        #region Properties

        public override string Name
        {
            get { return "SumRP"; }
        }

        #endregion


        #region IShortcut Functions

        AssemblyResult IShortcut.Evaluate(Prism.Runtime.Common.Parsing.ParseTreeNode node)
        {
            StaticNumber periodCount;

            if (this.Parameters["Time Period Count"].IsAssigned)
            {
                periodCount = (StaticNumber)this.Parameters["Time Period Count"].Value.AsIAssignable;
                // The count is negated so the offset points backward: a count of 3 becomes -3, so
                // the range starts three members before the current one and ends at the current
                // one.
                periodCount = periodCount * -1;
            }
            else
            {
                // With no count, the offset is -1, which gives a range from the previous member to
                // the current one.
                periodCount = -1;
            }

            IDimension timeDimension = (IDimension)this.Parameters["Time Dimension"].Value.AsIAssignable;

            if (timeDimension as ITimeDimension == null)
            {
				// A dimension that is not a time dimension yields an error result tied to the
				// parse node instead of a function.
				return new AssemblyResult(node, BuildMessage.NotATimeDimension(timeDimension.Caption));
            }

            RelativeFunction rolledSetStartFunction = new RelativeFunction();
            rolledSetStartFunction.Parameters["Member Expression"].Assign(CurrentFunction.Create(timeDimension));
            rolledSetStartFunction.Parameters["Member Count"].Assign(periodCount);

            RangeSlicer rollingPeriodSlicer = new RangeSlicer();
            rollingPeriodSlicer.Parameters["Start Member"].Assign(rolledSetStartFunction);
            // A separate CurrentFunction instance, distinct from the one inside the relative
            // start, marks the end of the range.
            rollingPeriodSlicer.Parameters["End Member"].Assign(CurrentFunction.Create(timeDimension));

            SumFunction rollingSumFunction = new SumFunction();
            rollingSumFunction.Parameters["Of"].AssignWrappers(new Set(rollingPeriodSlicer));

            if (this.Parameters["Function Context"].IsAssigned)
            {
                // Without this, the Sum keeps an unassigned context.
                rollingSumFunction.Parameters["Function Context"].Assign(this.Parameters["Function Context"].Value.AsIAssignable);
            }

            return new AssemblyResult(rollingSumFunction);
        }

        #endregion
    }
}
