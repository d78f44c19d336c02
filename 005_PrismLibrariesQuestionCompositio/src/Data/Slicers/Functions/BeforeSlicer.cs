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
	/// Represents a Before slicer.
	/// </summary>
	public class BeforeSlicer : SlicerBase, IFunction, IValidatable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the BeforeSlicer class.
		/// </summary>
		public BeforeSlicer()
		{
		}

		/// <summary>
		/// Initializes a new instance of the BeforeSlicer class when creating an expression tree from query (parsing)
		/// </summary>
		internal BeforeSlicer(string uniqueId)
		{
			// Only the ID is set here; parameters and dimensionality are left for the parser to
			// fill in afterwards.
			this.uniqueID = uniqueId;
		}

		/// <summary>
		/// Initializes a new instance of the BeforeSlicer class with the specified session, dimension, and ID.
		/// (when creating a new function from the UI)
		/// </summary>
		internal BeforeSlicer(
			UalSession session,
			IDimension dimension,
			string uniqueId)
			: this()
		{
			this.uniqueID = uniqueId;
			// Fixes the dimension up front so the slicer has a dimensionality before "Start
			// Member" is assigned; the session argument is not used.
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
			// "Member Count" is optional and defaults to the static number 0, so a Before slicer
			// with only a start member is complete.
			return new ParameterDictionary()
			{
                new Parameter(
				    this,
				    "Start Member",
				    ParameterValueTypes.MemberExpression)
				,
                new Parameter(
				    this, "Member Count",
				    ParameterValueTypes.Number | ParameterValueTypes.NumericExpression,
					false,
					(StaticNumber)0)
			};
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's dimensionality.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's dimensionality.</returns>
		protected override StringCollection GetParametersThatDefineDimensionality()
		{
			// Only "Start Member" decides dimensionality and levels; "Member Count" is numeric and
			// carries no dimension.
			return new StringCollection() { "Start Member" };
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's levels.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's levels.</returns>
		protected override StringCollection GetParametersThatDefineLevels()
		{
            return new StringCollection() { "Start Member" };
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's scope.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's scope.</returns>
		protected override StringCollection GetParametersThatDefineScope()
		{
			// An empty collection means no parameter defines this slicer's scope.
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
            if (this.Parameters["Start Member"].IsAssigned)
			{
                // The "as" cast yields null for a value that is not a member expression, which
                // would throw here rather than return null.
                return (this.Parameters["Start Member"].Value.AsIAssignable as IMemberExpression).ParentDimension.ParentDataSource;
			}
			return null;
		}

		/// <summary>
		/// Returns the dimensionality of this slicer.
		/// </summary>
		/// <returns>The dimensionality of this slicer.</returns>
		protected override IDimension DetermineSlicerDimensionality()
		{
            if (this.Parameters["Start Member"].IsAssigned)
			{
                return (this.Parameters["Start Member"].Value.AsIAssignable as IMemberExpression).ParentDimension;
			}
			return null;
		}

		/// <summary>
		/// Returns the levels in this slicer.
		/// </summary>
		/// <returns>The levels in this slicer.</returns>
		protected override LevelDictionary DetermineSlicerLevels()
		{
			// Unlike the other Determine methods this does not check IsAssigned first, so it
			// expects "Start Member" to hold a member expression when called.
			return new LevelDictionary{(this.Parameters["Start Member"].Value.AsIAssignable as IMemberExpression).ParentLevel};
		}
		#endregion
		#endregion ParameterizedBase Members

		#region IAnyFunction Members

		/// <summary>
		/// Gets the input parameter of this function.
		/// </summary>
		public override Parameter InputParameter
		{
			get
			{
				// Null means this slicer has no single input parameter; it filters from its own
				// start member.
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
			get { return "Before"; }
		}

		#endregion IUalExpression Members

	}
}
