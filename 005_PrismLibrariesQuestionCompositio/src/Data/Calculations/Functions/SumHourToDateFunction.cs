/*
 * Expands the "SumHTD" function into a Sum over the time members from the current member's
 * Hour-level ancestor up to the current member. The constructor registers a time dimension and a
 * function context, which the shortcut Evaluate reads back by name. Evaluate returns an error
 * result tied to the parse node if the dimension is not a time dimension or lacks an hour level.
 * Otherwise it chains CurrentFunction, AncestorFunction and RangeSlicer, wraps the range in a Set
 * and sums it. The context is forwarded only when assigned.
 */
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Time;

using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    public class SumHourToDateFunction : NumericFunctionBase, IShortcut
    {
        #region Constructor

        public SumHourToDateFunction()
        {
            Parameter parameter;

            // Time Dimension
            //
            parameter = new Parameter(this, "Time Dimension", ParameterValueTypes.DimensionExpression, false);
            this.Parameters.Add(parameter);

            // Context
            //
            parameter = new Parameter(this, "Function Context", ParameterValueTypes.MeasuredValue, false);
            this.Parameters.Add(parameter);
        }

        public SumHourToDateFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }
        #endregion


        #region Properties

        public override string Name
        {
            get { return "SumHTD"; }
        }

        #endregion


        #region IShortcut Functions

        AssemblyResult IShortcut.Evaluate(Prism.Runtime.Common.Parsing.ParseTreeNode node)
        {
            IDimension timeDimension = (IDimension)this.Parameters["Time Dimension"].Value.AsIAssignable;

            if (timeDimension as ITimeDimension == null)
            {
                return new AssemblyResult(node, BuildMessage.NotATimeDimension(timeDimension.Caption));
            }

            ITimeDimension assignedTimeDimension = timeDimension as ITimeDimension;

            // AncestorFunction needs HourLevel as its target level, so a time dimension without
            // one is reported as the wrong level type, naming "Hours".
            if (assignedTimeDimension.HourLevel == null)
            {
                return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(assignedTimeDimension.Caption, "Hours"));
            }

            CurrentFunction currentMemberFunction = new CurrentFunction();
            // The same CurrentFunction object is used as the ancestor's input and as the range
            // end.
            currentMemberFunction.Parameters["Dimension Expression"].Assign(assignedTimeDimension);

            AncestorFunction ancestorFunction = new AncestorFunction();
            ancestorFunction.Parameters["Member Expression"].Assign(currentMemberFunction);
            ancestorFunction.Parameters["Level Expression"].Assign(assignedTimeDimension.HourLevel);

            RangeSlicer rangeSlicer = new RangeSlicer();
            // The range starts at the Hour-level ancestor of the current member and ends at that
            // member.
            rangeSlicer.Parameters["Start Member"].Assign(ancestorFunction);
            rangeSlicer.Parameters["End Member"].Assign(currentMemberFunction);

            SumFunction sumFunction = new SumFunction();
            sumFunction.Parameters["Of"].AssignWrappers(new Set(rangeSlicer));

            if (this.Parameters["Function Context"].IsAssigned)
            {
                // When no context is assigned, the Sum's own context stays unassigned.
                sumFunction.Parameters["Function Context"].Assign(this.Parameters["Function Context"].Value.AsIAssignable);
            }

            return new AssemblyResult(sumFunction);
        }

        #endregion
    }
}
