namespace Prism.Libraries.QuestionComposition.Data.Slicers.Functions
{
	using System.Collections.Specialized;
	using System.Diagnostics.CodeAnalysis;
	using Prism.Libraries.QuestionComposition.Data.Calculations;
	using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;
	using Prism.Libraries.QuestionComposition.Management;
	using Prism.Libraries.QuestionComposition.Serialization;
	using Prism.Libraries.QuestionComposition.Tools.Collections;
	using Prism.Libraries.QuestionComposition.UalClient;

	/// <summary>
	/// Represents a PeriodsToDate slicer.
	/// </summary>
	public class PeriodsToDateSlicer : SlicerBase, IFunction, IValidatable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the PeriodsToDateSlicer class.
		/// </summary>
		public PeriodsToDateSlicer()
		{
		}

		/// <summary>
		/// Initializes a new instance of the PeriodsToDateSlicer class when creating an expression tree from query (parsing)
		/// </summary>
		internal PeriodsToDateSlicer(string uniqueId)
		{
			// Only the ID is set; the parser assigns parameters after construction.
			this.uniqueID = uniqueId;
		}

		/// <summary>
		/// Initializes a new instance of the PeriodsToDateSlicer class with the specified session, dimension, and ID.
		/// (when creating a new function from the UI)
		/// </summary>
		internal PeriodsToDateSlicer(
			UalSession session,
			IDimension dimension,
			string uniqueId)
			: this()
		{
			this.uniqueID = uniqueId;
			// Sets the dimension first so the slicer is dimensioned before either time parameter
			// is assigned; the session argument is not used.
			this.SetDimensionality(dimension);
		}

		#endregion Constructors

		#region ParameterizedBase Members

		/// <summary>
		/// Initializes and returns a collection of parameters that this function takes.
		/// </summary>
		/// <returns>A collection of parameters that this function takes.</returns>
		protected override ParameterDictionary InitializeParameters()
		{
			// Both parameters accept a plain level or member as well as an expression, unlike
			// Before and Range which take expressions only.
			return new ParameterDictionary()
			{
                new Parameter(
				    this,
				    "Time Level",
                    ParameterValueTypes.Level |
				        ParameterValueTypes.LevelExpression),
				new Parameter(
				    this,
                    "Time Period",
				    ParameterValueTypes.Member |
				        ParameterValueTypes.MemberExpression)
			};
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's dimensionality.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's dimensionality.</returns>
		protected override StringCollection GetParametersThatDefineDimensionality()
		{
            // Either parameter can supply the dimension, so both are listed for dimensionality and
            // levels.
            return new StringCollection() { "Time Level", "Time Period" };
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's levels.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's levels.</returns>
		protected override StringCollection GetParametersThatDefineLevels()
		{
            return new StringCollection() { "Time Level", "Time Period" };
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's scope.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's scope.</returns>
		protected override StringCollection GetParametersThatDefineScope()
		{
			StringCollection names = new StringCollection();

			return names;
		}

		#region Slicer Properties

		/// <summary>
		/// Returns the datasource to which this slicer belongs.
		/// </summary>
		/// <returns>The datasource to which this slicer belongs.</returns>
		protected override DataSource DetermineSlicerDataSource()
		{
            // "Time Level" takes precedence; "Time Period" is consulted only when no level is
            // assigned.
            if (this.Parameters["Time Level"].IsAssigned)
			{
                // A value that is not a level expression makes the cast null and this line throws.
                return (this.Parameters["Time Level"].Value.AsIAssignable as ILevelExpression).ParentDimension.ParentDataSource;
			}
            if (this.Parameters["Time Period"].IsAssigned)
            {
                return (this.Parameters["Time Period"].Value.AsIAssignable as IMemberExpression).ParentDimension.ParentDataSource;
            }
			return null;
		}

		/// <summary>
		/// Returns the dimensionality of this slicer.
		/// </summary>
		/// <returns>The dimensionality of this slicer.</returns>
		protected override IDimension DetermineSlicerDimensionality()
		{
			// Stays null when neither parameter is assigned; the order of checks matches
			// DetermineSlicerDataSource.
			IDimension member = null;

            if (this.Parameters["Time Level"].IsAssigned)
			{
                member = (this.Parameters["Time Level"].Value.AsIAssignable as ILevelExpression).ParentDimension;
			}
			else if (this.Parameters["Time Period"].IsAssigned)
			{
                member = (this.Parameters["Time Period"].Value.AsIAssignable as IMemberExpression).ParentDimension;
			}

            return member;
		}

		/// <summary>
		/// Returns the levels in this slicer.
		/// </summary>
		/// <returns>The levels in this slicer.</returns>
		protected override LevelDictionary DetermineSlicerLevels()
		{
            // Uses "Time Level" when assigned, cast to ILevel rather than ILevelExpression; a value of
            // another type puts null into the dictionary. Without a level, the level of the time
            // period is used, and with neither there are no levels.
            if (!this.Parameters["Time Level"].IsAssigned)
            {
                IMemberExpression period = this.Parameters["Time Period"].Value.AsIAssignable as IMemberExpression;
                return period == null ? new LevelDictionary() : new LevelDictionary { period.ParentLevel };
            }
            return new LevelDictionary { this.Parameters["Time Level"].Value.AsIAssignable as ILevel };
		}

		#endregion Slicer Properties

		#endregion ParameterizedBase Members

		#region IAnyFunction Members

		/// <summary>
		/// Gets the input parameter of this function.
		/// </summary>
		public override Parameter InputParameter
		{
			get
			{
				// Null means this slicer takes no single input parameter.
				return null;
			}
		}

		#endregion IAnyFunction Members

		#region IUalExpression Members

		/// <summary>
		/// Gets the name of this function.
		/// </summary>
		public override string Name
		{
            // This string is the function name used for the expression.
            get { return "PeriodsToDate"; }
		}

		#endregion IUalExpression Members

	}
}
