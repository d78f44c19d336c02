/*
 * Defines a slicer that selects all members of one dimension or level, set through a single
 * "Dimension Or Level" parameter. The base class builds that parameter through
 * InitializeParameters. It then learns from the Get...ThatDefine... lists that this one parameter
 * drives both dimensionality and levels, and that nothing defines scope. Each Determine method
 * reads the assigned value back, checks whether it is an IDimension or an ILevel, and walks up
 * through the parents as needed.
 */
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Tools.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Slicers.Selection
{
	public class AllMembersSlicer : SlicerBase
	{
		public AllMembersSlicer()
		{
		}

		protected override ParameterDictionary InitializeParameters()
		{
			ParameterDictionary retList = new ParameterDictionary
				{
					new Parameter(this, "Dimension Or Level", ParameterValueTypes.LevelExpression | ParameterValueTypes.DimensionExpression)
				};

			return retList;
		}

		protected override StringCollection GetParametersThatDefineDimensionality()
		{
			return new StringCollection { "Dimension Or Level" };
		}

		protected override StringCollection GetParametersThatDefineLevels()
		{
			return new StringCollection { "Dimension Or Level" };
		}

		protected override StringCollection GetParametersThatDefineScope()
		{
			return new StringCollection();
		}

		/// <summary>
		/// A level reaches its data source through its parent dimension. Any other value, including
		/// an unassigned one, yields null.
		/// </summary>
		protected override DataSource DetermineSlicerDataSource()
		{
			if (Parameters["Dimension Or Level"].Value.AsIAssignable is IDimension)
			{
				return (Parameters["Dimension Or Level"].Value.AsIAssignable as IDimension).ParentDataSource;
			}
			if (Parameters["Dimension Or Level"].Value.AsIAssignable is ILevel)
			{
				return (Parameters["Dimension Or Level"].Value.AsIAssignable as ILevel).ParentDimension.ParentDataSource;
			}

			return null;
		}

		protected override IDimension DetermineSlicerDimensionality()
		{
			if (Parameters["Dimension Or Level"].Value.AsIAssignable is IDimension)
			{
				return Parameters["Dimension Or Level"].Value.AsIAssignable as IDimension;
			}
			if (Parameters["Dimension Or Level"].Value.AsIAssignable is ILevel)
			{
				return (Parameters["Dimension Or Level"].Value.AsIAssignable as ILevel).ParentDimension;
			}

			return null;
		}

		/// <summary>
		/// A dimension contributes only its first level, Levels[0], and a level contributes itself.
		/// When the value is neither, the dictionary comes back empty.
		/// </summary>
		protected override LevelDictionary DetermineSlicerLevels()
		{
			LevelDictionary levels = new LevelDictionary();

			if (Parameters["Dimension Or Level"].Value.AsIAssignable is IDimension)
			{
				levels.Add((Parameters["Dimension Or Level"].Value.AsIAssignable as IDimension).Levels[0]);
			}
			else if (Parameters["Dimension Or Level"].Value.AsIAssignable is ILevel)
			{
				levels.Add(Parameters["Dimension Or Level"].Value.AsIAssignable as ILevel);
			}

			return levels;
		}

		#region Properties
		/// <summary>
		/// Returns null, so this slicer exposes no input parameter.
		/// </summary>
		public override Parameter InputParameter
		{
			get { return null; }
		}

		public override string Name
		{
			get { return "AllMembers"; }
		}
		#endregion
	}
}
