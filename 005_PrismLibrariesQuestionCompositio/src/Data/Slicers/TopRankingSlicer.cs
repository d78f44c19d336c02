/*
 * Defines a slicer whose inputs are named parameters: a source slicer (From), a Maximum Records To
 * Return expression, measured values (By), levels to restrict to and a scope slicer. Three name
 * lists tell the base class which parameters drive its dimensionality, levels and scope. The
 * Determine methods resolve the data source, dimension and level set from the assigned parameters,
 * with From taking precedence. Parameters are looked up by string, so each name must stay
 * identical everywhere it appears.
 */
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Tools.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
	public sealed class TopRankingSlicer : SlicerBase
	{
		#region Fields (1)

		/// <summary>
		/// Created empty by the default constructor, which the internal constructor chains to, so
		/// it is set after either constructor.
		/// </summary>
		private DimensionReadOnlyCollection dimensionalScope;

		#endregion

		#region Constructors

		public TopRankingSlicer() : base()
		{
			this.dimensionalScope = new DimensionReadOnlyCollection();
		}

		internal TopRankingSlicer(UalSession session, IDimension dimension, string uniqueId)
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
				new Parameter(this, "From", ParameterValueTypes.Slicer),
				new Parameter(this, "Maximum Records To Return", ParameterValueTypes.NumericExpression),
				new Parameter(this, "By", ParameterValueTypes.MeasuredValue, true),
				new Parameter(this, "Restrict To Levels", ParameterValueTypes.Level, true),
				new Parameter(this, "Slicer Scope", ParameterValueTypes.Slicer, true)
			};
		}

		protected override StringCollection GetParametersThatDefineDimensionality()
		{
			// Maximum Records To Return and Slicer Scope are in none of these lists; the other
			// three names recur across them.
			return new StringCollection() { "From", "By", "Restrict To Levels" };
		}

		protected override StringCollection GetParametersThatDefineLevels()
		{
			return new StringCollection() { "From", "Restrict To Levels" };
		}

		protected override StringCollection GetParametersThatDefineScope()
		{
			return new StringCollection() { "By", "From" };
		}

		#endregion

		#region Abstracts

		protected override DataSource DetermineSlicerDataSource()
		{
			// The data source comes from the first of these that applies: From's dimension, then
			// the first By measured value with a measure or members assigned, then the first
			// restricted level. It is null when none applies.
			if (this.Parameters["From"].IsAssigned)
			{
				var slicer = this.Parameters["From"].Value.AsIAssignable as ISlicer;
				if (slicer.Dimensionality != null) { return slicer.Dimensionality.ParentDataSource; }
			}
			if (this.Parameters["By"].IsAssigned)
			{
				var expressions = this.Parameters["By"].Value.AsReadOnlyDictionary;
				for (int i = 0; i < expressions.Count; i++)
				{
				    var mv = expressions[i] as MeasuredValue;

				    // An assigned measure is preferred over assigned members; if neither is set,
				    // this measured value is skipped.
				    if (mv.Parameters["Measured Value Measure"].IsAssigned)
					{
						var measure = mv.Parameters["Measured Value Measure"].Value.AsIAssignable;
						return ((measure as IMemberExpression).ParentDimension).ParentDataSource;
					}
					else if (mv.Parameters["Measured Value Members"].IsAssigned)
					{
						var members = mv.Parameters["Measured Value Members"].Value.AsIAssignable;
						return ((members as IMemberExpression).ParentDimension).ParentDataSource;
					}
				}
			}
			if (this.Parameters["Restrict To Levels"].IsAssigned)
			{
				var levels = this.Parameters["Restrict To Levels"].Value.AsReadOnlyDictionary;
				if (levels.Count > 0) { return (levels[0] as ILevel).ParentDimension.ParentDataSource; }
			}
 
			return null;
		}

		protected override IDimension DetermineSlicerDimensionality()
		{
			// Returns From's dimensionality even when it is null, without falling back; restricted
			// levels count only when From is unassigned, and then only the first one is used.
			if (this.Parameters["From"].IsAssigned)
			{
				var slicer = this.Parameters["From"].Value.AsIAssignable as ISlicer;
				return slicer.Dimensionality;
			}
			if (this.Parameters["Restrict To Levels"].IsAssigned)
			{
				var levels = this.Parameters["Restrict To Levels"].Value.AsIAssignableArray;
				return (levels[0] as ILevel).ParentDimension;
			}
 
			return null;
		}

		protected override LevelDictionary DetermineSlicerLevels()
		{
			var levels = new LevelDictionary();

			// When levels are restricted they become the whole result in their given order;
			// otherwise From's levels are copied across one at a time.
			if (this.Parameters["Restrict To Levels"].IsAssigned)
			{
				foreach (IAssignable item in this.Parameters["Restrict To Levels"].Value.AsIAssignableArray)
				{
				    var level = item as ILevel;
				    levels.Add(level);
				}
			}
			else
			{
				var slicer = this.Parameters["From"].Value.AsIAssignable as ISlicer;
				for (int i = 0; i < slicer.GetLevels().Count; i++)
				{
					levels.Add(slicer.GetLevels()[i]);
				}
			}

			return levels;
		}
		#endregion

		#region IUalObject

		public override Parameter InputParameter
		{
			get { return this.Parameters["From"]; }
		}

		public override string Name
		{
			get { return "TopRanking"; }
		}

		#endregion
	}
}
