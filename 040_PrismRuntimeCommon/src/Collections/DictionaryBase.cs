/*
 * Keeps keyed elements in two stores that the protected methods hold in step: an ArrayList for
 * order and index access, and a Hashtable mapping each key to its element. When caseSensitive is
 * false, string keys are lowered before they are stored or looked up. Most changing methods clear
 * the two one-entry lookup caches, set the modified mark, and then raise OnModified with a
 * DictionaryEventArgs. Subclasses create the stores and expose typed wrappers over these methods.
 */
using System;
using System.Collections;

using Prism.Runtime.Common;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Collections
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    public abstract class DictionaryBase : IEnumerable
    {
        // MEMBER VARIABLES
        #region PRIVATE MEMBERS

        private object cacheLastGetItemKey;
        /// <summary>
        /// These form two one-entry caches: the last key given to BContainsKey with its answer, and
        /// the last key fetched by BGetElementByKey with its element. A hit is tested with == on
        /// object, which compares references, so only the very same key instance hits. Changing
        /// methods null both key fields to drop stale answers.
        /// </summary>
        private object cacheLastContainsKey;
        private IDictionaryElement cacheLastGetItemValue;
        private bool cacheLastContainsValue;
        /// <summary>
        /// Set by the changing methods, including ones that end up changing nothing, and cleared
        /// only by ResetModificationMark.
        /// </summary>
        private bool modified = false;

        #endregion

        #region PROTECTED MEMBERS

        /// <summary>
        /// When false, string keys are lowered with ToLower, so "Red" and "RED" share the one entry
        /// "red"; non-string keys are used as they are. Entries stored before this flag changes
        /// keep the form they had under the old rule.
        /// </summary>
        protected bool caseSensitive = true;
        /// <summary>
        /// Neither store is assigned in this class, so a subclass must create both. Each hashtable
        /// value is the same element instance that the list holds.
        /// </summary>
        protected Hashtable hashtable;
        protected ArrayList list;

        #endregion

        // METHODS
        #region GENERIC INTERNAL METHODS

        protected void BGetRange(int index, int count, DictionaryBase c)
        {
            if (index<0)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            if (index>= list.Count)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            if (index + count - 1>= list.Count)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.RangeOutOfBounds(index, index + count - 1, list.Count));

            for (int i=index; i<index + count; i++)
            {
                // Going through c.BAdd checks each key against c. A key that c already holds
                // throws mid-copy and leaves the earlier elements added.
                c.BAdd(BGetElementAt(i));
            }
            c.modified = true;
        }

        /// <summary>
        /// Copies list items and hashtable entries straight into target's stores, bypassing BAdd,
        /// so target runs no key checks and raises no event. Hashtable.Add throws if target already
        /// holds one of the keys.
        /// </summary>
        protected void BClone(DictionaryBase target)
        {
            int i;
            for (i=0; i<list.Count; i++)
            {
                target.list.Add(list[i]);
            }
            IDictionaryEnumerator de = hashtable.GetEnumerator();
            object key;
            while (de.MoveNext())
            {
                key = de.Key;
                if (!this.caseSensitive)
                {
                    if (key is string)
                        key = ((string)(key)).ToLower();
                }

                target.hashtable.Add(key, de.Value);
            }
            modified = true;
        }

        protected void BSetElementAt(int index, IDictionaryElement element)
        {
            if (index<0)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            if (index>= list.Count)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            if (element==null)
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("element"));
            if (element.Key==null)
                throw new InvalidOperationException(CollectionExceptionStrings.KeyCannotBeNull());

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            object key = element.Key;
            if (!this.caseSensitive)
            {
                if (key is string)
                    key = ((string)(key)).ToLower();                
            }

            // The key may already be held by the element at this index (the same key is being
            // replaced), by element itself at another index, or by a third element. Only the last
            // case throws, and it does so before anything changes.
            bool keyHeld = hashtable.ContainsKey(key);
            if (keyHeld)
            {
                IDictionaryElement ide = list[index] as IDictionaryElement;
                IDictionaryElement ide2 =hashtable[key] as IDictionaryElement;
                // The same instance may come from another index, as when Sort swaps two elements.
                if(ide!=ide2 && ide2!=element)
                {
                    throw new InvalidOperationException(CollectionExceptionStrings.KeyAlreadyExistsInCollection(element.Key.ToString()));
                }
            }
            // A new key takes the old element's entry. Keys already held keep theirs, as when Sort
            // swaps two elements and one of them stands at both indexes between the two calls.
            IDictionaryElement oldElement = list[index] as IDictionaryElement;
            // Example: with [A(k1), B(k2)], setting index 0 to C(k3) finds k3 new, so k1 is
            // removed, giving [C, B] with k3 mapped to C. For a swap, setting index 0 to B finds
            // k2 held by B itself, so k1 stays and the list is briefly [B, B]. Setting index 1 to
            // A then gives [B, A] with both keys intact.
            if (!keyHeld && oldElement != null && oldElement.Key != null)
            {
                object oldKey = oldElement.Key;
                if (!this.caseSensitive && oldKey is string)
                    oldKey = ((string)(oldKey)).ToLower();
                hashtable.Remove(oldKey);
            }
            list[index] = element;
            // The indexer adds or overwrites, so a key that the old element held now points to the
            // new one.
            hashtable[key] = element;
            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Replace, element));
            }
        }

        /// <summary>
        /// Finds the slot stored under key and puts element there through BSetElementAt. The
        /// hashtable then holds element.Key, not key, so an element with a different key moves that
        /// slot to its own key.
        /// </summary>
        protected void BSetElementByKey(object key, IDictionaryElement element)
        {
            if (key==null)
                throw new ArgumentException(CollectionExceptionStrings.KeyCannotBeNull());
            if (element==null)
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("element"));

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            if (!this.caseSensitive)
            {
                if (key is string)
                    key = ((string)(key)).ToLower();                
            }

            if (!hashtable.ContainsKey(key))
				throw new InvalidOperationException(CollectionExceptionStrings.KeyNotFoundInCollection(key.ToString()));

            // The key is already lowered here; BIndexOfKey lowers it again without changing it and
            // returns the list index of its element.
            int i = BIndexOfKey(key);
			BSetElementAt(i, element);
			// BSetElementAt has already raised a Replace event for this change, so listeners
			// receive a second Replace carrying the same element.
			if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Replace, element));
            }
        }

        /// <summary>
        /// Stores element under the given key, which need not equal element.Key. BRemove, BRemoveAt
        /// and BSetElementAt later derive the key from element.Key, so they find this entry only
        /// when the two agree.
        /// </summary>
        protected void BAdd(string key, IDictionaryElement element)
        {
            if (element==null)
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("element"));
            if (key==null)
                throw new InvalidOperationException(CollectionExceptionStrings.KeyCannotBeNull());

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            if (!caseSensitive)
            {
                key = key.ToLower();                
            }

            // A duplicate is rejected before either store changes, so a failed add leaves list and
            // hashtable as they were.
            if (hashtable.ContainsKey(key))
            {
                throw new InvalidOperationException(CollectionExceptionStrings.KeyAlreadyExistsInCollection(element.Key.ToString()));
            }

            list.Add(element);
            hashtable.Add(key, element);
            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Insert, element));
            }
        }

        /// <summary>
        /// Works like the keyed overload but takes the key from element.Key. With caseSensitive
        /// false, an element keyed "Blue" is stored under "blue" while its Key still reads "Blue",
        /// and adding another keyed "BLUE" then throws.
        /// </summary>
        protected void BAdd(IDictionaryElement element)
        {
            if (element==null)
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("element"));
            if (element.Key==null)
                throw new InvalidOperationException(CollectionExceptionStrings.KeyCannotBeNull());

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            object key = element.Key;
            if (!this.caseSensitive)
            {
                if (key is string)
                    key = ((string)(key)).ToLower();                
            }

            if (hashtable.ContainsKey(key))
            {
                throw new InvalidOperationException(CollectionExceptionStrings.KeyAlreadyExistsInCollection(element.Key.ToString()));
            }

            list.Add(element);
            hashtable.Add(key, element);
            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Insert, element));
            }
        }

        /// <summary>
        /// Null is ignored with no event. Any other element is matched in the list by Equals, and
        /// its key is removed from the hashtable.
        /// </summary>
        protected void BRemove(IDictionaryElement element)
        {
            if (element==null)
                return;

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            if (list.Contains(element))
            {
                list.Remove(element);
                object key = element.Key;
                if (!this.caseSensitive)
                {
                    if (key is string)
                        key = ((string)(key)).ToLower();                
                }
                hashtable.Remove(key);
            }
            // This event is raised even when the element was not present, and it carries null in
            // place of an element.
            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Remove, null));
            }
        }

        protected void BRemoveKey(object key)
        {
            if (key==null)
                return;

            object theKey = key;
            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            if (!this.caseSensitive)
            {
                if (key is string)
                    theKey = ((string)(key)).ToLower();                
            }

            // An absent key changes neither store, yet the modified mark above is still set and
            // the Remove event below still fires.
            if (hashtable.ContainsKey(theKey))
            {
                object o = hashtable[theKey];
                list.Remove(o);
                hashtable.Remove(theKey);
            }
            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Remove, null));
            }
        }

        protected void BRemoveAt(int index)
        {
            if (index<0)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            if (index>= list.Count)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            // The key is recomputed from the removed element's Key, and lowered as needed, so that
            // the matching hashtable entry can be found and removed.
            IDictionaryElement ide = list[index] as IDictionaryElement;
            list.RemoveAt(index);
            object key = ide.Key;
            if (!this.caseSensitive)
            {
                if (key is string)
                    key = ((string)(key)).ToLower();                
            }
            hashtable.Remove(key);
            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Remove, null));
            }
        }

        protected void BRemoveRange(int index, int count)
        {
            if (index<0)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            if (index>= list.Count)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            if (index + count - 1>= list.Count)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.RangeOutOfBounds(index, index + count - 1, list.Count - 1));

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            // The index stays fixed because each RemoveAt shifts the rest down. Example: removing
            // from [A, B, C, D] with index 1 and count 2 takes out B, then C, leaving [A, D]. One
            // Remove event then covers the whole range.
            for(int i=0;i<count;i++)
            {
                IDictionaryElement ide = list[index] as IDictionaryElement;
                list.RemoveAt(index);
                object key = ide.Key;
                if (!this.caseSensitive)
                {
                    if (key is string)
                        key = ((string)(key)).ToLower();                
                }
                hashtable.Remove(key);
            }
            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Remove, null));
            }
        }

        protected void BInsert(int index, IDictionaryElement element)
        {
            if (index<0)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            if (index>list.Count)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));
            if (element==null)
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("element"));
            if (element.Key==null)
                throw new InvalidOperationException(CollectionExceptionStrings.KeyCannotBeNull());

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            object key = element.Key;
            if (!this.caseSensitive)
            {
                if (key is string)
                    key = ((string)(key)).ToLower();                
            }

            // The duplicate check comes before list.Insert, so a clash leaves both stores
            // unchanged. An index equal to Count appends.
            if (hashtable.ContainsKey(key))
            {                
                throw new InvalidOperationException(CollectionExceptionStrings.KeyAlreadyExistsInCollection(element.Key.ToString()));
            }
            list.Insert(index, element);
            hashtable.Add(key, element);
            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Insert, element));
            }
        }

        protected void BInsertRange(int index, ArrayList c)
        {
            if (index<0)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            if (index>list.Count)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count));

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            // Each item is inserted at index + i, so c keeps its order: inserting [X, Y] at 1 into
            // [A, B] gives [A, X, Y, B]. Every item raises its own Insert event. An item that is
            // null, not an IDictionaryElement, or a duplicate key throws and leaves the earlier
            // items inserted.
            for (int i =0; i<c.Count;i++)
            {
                BInsert(index+i, c[i] as IDictionaryElement);
            }
        }

        protected void BReplace(IDictionaryElement oldElement, IDictionaryElement newElement)
        {
            if (oldElement==null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("oldElement"));
            if (newElement==null)
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("newElement"));
            if (newElement.Key==null)
                throw new InvalidOperationException(CollectionExceptionStrings.KeyCannotBeNull());

            // The search and the checks come before the caches are cleared, so a missing
            // oldElement throws without touching any state.
            int index = list.IndexOf(oldElement);
            if (index == -1)
            {
                throw new InvalidOperationException(CollectionExceptionStrings.ItemToReplaceNotFound());
            }

            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            object key = oldElement.Key;
            if (!this.caseSensitive)
            {
                if (key is string)
                    key = ((string)(key)).ToLower();                
            }

            object key2 = newElement.Key;
            if (!this.caseSensitive)
            {
                if (key2 is string)
                    key2 = ((string)(key2)).ToLower();                
            }

            // When both keys normalize to the same value, the entry is simply repointed. Example:
            // with caseSensitive false, "Red" and "RED" both become "red", so no duplicate check
            // is needed.
            if (object.Equals(key, key2))
            {
                list[index] = newElement;
                hashtable[key] = newElement;
            }
            else
            {
                // A new key must not belong to any other element. This check comes before every
                // write, so a clash leaves both stores unchanged.
                if (hashtable.ContainsKey(key2))
                {                
                    throw new InvalidOperationException(CollectionExceptionStrings.KeyAlreadyExistsInCollection(newElement.Key.ToString()));
                }
                list[index] = newElement;
                if (key != null)
                    hashtable.Remove(key);
                hashtable.Add(key2, newElement);
            }

            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Replace, newElement));
            }
        }

        protected void BClear()
        {
            cacheLastContainsKey = null;
            cacheLastGetItemKey = null;
            this.modified = true;

            list.Clear();
            hashtable.Clear();
            if (OnModified != null)
            {
                OnModified(new DictionaryEventArgs(this, ModificationType.Remove, null));
            }
        }

        /// <summary>
        /// Returns true only when the hashtable entry for the element's key is this very instance,
        /// since == on the interface compares references. Another element with an equal key gives
        /// false.
        /// </summary>
        protected bool BContains(IDictionaryElement element)
        {
            if (element==null)
                return false;

            if (element.Key==null)
                return false;

            if (caseSensitive)
                return (hashtable.ContainsKey(element.Key) && (hashtable[element.Key] == element));
            else
            {
                // In this branch, the lookup key is element.Key.ToString().ToLower(), whatever
                // type the key has.
                string key = element.Key.ToString().ToLower();
                return (hashtable.ContainsKey(key) && (hashtable[key] == element));
            }
        }

        /// <summary>
        /// Answers from the cache when the same key instance is asked again with no change in
        /// between; otherwise it asks the hashtable and remembers the answer. A null key returns
        /// false and leaves the cache as it is.
        /// </summary>
        protected bool BContainsKey(object elementKey)
        {
            object theKey = elementKey;
            if (!caseSensitive)
            {
                if (theKey is string)
                    theKey = ((string)(theKey)).ToLower();
            }
            if (theKey==null)
                return false;
            
            if (cacheLastContainsKey == theKey)
            {
                return this.cacheLastContainsValue;
            }
            
            bool result =  hashtable.ContainsKey(theKey);
            cacheLastContainsKey = theKey;
            cacheLastContainsValue = result;
            return result;
        }

        protected int BIndexOf(IDictionaryElement element)
        {
            if (element==null)
			{                
				return -1;
			}
            return list.IndexOf(element);
        }

        /// <summary>
        /// Maps a key to its position by fetching the stored element from the hashtable and then
        /// searching the list for it with Equals, so the cost grows with Count. A null or absent
        /// key gives -1.
        /// </summary>
        protected int BIndexOfKey(object elementKey)
        {
            if (elementKey==null)
			{                
				return -1;
			}

            object aux = elementKey;
            if (!caseSensitive)
            {
                if (aux is string)
                    aux = ((string)(aux)).ToLower();                
            }

            if (!hashtable.ContainsKey(aux))
            {
                return -1;
            }
            object o = hashtable[aux];
            return list.IndexOf(o);
        }

        protected IDictionaryElement BGetElementAt(int index)
        {
            if (index<0)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.NonNegativeIndex(index));
            if (index>=list.Count)
                throw new IndexOutOfRangeException(CollectionExceptionStrings.IndexOutOfRange(index, list.Count-1));
            return list[index] as IDictionaryElement;
        }

        /// <summary>
        /// Throws for a null or absent key. A hit is cached, so asking again with the same key
        /// instance skips the hashtable until the next change.
        /// </summary>
        protected IDictionaryElement BGetElementByKey(object key)
        {
            object theKey = key;
            if (!caseSensitive)
            {
                if (theKey is string)
                    theKey = ((string)(theKey)).ToLower();
            }
            if (theKey == null)
                throw new InvalidOperationException(CollectionExceptionStrings.KeyCannotBeNull());

            if (theKey == cacheLastGetItemKey)
            {
                return cacheLastGetItemValue;
            }
			
			if (!hashtable.ContainsKey(theKey))
            {
                throw new InvalidOperationException(CollectionExceptionStrings.KeyNotFoundInCollection(theKey.ToString()));
            }
            IDictionaryElement result = hashtable[theKey] as IDictionaryElement;
            cacheLastGetItemKey = theKey;
            cacheLastGetItemValue = result;
            return result;            
        }

        #endregion

        // PROPERTIES
        #region PUBLIC PROPERTIES

        //    Resets the modification mark
        public void ResetModificationMark()
        {
            modified = false;
        }

        //    Returns if this object has been modified since the last mark
        public bool ModifiedSinceLastMark
        {
            // True after any changing call since the last ResetModificationMark, or since
            // construction if the mark was never reset.
            get { return modified; }
        }
        
        public int Count
        {
            get { return list.Count; }
        }

        #endregion

        // MULTICAST DELEGATES
        #region EVENTS

        public event DictionaryEventHandler OnModified;

        #endregion

        // METHODS
        #region ENUMERABLE IMPLEMENTATION

        public virtual IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        /// <summary>
        /// Enumerates the hashtable, so entries come in hash order rather than list order. When
        /// caseSensitive is false, keys appear in their stored, lowered form.
        /// </summary>
        public virtual IDictionaryEnumerator GetDictionaryEnumerator()
        {
            return hashtable.GetEnumerator();
        }

        #endregion

    }
}
