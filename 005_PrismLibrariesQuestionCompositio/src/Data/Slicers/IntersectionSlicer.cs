namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
	using System;
	using System.Collections.Specialized;
	using System.Diagnostics.CodeAnalysis;
	using Prism.Libraries.QuestionComposition.Data.Calculations;
	using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;
	using Prism.Libraries.QuestionComposition.Management;
	using Prism.Libraries.QuestionComposition.Serialization;
	using Prism.Libraries.QuestionComposition.Tools;
	using Prism.Libraries.QuestionComposition.Tools.Collections;
	using Prism.Libraries.QuestionComposition.UalClient;

	/// <summary>
	/// Represents an Intersection of a list of Slicers as a Slicer.
	/// </summary>
    /// 小技: IntersectionSlicer is NOT a function.
	public sealed class IntersectionSlicer : SlicerBase
	{
		#region Public Methods

		/// <summary>
		/// Creates an uninitialized IntersectionSlicer.
		/// </summary>
		/// <param name="slicers">The input slicers from which the intersection is to be formed.</param>
		/// <returns>A new IntersectionSlicer, or null if the input collection is null or empty.</returns>
		/// <exception cref="InvalidOperationException">
		/// Any of the input slicers are null references.
		/// </exception>
		public static IntersectionSlicer Create(SlicerCollection slicers)
		{
			// Null or empty input yields null rather than an intersection with nothing in it.
			if (slicers == null || slicers.Count == 0)
			{
				return null;
			}

			// Slicers are appended in input order; a null entry throws part way through, and the
			// partly filled instance is dropped.
			IntersectionSlicer islicer = new IntersectionSlicer();
			for (int i = 0; i < slicers.Count; i++)
			{
				ISlicer slicer = slicers[i];
				if (slicer == null)
				{
					throw new InvalidOperationException();
				}
                // Each slicer is appended to the multi-valued parameter without checking that it
                // shares a dimension with the others.
                islicer.Parameters["Slicers Of The Same Dimension"].Value.Append(slicer);
			}
			return islicer;
		}

		#endregion Public Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the IntersectionSlicer class.
		/// </summary>
		public IntersectionSlicer()
		{
		}

		/// <summary>
		/// Initializes a new instance of the IntersectionSlicer class with the specified
		/// ID and dimensionality.
		/// </summary>
		internal IntersectionSlicer(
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

		#region AutomaticParameterizedElementBase Members

		/// <summary>
		/// Initializes and returns a collection of parameters that this function takes.
		/// </summary>
		/// <returns>A collection of parameters that this function takes.</returns>
		protected override ParameterDictionary InitializeParameters()
		{
			// The third argument marks this parameter as a collection, which allows the repeated
			// Append calls in Create.
			return new ParameterDictionary()
			{
				new Parameter(
				    this,
                    "Slicers Of The Same Dimension",
				    ParameterValueTypes.Slicer,
				    true)
			};
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's dimensionality.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's dimensionality.</returns>
		protected override StringCollection GetParametersThatDefineDimensionality()
		{
			return new StringCollection() {"Slicers Of The Same Dimension"};
		}

		/// <summary>
		/// Gets a string collection identifying the properties that define this operator's levels.
		/// </summary>
		/// <returns>A string collection identifying the properties that define this operator's levels.</returns>
		protected override StringCollection GetParametersThatDefineLevels()
		{
            return new StringCollection() { "Slicers Of The Same Dimension" };
		}

        /// <summary>
        /// Unlike the function slicers, the child slicers here also define scope, so scope follows
        /// the same parameter as dimensionality and levels.
        /// </summary>
        protected override StringCollection GetParametersThatDefineScope()
        {
            return new StringCollection() { "Slicers Of The Same Dimension" };
        }

		#region Define the properties of the Intersection Slicer

		/// <summary>
		/// Returns the datasource to which this slicer belongs.
		/// </summary>
		/// <returns>The datasource to which this slicer belongs.</returns>
		protected override DataSource DetermineSlicerDataSource()
		{
			if (this.Parameters["Slicers Of The Same Dimension"].IsAssigned)
			{
				// The collection value is read through AsIAssignable and cast to ISlicer; if that
				// does not give a slicer this line throws.
				ISlicer memberSlicer =
                    this.Parameters["Slicers Of The Same Dimension"].Value.AsIAssignable as ISlicer;
				return memberSlicer.Dimensionality.ParentDataSource;
			}
			return null;
		}

		/// <summary>
		/// Returns the dimensionality of this slicer.
		/// </summary>
		/// <returns>The dimensionality of this slicer.</returns>
		protected override IDimension DetermineSlicerDimensionality()
		{
			if (this.Parameters["Slicers Of The Same Dimension"].IsAssigned)
			{
				// The whole intersection takes this dimensionality, which relies on all child
				// slicers sharing one dimension.
				ISlicer memberSlicer =
                    this.Parameters["Slicers Of The Same Dimension"].Value.AsIAssignable as ISlicer;
				return memberSlicer.Dimensionality;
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
			AssignableCollection collection =
                this.Parameters["Slicers Of The Same Dimension"].Value.AsCollection;
			
            // Levels from every child are merged with duplicates removed by unique name, keeping
            // first-seen order; children with levels A,B and B,C give A,B,C.
            for (int i = 0; i < collection.Count; i++)
			{
				// A child that is not an ISlicer becomes null and GetLevels throws.
				ISlicer slicer = collection[i] as ISlicer;
                LevelReadOnlyCollection levelSlicer = slicer.GetLevels();
				for (int l = 0; l < levelSlicer.Count; l++)
				{
					if (!levels.Contains(levelSlicer[l].UniqueName))
					{
						levels.Add(levelSlicer[l]);
                    }
                }
            }
			return levels;
		}

		#endregion Define the properties of the Intersection Slicer

		#endregion AutomaticParameterizedElementBase Members

		#region IAnyFunction Members

		/// <summary>
		/// Gets the input parameter of this slicer.
		/// </summary>
		public override Parameter InputParameter
		{
			get
			{
				// Unlike the function slicers, the intersection exposes its collection of slicers
				// as its input.
				return this.Parameters["Slicers Of The Same Dimension"];
			}
		}

		#region IValidatable Members

		/// <summary>
		/// Gets an Boolean indicating whether this function is valid.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				// Unassigned slicers make the intersection invalid whatever the base check
				// reports; the base check is skipped in that case.
				return this.Parameters["Slicers Of The Same Dimension"].IsAssigned && base.IsValid;
			}
		}

		#endregion IValidatable Members

		#endregion IAnyFunction Members

		#region IUalExpression Members

		/// <summary>
		/// Gets the name of this function.
		/// </summary>
		public override string Name
		{
			get { return "Intersection"; }
		}

		#endregion IUalExpression Members
	}
}
