/*
 * Holds an ordered, keyed set of member attributes that only this assembly can fill or clear,
 * while any caller can read it by position or by string key. The constructor creates both stores
 * the base class works on, the list and the hashtable.
 */
using System.Collections;

using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data
{
	public sealed class MemberAttributeReadOnlyCollection : DictionaryBase
	{
		internal MemberAttributeReadOnlyCollection()
		{
			list      = new System.Collections.ArrayList();
			hashtable = new System.Collections.Hashtable();
		}

		internal void Add(MemberAttribute memberAttribute)
		{
			BAdd(memberAttribute);
		}

		internal void Clear()
		{
			BClear();
		}

		public bool Contains(MemberAttribute memberAttribute)
		{
            return BContains(memberAttribute);
		}

		public bool Contains(string memberAttributeName)
		{
            return BContainsKey(memberAttributeName);
		}

		public int IndexOf(MemberAttribute memberAttribute)
		{
            return BIndexOf(memberAttribute);
		}			

		public int IndexOf(string memberAttributeName)
		{
            return BIndexOfKey(memberAttributeName);
		}			

		public MemberAttribute this[int index]
		{
			get
			{
				// The 'as' cast returns null instead of throwing when the stored element is not a
				// MemberAttribute.
				MemberAttribute d = (BGetElementAt(index) as MemberAttribute);

				return d;
			}
		}

		public MemberAttribute this[string uniqueName]
		{
			get
			{
				MemberAttribute d = (BGetElementByKey(uniqueName) as MemberAttribute);
                
				return d;
			}
		}
	}
}
