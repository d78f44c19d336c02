/*
 * Keeps elements in an ordered list and in a hash table keyed by the lower-cased UniqueName, so
 * they can be reached by position or by name without regard to case. Adding, inserting, removing,
 * moving and swapping update both structures and set each element's Ordinal to its position. The
 * two structures must stay in step: Add and Insert refuse duplicate names, and the indexer setter
 * keeps a name only while its element is still in the list.
 */
using System;
using System.Collections;

namespace Prism.Runtime.UAS.AbstractLanguage
{
	public class ElementCollection :IEnumerable,ICloneable
	{
        private ArrayList indexer;
        private Hashtable namer;
        private string elementsType;
        private object tag;

		public ElementCollection()
		{
			indexer=new ArrayList();
			namer=new Hashtable();
		}

		/// <summary>
		/// Takes members in list order and leaves their Ordinals as they are. Two members whose
		/// names differ only in case make Hashtable.Add throw.
		/// </summary>
		internal ElementCollection(ArrayList members)
		{
			if (members==null) 
			{
				throw(new ArgumentNullException("Non-null members only!"));
			}
			indexer=new ArrayList(members.Count);
			namer=new Hashtable();
			for (int i=0;i<members.Count;i++) 
			{
				string key=((IElement)members[i]).UniqueName.ToLower();
				namer.Add(key,(IElement)members[i]);
				indexer.Add((IElement)members[i]);
			}
		}
		
		public IElement this[int index]
		{
			set
			{
				if(index<0 || index >=this.Count) 
				{
					throw(new IndexOutOfRangeException());
				}
                if (value == null)
                {
                    throw new ArgumentNullException("Element cant be null!");
                }

				// The old element's name entry is dropped only if that element no longer appears
				// anywhere in the list. No duplicate check is made and the new element's Ordinal
				// is left unchanged, so an entry with the same name is simply overwritten.
				IElement previous=(IElement)indexer[index];
				indexer[index]=value;
				if (!indexer.Contains(previous))
				{
					namer.Remove(previous.UniqueName.ToLower());
				}
				string key=value.UniqueName.ToLower();
				namer[key]=value;
			}
			get
			{
				if(index<0 || index>=Count) 
				{
					throw(new IndexOutOfRangeException());
				}
				return ((IElement)indexer[index]);
			}
		}

		/// <summary>
		/// Lookup ignores case, so "Foo" and "foo" find the same element. A missing name throws
		/// ArgumentException instead of returning null; Contains tests for a name first.
		/// </summary>
		public IElement this[string uniqueName]
		{
			get
			{				      
                if(uniqueName==null)
				{
					throw(new ArgumentException("Element uniqueName is null!"));
				}

                uniqueName = uniqueName.ToLower(); 
                if (!namer.ContainsKey(uniqueName))
				{
					throw(new ArgumentException("Element uniqueName does not exists in the collection"));
				}
				return((IElement)namer[uniqueName]);								
			}
		}

		/// <summary>
		/// Afterwards, UpdateOrdinals renumbers the elements that shifted left: removing index 1
		/// from [a,b,c] gives c the Ordinal 1.
		/// </summary>
		public void Remove(int index)
		{
			if (index<0 || index >=this.Count) 
			{
				throw(new IndexOutOfRangeException(index.ToString()+" is out of bounds"));
			}
			
			IElement element=(IElement)indexer[index];
			indexer.RemoveAt(index);
			namer.Remove(element.UniqueName.ToLower());
			UpdateOrdinals(index,index);
		}

		public void Remove(string uniqueName)
		{
            if (uniqueName == null)
            {
                throw new ArgumentNullException("uniqueName cant be null");
            }
            uniqueName = uniqueName.ToLower();
			IElement element=(IElement)namer[uniqueName];
            namer.Remove(uniqueName);
            // An unknown name gives a null element, and removing null from the list has no effect.
            // Later ordinals are renumbered from the removed position.
            int index = indexer.IndexOf(element);
            indexer.Remove(element);
            if (index >= 0)
            {
                UpdateOrdinals(index,index);
            }
		}

		public void Remove(IElement member)
		{
            string name = member.UniqueName.ToLower();
			namer.Remove(name);
			int index = indexer.IndexOf(member);
			indexer.Remove(member);
			if (index >= 0)
			{
				UpdateOrdinals(index,index);
			}
		}

		/// <summary>
		/// Ordinal is set to the old Count, so ordinals run 0..Count-1 in list order.
		/// </summary>
		public void Add(IElement member)
		{		    
			if (member == null) 
			{
				throw(new ArgumentNullException("given Element cant be null"));
			}												
            string name = member.UniqueName.ToLower(); 
			if (namer.ContainsKey(name))
			{
				throw(new ArgumentException("Element "+member.UniqueName+" already exists"));
			}			

			member.Ordinal=this.Count;			
			indexer.Add(member);
			namer.Add(name,member);						
		}

		/// <summary>
		/// The inserted element and every element after it are renumbered: inserting x at 1 into
		/// [a,b] gives a=0, x=1, b=2. An index beyond Count makes ArrayList.Insert throw before the
		/// name is registered.
		/// </summary>
		public void Insert(int index,IElement element)
		{		    
			if (element == null) 
			{
				throw(new ArgumentNullException("given Element cant be null"));
			}												
             string name=element.UniqueName.ToLower(); 
			if (namer.ContainsKey(name))
			{
				throw(new ArgumentException("Element "+element.UniqueName+" already exists"));
			}			

			element.Ordinal=index;			
			indexer.Insert(index,element);
			namer.Add(name,element);			
			UpdateOrdinals(index,index);
		}

		/// <summary>
		/// Done as a remove followed by an insert. targetIndex is checked against the size before
		/// the removal, so the last index is still a valid target afterwards. Example: Move(0,2) on
		/// [a,b,c] removes a and inserts it at 2, giving [b,c,a].
		/// </summary>
		public void Move(int index, int targetIndex)
		{
			if (index<0 || index >=this.Count) 
			{
				throw(new IndexOutOfRangeException(index.ToString()+" is out of bounds"));
			}
			
			if (index<0 || index >=this.Count) 
			{
				throw(new IndexOutOfRangeException(index.ToString()+" is out of bounds"));
			}						
			
			IElement element = this[index];
			if (targetIndex<0 || targetIndex >=this.Count) 
			{
				throw(new IndexOutOfRangeException(targetIndex.ToString()+" is out of bounds"));
			}
			this.Remove(index);
			this.Insert(targetIndex,element);
		}
		
		/// <summary>
		/// Swaps through the indexer setter. During the first assignment the element from
		/// secondIndex sits in both slots, so only the displaced first element loses its name
		/// entry, and the second assignment restores it. Ordinals are set at the end because the
		/// setter leaves them alone.
		/// </summary>
		public void Replace(int firstIndex,int secondIndex)
		{
			if (firstIndex<0 || firstIndex >=this.Count) 
			{
				throw(new IndexOutOfRangeException(firstIndex.ToString()+" is out of bounds"));
			}
			
			if (secondIndex<0 || secondIndex >=this.Count) 
			{
				throw(new IndexOutOfRangeException(secondIndex.ToString()+" is out of bounds"));
			}									
			
			IElement temp = this[firstIndex];
			this[firstIndex]= this[secondIndex];
			this[secondIndex]=temp;
			this[firstIndex].Ordinal=firstIndex;
			this[secondIndex].Ordinal=secondIndex;

		}
		
		public int Count
		{
			get
			{
				return this.indexer.Count; 
			}		
		}
		
		public void Clear()
		{
			indexer.Clear();
			namer.Clear();			
		}

		public string ElementsType
		{
			get
			{
				return elementsType;
			}
			set
			{
				elementsType=value;
			}
		}

        /// <summary>
        /// Gives positions from startIndex onward consecutive ordinals starting at firstOrdinal.
        /// Every caller passes the same value for both, so each Ordinal ends up equal to its index.
        /// </summary>
        private void UpdateOrdinals(int startIndex,int firstOrdinal)
        {
            for (int i = startIndex;i < Count; i++)
            {
                ((IElement)indexer[i]).Ordinal = firstOrdinal;
                firstOrdinal++;
            }
        }

		/// <summary>
		/// Compares by name, not by reference: another element with the same UniqueName, in any
		/// case, counts as present.
		/// </summary>
		public bool Exists(IElement member)
		{		
			string name=member.UniqueName.ToLower(); 
			if (namer.ContainsKey(name))
			{
				return(true);
			}			
			return(false);
		}		

        public bool Contains(string uniqueName)
		{		
			if (namer.ContainsKey(uniqueName.ToLower()))
			{
				return(true);
			}			
			return(false);
		}		
		
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag=value;
			}
		}

		#region IEnumerable Members

		/// <summary>
		/// Enumerates the list directly, so changing the collection inside a foreach makes the
		/// ArrayList enumerator throw InvalidOperationException.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return indexer.GetEnumerator();
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Each element's Clone makes the copy, and Add numbers the copies 0..n-1. ElementsType and
		/// Tag are not copied. Element.Clone gives each copy a new Guid UniqueName, so the copies
		/// cannot be found under the originals' names.
		/// </summary>
		public object Clone()
		{
			ElementCollection cloneColl=new ElementCollection();
			for (int i=0;i<this.Count;i++) 
			{
				cloneColl.Add((IElement)((ICloneable)this[i]).Clone());	
			}

			return cloneColl;
		}

		#endregion
    }
}
