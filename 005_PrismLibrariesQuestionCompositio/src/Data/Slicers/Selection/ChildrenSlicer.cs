/*
 * Defines a "Children" slicer driven by a single "Ancestor" member parameter, which the base class
 * is told decides both dimensionality and levels. No parameter defines scope. Once Ancestor is
 * assigned, the data source, dimension and level are all read from the member expression's
 * parents. Before that, each Determine method returns null or an empty dictionary.
 */
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Data.Slicers.Selection
{
	public class ChildrenSlicer : SlicerBase, Calculations.Functions.IFunction
	{
		public ChildrenSlicer()
		{
		}

		internal ChildrenSlicer(string uniqueId)
		{
			uniqueID = uniqueId;
		}

		/// <summary>
		/// Runs the parameterless constructor, then sets uniqueID and fixes the dimensionality up
		/// front through the base SetDimensionality.
		/// </summary>
		internal ChildrenSlicer(UalSession session, IDimension dimension, string uniqueId)
			: this()
		{
			uniqueID = uniqueId;
			SetDimensionality(dimension);
		}

		#region Abstract methods Implementation
		protected override ParameterDictionary InitializeParameters()
		{
			ParameterDictionary retList = new ParameterDictionary
				{
					new Parameter(this, "Ancestor", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression)
				};

			return retList;
		}

		protected override StringCollection GetParametersThatDefineDimensionality()
		{
			return new StringCollection { "Ancestor" };
		}

		protected override StringCollection GetParametersThatDefineLevels()
		{
			return new StringCollection { "Ancestor" };
		}

		protected override StringCollection GetParametersThatDefineScope()
		{
			return new StringCollection();
		}

		protected override DataSource DetermineSlicerDataSource()
		{
			if (Parameters["Ancestor"].IsAssigned)
			{
				return (Parameters["Ancestor"].Value.AsIAssignable as IMemberExpression).ParentDimension.ParentDataSource;
			}

			return null;
		}

		protected override IDimension DetermineSlicerDimensionality()
		{
			if (Parameters["Ancestor"].IsAssigned)
			{
				return (Parameters["Ancestor"].Value.AsIAssignable as IMemberExpression).ParentDimension;
			}

			return null;
		}

		/// <summary>
		/// The only level reported is the ancestor's own ParentLevel, not a level below it.
		/// </summary>
		protected override LevelDictionary DetermineSlicerLevels()
		{
			LevelDictionary retList = new LevelDictionary();

			if (Parameters["Ancestor"].IsAssigned)
			{
				retList.Add((Parameters["Ancestor"].Value.AsIAssignable as IMemberExpression).ParentLevel);
			}

			return retList;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Returns null, so no parameter is offered as this slicer's input.
		/// </summary>
		public override Parameter InputParameter
		{
			get { return null; }
		}

		public override string Name
		{
			get { return "Children"; }
		}
		#endregion
	}
}
