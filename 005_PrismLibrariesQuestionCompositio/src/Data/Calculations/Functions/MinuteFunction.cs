/*
 * Implements the "Minute" shortcut. Evaluate replaces it with an AncestorFunction that takes the
 * current member of a time dimension up to that dimension's minute level. The constructor
 * registers the only input, the "Time Dimension" parameter. ParentDimension returns that parameter
 * as an IDimension without checking its kind. ParentLevel narrows it to ITimeDimension and gives
 * its minute level, or null.
 */
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Time;
    using Prism.Libraries.QuestionComposition.Management;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
    using Prism.Runtime.Common.Parsing;

    [MemberFunctionTypeB]
    public class MinuteFunction : MemberFunctionBase, IShortcut
    {
        public MinuteFunction()
        {
            base.Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression));
        }

        public MinuteFunction(string uniqueId) : this()
        {
            this.uniqueID = uniqueId;
        }

        public override string Name
        {
            get
            {
                return "Minute";
            }
        }

        public override IDimension ParentDimension
        {
            get
            {
                if (!base.Parameters["Time Dimension"].IsAssigned)
                {
                    return null;
                }
                return (IDimension) base.Parameters["Time Dimension"].Value.AsIAssignable;
            }
        }

        public override ILevel ParentLevel
        {
            get
            {
                // The as cast means a non-time or unassigned dimension gives null here instead of
                // throwing.
                ITimeDimension timeDimension = this.ParentDimension as ITimeDimension;
                if (timeDimension != null)
                {
                    return timeDimension.MinuteLevel;
                }
                return null;
            }
        }

        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            string caption;
            // The parameter value is read without an IsAssigned check, so Evaluate expects the
            // parameter to be assigned.
            if (!(base.Parameters["Time Dimension"].Value.AsIAssignable is ITimeDimension))
            {
                // The caption comes from the assigned value as an IDimension when it is one; a
                // dimension expression falls back to its text.
                IAssignable assigned = base.Parameters["Time Dimension"].Value.AsIAssignable;
                IDimension assignedDimension = assigned as IDimension;
                caption = (assignedDimension != null) ? assignedDimension.Caption : assigned.ToString();
                return new AssemblyResult(node, BuildMessage.NotATimeDimension(caption));
            }
            ITimeDimension timeDimension = base.Parameters["Time Dimension"].Value.AsIAssignable as ITimeDimension;
            // The assigned dimension is replaced by the one the data source resolves it to. The
            // minute-level check, the level itself and the current member all use that resolved
            // dimension.
            timeDimension = timeDimension.ParentDataSource.FindRealDimension(timeDimension) as ITimeDimension;
            if (timeDimension.MinuteLevel == null)
            {
                return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(timeDimension.Caption, "Minutes"));
            }
            ILevel minuteLevel = timeDimension.MinuteLevel;
            // Example: for a resolved dimension T with minute level M, the result is
            // Ancestor(Member Expression = Current(T), Level Expression = M). CurrentFunction's
            // parameter is set by index 0, not by name.
            CurrentFunction function = new CurrentFunction();
            function.Parameters[0].Assign(new IAssignable[] { timeDimension });
            AncestorFunction function2 = new AncestorFunction();
            function2.Parameters["Member Expression"].Assign(new IAssignable[] { function });
            function2.Parameters["Level Expression"].Assign(new IAssignable[] { minuteLevel });
            return new AssemblyResult(function2);
        }
    }
}
