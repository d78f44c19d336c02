using System.Collections.Specialized;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
    /// <summary>
    /// Provides functionality for the Empty expression object type.
    /// </summary>
    public sealed class EmptySlicer : SlicerBase
    {
        public EmptySlicer() { }

        /// <summary>
        /// The session argument is never read here; only the unique id and the given dimension are
        /// kept.
        /// </summary>
        internal EmptySlicer(UalClient.UalSession session, IDimension dimension, string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
            SetDimensionality(dimension);
        }

        /// <summary>
        /// Builds an empty set on a whole dimension; with no level assigned it sits on the
        /// dimension's first level.
        /// </summary>
        public EmptySlicer(IDimension dimension)
            : this()
        {
            Parameters["Dimension Expression"].Assign(new Parameterization.IAssignable[] { dimension });
        }

        #region SlicerBase Members

        /// <summary>
        /// Initializes the collection of parameters for the expression instance.
        /// </summary>
        protected override Tools.Collections.ParameterDictionary InitializeParameters()
        {
            // Only these two parameters exist on this slicer; the data source comes from the
            // dimension they define.
            return new Tools.Collections.ParameterDictionary
            {
                new Parameterization.Parameter(this,
                                               "Dimension Expression",
                                               Parameterization.ParameterValueTypes.Dimension,
                                               false),
                new Parameterization.Parameter(this,
                                               "Level Expression",
                                               Parameterization.ParameterValueTypes.Level,
                                               false)
            };
        }

        /// <summary>
        /// Returns the name of the parameters that determine this instance's dimensionality.
        /// </summary>
        protected override StringCollection GetParametersThatDefineDimensionality()
        {
            return new StringCollection() { "Dimension Expression", "Level Expression" };
        }

        /// <summary>
        /// Returns the name of the parameters that determine this instance's levels.
        /// </summary>
        protected override StringCollection GetParametersThatDefineLevels()
        {
            return new StringCollection { "Dimension Expression", "Level Expression" };
        }

        /// <summary>
        /// Returns the name of the parameters that determine this instance's scope.
        /// </summary>
        protected override StringCollection GetParametersThatDefineScope()
        {
            // No parameter defines scope, so no parameter change makes the scope be worked out
            // again.
            return new StringCollection { };
        }

        protected override DataSource DetermineSlicerDataSource()
        {
            var _dimension = DetermineSlicerDimensionality();
            return _dimension == null ? null : _dimension.ParentDataSource;
        }

        /// <summary>
        /// Evaluates and returns the dimensionality of this expression.
        /// </summary>
        protected override IDimension DetermineSlicerDimensionality()
        {
            // "Dimension Expression" takes precedence; the level's parent dimension is used only
            // when no dimension is assigned, and null results when neither is.
            IDimension _result = null;

            if (Parameters["Dimension Expression"].IsAssigned)
            {
                _result = Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
            }
            else if (Parameters["Level Expression"].IsAssigned)
            {
                _result = (Parameters["Level Expression"].Value.AsIAssignable as ILevel).ParentDimension;
            }

            return _result;
        }

        /// <summary>
        /// Evaluates and returns the collection of levels of the returned slicer, that this filter slices on.
        /// </summary>
        protected override Tools.Collections.LevelDictionary DetermineSlicerLevels()
        {
            var _levels = new Tools.Collections.LevelDictionary();

            // An assigned level is the only level; otherwise the dimension must be assigned, which
            // IsValid requires.
            if (Parameters["Level Expression"].IsAssigned)
            {
                var _level = Parameters["Level Expression"].Value.AsIAssignable as ILevel;
                _levels.Add(_level);
            }
            else
            {
                // Without a level, the empty slicer is placed on the highest level of its dimension.
                var _dimension = Parameters["Dimension Expression"].Value.AsIAssignable as IDimension;
                // Index 0 is taken as the highest level, so the dimension must have at least one
                // level.
                _levels.Add(_dimension.Levels[0]);
            }
            return _levels;
        }

        /// <summary>
        /// Gets a value indicating whether the data source of this expression object can be changed.
        /// </summary>
        public override bool CanChangeDataSource
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has all of its required parameters assigned.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Only the dimension is required; a level alone does not make the slicer valid
                // even though dimensionality can be derived from it.
                return Parameters["Dimension Expression"].IsAssigned;
            }
        }
        #endregion

        #region ISlicer Members

        /// <summary>
        /// Gets the parameter that the user selects the expression to be sliced on.
        /// </summary>
        public override Parameterization.Parameter InputParameter
        {
            // There is no input slicer to pick; the empty set is not derived from another set.
            get { return null; }
        }

        public override MemberSlicer GetMembers()
        {
            // Always a new member slicer with nothing added, whatever the parameters hold.
            return new MemberSlicer();
        }
        #endregion

        #region INamedUalExpression Members

        /// <summary>
        /// Gets the name of this expression object instance.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return "Empty"; }
        }
        #endregion

        public override bool ContainsEmptySlicer
        {
            // Always true, so callers walking an expression tree can find this slicer without
            // evaluating it.
            get { return true; }
        }
    }
}
