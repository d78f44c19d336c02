/*
 * Keeps ParElementInfo entries both in insertion order and by the Key each element exposes. Only
 * this assembly can add, insert or clear entries; outside code can read by index or name and test
 * membership.
 */
using System.Collections;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Management
{
	public sealed class ParElementInfoDictionary : DictionaryBase
	{
		internal ParElementInfoDictionary()
		{
            this.list = new ArrayList();
            this.hashtable = new Hashtable();
            // Turns the base class's caseSensitive flag off before any entry is added.
            this.caseSensitive = false;
		}

		internal void Add(ParElementInfo elementInfo)
		{
			base.BAdd(elementInfo);
		}

        internal void InsertRange(int index, ParElementInfoDictionary elementInfos)
        {
            // Inserts the other dictionary's entries in their stored order, starting at index.
            base.BInsertRange(index, elementInfos.list);
        }

		internal void Clear()
		{
			base.BClear();
        }

        public bool Contains(ParElementInfo elementInfo)
        {
            return this.BContains(elementInfo);
        }

		public bool Contains(string elementName)
		{
			return base.BContainsKey (elementName);
		}

        public ParElementInfo this[int index]
		{
			get { return base.BGetElementAt(index) as ParElementInfo; }
		}

		public ParElementInfo this[string elementName]
		{
			get { return base.BGetElementByKey(elementName) as ParElementInfo; }
		}
	}
}
