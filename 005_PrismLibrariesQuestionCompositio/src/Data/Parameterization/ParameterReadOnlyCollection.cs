/*
 * Holds parameters both in an ordered list and in a name-keyed hashtable kept by DictionaryBase.
 * Callers can read them by position or by name. Adding, removing and clearing are internal, so
 * outside code only reads the collection.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    public class ParameterReadOnlyCollection
        : DictionaryBase,
          IEnumerable<Parameter>
    {
        #region --> Constructor ...........................................................

        /// <summary>
        /// Creates the base class's list and hashtable. Every B-prefixed base call and TryGetValue
        /// depend on these fields being set here.
        /// </summary>
        internal ParameterReadOnlyCollection()
        {
            this.list = new ArrayList();
            this.hashtable = new Hashtable();
        }

        #endregion


        #region --> Internal Methods ......................................................

        internal void Add(Parameter parameter)
        {
            this.BAdd(parameter);
        }

        internal void Remove(Parameter parameter)
        {
            this.BRemove(parameter);
        }

        internal void Clear()
        {
            this.BClear();
        }
        
        #endregion


        #region --> Public Methods ........................................................

        /// <summary>
        /// Enumerates the list in its stored order. OfType skips any element that is not a
        /// Parameter, including nulls.
        /// </summary>
        IEnumerator<Parameter> IEnumerable<Parameter>.GetEnumerator()
        {
            return list.OfType<Parameter>().GetEnumerator();
        }

        public bool Contains(Parameter parameter)
        {
            return this.BContains(parameter);
        }

        public bool Contains(string parameterName)
        {
            return this.BContainsKey(parameterName);
        }

        public int IndexOf(Parameter parameter)
        {
            return this.BIndexOf(parameter);
        }

        public int IndexOf(string parameterName)
        {
            return this.BIndexOfKey(parameterName);
        }

        /// <summary>
        /// Reads the Hashtable directly. The as cast yields null both for a missing name and for a
        /// non-Parameter entry, so both cases return false; a null name makes the Hashtable indexer
        /// throw.
        /// </summary>
        public bool TryGetValue(string name, out Parameter value)
        {
            value = hashtable[name] as Parameter;
            return (value != null);
        }
        
        #endregion


        #region --> Public Properties .....................................................

        /// <summary>
        /// The as cast turns a non-Parameter element into null instead of throwing.
        /// </summary>
        public Parameter this[int index]
        {
            get { return this.BGetElementAt(index) as Parameter; }
        }

        public Parameter this[string parameterName]
        {
            get { return this.BGetElementByKey(parameterName) as Parameter; }
        }

        #endregion
    }
}
