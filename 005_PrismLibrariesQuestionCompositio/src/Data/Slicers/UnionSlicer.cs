/*
 * Combines several slicers of one dimension into a single slicer whose only parameter holds the
 * member slicers. Create builds one from a collection. The Determine methods read the member
 * slicers back from that parameter to give the union's data source, its dimension and a merged
 * level set with duplicates removed.
 */
using System;
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Tools.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
	public sealed class UnionSlicer : SlicerBase
	{
		#region Public Static Methods

		public static UnionSlicer Create(SlicerCollection slicers)
		{
            // A null or empty collection yields no slicer at all rather than an empty union.
            if (slicers == null || slicers.Count == 0)
			{
				return null;
			}
            
			UnionSlicer slc = new UnionSlicer();
			for (int i = 0; i < slicers.Count; i++)
			{
				ISlicer par = slicers[i];
				// A null member aborts the whole build with InvalidOperationException, and the
				// slicers already appended go with the unfinished instance.
				if (par == null) { throw new InvalidOperationException(); }
				// Members are appended in collection order, which later decides which data source
				// and which duplicate level win.
				slc.Parameters["Slicers Of The Same Dimension"].Value.Append(par);
			}

			return slc;
		}

		#endregion

		#region Constructors

		public UnionSlicer() : base()
		{
		}

		internal UnionSlicer(UalSession session, IDimension dimension, string uniqueId)
			: this()
		{
			uniqueID = uniqueId;
			SetDimensionality(dimension);
		}

		#endregion

		#region Private ILevel Methods

		protected override ParameterDictionary InitializeParameters()
		{
			return new ParameterDictionary
			{
				new Parameter(this, "Slicers Of The Same Dimension", ParameterValueTypes.Slicer, true)
			};
		}

		protected override StringCollection GetParametersThatDefineDimensionality()
		{
			return new StringCollection() { "Slicers Of The Same Dimension" };
		}

		protected override StringCollection GetParametersThatDefineLevels()
		{
			return new StringCollection() { "Slicers Of The Same Dimension" };
		}

		protected override StringCollection GetParametersThatDefineScope()
		{
			return new StringCollection() { "Slicers Of The Same Dimension" };
		}

		#endregion

		#region Abstracts

		protected override DataSource DetermineSlicerDataSource()
		{
			if (this.Parameters["Slicers Of The Same Dimension"].IsAssigned)
			{
				var slicers = this.Parameters["Slicers Of The Same Dimension"].Value.AsReadOnlyDictionary;
				// Returns the data source of the first member that has one; null when no member
				// does or the parameter is unassigned.
				for (int i = 0; i < slicers.Count; i++)
				{
				    var slicer = slicers[i] as ISlicer;
				    if (slicer.DataSource != null) { return slicer.DataSource; }
				}
			}

			return null;
		}

		protected override IDimension DetermineSlicerDimensionality()
		{
			if (this.Parameters["Slicers Of The Same Dimension"].IsAssigned)
			{
				// Reads the multi-slicer parameter as a single assignable and takes that slicer's
				// dimensionality.
				var slicer = this.Parameters["Slicers Of The Same Dimension"].Value.AsIAssignable as ISlicer;
				return slicer.Dimensionality;
			}

			return null;
		}

		protected override LevelDictionary DetermineSlicerLevels()
		{
			var levels = new LevelDictionary();

			var slicers = this.Parameters["Slicers Of The Same Dimension"].Value.AsCollection;
			for (int i = 0; i < slicers.Count; i++)
			{
				var slicer = slicers[i] as ISlicer;
				var slicerLevels = slicer.GetLevels();
				for (int j = 0; j < slicerLevels.Count; j++)
				{
					// Levels are matched by UniqueName and the first occurrence wins, so members
					// with levels A,B and B,C give A,B,C.
					if (!levels.Contains(slicerLevels[j].UniqueName))
					{
						levels.Add(slicerLevels[j]);
					}
				}
			}

			return levels;
		}

		#endregion

		#region IUal<CwObject> Members

        public override bool IsValid
        {
            // Short-circuits: base.IsValid is not evaluated while no member slicers are assigned.
            get { return this.Parameters["Slicers Of The Same Dimension"].IsAssigned && base.IsValid; }
        }

		public override Parameter InputParameter
		{
			get { return this.Parameters["Slicers Of The Same Dimension"]; }
		}

		public override string Name
		{
			get { return "Union"; }
		}

		#endregion
	}
}
