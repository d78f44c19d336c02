using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    /// <summary>
    /// Represents the concept a of a BackwardPeriod shift which indentifies the previous minute member 
    /// relative to the one selected. It is a shortcut for a parallelperiod shift with granularity minute.
    /// If the resource does not permit granularities by the minutes this class will throw an error for the specified dimension.
    /// </summary>
    [MemberFunctionTypeA]
    public class ParallelMinuteFunction : MemberFunctionBase, IShortcut
    {
        /// <summary>
        /// Constructs a new parallelminute function with one parameter: Time Period and one optional: Time Period Count.
        /// </summary>
        public ParallelMinuteFunction()
        {
            // Time Period takes a member, a dimension or either kind of expression; Evaluate
            // treats everything that is not a member expression as a dimension.
            Parameters.Add(new Parameter(this, "Time Period", ParameterValueTypes.Member | ParameterValueTypes.Dimension | ParameterValueTypes.MemberExpression | ParameterValueTypes.DimensionExpression, false));
            // Optional count; when it is unassigned Evaluate shifts back by one minute.
            Parameters.Add(new Parameter(this, "Time Period Count", ParameterValueTypes.Number, false));
        }

        /// <summary>
        /// Constructor used by serialization. Should not be accessed otherwise
        /// </summary>
        public ParallelMinuteFunction(string uniqueId)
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
                return "ParallelMinute";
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
            // CurrentFunction, so the shift starts from its current member.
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
                // The real dimension is resolved through the data source. If the lookup does not
                // yield an ITimeDimension, timedim is null and the next line throws.
                timedim = timeDimension.ParentDataSource.FindRealDimension((IDimension)timeDimension) as ITimeDimension;
                if (timedim.MinuteLevel == null)
                {
                    // Dimensions without a minute level give a build error for this node instead
                    // of an exception.
                    return new AssemblyResult(node, BuildMessage.NotTheRightTimeLevelType(timedim.Caption, "Minutes"));
                }
                else levelToSLag = timedim.MinuteLevel;
            }
            else
            {
                return new AssemblyResult(node, BuildMessage.NotATimeDimension(timeDimension.Caption));
            }

            // The default of -1 means one minute back.
            StaticNumber slagBy = -1;
            if (Parameters["Time Period Count"].IsAssigned)
            {
                slagBy = (StaticNumber)Parameters["Time Period Count"].Value.AsIAssignable;
                // Positive counts are negated to move backwards; for example, 15 becomes -15,
                // which is fifteen minutes earlier.
                slagBy = (StaticNumber)((double)slagBy * (double)-1); //make it backwards
            }

            // The result is ParallelPeriod(MinuteLevel, -n, reference).
            ParallelPeriodFunction pp = new ParallelPeriodFunction();
            pp.Parameters["Time Level"].Assign(levelToSLag);
            pp.Parameters["Time Period Count"].Assign(slagBy);
            pp.Parameters["Time Period"].Assign(reference);

            return new AssemblyResult(pp);
        }
        #endregion

    }
}
