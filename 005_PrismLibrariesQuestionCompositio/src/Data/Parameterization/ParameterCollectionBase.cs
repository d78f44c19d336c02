using System;
using System.Collections;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
	/// <summary>
	/// Keeps two stores, a list for order and a hashtable for lookup. Derived classes must update
	/// both together so that Count, indexing and Contains agree.
	/// </summary>
	public abstract class ParameterCollectionBase
    {
        #region --> Protected Fields .......................................................

        protected ArrayList _List = new ArrayList();
        protected Hashtable _Hashtable = new Hashtable();

        #endregion

        #region --> Protected Constructor ..................................................

        protected ParameterCollectionBase()
		{ }

        #endregion

        #region --> Public Members .........................................................

        #region --> Methods ................................................................

        /// <summary>
        /// Searches for a specific Parameter and returns a bool value,
        /// indicating whether its present in the collection or not
        /// </summary>
        /// <param name="parameter">The Parameter you are searching for</param>
        /// <returns>A bool value indicating whether its present in the collection or not.</returns>
        public bool Contains(Parameter parameter)
        {
            // Contains and IndexOf use a linear search of the list with object equality, not a
            // lookup by name.
            return this._List.Contains(parameter);
        }

        /// <summary>
        /// Returns the zero based index/position of the parameter
        /// in the collection.
        /// </summary>
        /// <param name="parameter">Parameter to search for.</param>
        /// <returns>Zero based index/position of the parameter</returns>
        public int IndexOf(Parameter parameter)
        {
            // Returns -1 when the parameter is not in the collection.
            return this._List.IndexOf(parameter);
        }
        
        #endregion

        #region --> Properties .............................................................

        /// <summary>
        /// Gets the total number of parameters in the collection
        /// </summary>
        public int Count
        {
            get { return this._List.Count; }
        }

        /// <summary>
        /// Gets the Parameter from the collection found at the specified zero-based index
        /// </summary>
        /// <param name="index">Index where the parameter is located</param>
        /// <returns>Requested parameter</returns>
        public Parameter this[int index]
        {
            // An index out of range throws ArgumentOutOfRangeException, which comes from
            // ArrayList.
            get { return (Parameter)this._List[index]; }
        }

        #endregion

        #endregion
    }
}
