/*
 * Holds IBehaviorModel items in a typed list built on CollectionBase, with typed add, insert,
 * lookup and removal that all go through its List wrapper. Add and Insert skip null, while
 * AddRange and the indexer setter pass every value on. The nested Enumerator wraps the base
 * enumerator to give a typed Current, and GetEnumerator returns it so foreach over the collection
 * yields IBehaviorModel values.
 */
using System;

namespace LanveRel.Visualization.SIGrid.BehaviorModels
{
	public class BehaviorModelCollection : System.Collections.CollectionBase
	{
		public BehaviorModelCollection()
		{
		}
		public BehaviorModelCollection(IBehaviorModel[] items)
		{
			AddRange(items);
		}
		public BehaviorModelCollection(BehaviorModelCollection items)
		{
			AddRange(items);
		}
		public virtual void AddRange(IBehaviorModel[] items)
		{
			// Null entries are not filtered here, so CollectionBase rejects them with
			// ArgumentNullException.
			foreach (IBehaviorModel value in items)
				List.Add(value);
		}
		/// <summary>
		/// Passing the collection to itself throws, because the list changes while it is being
		/// enumerated.
		/// </summary>
		public virtual void AddRange(BehaviorModelCollection items)
		{
			foreach (IBehaviorModel value in items)
				List.Add(value);
		}
		public virtual void Add(IBehaviorModel value)
		{
			// Skipping null here avoids the ArgumentNullException that CollectionBase raises for
			// null values.
			if(value != null)List.Add(value);
		}
		public virtual bool Contains(IBehaviorModel value)
		{
			return List.Contains(value);
		}
		public virtual int IndexOf(IBehaviorModel value)
		{
			return List.IndexOf(value);
		}
		public virtual void Insert(int index, IBehaviorModel value)
		{
			if(value != null)List.Insert(index, value);
		}
		public virtual IBehaviorModel this[int index]
		{
			get { return (IBehaviorModel) List[index]; }
			// Goes through CollectionBase validation, so a null value throws
			// ArgumentNullException.
			set { List[index] = value; }
		}

		public virtual void Remove(IBehaviorModel value)
		{
			// CollectionBase throws ArgumentException when the value is not in the list.
			List.Remove(value);
		}

		public class Enumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator wrapped;
			public Enumerator(BehaviorModelCollection collection)
			{
				wrapped = ((System.Collections.CollectionBase)collection).GetEnumerator();
			}
            public IBehaviorModel Current { get { return (IBehaviorModel) wrapped.Current; } }
			object System.Collections.IEnumerator.Current { get { return (IBehaviorModel) wrapped.Current; } }
			public bool MoveNext() { return wrapped.MoveNext(); }
            public void Reset() { wrapped.Reset(); }
		}

		public virtual BehaviorModelCollection.Enumerator GetEnumerator()
		{
			return new BehaviorModelCollection.Enumerator(this);
		}
	}

}
