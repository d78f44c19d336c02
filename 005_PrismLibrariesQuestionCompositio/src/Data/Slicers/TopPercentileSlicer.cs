/*
 * Defines a slicer configured entirely through named parameters: a source slicer (From), a
 * Percentile expression, measured values (By), levels to restrict to and a scope slicer. Three
 * name lists tell the base class which parameters shape its dimensionality, levels and scope. The
 * Determine methods derive the data source, dimension and levels from whichever of those
 * parameters are assigned. Every read is by parameter name, so renaming a parameter means changing
 * each string that refers to it.
 */
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Tools.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
	public sealed class TopPercentileSlicer : SlicerBase
	{
		#region Constructors

		public TopPercentileSlicer() : base()
		{
		}

		internal TopPercentileSlicer(UalSession session, IDimension dimension, string uniqueId)
			: this()
		{
			uniqueID = uniqueId;
			SetDimensionality(dimension);
		}

		#endregion

		protected override ParameterDictionary InitializeParameters()
		{
			return new ParameterDictionary
			{
				new Parameter(this, "From", ParameterValueTypes.Slicer),
				new Parameter(this, "Percentile", ParameterValueTypes.NumericExpression),
				new Parameter(this, "By", ParameterValueTypes.MeasuredValue, true),
				new Parameter(this, "Restrict To Levels", ParameterValueTypes.Level, true),
				new Parameter(this, "Slicer Scope", ParameterValueTypes.Slicer, true)
			};
		}

		/// <summary>
		/// Each name must match one created in InitializeParameters; Percentile and Slicer Scope
		/// are in none of the three lists.
		/// </summary>
		protected override StringCollection GetParametersThatDefineDimensionality()
		{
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

		#region Abstracts

		protected override DataSource DetermineSlicerDataSource()
		{
			// Precedence: From's dimension's data source comes first. If From is unassigned or has
			// no dimension, the first usable measured value in By is used, then the first
			// restricted level's dimension, and otherwise null.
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

				    // Within one measured value an assigned measure beats assigned members; a
				    // measured value with neither is passed over for the next.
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
			// An assigned From is returned even if its dimensionality is null; the first
			// restricted level is used only when From is unassigned.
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

			// Restricted levels, in their given order, replace the From slicer's levels entirely
			// rather than being combined with them.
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
			get { return "TopPercentile"; }
		}

		#endregion
	}
}
