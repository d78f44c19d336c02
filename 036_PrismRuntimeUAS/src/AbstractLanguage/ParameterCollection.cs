using System;
using System.Collections;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    /// <summary>
    /// Ordered collection of the parameters of an element, also accessible by name.
    /// </summary>
    public class ParameterCollection : IEnumerable , ICloneable
    {
        /// <summary>
        /// Parent element that parameter values are attached to and detached from as parameters are
        /// added and removed.
        /// </summary>
        private IElement owner;
        /// <summary>
        /// The list holds the order and the table gives lookup by lower-cased name; every add and
        /// remove has to keep the two in step.
        /// </summary>
        private ArrayList indexer;
        private Hashtable namer;
        public ParameterCollection (IElement owner) 
        {
            indexer = new ArrayList();
            namer = new Hashtable();
            this.owner = owner;

        }

        /// <summary>
        /// Builds the collection from an existing list without setting any owner on the parameters.
        /// A repeated lower-cased name makes Hashtable.Add throw, partway through the loop.
        /// </summary>
        internal ParameterCollection(IElement owner, ArrayList members) 
        {
            if (members == null) 
            {
                throw new ArgumentNullException("Non-null members only!");
            }
            indexer = new ArrayList(members.Count);
            namer = new Hashtable();
            this.owner = owner;

            for (int i = 0; i < members.Count; i++) 
            {
                // Names are keyed in lower case, so lookups ignore case and "Year" and "year"
                // count as the same name.
                String name = ((Parameter)members[i]).Name.ToLower();
                namer.Add(name, (Parameter)members[i]);
                indexer.Add((Parameter)members[i]);
            }
        }

        public Parameter this[int index]
        {
            get 
            {
             if ( index<0 || index>=Count ) 
                {
                    throw new IndexOutOfRangeException();
                }
                return (Parameter)indexer[index];
            
            }
            // Only the list entry is replaced here; the name table still maps the old parameter's
            // name, so lookups by name go on returning it.
            set
            {
                if (index<0 || index>=Count )
                {
                    throw new IndexOutOfRangeException();
                }
                if ( value == null )
                {
                    throw new ArgumentNullException("Parameter cant be null!");
                }
                indexer[index] = value;
            }
        }

        public Parameter this[String name]
        {
            get 
            {
                if ( name == null )
                {
                    throw new ArgumentException("Parameter name is null!");
                }

                // Lower-cased to match how Add and Insert store their keys.
                name = name.ToLower();
                if ( !namer.ContainsKey(name) ) 
                {
                    throw new ArgumentException("Parameter name does not exists in the collection");
                }
                return (Parameter)namer[name];
            }
        }


        
        /// <summary>
        /// Remove a Parameter by its index in the ParameterCollection
        /// </summary>
        /// <param name="index">specifies the index of the Parameter to be removed</param>
        public void Remove(int index)
        {
            if ( index<0 || index>=Count )
            {
                throw new IndexOutOfRangeException(index.ToString() + " is out of bounds");
            }

            // The value is detached from its owner before the entry is dropped from both the list
            // and the name table.
            Parameter toRemove = ((Parameter)(indexer[index]));
            toRemove.Value.Owner = null;
            this.Owner.RemoveNode(toRemove.Value);
            indexer.RemoveAt(index);

            namer.Remove(toRemove.Name.ToLower());

        }


        /// <summary>
        /// Remove a Parameter by its name in the ParameterCollection
        /// </summary>
        /// <param name="name">specifies the name of the Parameter to be removed</param>
        public void Remove(String name)
        {
            if ( name == null )
            {
                throw new ArgumentNullException("Name cant be null");
            }

            name = name.ToLower();
            // A name that is not present gives null from the Hashtable, and the next line then
            // throws NullReferenceException.
            Parameter toRemove = (Parameter)namer[name];
            toRemove.Value.Owner = null;
            this.Owner.RemoveNode(toRemove.Value);

            namer.Remove(name);

            indexer.Remove(toRemove);
        }

        /// <summary>
        /// Remove a Parameter from the ParameterCollection
        /// </summary>
        /// <param name="member">specifies the  Parameter to be removed</param>
        public void Remove(Parameter member)
        {
            
            // Unlike the other overloads, this one does not check that the parameter is actually
            // in the collection before detaching its value.
            String name = (member.Name).ToLower();
            member.Value.Owner = null;
            this.Owner.RemoveNode(member.Value);

            namer.Remove(name);

            indexer.Remove(member);
        }

        /// <summary>
        /// Add a Parameter to the ParameterCollection
        /// </summary>
        /// <param name="member">Parameter to be added to the ParameterCollection</param>
        public void Add(Parameter member)
        {
            if ( member == null )
            {
                throw new ArgumentNullException("Given Parameter cant be null");
            }

            String name = member.Name.ToLower();

            if ( namer.ContainsKey(name) ) 
            {
                throw new ArgumentException("Parameter " + name + " already exists");
            }

            // The value is attached to the owner before the cycle check runs, so if
            // CircularReferenceException is thrown the value stays attached while the parameter is
            // not added.
            member.Owner = this.Owner;
            if (member.Value != null)
            {
                member.Value.Owner = this.Owner;
                this.Owner.AddNode(member.Value);

                //Circular Ref detection
                if ( Common.Graphs.GraphAlgorithm.CircularReference(member.Value) )
                {
                    throw new CircularReferenceException ("The paramemter value (" + member.Value.UniqueName + ") cuases Circular Reference");
                }
            }
            // The list and the name table are updated only after every check has passed.
            indexer.Add(member);
            namer.Add(name, member);

        }



        /// <summary>
        /// Insert a Parameter to the ParameterCollection at specified index
        /// </summary>
        /// <param name="index">specifes the location in the ParameterCollection to insert to</param>
        /// <param name="element">specifies the Parameter to be inserted to the ParameterCollection</param>
        public void Insert(int index, Parameter element)
        {
            // Unlike Add, Insert sets no owner and does not attach the value or check for circular
            // references. Indexes run from 0 to Count inclusive.
            if ( element == null )
            {
                throw new ArgumentNullException("Given Parameter cant be null");
            }

            String name = element.Name.ToLower();

            if ( namer.ContainsKey(name) ) 
            {
                throw new ArgumentException("Parameter " + name + " already exists");
            }

            indexer.Insert(index,element);
            namer.Add(name, element);

        }

        /// <summary>
        /// Move a Parameter from one index position to another within the ParameterCollection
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
            Parameter parameter = this[index];

            // remove the element reference from the old index
            Remove(index);

            // insert the element at the target index
            Insert(targetIndex, parameter);
        }

        /// <summary>
        /// returns the Count of the Parameters in the ParameterCollection. 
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
        /// Clear the ParameterCollection
        /// </summary>
        public void Clear()
        {
            // Values are not detached from the owner when the collection is cleared.
            indexer.Clear();
            namer.Clear();
        }

        public IElement Owner
        {
            get { return owner; }
            set 
            {
                // The constructor does not go through this check, so the owner can still be null
                // when it is passed there.
                if (value == null)
                {
                    throw new ArgumentNullException("Owner cant be null");
                }
                this.owner = value;
            }
        }

        public int IndexOf(Parameter param)
        {
            return indexer.IndexOf(param);
        }

        public IEnumerator GetEnumerator()
        {
            return indexer.GetEnumerator();
        }

        public object Clone()
        {
            // Building the copy with Add needs a non-null owner, so with a null owner a parameter
            // that has a value throws.
            ParameterCollection clonePC = new ParameterCollection(null);
            for (int i = 0; i < this.Count; i++)
                clonePC.Add(this[i]);
            return null;
        }
    }
}
