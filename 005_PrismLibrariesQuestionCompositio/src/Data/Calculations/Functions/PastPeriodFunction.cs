using System;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// <para>
	/// Base class defining the mechanisms for past period numeric functions in the UAS.
	/// </para>
	/// <para>
	/// The inheriting classes override <see cref="GetActualFunction(Query, Axis, IDimension, IAssignable)"/>
	/// to define the level on which the inheriting function is operating.
	/// </para>
	/// <para>
	/// The inheriting classes also override the public <see cref="Name" /> property to define 
	/// the XML name of the function.
	/// </para>
	/// </summary>
	public class PastPeriodFunction : NumericFunctionBase, IRuntimeEvaluationFunction, ISerializable
	{
		#region Constructors
		/// <summary>
		/// Constructs a default instance with the common parameters.
		/// </summary>
		public PastPeriodFunction()
			: base()
		{
			// Both parameters are looked up by name, both here and in subclasses, so "Measure" and
			// "Member Count" must stay spelled exactly as they are.
			Parameter parameter;
			parameter = new Parameter(this, "Measure", ParameterValueTypes.Measure, false);
			Parameters.Add(parameter);
			parameter = new Parameter(this, "Member Count", ParameterValueTypes.Number, false);
			Parameters.Add(parameter);
		}

        public PastPeriodFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID;
        }
		#endregion

		/// <summary>
		/// Provides the actual past period function given a member count and
		/// the desired level type
		/// </summary>
		/// <param name="targetQuery"></param>
		/// <param name="targetAxis"></param>
		/// <param name="levelType"></param>
		/// <param name="memberCount"></param>
		/// <returns></returns>
        protected IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, LevelTypes levelType, int memberCount)
        {
            // extract parameters
            IMemberExpression member;
            // This assumes the measure has been assigned; the cast is not guarded.
            member = (IMemberExpression)Parameters["Measure"].Value.AsIAssignable;

            ISlicer timeSlicer;
            timeSlicer = null;
            // Only the first slicer of each row and column is examined. Among time dimensions with
            // date-time members, the one with the greatest last-level ordinal wins, and on a tie
            // the later one wins because the test is <=.
            for (int i = 0; i < targetQuery.Rows.Count; i++)
            {
                ISlicer hierarchySlicer = targetQuery.Rows[i].Slicers[0];
                if (hierarchySlicer.Dimensionality is ITimeDimension && (hierarchySlicer.Dimensionality as ITimeDimension).HasDateTimeMembers)
                {
                    ITimeDimension dim = hierarchySlicer.Dimensionality as ITimeDimension;
                    if (timeSlicer == null || (timeSlicer.Dimensionality as ITimeDimension).LastLevel.Ordinal <= dim.LastLevel.Ordinal)
                        timeSlicer = hierarchySlicer;
                }
            }
            for (int i = 0; i < targetQuery.Columns.Count; i++)
            {
                ISlicer hierarchySlicer = targetQuery.Columns[i].Slicers[0];
                if (hierarchySlicer.Dimensionality is ITimeDimension && (hierarchySlicer.Dimensionality as ITimeDimension).HasDateTimeMembers)
                {
                    ITimeDimension dim = hierarchySlicer.Dimensionality as ITimeDimension;
                    if (timeSlicer == null || (timeSlicer.Dimensionality as ITimeDimension).LastLevel.Ordinal <= dim.LastLevel.Ordinal)
                        timeSlicer = hierarchySlicer;
                }
            }
            // Scope slicers are consulted only when no row or column carries a usable time
            // dimension, so an axis time dimension always takes precedence over scope.
            if (timeSlicer == null)
            {
                for (int i = 0; i < targetQuery.Scope.Count; i++)
                {
                    ISlicer hierarchySlicer = targetQuery.Scope[i];
                    if (hierarchySlicer.Dimensionality is ITimeDimension && (hierarchySlicer.Dimensionality as ITimeDimension).HasDateTimeMembers)
                    {
                        ITimeDimension dim = hierarchySlicer.Dimensionality as ITimeDimension;
                        if (timeSlicer == null || (timeSlicer.Dimensionality as ITimeDimension).LastLevel.Ordinal <= dim.LastLevel.Ordinal)
                            timeSlicer = hierarchySlicer;
                    }
                }
            }
            

            // If no time dimension is found anywhere, the result is a constant zero.
            if (timeSlicer == null)
            {
                return new StaticNumber(0);
            }
            
            ILevel reference;
            // A requested level that the chosen dimension lacks also yields a constant zero, so
            // for example PastQuarter on a dimension without quarters returns 0.
            if (levelType == LevelTypes.Time_Years)
            {
                if ((timeSlicer.Dimensionality as ITimeDimension).YearLevel == null)
                    return new StaticNumber(0);

                reference = (timeSlicer.Dimensionality as ITimeDimension).YearLevel;
            }
            else if (levelType == LevelTypes.Time_Quarters)
            {
                if ((timeSlicer.Dimensionality as ITimeDimension).QuarterLevel == null)
                    return new StaticNumber(0);

                reference = (timeSlicer.Dimensionality as ITimeDimension).QuarterLevel;
            }
            else if (levelType == LevelTypes.Time_Months)
            {
                if ((timeSlicer.Dimensionality as ITimeDimension).MonthLevel == null)
                    return new StaticNumber(0);

                reference = (timeSlicer.Dimensionality as ITimeDimension).MonthLevel;
            }
            else if (levelType == LevelTypes.Time_Days)
            {
                if ((timeSlicer.Dimensionality as ITimeDimension).DayLevel == null)
                    return new StaticNumber(0);

                reference = (timeSlicer.Dimensionality as ITimeDimension).DayLevel;
            }
            else
            {
                // Undetermined and any other level type shift along the dimension's deepest level
                // instead.
                reference = ((IDimension)(timeSlicer.Dimensionality as ITimeDimension)).LastLevel;
            }

            // Determine the period
            MeasuredValue value;
            value = MeasuredValue.CreateFromMember(member);

            ParallelPeriodFunction period;
            period = new ParallelPeriodFunction();
            period.Parameters["Time Level"].Assign(new IAssignable[] { reference });
            // The count is negated so the parallel period moves backward; for example, memberCount
            // 3 at month level gives -3, three months before the current member.
            period.Parameters["Time Period Count"].Assign(new IAssignable[] { new StaticNumber(-1 * memberCount) });
            // The reference is the current member at the dimension's last level, so the shift
            // keeps the same position within the earlier period.
            period.Parameters["Time Period"].Assign(new IAssignable[] { new CurrentFunction(timeSlicer.Dimensionality.LastLevel) });

            // Index 1 is assumed to be the measured value's time-context parameter; it is set by
            // position, not by name.
            value.Parameters[1].Assign(new IAssignable[] { period });
            // A missing value in the earlier period is reported as 0 rather than as null.
            value.ValueIfNull = 0;
            return value;
        }
		#region Properties
        /// <summary>
        /// Defines the Xml name of the function
        /// </summary>
        public override string Name
        {
            get
            {
                return "PastPeriod";
            }
        }
		#endregion

		#region Methods

		/// <summary>
		/// Provides the actual chain of slicers and functions used to obtain the value of the past period
		/// </summary>
		/// <param name="dimension">The dimension against which to obtain a value</param>
		/// <param name="explicitMember">An explicitly defined member.</param>
		/// <returns></returns>
		public virtual IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
            int memberCount;
            if (Parameters["Member Count"].IsAssigned)
            {
                // The count is stored as a StaticNumber and rounded by Convert.ToInt32, so 2.5
                // becomes 2 and 3.5 becomes 4; any other assignable type makes the cast throw.
                memberCount = Convert.ToInt32( (double)(StaticNumber)Parameters["Member Count"].Value.AsIAssignable );
            }
            else
            {
                // Without a count the function looks back one period.
                memberCount = 1;
            }

            // The base function uses Undetermined, so it shifts along the time dimension's deepest
            // level.
            return GetActualFunction(targetQuery, targetAxis, LevelTypes.Undetermined, memberCount);
		}
		#endregion
	}
}
