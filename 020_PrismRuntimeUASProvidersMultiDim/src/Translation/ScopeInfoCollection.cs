/*
 * Typed wrapper over the list-and-hashtable base class for ScopeInfo records. Add and Insert put
 * records into the collection, object overloads search by record, and string overloads pass a
 * dimension identifier to the key lookups, which ScopeInfo answers with its dimension's UniqueID.
 */
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal class ScopeInfoCollection: DictionaryBase
	{
		public ScopeInfoCollection() 
		{
			this.list = new System.Collections.ArrayList(); 
			this.hashtable = new System.Collections.Hashtable();
		}

		public void Add(ScopeInfo  scopeInfo)
		{ 
			this.BAdd(scopeInfo); 
		}

		public void Insert(int index, ScopeInfo scopeInfo)
		{ 
			this.BInsert(index, scopeInfo); 
		}

		public void Clear()
		{
			this.BClear(); 
		}

		public int IndexOf(ScopeInfo scopeInfo) 
		{ 
			return this.BIndexOf(scopeInfo); 
		}

		public int IndexOf(string dimensionUniqueName) 
		{
			return this.BIndexOfKey(dimensionUniqueName); 
		}

		public bool Contains(ScopeInfo scopeInfo)
		{
			return this.BContains(scopeInfo);
		}

		public bool Contains(string dimensionUniqueName)
		{
			return this.BContainsKey(dimensionUniqueName); 
		}


		public ScopeInfo this [int index] 
		{
			get { return this.BGetElementAt(index) as ScopeInfo; }
		}

		/// <summary>
		/// Returns null through the as cast when the stored element is not a ScopeInfo.
		/// </summary>
		public ScopeInfo this [string dimensionUniqueName]
		{
			get { return this.BGetElementByKey(dimensionUniqueName) as ScopeInfo; }
		}

	} // ScopeInfoCollection

} // namespace
