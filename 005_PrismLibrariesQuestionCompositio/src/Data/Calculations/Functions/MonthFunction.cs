/*
 * Implements the "Month" shortcut. Evaluate rewrites it into an AncestorFunction that lifts a
 * member expression to the month level of its time dimension. The "Time Dimension" parameter
 * accepts a dimension or a dimension expression, and Evaluate first turns either into a member
 * expression. It then takes the parent dimension from that expression, so the time check applies
 * to the dimension the expression belongs to. ParentDimension and ParentLevel report the assigned
 * value and its month level without that conversion.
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
    public class MonthFunction : MemberFunctionBase, IShortcut
    {
        public MonthFunction()
        {
            base.Parameters.Add(new Parameter(this, "Time Dimension", ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression));
        }

        public MonthFunction(string uniqueId) : this()
        {
            this.uniqueID = uniqueId;
        }

        public override string Name
        {
            get
            {
                return "Month";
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
                // Null for an unassigned or non-time parameter, because the as cast gives null
                // instead of throwing.
                ITimeDimension timeDimension = this.ParentDimension as ITimeDimension;
                if (timeDimension != null)
                {
                    return timeDimension.MonthLevel;
                }
                return null;
            }
        }

        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            string caption;
            IAssignable item = base.Parameters["Time Dimension"].Value.AsIAssignable;
            // A bare dimension becomes a CurrentFunction built on the level at index 1 of its
            // Levels, and any other value is cast straight to IMemberExpression. Example:
            // Month(Time) gives Current on Time's level at index 1, while Month(someMember) keeps
            // someMember as it is.
            IMemberExpression expression = (item is IDimension) ? ((new CurrentFunction(((IDimension) item).Levels[1L]))) : ((IMemberExpression) item);
            IDimension parentDimension = expression.ParentDimension;
            if (!(parentDimension is ITimeDimension))
            {
                caption = ((IDimension) parentDimension).Caption;
                return new AssemblyResult(node, BuildMessage.NotATimeDimension(caption));
            }
            ITimeDimension timeDimension = parentDimension as ITimeDimension;
            // The month level comes from the dimension the data source resolves. The member
            // expression passed below keeps its unresolved form.
            timeDimension = timeDimension.ParentDataSource.FindRealDimension(timeDimension) as ITimeDimension;
            if (timeDimension.MonthLevel == null)
            {
                return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(timeDimension.Caption, "Months"));
            }
            ILevel monthLevel = timeDimension.MonthLevel;
            AncestorFunction function2 = new AncestorFunction();
            // The converted expression is passed, so a bare dimension reaches the ancestor function
            // as its current member.
            function2.Parameters["Member Expression"].Assign(new IAssignable[] { (IAssignable) expression });
            function2.Parameters["Level Expression"].Assign(new IAssignable[] { monthLevel });
            return new AssemblyResult(function2);
        }
    }
}
