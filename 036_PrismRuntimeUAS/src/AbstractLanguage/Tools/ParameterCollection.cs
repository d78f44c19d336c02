namespace Prism.Runtime.UAS.AbstractLanguage.Tools
{
    using System;
    using System.Collections;
    using Prism.Runtime.Common.Collections;

    /// <summary>
    /// A mid-level class that will be used by outside code like DDG and UI Editor.
    /// </summary>
    public class ParameterCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        /// <summary>
        /// The storage list is created here, so the base class uses an ArrayList.
        /// </summary>
        public ParameterCollection() : base()
        {
            list = new ArrayList();
        }

        /// <summary>
        /// Adds a parameter to the collection.
        /// </summary>
        /// <param name="parameter">Parameter to be added.</param>
        public void Add(Parameter parameter)
        {
            // Adding, removing and lookups are all handed to the base class; this type only
            // narrows them to Parameter.
            BAdd(parameter);
        }

        /// <summary>
        /// Inserts a parameter to the collection at the specified index.
        /// </summary>
        /// <param name="index">Index of the parameter.</param>
        /// <param name="parameter">Parameter to be inserted.</param>
        public void Insert(int index, Parameter parameter)
        {
            BInsert(index, parameter);
        }

        /// <summary>
        /// Removes a parameter from the collection.
        /// </summary>
        /// <param name="parameter">Parameter to be removed.</param>
        public void Remove(Parameter parameter)
        {
            BRemove(parameter);
        }

        /// <summary>
        /// Removes a parameter at the specified index from the collection.
        /// </summary>
        /// <param name="index">The index of the parameter to be removed.</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Clears the collection of the parameters.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        /// <summary>
        /// Gets the index of the specified parameter.
        /// </summary>
        /// <param name="parameter">The specified parameter.</param>
        /// <returns>A zero-based index of the parameter in the collection if found; otherwise, -1.</returns>
        public int IndexOf(Parameter parameter)
        {
            return BIndexOf(parameter);
        }

        /// <summary>
        /// Determines whether the collection contains the specified parameter.
        /// </summary>
        /// <param name="parameter">The specified parameter.</param>
        /// <returns>True if the parameter is contained in the collection; otherwise, false.</returns>
        public bool Contains(Parameter parameter)
        {
            return BContains(parameter);
        }

        /// <summary>
        /// Gets the value of the specified parameter
        /// </summary>
        public Parameter this[int index]
        {
            // return the value of the referenced element
            get { return this.BGetElementAt(index) as Parameter; }
        }
    }
}
