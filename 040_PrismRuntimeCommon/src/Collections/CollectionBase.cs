/*
 * Wraps a protected ArrayList in checked operations that subclasses expose under typed names, as
 * ColorCollection does. The methods that change the list first validate indexes and arguments,
 * then change the list, and only then raise OnModified with the collection and an Insert, Replace
 * or Remove kind, so a handler sees the new state. The list is never created here, so a subclass
 * has to assign it before any member is used. Count, enumeration and ToList all read that same
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Collections
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    public abstract class CollectionBase : IEnumerable
    {
        // METHODS
        #region GENERIC INTERNAL METHODS

        protected void BGetRange(int index, int count, CollectionBase c)
        {
            // The start index must lie in [0, Count), so on an empty list every call throws, even
            // one with a count of zero.
            if (index < 0)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            }
            if (index >= list.Count)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            }
            // This checks the last index of the range. Example: with Count 4, index 2 and count 3,
            // the last index is 4, which is not below 4, so it throws; with count 2 the last index
            // is 3 and the call passes.
            if (index + count - 1 >= list.Count)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.RangeOutOfBounds(index, index + count - 1, list.Count));
            }

            // Each element goes through c.BAdd, so c raises one Insert event per element. A count
            // of zero or less passes the checks and adds nothing.
            for (int i = index; i < index + count; i++)
            {
                c.BAdd(BGetElementAt(i));
            }
        }

        /// <summary>
        /// Adds this list's element references straight into target.list, bypassing BAdd. Target
        /// therefore raises no event, and any elements target already held stay ahead of the
        /// copies.
        /// </summary>
        protected void BClone(CollectionBase target)
        {
            for (int i = 0; i < list.Count; i++)
            {
                target.list.Add(list[i]);
            }
        }

        protected void BSetElementAt(int index, object element)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            }
            if (index >= list.Count)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            }
            if (element == null)
            {
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("element"));
            }

            // The event is raised after the assignment, so a handler that reads the collection
            // sees the new element.
            list[index] = element;
            if (OnModified != null)
            {
                OnModified(new CollectionEventArgs(this, ModificationType.Replace));
            }
        }

        protected void BAdd(object element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("element"));
            }

            list.Add(element);
            if (OnModified != null)
            {
                OnModified(new CollectionEventArgs(this, ModificationType.Insert));
            }
        }

        /// <summary>
        /// A null element returns quietly with no event. ArrayList.Remove drops only the first
        /// element that matches by Equals and does nothing when none matches, yet the Remove event
        /// below is still raised.
        /// </summary>
        protected void BRemove(object element)
        {
            if (element == null)
            {
                return;
            }

            list.Remove(element);
            if (OnModified != null)
            {
                OnModified(new CollectionEventArgs(this, ModificationType.Remove));
            }
        }

        protected void BRemoveAt(int index)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            }
            if (index >= list.Count)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            }

            list.RemoveAt(index);
            if (OnModified != null)
            {
                OnModified(new CollectionEventArgs(this, ModificationType.Remove));
            }
        }

        protected void BRemoveRange(int index, int count)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            }
            if (index >= list.Count)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            }
            if (index + count - 1 >= list.Count)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.RangeOutOfBounds(index, index + count - 1, list.Count));
            }

            // RemoveRange takes the whole range in one step, and one Remove event covers all of
            // it.
            list.RemoveRange(index, count);
            if (OnModified != null)
            {
                OnModified(new CollectionEventArgs(this, ModificationType.Remove));
            }
        }

        protected void BInsert(int index, object element)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            }
            // An index equal to Count is allowed and appends; only an index above Count throws.
            if (index > list.Count)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            }

            list.Insert(index, element);
            if (OnModified != null)
            {
                OnModified(new CollectionEventArgs(this, ModificationType.Insert));
            }
        }

        protected void BInsertRange(int index, ICollection c)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            }
            if (index > list.Count)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            }

            // The items of c go in at index in their own order, and a single Insert event covers
            // the whole batch.
            list.InsertRange(index, c);
            if (OnModified != null)
            {
                OnModified(new CollectionEventArgs(this, ModificationType.Insert));
            }
        }

        protected void BReplace(object newElement, object oldElement)
        {
            if (newElement == null)
            {
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("newElement"));
            }
            if (oldElement == null)
            {
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("oldElement"));
            }

            // IndexOf finds the first element equal to oldElement by Equals, so only that one slot
            // changes; an absent oldElement throws before anything is written.
            int index = list.IndexOf(oldElement);
            if (index == -1)
            {
                throw new InvalidOperationException(CollectionExceptionStrings.ItemToReplaceNotFound());
            }

            list[index] = newElement;
            if (OnModified != null)
            {
                OnModified(new CollectionEventArgs(this, ModificationType.Replace));
            }
        }

        /// <summary>
        /// Raises a Remove event even when the list was already empty.
        /// </summary>
        protected void BClear()
        {
            list.Clear();
            if (OnModified != null)
            {
                OnModified(new CollectionEventArgs(this, ModificationType.Remove));
            }
        }

        protected bool BContains(object element)
        {
            // A null element is never reported as present; other elements match by Equals.
            if (element == null)
            {
                return false;
            }
            return list.Contains(element);
        }

        protected int BIndexOf(object element)
        {
            // Null gives -1, the same result as an element that is not found.
            if (element == null)
            {
                return -1;
            }
            return list.IndexOf(element);
        }

        /// <summary>
        /// The typed indexers of subclasses go through here, so bounds are checked in one place.
        /// </summary>
        protected object BGetElementAt(int index)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            }
            if (index >= list.Count)
            {
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            }
            return list[index];
        }

        #endregion

        // PROPERTIES
        #region PUBLIC PROPERTIES

        public int Count
        {
            get { return list.Count; }
        }

        #endregion

        // MULTICAST DELEGATES
        #region EVENTS

        public event CollectionEventHandler OnModified;

        #endregion

        // METHODS
        #region PUBLIC METHODS

        public List<T> ToList<T>() 
        {
            List<T> result = new List<T>(Count);
            for (int i = 0; i < list.Count; i++)
            {
                // The is test drops nulls and elements of other types, so the result can be
                // shorter than Count. Asking a ColorCollection for strings, for example, returns
                // an empty list.
                if (list[i] is T)
                {
                    result.Add((T)list[i]);
                }
            }
            return result;
        }

        #endregion

        // MEMBER VARIABLES
        #region PROTECTED MEMBERS

        protected ArrayList list;

        #endregion

        // METHODS
        #region IENUMERABLE IMPLEMENTATION

        public virtual IEnumerator GetEnumerator()
        {
            // Enumerates the list directly. Changing the collection during a foreach makes the
            // ArrayList enumerator throw InvalidOperationException on its next step.
            return list.GetEnumerator();
        }

        #endregion

    }
}
