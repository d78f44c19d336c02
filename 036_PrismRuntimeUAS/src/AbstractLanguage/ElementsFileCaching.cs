/*
 * Caches elements by Name (case-sensitive) and returns clones on lookup, so callers cannot change
 * the stored instances through the indexer. A list keeps the storage order for enumeration, which
 * yields the stored instances themselves.
 */
using System.Collections;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    public class ElementsFileCaching
    {
        private Hashtable oHashtable;
        private ArrayList oList;

        public ElementsFileCaching()
        {
            oHashtable=new Hashtable();
            oList=new ArrayList();
        }

        /// <summary>
        /// Storing a name that is already cached replaces the older element and moves the name to
        /// the end of the enumeration order. Hashtable rejects null keys, so an element whose Name
        /// was never set cannot be stored.
        /// </summary>
        public void Store(IElement element)
        {
            if (oHashtable.ContainsKey(element.Name))
            {
                IElement oPreviousElement = (IElement)oHashtable[element.Name];
                this.oList.Remove(oPreviousElement);
                this.oHashtable.Remove(element.Name);
            }
            oList.Add((IElement)element);
            oHashtable.Add(element.Name,(IElement)element);
        }

        /// <summary>
        /// Removes whatever element is cached under this element's name, which need not be the same
        /// instance.
        /// </summary>
        public void Remove(IElement element)
        {
            if (oHashtable.ContainsKey(element.Name))
            {
                IElement oPreviousElement = (IElement)oHashtable[element.Name];
                this.oList.Remove(oPreviousElement);
                this.oHashtable.Remove(element.Name);
            }
        }

        public void Remove(string elemntName)
        {
            if (oHashtable.ContainsKey(elemntName))
            {
                IElement oPreviousElement = (IElement)oHashtable[elemntName];                
                this.Remove(oPreviousElement);
            }
        }

        public void Clear()
        {
            oList.Clear();
            oHashtable.Clear();
        }

        /// <summary>
        /// Returns a fresh Clone on each call, or null for an unknown name. A cached object that is
        /// not an Element makes the cast throw.
        /// </summary>
        public IElement this[string elemntName]
        {
            get
            {
                IElement rVal=null;
                if (oHashtable[elemntName] != null)
                {
                    rVal = (IElement) ((Element) this.oHashtable[elemntName]).Clone();
                }
                return rVal;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return oList.GetEnumerator();
        }
    }
}
