namespace Prism.Dravovex
{
	using System.Linq;
	using System.Windows;

	using Prism.Runtime.Base.ObjectModel;
	using Prism.Runtime.Base.Exceptions;


	/// <summary>
	/// represents a collection of attachment behaviors
	/// </summary>
	public class AttachedBehaviorCollection: BindableCollection<IAttachedBehavior>
	{
		private FrameworkElement _affectedElement;

		/// <summary>
		/// Initializes a new <c>AttachedBehaviorCollection</c>
		/// </summary>
		public AttachedBehaviorCollection()
			: base()
		{

		}

		/// <summary>
		/// Initializes a new <c>AttachedBehaviorCollection</c>
		/// </summary>
		/// <param name="lmnt">The UI element</param>
		public AttachedBehaviorCollection(FrameworkElement lmnt)
			: base()
		{
			AffectedElement = lmnt;
		}

		/// <summary>
		/// Represents the UI element the collection is attached to.
		/// </summary>
		public FrameworkElement AffectedElement
		{
			get
			{
				return _affectedElement;
			}
			internal set
			{
				// Stored before the loop so that behaviors added while attaching see the new
				// element.
				_affectedElement = value;
				if (value == null)
				{
					foreach (var b in this)
					{
						b.Dettach();
					}
				}
				else
				{
					foreach (var b in this)
					{
						b.AttachWith(value);
					}
				}
			}
		}

		#region Collection Overloads
		/// <summary>
		/// Inserts a new attached behavior in the specified index.
		/// </summary>
		/// <param name="index">The index to insert the behavior in</param>
		/// <param name="item">the attached behavior</param>
		protected override void InsertItem(int index, IAttachedBehavior item)
		{
			// The behavior is attached before it enters the list, so if attaching throws the
			// collection stays unchanged.
			if (AffectedElement != null)
			{
				item.AttachWith(AffectedElement);
			}

			base.InsertItem(index, item);
		}

		/// <summary>
		/// Remove an attached behavior from the collection
		/// </summary>
		/// <param name="index">The index of the behavior</param>
		protected override void RemoveItem(int index)
		{
			// Detached while still held so its state is undone before it leaves the collection.
			this[index].Dettach();
			base.RemoveItem(index);
		}

		/// <summary>
		/// Sets or replace an existing attached behavior in the specified position
		/// </summary>
		/// <param name="index">The index to set/replace the behavior in</param>
		/// <param name="item">The new attached behavior</param>
		protected override void SetItem(int index, IAttachedBehavior item)
		{
			// The outgoing behavior is detached before being replaced, so no two behaviors occupy
			// one slot at once.
			this[index].Dettach();
			base.SetItem(index, item);

			if (AffectedElement != null)
			{
				item.AttachWith(AffectedElement);
			}
		}

		/// <summary>
		/// Removes all attached behaviors from the collection
		/// </summary>
		protected override void ClearItems()
		{
			// Every behavior is detached before the list is emptied, since afterwards they could
			// no longer be reached.
			foreach (var b in this)
			{
				b.Dettach();
			}

			base.ClearItems();
		}
		#endregion
	}

}
