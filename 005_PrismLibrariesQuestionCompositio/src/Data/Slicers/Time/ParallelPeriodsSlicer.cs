/*
 * Defines a time slicer whose overrides all return null apart from IsValid: it has no parameters,
 * no data source, dimension or levels, no input parameter and no name. IsValid reports false, so
 * the slicer never counts as valid.
 */
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Slicers.Time
{
	public sealed class ParallelPeriodsSlicer : SlicerBase
	{
		#region Constructors and destructor
		public ParallelPeriodsSlicer()
		{
		}

		/// <summary>
		/// Sets uniqueID and passes the given dimension to the base SetDimensionality.
		/// </summary>
		internal ParallelPeriodsSlicer(UalSession session, IDimension dimension, string uniqueId)
			: this()
		{
			uniqueID = uniqueId;
			SetDimensionality(dimension);
		}
		#endregion

		#region Abstract methods Implementation
		protected override ParameterDictionary InitializeParameters()
		{
			return null;
		}

		protected override StringCollection GetParametersThatDefineDimensionality()
		{
			return null;
		}

		protected override StringCollection GetParametersThatDefineLevels()
		{
			return null;
		}

		protected override StringCollection GetParametersThatDefineScope()
		{
			return null;
		}

		protected override DataSource DetermineSlicerDataSource()
		{
			return null;
		}

		protected override IDimension DetermineSlicerDimensionality()
		{
			return null;
		}

		protected override LevelDictionary DetermineSlicerLevels()
		{
			return null;
		}
		#endregion

		#region Properties
		public override Parameter InputParameter
		{
			get { return null; }
		}

		/// <summary>
		/// Returns false whatever state the slicer is in.
		/// </summary>
		public override bool IsValid
		{
			get { return false; }
		}

		public override string Name
		{
			get { return null; }
		}
		#endregion
	}
}
