using System;
using System.Collections;

using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;


namespace Prism.Libraries.QuestionComposition.Metadata
{
	/// <summary>
	/// Stores MetaDataDimensions, querying with its baseColumn.
	/// </summary>
	//**************************************************************
    public class MetaDataDimensionDictionary : DictionaryBase
	//**************************************************************
	{
        /// <summary>
        /// The definition that owns the dimensions.
        /// </summary>
        private MetaDataDefinition definition;

        //*********************************************************
        internal MetaDataDimensionDictionary(MetaDataDefinition definition)
            : this()
        //*********************************************************
        {
            // The owning definition is kept only for reference. Adding elements does not use it.
            this.definition = definition;
        }


		//******************************
		public MetaDataDimensionDictionary()
			//******************************
		{
			list = new ArrayList();
			hashtable = new Hashtable();
			// Keys are matched without regard to case, so two dimensions whose keys differ only in
			// case collide.
			caseSensitive = false;
		}

		/// <summary>
		/// Add an element into the dictionary.
		/// </summary>
		/// <param name="dimension">Element to add.</param>
		//***************************************************
		internal void Add(MetaDataDimension dimension)
		//***************************************************
		{
			BAdd(dimension);
		}

		/// <summary>
		/// Add a range of elements into the dictionary.
		/// </summary>
		/// <param name="dimensions">Elements to add.</param>
		//***************************************************
		internal void AddRange(MetaDataDimensionDictionary dimensions)
		//***************************************************
		{
			if(dimensions == null)
				return;

			// Appending at the current count keeps insertion order. The elements are shared, not
			// copied.
			BInsertRange(base.Count, dimensions.list);
		}

		/// <summary>
		/// Insert a range of elements into the dictionary at a position.
		/// </summary>
		/// <param name="dimensions">Elements to insert.</param>
		/// <param name="index">Position where to insert.</param>
		//***************************************************
		internal void InsertRange(int index, MetaDataDimensionDictionary dimensions)
		//***************************************************
		{
			if(dimensions == null)
				return;

			BInsertRange(index, dimensions.list);
		}
		/// <summary>
		/// Remove an element from the dictionary
		/// </summary>
		/// <param name="dimension">Element to remove.</param>
		//*************************************************
		internal void Remove(MetaDataDimension dimension)
			//*************************************************
		{
			BRemove(dimension);
		}


		/// <summary>
		/// Remove an element from the dictionary
		/// </summary>
		/// <param name="baseColumn">BaseColumn of the element to remove.</param>
		//*************************************************
		internal void Remove(String baseColumn)
		//*************************************************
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
		/// <param name="dimension">Element to look for.</param>
		/// <returns>True if the element is contained in the dictionary.
		/// False in other case.</returns>
		//**************************************************************
		public bool Contains(MetaDataDimension dimension)
			//**************************************************************
		{
			return BContains(dimension);
		}


		/// <summary>
		/// Indicates if a baseColumn is present as a Definition baseColumn in the 
		/// dictionary.
		/// </summary>
		/// <param name="baseColumn">BaseColumn to look for.</param>
		/// <returns>True when the name is found in the dictionary.
		/// False other case.</returns>
		//*************************************************
		public bool Contains(String baseColumn)
			//*************************************************
		{
			return BContainsKey(baseColumn);
		}


		/// <summary>
		/// Get the position in the dictionary of the element.
		/// </summary>
		/// <param name="dimension">Element to look up.</param>
		/// <returns>The position of the element. -1 if
		/// the element isn't found.</returns>
		//**********************************************************
		public int IndexOf(MetaDataDimension dimension)
			//**********************************************************
		{
			return BIndexOf(dimension);
		}


		/// <summary>
		/// Get the position in the dictionary of the element by their name.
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
		public MetaDataDimension this[int index]
			//****************************************
		{
			get { return BGetElementAt(index) as MetaDataDimension; }
		}


		/// <summary>
		/// Indexer to obtain an element by its BaseColumn.
		/// </summary>
        /// <param name="baseColumn">Column used in the database.</param>
		//****************************************************
		public MetaDataDimension this[String baseColumn]
			//****************************************************
		{
			get { return BGetElementByKey(baseColumn) as MetaDataDimension; }
		}

	}
}
