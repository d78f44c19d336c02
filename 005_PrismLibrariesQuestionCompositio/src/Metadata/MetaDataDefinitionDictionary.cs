using System;
using System.Collections;

using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Metadata
{
    /// <summary>
    /// Stores MetaDataDefinition, querying by name.
    /// </summary>
    //*************************************************************
    public class MetaDataDefinitionDictionary : DictionaryBase
        //*************************************************************
    {
        //**********************************
        public MetaDataDefinitionDictionary()
        //**********************************
        {
            // Both the ordered list and the key index must be allocated before any B* base method
            // is called.
            list = new ArrayList();
            hashtable = new Hashtable();
        }


        /// <summary>
        /// Add an element into the dictionary.
        /// </summary>
        /// <param name="definition">Element to add.</param>
        //*********************************************
        public void Add(MetaDataDefinition definition)
        //*********************************************
        {
            // The element is indexed under its IDictionaryElement key, which is the definition's
            // Name.
            BAdd(definition);
        }


        /// <summary>
        /// Remove an element from the dictionary
        /// </summary>
        /// <param name="definition">Element to remove.</param>
        //*************************************************
        public void Remove(MetaDataDefinition definition)
        //*************************************************
        {
            BRemove(definition);
        }


        /// <summary>
        /// Remove an element from the dictionary
        /// </summary>
        /// <param name="index">Position index of the element to remove.</param>
        //*******************************************
        public void RemoveAt(int index)
        //*******************************************
        {
            BRemoveAt(index);
        }


        /// <summary>
        /// Clears the dictionary of all elements.
        /// </summary>
        //*************
        public void Clear()
        //*************
        {
            BClear();
        }


        /// <summary>
        /// Indicates if an element is contained by 
        /// the dictionary.
        /// </summary>
        /// <param name="definition">Element to look for.</param>
        /// <returns>True if the element is contained in the dictionary.
        /// False in other case.</returns>
        //**************************************************************
        public bool Contains(MetaDataDefinition definition)
        //**************************************************************
        {
            return BContains(definition);
        }


        /// <summary>
        /// Indicates if a name is present as a Definition name in the 
        /// dictionary.
        /// </summary>
        /// <param name="name">Name to look for.</param>
        /// <returns>True when the may name is found in the dictionary.
        /// False other case.</returns>
        //*************************************************
        public bool Contains(String name)
        //*************************************************
        {
            // The lookup is by definition Name. Case sensitivity is left at the base class
            // default, because this dictionary does not set caseSensitive.
            return BContainsKey(name);
        }


        /// <summary>
        /// Position in the dictionary of the element.
        /// </summary>
        /// <param name="definition">Element to look up.</param>
        /// <returns>The position of the element. -1 if
        /// the element isn't found.</returns>
        //**********************************************************
        public int IndexOf(MetaDataDefinition definition)
        //**********************************************************
        {
            return BIndexOf(definition);
        }


        /// <summary>
        /// Position in the dictionary of the element by their name.
        /// </summary>
        /// <param name="name">Name of the element to look up.</param>
        /// <returns>Position of the element. -1 if
        /// the element isn't found.</returns>
        //***********************************************
        public int IndexOf(String name)
        //***********************************************
        {
            return BIndexOfKey(name);
        }


        /// <summary>
        /// Indexer to obtain an element of the dictionary
        /// by its position.
        /// </summary>
        //****************************************
        public MetaDataDefinition this[int index]
        //****************************************
        {
            // The 'as' cast yields null, rather than throwing, if a non-definition element is ever
            // present.
            get { return BGetElementAt(index) as MetaDataDefinition; }
        }


        /// <summary>
        /// Indexer to obtain an element by its name.
        /// </summary>
        //****************************************************
        public MetaDataDefinition this[String name]
        //****************************************************
        {
            // A name with no entry is resolved by BGetElementByKey. This indexer only casts its
            // result.
            get { return BGetElementByKey(name) as MetaDataDefinition; }
        }

    }
}
