/*
 * Defines the Exception slicer, built from two slicer parameters, From and Exception. Its data
 * source and dimension come from From when it is assigned and otherwise from Exception. Its levels
 * are always copied from From, and only From decides IsValid.
 */
using System.Collections.Specialized;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
    /// <summary>
    /// Unlike the other slicers here, this class is not sealed.
    /// </summary>
    public class ExceptionSlicer : SlicerBase
    {
        public ExceptionSlicer() { }

        /// <summary>
        /// Chains to the parameterless constructor, then stores the unique id and sets the
        /// dimensionality straight from the given dimension.
        /// </summary>
        internal ExceptionSlicer(UalClient.UalSession session, IDimension dimension, string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
            SetDimensionality(dimension);
        }

        protected override Tools.Collections.ParameterDictionary InitializeParameters()
        {
            // Only two parameters exist, and both hold slicers.
            return new Tools.Collections.ParameterDictionary
            {
                new Parameterization.Parameter(this,
                                               "From",
                                               Parameterization.ParameterValueTypes.Slicer,
                                               false),
                new Parameterization.Parameter(this,
                                               "Exception",
                                               Parameterization.ParameterValueTypes.Slicer,
                                               false)
            };
        }

        protected override StringCollection GetParametersThatDefineDimensionality()
        {
            // Both slicers affect dimensionality.
            return new StringCollection { "From", "Exception" };
        }

        protected override StringCollection GetParametersThatDefineLevels()
        {
            // Only From defines levels, which matches DetermineSlicerLevels ignoring Exception.
            return new StringCollection { "From" };
        }

        protected override StringCollection GetParametersThatDefineScope()
        {
            // No parameter defines scope.
            return new StringCollection {};
        }

        protected override DataSource DetermineSlicerDataSource()
        {
            // The direct casts throw for a value that is not an ISlicer instead of producing null.
            // Exception is consulted only when From is unassigned.
            if (Parameters["From"].IsAssigned)
            {
                var _from = (ISlicer)Parameters["From"].Value.AsIAssignable;
                return _from.Dimensionality.ParentDataSource;
            }

            if (Parameters["Exception"].IsAssigned)
            {
                var _slicer = (ISlicer)Parameters["Exception"].Value.AsIAssignable;
                return _slicer.Dimensionality.ParentDataSource;
            }

            return null;
        }

        protected override IDimension DetermineSlicerDimensionality()
        {
            // The precedence is the same as for the data source: From's dimension, then
            // Exception's, and otherwise null.
            if (Parameters["From"].IsAssigned)
            {
                var _from = (ISlicer)Parameters["From"].Value.AsIAssignable;
                return _from.Dimensionality;
            }

            if (Parameters["Exception"].IsAssigned)
            {
                var _slicer = (ISlicer)Parameters["Exception"].Value.AsIAssignable;
                return _slicer.Dimensionality;
            }

            return null;
        }

       protected override Tools.Collections.LevelDictionary DetermineSlicerLevels()
       {
           // Levels are copied from From in index order, and the Exception slicer contributes
           // none.
           var _levels = new Tools.Collections.LevelDictionary();
           var _from = Parameters["From"].Value.AsIAssignable as ISlicer;

           for (int i = 0; i < _from.GetLevels().Count; i++)
           {
               _levels.Add(_from.GetLevels()[i]);
           }

           return _levels;
       }

       /// <summary>
       /// Gets the parameter that the user selects the expression to be sliced on.
       /// </summary>
       public override Parameterization.Parameter InputParameter
       {
           get
           {
               // From is the input slicer seen through ISlicer.
               return Parameters["From"];
           }
       }

       #region IValidatable Members

       /// <summary>
       /// Gets a value indicating whether this instance has all of its required parameters assigned.
       /// </summary>
       public override bool IsValid
       {
           get
           {
               // Validity depends only on From, so an instance with only Exception assigned
               // reports itself invalid.
               return Parameters["From"].IsAssigned;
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
           // The name is the constant "Exception".
           get { return "Exception"; }
       }
        #endregion
    }
}
