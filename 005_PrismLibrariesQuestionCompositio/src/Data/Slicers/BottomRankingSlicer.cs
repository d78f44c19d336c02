/*
 * Defines the BottomRanking slicer, which takes an input slicer "From", a numeric "Maximum Records
 * To Return" expression, measured values "By", levels "Restrict To Levels" and a "Slicer Scope"
 * slicer. The Get...Parameters lists tell SlicerBase which of these shape dimensionality, levels
 * and scope. The Determine... hooks derive data source, dimension and levels from whichever
 * parameters are assigned, consulting From before the others.
 */
using System.Collections.Specialized;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
    /// <summary>
    /// A sealed SlicerBase subclass that works only by overriding the parameter list, the
    /// Determine... hooks, InputParameter and Name.
    /// </summary>
    public sealed class BottomRankingSlicer : SlicerBase
    {
        public BottomRankingSlicer() { }

        /// <summary>
        /// Chains to the parameterless constructor, then records the unique id and fixes the
        /// dimensionality from the given dimension rather than from parameters.
        /// </summary>
        internal BottomRankingSlicer(UalClient.UalSession session, IDimension dimension, string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
            SetDimensionality(dimension);
        }

        // Initializes the collection of parameters.
        protected override Tools.Collections.ParameterDictionary InitializeParameters()
        {
            // Every lookup below uses these parameter names as literal strings, so they must stay
            // in step. Maximum Records To Return is a numeric expression, From and Slicer Scope
            // are slicers, By holds measured values and Restrict To Levels holds levels.
            return new Tools.Collections.ParameterDictionary
            {
                new Parameterization.Parameter(this,
                                               "From",
                                               Parameterization.ParameterValueTypes.Slicer,
                                               false),
                new Parameterization.Parameter(this,
                                               "Maximum Records To Return",
                                               Parameterization.ParameterValueTypes.NumericExpression,
                                               false),
                new Parameterization.Parameter(this,
                                               "By",
                                               Parameterization.ParameterValueTypes.MeasuredValue,
                                               true),
                new Parameterization.Parameter(this,
                                               "Restrict To Levels",
                                               Parameterization.ParameterValueTypes.Level,
                                               true),
                new Parameterization.Parameter(this,
                                               "Slicer Scope",
                                               Parameterization.ParameterValueTypes.Slicer,
                                               true)
            };
        }

        // Returns the name of the parameters that determine this instance's dimensionality.
        protected override StringCollection GetParametersThatDefineDimensionality()
        {
            // By counts toward dimensionality here, but DetermineSlicerDimensionality never reads
            // it. By only matters in DetermineSlicerDataSource.
            return new StringCollection { "From", "By", "Restrict To Levels" };
        }

        // Returns the name of the parameters that determine this instance's levels.
        protected override StringCollection GetParametersThatDefineLevels()
        {
            // These match the two branches of DetermineSlicerLevels.
            return new StringCollection { "From", "Restrict To Levels" };
        }

        // Returns the name of the parameters that determine this instance's scope.
        protected override StringCollection GetParametersThatDefineScope()
        {
            // Slicer Scope is not returned; only From and By are.
            return new StringCollection { "From", "By" };
        }

        // Determines the value of bubbled up data source property of the slicer's expression.
        protected override DataSource DetermineSlicerDataSource()
        {
            // The search runs From, then By, then Restrict To Levels. A From slicer with a null
            // Dimensionality does not end the search; control moves on to By.
            if (Parameters["From"].IsAssigned)
            {
                var slicer = Parameters["From"].Value.AsIAssignable as ISlicer;
                if (slicer.Dimensionality != null)
                {
                    return slicer.Dimensionality.ParentDataSource;
                }
            }

            if (Parameters["By"].IsAssigned)
            {
                // The first MeasuredValue in index order with either its measure or its members
                // assigned decides the result, with the measure checked first. Example: if entry 0
                // has only its measure assigned, that measure's dimension gives the data source
                // even when later entries are assigned too.
                var _by = Parameters["By"].Value.AsReadOnlyDictionary;

                for (int i = 0; i < _by.Count; i++)
                {
                    var _measure = _by[i] as MeasuredValue;

                    if (_measure.Parameters["Measured Value Measure"].IsAssigned)
                    {
                        var expression = _measure.Parameters["Measured Value Measure"].Value.AsIAssignable;

                        return (expression as Calculations.IMemberExpression).ParentDimension.ParentDataSource;
                    }

                    if (_measure.Parameters["Measured Value Members"].IsAssigned)
                    {
                        var expression = _measure.Parameters["Measured Value Members"].Value.AsIAssignable;

                        return (expression as Calculations.IMemberExpression).ParentDimension.ParentDataSource;
                    }
                }
            }

            if (Parameters["Restrict To Levels"].IsAssigned)
            {
                var _restrictedLevels = Parameters["Restrict To Levels"].Value.AsReadOnlyDictionary;

                if (_restrictedLevels.Count > 0)
                {
                    // The data source comes from the parent dimension of the first restricted
                    // level only.
                    return (_restrictedLevels[0] as Calculations.ILevelExpression).ParentDimension.ParentDataSource;
                }
            }

            // Null results when no assigned parameter produced a data source.
            return null;
        }

        // Evaluates and returns the dimensionality of this expression.
        protected override IDimension DetermineSlicerDimensionality()
        {
            // The dimension comes from From when it is assigned. Otherwise it comes from the first
            // restricted level's parent dimension.
            if (Parameters["From"].IsAssigned)
            {
                var _input = Parameters["From"].Value.AsIAssignable as ISlicer;

                return _input.Dimensionality;
            }

            if (Parameters["Restrict To Levels"].IsAssigned)
            {
                var _input = Parameters["Restrict To Levels"].Value.AsIAssignableArray;

                return (_input[0] as Calculations.ILevelExpression).ParentDimension;
            }

            // Neither From nor Restrict To Levels is assigned, so there is no dimension.
            return null;
        }

        // Evaluates and returns the collection of levels of the returned slicer, that this filter slices on.
        protected override Tools.Collections.LevelDictionary DetermineSlicerLevels()
        {
            var _levels = new Tools.Collections.LevelDictionary();

            // Assigned restricted levels replace the From slicer's levels instead of filtering
            // them. Example: two restricted levels give exactly those two entries, whatever From
            // holds.
            if (Parameters["Restrict To Levels"].IsAssigned)
            {
                foreach (Parameterization.IAssignable item in Parameters["Restrict To Levels"].Value.AsIAssignableArray)
                {
                    var _item = item as ILevel;
                    _levels.Add(_item);
                }
            }
            else
            {
                var _from = Parameters["From"].Value.AsIAssignable as ISlicer;

                // From's levels are copied one by one in index order.
                for (int i = 0; i < _from.GetLevels().Count; i++)
                {
                    _levels.Add(_from.GetLevels()[i]);
                }
            }

            return _levels;
        }

        #region ISlicer Members

        /// <summary>
        /// Gets the parameter that the user selects the expression to be sliced on.
        /// </summary>
        public override Parameterization.Parameter InputParameter
        {
            get
            {
                // The From parameter is the input slicer exposed through ISlicer.
                return Parameters["From"];
            }
        }

        #endregion

        #region INamedUalExpression Members

        /// <summary>
        /// Gets the name of this expression object instance.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            // The name is constant and does not depend on any parameter.
            get { return "BottomRanking"; }
        }
        #endregion
    }
}
