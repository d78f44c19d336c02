using System.Collections;

using Prism.Libraries.QuestionComposition.Serialization;

using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Metadata
{
    /// <summary>
    /// Stores MetaDataLevels, querying by name.
    /// </summary>
    //*************************************************************
    public class MetaDataLevelDictionary : DictionaryBase, ISerializableEnumerator
        //*************************************************************
    {
        //**********************************
        public MetaDataLevelDictionary()
        //**********************************
        {
            list = new ArrayList();
            hashtable = new Hashtable();
            // Level keys are compared without regard to case.
            caseSensitive = false;
        }

        /// <summary>
        /// Add an element into the dictionary.
        /// </summary>
        /// <param name="level">Element to add.</param>
        //********************************************
        internal void Add(MetaDataLevel level)
        //********************************************
        {
            BAdd(level);
        }


        /// <summary>
        /// Remove an element from the dictionary
        /// </summary>
        /// <param name="level">Element to remove.</param>
        //*************************************************
        internal void Remove(MetaDataLevel level)
            //*************************************************
        {
            BRemove(level);
        }


        /// <summary>
        /// Remove an element from the dictionary
        /// </summary>
        /// <param name="baseColumn">BaseColumn of the element to remove.</param>
        //*****************************************
        internal void Remove(string baseColumn)
        //*****************************************
        {
            BRemoveKey(baseColumn);
        }


        /// <summary>
        /// Remove an element from the dictionary
        /// </summary>
        /// <param name="index">Position index of the element to remove.</param>
        //*******************************************
        internal void RemoveAt(int index)
        //*******************************************
        {
            BRemoveAt(index);
        }


        /// <summary>
        /// Clears the dictionary of all elements.
        /// </summary>
        //*************
        internal void Clear()
        //*************
        {
            BClear();
        }


        /// <summary>
        /// Indicates if an element is contained by 
        /// the dictionary.
        /// </summary>
        /// <param name="level">Element to look for.</param>
        /// <returns>True if the element is contained in the dictionary.
        /// False in other case.</returns>
        //**************************************************************
        public bool Contains(MetaDataLevel level)
            //**************************************************************
        {
            return BContains(level);
        }


        /// <summary>
        /// Indicates if a key is present as a level key
        /// baseColumn in the dictionary.
        /// </summary>
        /// <param name="key">Name to look for.</param>
        /// <returns>True when the may name is found in the dictionary.
        /// False other case.</returns>
        //*************************************************
        public bool Contains(string key)
            //*************************************************
        {
            return BContainsKey(key);
        }


        /// <summary>
        /// Position in the dictionary of the element.
        /// </summary>
        /// <param name="level">Element to look up.</param>
        /// <returns>The position of the element. -1 if
        /// the element isn't found.</returns>
        //************************************************
        public int IndexOf(MetaDataLevel level)
        //************************************************
        {
            return BIndexOf(level);
        }

        //****************************************
        public MetaDataLevel this[int index]
        //****************************************
        {
            get { return BGetElementAt(index) as MetaDataLevel; }
        }

        //***************************************
        public MetaDataLevel this[string key]
        //***************************************
        {
            get { return BGetElementByKey(key) as MetaDataLevel; }
        }


        //***********************************************************
        ISerializable ISerializableEnumerator.this[int index]
            //***********************************************************
        {
            // This exposes the levels as ISerializable elements so serializers can walk them by
            // index.
            get { return this[index]; }
        } //ISerializableEnumerator.this

        //***********************************************************
        int ISerializableEnumerator.Count
            //***********************************************************
        {
            get { return base.Count; }
        } //ISerializableEnumerator.Count

    }
}
