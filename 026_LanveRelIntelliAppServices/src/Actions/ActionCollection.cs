/*
 * ActionCollection is a typed list of actions over the base class's ArrayList storage, exposing
 * add, remove, search and indexed read.
 */
using Prism.Runtime.Common.Collections;
using System.Collections;

namespace LanveRel.IntelliAppServices.Actions
{
    public class ActionCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        public ActionCollection()
        {
            list = new ArrayList();
        }
        /// <summary>
        /// A shallow copy: the new collection holds the same action instances in the same order,
        /// and a null source gives an empty collection.
        /// </summary>
        public ActionCollection(ActionCollection source)
            : this()
        {
            if (source != null)
            {
                for (int i = 0; i < source.Count; i++)
                {
                    Add(source[i]);
                }
            }
        }
        public void Add(ActionBase action)
        {
            BAdd(action);
        }
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }
        public void Remove(ActionBase action)
        {
            BRemove(action);
        }
        public int IndexOf(ActionBase action)
        {
            return BIndexOf(action);
        }
        public bool Contains(ActionBase action)
        {
            return BContains(action);
        }
        public bool IsEmpty
        {
            get
            {
                return Count == 0;
            }
        }
        /// <summary>
        /// Read-only indexer; an element that is not an ActionBase comes back as null because of
        /// the as cast.
        /// </summary>
        public ActionBase this[int index]
        {
            get { return BGetElementAt(index) as ActionBase; }
        }
    }
}
