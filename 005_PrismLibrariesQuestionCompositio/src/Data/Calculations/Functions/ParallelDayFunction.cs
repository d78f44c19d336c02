using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    /// <summary>
    /// Represents the concept a of a BackwardPeriod shift which indentifies the previous day member 
    /// relative to the one selected. It is a shortcut for a parallelperiod shift with granularity day.
    /// Note that this shortcut will not include hours as the concept day is assumed only to consist of day, month and year.
    /// </summary>
    [MemberFunctionTypeA]
    public class ParallelDayFunction : MemberFunctionBase, IShortcut
    {

        /// <summary>
        /// Constructs a new parallelday function with one parameter: Time Period and one optional: Time Period Count.
        /// </summary>
        public ParallelDayFunction()
        {
            // Time Period takes a member, a dimension or either kind of expression; Evaluate below
            // treats everything that is not a member expression as a dimension.
            Parameters.Add(new Parameter(this, "Time Period", ParameterValueTypes.Member | ParameterValueTypes.Dimension | ParameterValueTypes.MemberExpression | ParameterValueTypes.DimensionExpression, false));
            // Optional count; when it is unassigned Evaluate shifts back by one day.
            Parameters.Add(new Parameter(this, "Time Period Count", ParameterValueTypes.Number, false));
        }

        /// <summary>
        /// Constructor used by serialization. Should not be accessed otherwise
        /// </summary>
        public ParallelDayFunction(string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
        }


        #region IDictionaryElement Members
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public override string Name
        {
            get
            {
                return "ParallelDay";
            }
        }
        #endregion

        #region IFunction Members
        /// <summary>
        /// Gets the parent dimension this function belongs to.
        /// </summary>
        public override IDimension ParentDimension
        {
            get
            {
                // Returns null for any other value type, including an unassigned parameter whose
                // value resolves to null.
                if (Parameters["Time Period"].Value.AsIAssignable is IDimension)
                    return Parameters["Time Period"].Value.AsIAssignable as IDimension;
                if (Parameters["Time Period"].Value.AsIAssignable is IMemberExpression)
                    return (Parameters["Time Period"].Value.AsIAssignable as IMemberExpression).ParentDimension;
                return null;
            }
        }
        /// <summary>
        /// Gets the parent level this function belongs to.
        /// </summary>
        public override ILevel ParentLevel
        {
            get
            {
                // Only a member expression has a level; a bare dimension yields null here.
                if (Parameters["Time Period"].Value.AsIAssignable is IMemberExpression)
                    return (Parameters["Time Period"].Value.AsIAssignable as IMemberExpression).ParentLevel;
                return null;
            }
        }
        /// <summary>
        /// Evaluates the (function-)expression by converting it to a ParallelPeriod expression.
        /// </summary>
        AssemblyResult IShortcut.Evaluate(ParseTreeNode node)
        {
            IDimension timeDimension;
            IAssignable reference;
            // A member expression is shifted as given. A bare dimension is wrapped in
            // CurrentFunction, so the shift starts from that dimension's current member.
            if (Parameters["Time Period"].Value.AsIAssignable is IMemberExpression)
            {
                timeDimension = (Parameters["Time Period"].Value.AsIAssignable as IMemberExpression).ParentDimension;
                reference = Parameters["Time Period"].Value.AsIAssignable;
            }
            else
            {
                // Direct cast: a value that is neither a member expression nor a dimension throws
                // InvalidCastException here.
                timeDimension = (IDimension)Parameters["Time Period"].Value.AsIAssignable;
                CurrentFunction currFunction = new CurrentFunction();
                (currFunction as CurrentFunction).Parameters[0].Assign(timeDimension);
                reference = currFunction;
            }
            ILevel levelToSLag;
            ITimeDimension timedim;
            if (timeDimension is ITimeDimension)
            {
                // The real dimension is resolved through the data source so that the day level is
                // looked up there. If the lookup does not yield an ITimeDimension, timedim becomes
                // null and the next line throws.
                timedim = timeDimension.ParentDataSource.FindRealDimension((IDimension)timeDimension) as ITimeDimension;
                if (timedim.DayLevel == null)
                {
                    // This is a build error rather than an exception; the caller receives the
                    // message tied to this parse node.
                    return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(timedim.Caption, "Days"));
                }
                else levelToSLag = timedim.DayLevel;
            }
            else
            {
                return new AssemblyResult(node, BuildMessage.NotATimeDimension(timeDimension.Caption));
            }

            // The default of -1 means one day back.
            StaticNumber slagBy = -1;
            if (Parameters["Time Period Count"].IsAssigned)
            {
                slagBy = (StaticNumber)Parameters["Time Period Count"].Value.AsIAssignable;
                // User counts are positive going back, so they are negated. For example, 3 becomes
                // -3, which moves three days earlier; a negative input moves forward.
                slagBy = (StaticNumber)((double)slagBy * (double)-1); //make it backwards
            }

            // The shortcut becomes ParallelPeriod(DayLevel, -n, reference); nothing else is
            // evaluated here.
            ParallelPeriodFunction pp = new ParallelPeriodFunction();
            pp.Parameters["Time Level"].Assign(levelToSLag);
            pp.Parameters["Time Period Count"].Assign(slagBy);
            pp.Parameters["Time Period"].Assign(reference);

            return new AssemblyResult(pp);
        }
        #endregion

    }
}
