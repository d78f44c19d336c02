#region Using directives

using System.Collections;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Collections;

#endregion

namespace Prism.Libraries.QuestionComposition.Tools.Collections
{
    /// <summary>
    /// Represents a collection of the Parameter objects.
    /// </summary>
    public class ParameterDictionary : Prism.Runtime.Common.Collections.DictionaryBase
    {
        #region Constructor

        /// <summary>
        /// Init the ParameterDictionary.
        /// </summary>
        public ParameterDictionary()
        {
            // Both stores must exist before use, because the base class keeps the list and the
            // hashtable together.
            list = new ArrayList();
            hashtable = new Hashtable();
        }

        /// <summary>
        /// Init the ParameterDictionary with a capacity
        /// </summary>
        /// <param name="capacity"></param>
        public ParameterDictionary(int capacity)
        {
            // The same capacity presizes both stores.
            list = new ArrayList(capacity);
            hashtable = new Hashtable(capacity);
        }

        #endregion

        #region Method

        #region Manipulation

        /// <summary>
        /// Add a Paramaeter into the ParameterDictionary.
        /// </summary>
        /// <param name="parameter">The Paramaeter that you want add.</param>
        public void Add(Parameter parameter)
        {
            BAdd(parameter);
        }

        /// <summary>
        /// Remove a parameter from a ParameterDictionary.
        /// </summary>
        /// <param name="parameter">The parameter that you want to remove.</param>
        public void Remove(Parameter parameter)
        {
            BRemove(parameter);
        }

        /// <summary>
        /// Remove a parameter from a ParameterDictionary via its unique name.
        /// </summary>
        /// <param name="parameterUniqueName">The parameter's unique name that you want to remove.</param>
        public void Remove(string parameterUniqueName)
        {
            BRemoveKey(parameterUniqueName);
        }

        /// <summary>
        /// Remove a parameter from a ParameterDictionary with it specific index.
        /// </summary>
        /// <param name="index">The specific index from the parameterDictionary.</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Remove a range of parameters from a specific index of a ParameterDictionary.
        /// </summary>
        /// <param name="index">The specific start index from a ParameterDictionary.</param>
        /// <param name="count">The range of the parameters from a ParameterDictionary.</param>
        public void RemoveRange(int index, int count)
        {
            BRemoveRange(index, count);
        }

        /// <summary>
        /// Insert a parameter into a ParameterDictionary.
        /// </summary>
        /// <param name="index">The specific index.</param>
        /// <param name="parameter">The parameter that you want to insert.</param>
        public void Insert(int index, Parameter parameter)
        {
            BInsert(index, parameter);
        }

        /// <summary>
        /// Inser a ParameterDictioanry into a specific index of a current ParameterDictionary.
        /// </summary>
        /// <param name="index">The specific index.</param>
        /// <param name="pd">The ParameterDictionary that you want to insert.</param>
        public void InsertRange(int index, ParameterDictionary pd)
        {
            // Only the other dictionary's list is handed over, so a null dictionary throws here.
            BInsertRange(index, pd.list);
        }

        /// <summary>
        /// Replace a old parameter with a new parameter.
        /// </summary>
        /// <param name="oldParameter">The old parameter.</param>
        /// <param name="newParameter">The new parameter.</param>
        public void Replace(Parameter oldParameter, Parameter newParameter)
        {
            BReplace(oldParameter, newParameter);
        }

        #endregion

        #region Information

        /// <summary>
        /// Check whether current parameters are contained in the ParameterDictionary or not.
        /// </summary>
        /// <param name="parameter">The specific parameter that you want to check.</param>
        /// <returns>The boolean value about whether current parameters are contained in the ParameterDictionary or not.</returns>
        public bool Contains(Parameter parameter)
        {
            return BContains(parameter);
        }

        /// <summary>
        /// Check whether current parameters are contained in the ParameterDictionary with a specific parameter uniqueName or not.
        /// </summary>
        /// <param name="parameterUniqueName">The specific parameter unique Name that you want to check.</param>
        /// <returns>The boolean value about whether current parameters are contained in the ParameterDictionary with a specific parameter uniqueName or not.</returns>
        public bool Contains(string parameterUniqueName)
        {
            return BContainsKey(parameterUniqueName);
        }

        /// <summary>
        /// Return the specific index of a specific parameter.
        /// </summary>
        /// <param name="parameter">The specific parameter.</param>
        /// <returns>The specific index of a specific parameter.</returns>
        public int IndexOf(Parameter parameter)
        {
            return BIndexOf(parameter);
        }

        #endregion

        #region Copy

        /// <summary>
        /// Clone the current ParameterDictionary to a new ParameterDictionary.
        /// </summary>
        /// <returns>A new ParameterDictionary.</returns>
        public ParameterDictionary Clone()
        {
            // Presized to the current count so the clone is filled without growing.
            ParameterDictionary pd = new ParameterDictionary(Count);
            BClone(pd);
            return pd;
        }

        /// <summary>
        /// Get a specific range of parameters to a new ParameterDictionary from the old parameter.
        /// </summary>
        /// <param name="index">The specific index of the parameter.</param>
        /// <param name="count">The specific count of the parameters.</param>
        /// <returns>A new ParameterDictionary</returns>
        public ParameterDictionary GetRange(int index, int count)
        {
            // Presized to the requested count, which assumes the range is valid.
            ParameterDictionary pd = new ParameterDictionary(count);
            BGetRange(index, count, pd);
            return pd;
        }

        #endregion

        #region Clear

        /// <summary>
        /// Clear the current ParameterDictionary.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        #endregion

        #endregion

        #region Property

        /// <summary>
        /// Return a parameter via its specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <returns>Return a parameter via its specific index.</returns>
        public Parameter this[int index]
        {
            get
            {
                // The "as" cast gives null when the element is not a Parameter.
                return BGetElementAt(index) as Parameter;
            }
            set
            {
                BSetElementAt(index, value);
            }
        }

        /// <summary>
        /// Return a parameter via its specific parameter Unique name.
        /// </summary>
        /// <param name="parameterUniqueName">Specific parameter unique Name.</param>
        /// <returns>Return a parameter via its specific parameter Unique name.</returns>
        public Parameter this[string parameterUniqueName]
        {
            get
            {
                // Lookup is by unique name, with the same null result on a type mismatch.
                return BGetElementByKey(parameterUniqueName) as Parameter;
            }
        }

        #endregion
    }
}
