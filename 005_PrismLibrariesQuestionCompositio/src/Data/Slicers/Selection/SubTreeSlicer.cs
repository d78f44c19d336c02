/*
 * Defines a "SubTree" slicer that covers an ancestor slicer's levels plus every deeper level of
 * the same dimension. Dimensionality and data source come from the "Ancestor" slicer once it is
 * assigned. The levels also depend on "Include Ancestor".
 */
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common.Sorting;

namespace Prism.Libraries.QuestionComposition.Data.Slicers.Selection
{
	public sealed class SubTreeSlicer : SlicerBase
	{
		#region Constructors and destructor
		public SubTreeSlicer()
		{
		}

		/// <summary>
		/// Sets uniqueID and fixes dimensionality through the base SetDimensionality.
		/// </summary>
		internal SubTreeSlicer(UalSession session, IDimension dimension, string uniqueId)
			: this()
		{
			uniqueID = uniqueId;
			SetDimensionality(dimension);
		}
		#endregion

		#region Abstract methods Implementation
		protected override ParameterDictionary InitializeParameters()
		{
			ParameterDictionary retList = new ParameterDictionary
				{
					new Parameter(this, "Ancestor", ParameterValueTypes.Slicer),
					new Parameter(this, "Include Ancestor", ParameterValueTypes.BooleanExpression)
				};

			return retList;
		}

		protected override StringCollection GetParametersThatDefineDimensionality()
		{
			return new StringCollection { "Ancestor" };
		}

		protected override StringCollection GetParametersThatDefineLevels()
		{
			return new StringCollection { "Ancestor", "Include Ancestor" };
		}

		protected override StringCollection GetParametersThatDefineScope()
		{
			return new StringCollection();
		}

		protected override DataSource DetermineSlicerDataSource()
		{
			if (Parameters["Ancestor"].IsAssigned)
			{
				IAssignable temp = Parameters["Ancestor"].Value.AsIAssignable;
				return (temp as ISlicer).Dimensionality.ParentDataSource;
			}
			else
			{
				return null;
			}
		}

		protected override IDimension DetermineSlicerDimensionality()
		{
			if (Parameters["Ancestor"].IsAssigned)
			{
				IAssignable temp = Parameters["Ancestor"].Value.AsIAssignable;
				return (temp as ISlicer).Dimensionality;
			}
			else
			{
				return null;
			}
		}

		protected override LevelDictionary DetermineSlicerLevels()
		{
			LevelDictionary retList = new LevelDictionary();
			// Expects Ancestor to be assigned with a slicer value.
			ISlicer ancestorSlicer = (ISlicer)Parameters["Ancestor"].Value.AsIAssignable;

			//Add ancestor level
			LevelReadOnlyCollection ancestorLevels = ancestorSlicer.GetLevels();
			// Only whether Include Ancestor is assigned is checked here; the boolean it holds is
			// not read.
			if (Parameters["Include Ancestor"].IsAssigned)
			{
				for (int a = 0; a < ancestorLevels.Count; a++)
				{
					retList.Add(ancestorLevels[a]);
				}
			}

			//Add levels down to the lowest level
			long lowestOrdinal = -1;
			// Finds the deepest ordinal among the ancestor's levels. If the ancestor has no levels
			// it stays -1, and the loop below adds every level from ordinal 0.
			for (int a = 0; a < ancestorLevels.Count; a++)
			{
				if (ancestorLevels[a].Ordinal > lowestOrdinal)
				{
					lowestOrdinal = ancestorLevels[a].Ordinal;
				}
			}

			// Example: ancestor levels at ordinals 0 and 1 in a 4-level dimension give
			// lowestOrdinal 1, so ordinals 2 and 3 are added after any ancestor levels.
			for (long a = lowestOrdinal + 1; a < Dimensionality.Levels.Count; a++)
			{
				retList.Add(Dimensionality.Levels[a]);
			}

			return retList;
		}
		#endregion

		#region Properties
		public override Parameter InputParameter
		{
			get { return Parameters["Ancestor"]; }
		}

		public override string Name
		{
			get { return "SubTree"; }
		}
		#endregion
	}
}
