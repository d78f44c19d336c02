/*
 * Rewrites a ParallelYear call into a ParallelPeriodFunction at the year level of a time
 * dimension. IShortcut.Evaluate runs after the parser fills Time Period and the optional count. It
 * takes the dimension either from a member expression or from a bare dimension. It rejects
 * dimensions that are not time dimensions or whose resolved form lacks a year level. It negates
 * the count and returns a ParallelPeriod node built from the year level, the count and the member.
 * A rejection returns an AssemblyResult with a build message for the parse node.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [MemberFunctionTypeA]
    public class ParallelYearFunction : MemberFunctionBase, IShortcut
    {
        public ParallelYearFunction()
        {
            // Time Period may be a member, a dimension or either expression. Evaluate separates
            // member expressions from everything else.
            Parameters.Add(new Parameter(this, "Time Period", ParameterValueTypes.Member | ParameterValueTypes.Dimension | ParameterValueTypes.MemberExpression | ParameterValueTypes.DimensionExpression, false));
            // An unassigned count makes Evaluate use -1.
            Parameters.Add(new Parameter(this, "Time Period Count", ParameterValueTypes.Number, false));
        }

        public ParallelYearFunction(string uniqueId) : this()
        {
            uniqueID = uniqueId;
        }

        public override string Name
        {
            get { return "ParallelYear"; }
        }

        public override IDimension ParentDimension
        {
            get
            {
                // Any other kind of value gives null.
                if(Parameters["Time Period"].Value.AsIAssignable is IDimension)
                {
                    return Parameters["Time Period"].Value.AsIAssignable as IDimension;
                }

                if(Parameters["Time Period"].Value.AsIAssignable is IMemberExpression)
                {
                    return (Parameters["Time Period"].Value.AsIAssignable as IMemberExpression).ParentDimension;
                }

                return null;
            }
        }

        public override ILevel ParentLevel
        {
            get
            {
                // A bare dimension has no level of its own here, so this returns null for it.
                if(Parameters["Time Period"].Value.AsIAssignable is IMemberExpression)
                {
                    return (Parameters["Time Period"].Value.AsIAssignable as IMemberExpression).ParentLevel;
                }

                return null;
            }
        }

        #region IShortcut Members

        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            IDimension dimension;
            IAssignable dataObject;

            // A member expression goes through unchanged. Any other value is cast to a dimension
            // and wrapped in a CurrentFunction bound to it, so ParallelPeriod's member-only Time
            // Period receives a member expression.
            if(Parameters["Time Period"].Value.AsIAssignable is IMemberExpression)
            {
                dimension = (Parameters["Time Period"].Value.AsIAssignable as IMemberExpression).ParentDimension;
                dataObject = Parameters["Time Period"].Value.AsIAssignable;
            }
            else
            {
                dimension = (IDimension)Parameters["Time Period"].Value.AsIAssignable;
                dataObject = new CurrentFunction();
                (dataObject as CurrentFunction).Parameters[0].Assign(dimension);
            }

            ILevel yearLevel;

            if(dimension is ITimeDimension)
            {
                // The dimension is type-tested as given. The year level is read from the dimension
                // that FindRealDimension resolves it to.
                ITimeDimension timeDimension = dimension.ParentDataSource.FindRealDimension(dimension) as ITimeDimension;

                if(timeDimension.YearLevel == null)
                {
                    return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(timeDimension.Caption, "Years"));
                }

                yearLevel = timeDimension.YearLevel;
            }
            else
            {
                return new AssemblyResult(node, BuildMessage.NotATimeDimension(dimension.Caption));
            }

            // The count is negated, so an assigned 1 becomes -1. When no count is given, -1 is
            // used.
            StaticNumber staticNumber = -1;

            if(Parameters["Time Period Count"].IsAssigned)
            {
                staticNumber = (StaticNumber)Parameters["Time Period Count"].Value.AsIAssignable;
                staticNumber = (StaticNumber)((double)staticNumber * -1);
            }

            // Parameters are assigned by name. The resulting ParallelPeriod node is what the
            // shortcut returns.
            ParallelPeriodFunction fun = new ParallelPeriodFunction();

            fun.Parameters["Time Level"].Assign(yearLevel);
            fun.Parameters["Time Period Count"].Assign(staticNumber);
            fun.Parameters["Time Period"].Assign(dataObject);

            return new AssemblyResult(fun);
        }

        #endregion
    }
}
