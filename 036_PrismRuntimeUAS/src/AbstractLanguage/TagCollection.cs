using System;
using System.Collections;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    /// <summary>
    /// Ordered collection of tags, also accessible by name.
    /// </summary>
    public class TagCollection : IEnumerable 
    {

        /// <summary>
        /// The list holds the order and the table gives lookup by lower-cased name; both must hold
        /// the same tags.
        /// </summary>
        private ArrayList indexer;
        private Hashtable namer;

        public TagCollection() 
        {
            indexer = new ArrayList();
            namer = new Hashtable();
        }

        /// <summary>
        /// If two tags share the same lower-cased name, Hashtable.Add throws before the constructor
        /// finishes.
        /// </summary>
        internal TagCollection(ArrayList members) 
        {
            if (members == null) 
            {
                throw new ArgumentNullException("Non-null members only!");
            }
		
            indexer = new ArrayList(members.Count);
            namer = new Hashtable();
		
            for (int i = 0; i < members.Count; i++) 
            {
                // Keys are lower-cased, so names match without regard to case.
                String name = ((Tag)members[i]).Name.ToLower();
                namer.Add(name, (Tag)members[i]);
                indexer.Add((Tag)members[i]);
            }
        }

        public Tag this[int index]
        {
            get 
            {
                if ( index<0 || index>=Count ) 
                {
                    throw new IndexOutOfRangeException();
                }

                return (Tag)indexer[index];
            
            }
            // Only the list slot is replaced, so a lookup by name still finds the tag that was
            // there before.
            set
            {
                if (index<0 || index>=Count )
                {
                    throw new IndexOutOfRangeException();
                }

                if ( value == null )
                {
                    throw new ArgumentNullException("Tag cant be null!");
                }

                indexer[index] = value;
            }
        }

        public Tag this[String name]
        {
            get 
            {
                if ( name == null )
                {
                    throw new ArgumentException("Tag name is null!");
                }

                // Lower-cased so it matches the keys stored by Add and Insert.
                name = name.ToLower();
                if ( !namer.ContainsKey(name) ) 
                {
                    throw new ArgumentException("Tag name does not exists in the collection");
                }
                return (Tag)namer[name];
            }
        }



        /// <summary>
        /// Remove a Tag by its index in the TagCollection
        /// </summary>
        /// <param name="index">specifies the index of the Tag to be removed</param>
        public void Remove(int index)
        {
            if ( index<0 || index>=Count )
            {
                throw new IndexOutOfRangeException(index.ToString() + " is out of bounds");
            }

            Tag toRemove = ((Tag)(indexer[index]));
            indexer.RemoveAt(index);

            namer.Remove(toRemove.Name.ToLower());

        }


        /// <summary>
        /// Remove a Tag by its name in the TagCollection
        /// </summary>
        /// <param name="name">specifies the name of the Tag to be removed</param>
        public void Remove(String name)
        {
            if ( name == null )
            {
                throw new ArgumentNullException("name cant be null");
            }

            name = name.ToLower();
            // For an unknown name the Hashtable returns null; ArrayList.Remove(null) then does
            // nothing, so nothing is removed.
            Tag toRemove = (Tag)namer[name];
            namer.Remove(name);

            indexer.Remove(toRemove);
        }

        /// <summary>
        /// Remove a Tag from the TagCollection
        /// </summary>
        /// <param name="member">specifies the  Tag to be removed</param>
        public void Remove(Tag member)
        {
            
            // A tag that is not in the collection leaves it unchanged, except that another tag
            // with the same lower-cased name loses its name-table entry.
            String name = (member.Name).ToLower();
            namer.Remove(name);

            indexer.Remove(member);
        }

        /// <summary>
        /// Add a Tag to the TagCollection
        /// </summary>
        /// <param name="member">Tag to be added to the TagCollection</param>
        public void Add(Tag member)
        {
            if ( member == null )
            {
                throw new ArgumentNullException("Given Tag cant be null");
            }

            // A tag whose name differs from an existing one only by case is rejected as a
            // duplicate.
            String name = member.Name.ToLower();

            if ( namer.ContainsKey(name) ) 
            {
                throw new ArgumentException("Tag " + name + " already exists");
            }

            indexer.Add(member);
            namer.Add(name, member);

        }



        /// <summary>
        /// Insert a Tag to the TagCollection at specified index
        /// </summary>
        /// <param name="index">specifes the location in the TagCollection to insert to</param>
        /// <param name="element">specifies the Tag to be inserted to the TagCollection</param>
        public void Insert(int index, Tag element)
        {
            if ( element == null )
            {
                throw new ArgumentNullException("Given Tag cant be null");
            }

            String name = element.Name.ToLower();

            if ( namer.ContainsKey(name) ) 
            {
                throw new ArgumentException("Tag " + name + " already exists");
            }

            // The index can be anywhere from 0 to Count; ArrayList throws outside that range,
            // before the name is added.
            indexer.Insert(index,element);
            namer.Add(name, element);

        }

        /// <summary>
        /// Move a Tag from one index position to another within the TagCollection
        /// </summary>
        /// <param name="index">specifies the original index</param>
        /// <param name="targetIndex">specifies the target index</param>
        public void Move(int index, int targetIndex)
        {
            // make sure the index is valid
            if ( index<0 || index>=Count )
            {
                throw new IndexOutOfRangeException(index.ToString() + " is out of bounds");
            }

            // make sure the target index is valid
            if ( targetIndex<0 || targetIndex>=Count )
            {
                throw new IndexOutOfRangeException(targetIndex.ToString() + " is out of bounds");
            }

            // save the element in the old index
            Tag member = this[index];

            // remove the element reference from the old index
            Remove(index);

            // insert the element at the target index
            Insert(targetIndex, member);
        }

        /// <summary>
        /// returns the Count of the Tags in the TagCollection. 
        /// This is Read-Only value
        /// </summary>
        public int Count
        {
            get 
            {
               return indexer.Count; 
            }
        }

        /// <summary>
        /// Clear the TagCollection
        /// </summary>
        public void Clear()
        {
            indexer.Clear();
            namer.Clear();
        }


        public IEnumerator GetEnumerator()
        {
            return indexer.GetEnumerator();
        }
    }
}
