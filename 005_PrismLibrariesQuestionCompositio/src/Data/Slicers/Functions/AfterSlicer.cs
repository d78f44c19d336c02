using System.Collections.Specialized;

namespace Prism.Libraries.QuestionComposition.Data.Slicers.Functions
{
    /// <summary>
    /// Slicer giving the members after "Start Member", taking "Member Count" of them; also usable
    /// as a calculation function.
    /// </summary>
    public class AfterSlicer : SlicerBase, Calculations.Functions.IFunction
    {
        public AfterSlicer() { }

        /// <summary>
        /// Unlike the other constructors, this one does not chain to the parameterless one and sets
        /// no dimensionality.
        /// </summary>
        internal AfterSlicer(string uniqueId)
        {
            uniqueID = uniqueId;
        }

        /// <summary>
        /// The session argument is never read here; only the unique id and the given dimension are
        /// kept.
        /// </summary>
        internal AfterSlicer(UalClient.UalSession session, IDimension dimension, string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
            SetDimensionality(dimension);
        }

        // Initializes the collection of parameters.
        protected override Tools.Collections.ParameterDictionary InitializeParameters()
        {
            // "Member Count" accepts a plain number or a numeric expression and starts out as the
            // static number 0.
            return new Tools.Collections.ParameterDictionary
            {
                new Parameterization.Parameter(this,
                                               "Start Member",
                                               Parameterization.ParameterValueTypes.MemberExpression,
                                               false),
                new Parameterization.Parameter(this,
                                               "Member Count",
                                               Parameterization.ParameterValueTypes.Number |
                                               Parameterization.ParameterValueTypes.NumericExpression,
                                               false,
                                               (StaticNumber)0)
            };
        }

        // Returns the name of the parameters that determine this instance's dimensionality.
        protected override StringCollection GetParametersThatDefineDimensionality()
        {
            // Only the start member decides dimensionality and levels; the count never does.
            return new StringCollection { "Start Member" };
        }

        // Returns the name of the parameters that determine this instance's levels.
        protected override StringCollection GetParametersThatDefineLevels()
        {
            return new StringCollection { "Start Member" };
        }

        // Returns the name of the parameters that determine this instance's scope.
        protected override StringCollection GetParametersThatDefineScope()
        {
            // No parameter defines scope, so no parameter change makes the scope be worked out
            // again.
            return new StringCollection {};
        }

        // Determines the value of bubbled up data source property of the slicer's expression.
        protected override DataSource DetermineSlicerDataSource()
        {
            if (Parameters["Start Member"].IsAssigned)
            {
                // Assumes the assigned start member is a member expression; any other value makes
                // the cast yield null and the access throw.
                return (Parameters["Start Member"].Value.AsIAssignable as Calculations.IMemberExpression).ParentDimension.ParentDataSource;
            }

            return null;
        }

        // Evaluates and returns the dimensionality of this expression.
        protected override IDimension DetermineSlicerDimensionality()
        {
            if (Parameters["Start Member"].IsAssigned)
            {
                return (Parameters["Start Member"].Value.AsIAssignable as Calculations.IMemberExpression).ParentDimension;
            }

            return null;
        }

        // Evaluates and returns the collection of levels of the returned slicer, that this filter slices on.
        protected override Tools.Collections.LevelDictionary DetermineSlicerLevels()
        {
            // The result always holds exactly one level, the start member's own, and reads the
            // start member without checking that it is assigned.
            return new Tools.Collections.LevelDictionary
            {
                (Parameters["Start Member"].Value.AsIAssignable as Calculations.IMemberExpression).ParentLevel
            };
        }

        #region ISlicer Members

        /// <summary>
        /// Gets the parameter that the user selects the expression to be sliced on.
        /// </summary>
        public override Parameterization.Parameter InputParameter
        {
            get
            {
                // There is no input slicer; the set is built from the start member alone.
                return null;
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
            get { return "After"; }
        }
        #endregion
    }
}
