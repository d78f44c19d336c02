/*
 * Keyed, ordered collection of MemberAttributeValue objects that only this assembly can fill or
 * clear, while outside callers can look items up by position or by key. Each value's key is its
 * UniqueName, so the string overloads and the string indexer match unique names, whatever their
 * parameter is called.
 */
using System.Collections;

using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data
{
	public sealed class MemberAttributeValueReadOnlyCollection : DictionaryBase
	{
		internal MemberAttributeValueReadOnlyCollection()
		{
			list      = new System.Collections.ArrayList();
			hashtable = new System.Collections.Hashtable();
		}

		internal void Add(MemberAttributeValue memberAttributeValue)
		{
			BAdd(memberAttributeValue);
		}

		internal void Clear()
		{
			BClear();
		}

		public bool Contains(MemberAttributeValue memberAttributeValue)
		{
			return BContains(memberAttributeValue);
		}

		public bool Contains(string memberAttributeName)
		{
			return BContainsKey(memberAttributeName);
		}

		public int IndexOf(MemberAttributeValue memberAttributeValue)
		{
			return BIndexOf(memberAttributeValue);
		}			

		public int IndexOf(string memberAttributeName)
		{
			return BIndexOfKey(memberAttributeName);
		}			

		public MemberAttributeValue this[int index]
		{
			get
			{
				// Returns null rather than throwing when the stored element is not a
				// MemberAttributeValue.
				return (BGetElementAt(index) as MemberAttributeValue);
			}
		}

		public MemberAttributeValue this[string uniqueName]
		{
			get
			{
				return (BGetElementByKey(uniqueName) as MemberAttributeValue);
			}
		}
	}
}
