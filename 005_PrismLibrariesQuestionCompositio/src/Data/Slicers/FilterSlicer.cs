/*
 * Defines the Filter slicer, built from an input slicer "From", a boolean "FilterCriteria" and a
 * list of levels "Restrict To Levels". Dimension and levels come from From or the restricted
 * levels. The data source is found by a recursive walk over every assigned parameter. The walk
 * descends into nested parameterized values and stops at the first member expression or slicer it
 * meets.
 */
using System.Collections.Specialized;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
    public sealed class FilterSlicer : SlicerBase
    {
        public FilterSlicer() { }

        /// <summary>
        /// Chains to the parameterless constructor, then records the unique id and sets the
        /// dimensionality from the dimension argument.
        /// </summary>
        internal FilterSlicer(UalClient.UalSession session, IDimension dimension, string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
            SetDimensionality(dimension);
        }

        // Initializes the collection of parameters.
        protected override Tools.Collections.ParameterDictionary InitializeParameters()
        {
            // FilterCriteria is a boolean expression and is the only parameter that defines scope.
            return new Tools.Collections.ParameterDictionary
            {
                new Parameterization.Parameter(this,
                                               "From",
                                               Parameterization.ParameterValueTypes.Slicer,
                                               false),
                new Parameterization.Parameter(this,
                                               "FilterCriteria",
                                               Parameterization.ParameterValueTypes.BooleanExpression,
                                               true),
                new Parameterization.Parameter(this,
                                               "Restrict To Levels",
                                               Parameterization.ParameterValueTypes.Level,
                                               true)
            };
        }

        // Returns the name of the parameters that determine this instance's dimensionality.
        protected override StringCollection GetParametersThatDefineDimensionality()
        {
            // FilterCriteria defines neither dimensionality nor levels; only From and Restrict To
            // Levels do.
            return new StringCollection { "From", "Restrict To Levels" };
        }

        // Returns the name of the parameters that determine this instance's levels.
        protected override StringCollection GetParametersThatDefineLevels()
        {
            return new StringCollection { "From", "Restrict To Levels" };
        }

        // Returns the name of the parameters that determine this instance's scope.
        protected override StringCollection GetParametersThatDefineScope()
        {
            return new StringCollection { "FilterCriteria" };
        }

        /// <summary>
        /// Walks the parameters of parameterized in index order and the values of each assigned one
        /// in order. A member expression yields its dimension's data source, and a slicer yields
        /// its own DataSource. A nested parameterized value is searched recursively and that result
        /// is returned at once, even when it is null. Other value types are skipped. Example: a
        /// FilterCriteria expression whose first assigned parameter holds a member expression gives
        /// that member's data source.
        /// </summary>
        private DataSource DetermineSlicerDataSource(Parameterization.IParameterized parameterized)
        {
            for (int pIx = 0; pIx < parameterized.Parameters.Count; pIx++)
            {
                if (parameterized.Parameters[pIx].IsAssigned)
                {
                    // Holds the values of whichever parameter pIx points at, not only the
                    // restricted levels.
                    var _restrictedLevels = parameterized.Parameters[pIx].Value.AsReadOnlyDictionary;

                    int aIx = 0;
                    for (; aIx < _restrictedLevels.Count; aIx++)
                    {
                        var obj = _restrictedLevels[aIx];

                        if (obj is Calculations.IMemberExpression)
                        {
                            return (obj as Calculations.IMemberExpression).ParentDimension.ParentDataSource;
                        }
                        else if (obj is ISlicer)
                        {
                            return (obj as ISlicer).DataSource;
                        }
                        else if (obj is Parameterization.IParameterized)
                        {
                            return DetermineSlicerDataSource(obj as Parameterization.IParameterized);
                        }
                    }
                }
            }

            // Null results when no assigned value is a member expression, a slicer or a
            // parameterized object.
            return null;
        }

        // Determines the value of bubbled up data source property of the slicer's expression.
        protected override DataSource DetermineSlicerDataSource()
        {
            // The search starts at this slicer, so the order of its parameters in the dictionary
            // decides which one supplies the data source.
            return DetermineSlicerDataSource(this);
        }

        // Evaluates and returns the dimensionality of this expression.
        protected override IDimension DetermineSlicerDimensionality()
        {
            // From wins. Otherwise the first restricted level's parent dimension is used, and null
            // results when neither is assigned.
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

            return null;
        }

        // Evaluates and returns the collection of levels of the returned slicer, that this filter slices on.
        protected override Tools.Collections.LevelDictionary DetermineSlicerLevels()
        {
            var _levels = new Tools.Collections.LevelDictionary();

            // Assigned restricted levels replace From's levels. Otherwise From's levels are copied
            // in index order. Example: with no restriction and a From slicer of two levels, both
            // are returned.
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
                // From is the input slicer exposed through ISlicer.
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
            // The constant name "Filter" is returned.
            get { return "Filter"; }
        }
        #endregion
    }
}
