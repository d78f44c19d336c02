/*
 * Keeps an ordered collection of MetaDataMeasure objects that can also be looked up by a string
 * key, built on the base DictionaryBase, whose B-prefixed methods every operation here forwards
 * to. Adding and removing are internal, while lookups, index searches and the two indexers are
 * public. The constructor sets up the base's list, its hashtable and a false caseSensitive flag.
 * The explicit ISerializableEnumerator members expose the same items and count by position, so a
 * serializer walks the measures in list order.
 */
using System;
using System.Collections;

namespace Prism.Libraries.QuestionComposition.Metadata
{
	/// <summary>
	/// Summary description for MetaDataMeasureDictionary.
	/// </summary>
	public class MetaDataMeasureDictionary : Prism.Runtime.Common.Collections.DictionaryBase, Prism.Libraries.QuestionComposition.Serialization.ISerializableEnumerator
	{
		public MetaDataMeasureDictionary()
		{
			// The list keeps insertion order for positional access, and the hashtable serves the
			// string-key lookups.
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
		}

		#region internal operations

		internal void Add(MetaDataMeasure measure)
		{
			BAdd(measure);
		}

		internal void AddRange(MetaDataMeasureDictionary range)
		{
			// Inserting at the current Count appends the other dictionary's items at the end, in
			// their order; range must not be null.
			BInsertRange(Count, range.list);
		}

		internal void Remove(MetaDataMeasure measure)
		{
			BRemove(measure);
		}

		internal void Remove(string baseColumn)
		{
			BRemoveKey(baseColumn);
		}

		internal void RemoveAt(int index)
		{
			BRemoveAt(index);
		}

		internal void Clear()
		{
			BClear();
		}

		#endregion

		#region public operations
		public bool Contains(MetaDataMeasure measure)
		{
			return BContains(measure);
		}

		public bool Contains(string baseColumn)
		{
			return BContainsKey(baseColumn);
		}

		/// <summary>
		/// This methods retrieves true if this set of measures contains this specific column name as a real column
		/// </summary>
		/// <param name="columnName">The column name to search for</param>
		/// <returns>True or false</returns>
		public bool ContainsRealColumn(string columnName)
		{			
			// A null name never matches any measure, so it returns false before any comparison.
			if(columnName == null)
				return false;

			// Both sides are lowercased, so the match ignores case: for example "Sales" matches a
			// real column "SALES".
			columnName = columnName.ToLower();

			// Linear scan over all measures, because real columns are not the dictionary's key.
			for(int i = 0; i < Count; i++)
			{
				if(columnName == this[i].GetRealColumn().ToLower())
					return true;
			}

			return false;
		}

		public int IndexOf(MetaDataMeasure measure)
		{
			return BIndexOf(measure);
		}

		public int IndexOf(string name)
		{
			return BIndexOfKey(name);
		}

		#endregion

		#region public properties

		public MetaDataMeasure this[int index]
		{
			get
			{
				// The "as" cast gives null if the stored element is not a MetaDataMeasure.
				return BGetElementAt(index) as MetaDataMeasure;
			}
		}

		public MetaDataMeasure this[string baseColumn]
		{
			get
			{
				return BGetElementByKey(baseColumn) as MetaDataMeasure;
			}
		}
		#endregion

		#region ISerializableEnumerator members

		Prism.Libraries.QuestionComposition.Serialization.ISerializable Prism.Libraries.QuestionComposition.Serialization.ISerializableEnumerator.this[int index]
		{
			get
			{
				// Delegates to the public indexer so serialization sees the same order as callers.
				return this[index];
			}
		}

		int Prism.Libraries.QuestionComposition.Serialization.ISerializableEnumerator.Count
		{
			get
			{
				return Count;
			}
		}

		#endregion
	}
}
