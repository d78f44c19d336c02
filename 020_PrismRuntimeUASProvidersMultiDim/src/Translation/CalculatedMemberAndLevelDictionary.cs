/*
 * Keeps CalculatedMemberAndLevel pairs in a base class that holds both an ordered list and a
 * hashtable, and wraps its B-prefixed operations in typed methods. Element overloads work on the
 * pair object itself; string overloads pass a calculated member name to the key-based operations,
 * which matches the Key each pair returns.
 */
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	/// <summary>
	///		Base class for collections of calculated member and level.
	/// </summary>
	internal sealed class CalculatedMemberAndLevelDictionary: DictionaryBase
	{
		public CalculatedMemberAndLevelDictionary ()
		{
			this.list = new System.Collections.ArrayList(); 
			this.hashtable = new System.Collections.Hashtable();
			// Set to false here, while the other collections in this namespace leave the base
			// class's setting as it is.
			this.caseSensitive = false;
		}

		public void Add(CalculatedMemberAndLevel cml)
		{
			this.BAdd(cml);
		}

		public void Clear()
		{
			this.BClear();
		}

		public void RemoveAt(int index)
		{
			this.BRemoveAt(index);
		}

		public void Remove(CalculatedMemberAndLevel cml)
		{
			this.BRemove(cml); 
		}

		public void Remove(string calculatedMemberName)
		{
			this.BRemoveKey(calculatedMemberName);
		}

		public bool Contains(CalculatedMemberAndLevel cml)
		{
			return this.BContains(cml);
		}

		public bool Contains(string calculatedMemberName)
		{
			return this.BContainsKey(calculatedMemberName); 
		}

		public int IndexOf(CalculatedMemberAndLevel cml)
		{
			return this.BIndexOf(cml); 
		}

		public int IndexOf(string calculatedMemberName)
		{
			return this.BIndexOfKey(calculatedMemberName);
		}

		/// <summary>
		/// The as cast yields null rather than throwing if the stored element is not a
		/// CalculatedMemberAndLevel.
		/// </summary>
		public CalculatedMemberAndLevel this [int index]
		{
			get { return this.BGetElementAt(index) as CalculatedMemberAndLevel; }
		}

		public CalculatedMemberAndLevel this [string calculatedMemberName]
		{
			get { return this.BGetElementByKey(calculatedMemberName) as CalculatedMemberAndLevel; }
		}


	} // CalculatedMemberAndLevelDictionary

} // namespace
