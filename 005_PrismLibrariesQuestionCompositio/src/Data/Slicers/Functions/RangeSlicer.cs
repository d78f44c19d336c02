namespace Prism.Libraries.QuestionComposition.Data.Slicers.Functions
{
	using System;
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
	/// Represents a Range slicer.
	/// </summary>
	[MemberFunctionTypeC]
	public sealed class RangeSlicer : SlicerBase, IFunction, IValidatable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the RangeSlicer class.
		/// </summary>
		public RangeSlicer()
		{
		}

		/// <summary>
		/// Initializes a new instance of the RangeSlicer class specifying its members.
		/// </summary>
		public RangeSlicer(IMemberExpression start, IMemberExpression end)
			: this()
		{
			// Null endpoints are skipped so a range can be built with one or both ends left
			// unassigned.
			if (start != null)
			{
				this.Parameters["Start Member"].Assign(start);
			}
			if (end != null)
			{
				this.Parameters["End Member"].Assign(end);
			}
		}

		/// <summary>
		/// Initializes a new instance of the RangeSlicer class when creating an expression tree from query (parsing)
		/// </summary>
		internal RangeSlicer(string uniqueId)
		{
			// Only the ID is set; the parser assigns the endpoints later.
			this.uniqueID = uniqueId;
		}

		/// <summary>
		/// Initializes a new instance of the RangeSlicer class with the specified session, dimension, and ID.
		/// (when creating a new function from the UI)
		/// </summary>
		internal RangeSlicer(
			UalSession session,
			IDimension dimension,
			string uniqueId)
			: this()
		{
			this.uniqueID = uniqueId;
			// The session argument is not used; only the ID and dimension are stored.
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
			// "Start Member" may also be a whole dimension expression, while "End Member" must be
			// a member expression.
			return new ParameterDictionary()
			{
                new Parameter(
				    this,
				    "Start Member",
                    ParameterValueTypes.MemberExpression |
                        ParameterValueTypes.DimensionExpression),
				new Parameter(
				    this, 
                    "End Member",
				    ParameterValueTypes.MemberExpression)
			};
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's dimensionality.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's dimensionality.</returns>
		protected override StringCollection GetParametersThatDefineDimensionality()
		{
            // Either endpoint can supply dimension and levels, so both are listed.
            return new StringCollection() { "Start Member", "End Member" };
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's levels.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's levels.</returns>
		protected override StringCollection GetParametersThatDefineLevels()
		{
            return new StringCollection() { "Start Member", "End Member" };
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
            // Start wins over end; a dimension-valued start is resolved through the slicer's
            // dimensionality.
            if (this.Parameters["Start Member"].IsAssigned)
			{
                return this.DetermineSlicerDimensionality().ParentDataSource;
			}
            if (this.Parameters["End Member"].IsAssigned)
            {
                return (this.Parameters["End Member"].Value.AsIAssignable as IMemberExpression).ParentDimension.ParentDataSource;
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
                // "Start Member" may hold a dimension expression, so the type is tested before
                // taking ParentDimension.
                if (this.Parameters["Start Member"].Value.AsIAssignable is IMemberExpression)
                {
                    return (this.Parameters["Start Member"].Value.AsIAssignable as IMemberExpression).ParentDimension;
                }
                else
                {
                    // A dimension-valued start is itself the dimensionality.
                    return this.Parameters["Start Member"].Value.AsIAssignable as IDimension;
                }
			}
            if (this.Parameters["End Member"].IsAssigned)
			{
                // Reached only when the start is unassigned.
                return (this.Parameters["End Member"].Value.AsIAssignable as IMemberExpression).ParentDimension;
			}
			return null;
		}

		/// <summary>
		/// Returns the levels in this slicer.
		/// </summary>
		/// <returns>The levels in this slicer.</returns>
		protected override LevelDictionary DetermineSlicerLevels()
		{
			LevelDictionary levels = new LevelDictionary();
			IAssignable start = this.Parameters["Start Member"].Value.AsIAssignable;
            IAssignable end = this.Parameters["End Member"].Value.AsIAssignable;
            // Levels are reported only when both ends are member expressions; a dimension start or
            // a missing end gives an empty dictionary.
            if (start is IMemberExpression && end is IMemberExpression)
			{
				// Only the start member's level is added; both ends are taken to share it.
				levels.Add((start as IMemberExpression).ParentLevel);
			}
			return levels;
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
				// Null means no single input parameter; the range is defined by its two endpoints.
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
			get { return "Range"; }
		}

		#endregion IUalExpression Members

	}
}
