using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
	/// <summary>
	/// Contains a collection of <see cref="View"/> items.
	/// </summary>
	public class Views : ObservableCollection<View>
	{
		/// <summary>
		/// Determines whether the current <see cref="CloudViews"/> contains
		/// a specific <see cref="View"/> name.
		/// </summary>
		/// <param name="name">The name to contain.</param>
		/// <returns>
		/// <see langword="true"/> if the <see cref="Views"/> instance contains
		/// the specified <see cref="View"/> name; otherwise, <see langword="false"/>.
		/// </returns>
		public bool Contains(string name)
		{
			return this[name] != null;
		}

		/// <summary>
		/// Gets a <see cref="View"/> object by its name.
		/// </summary>
		/// <param name="name">The name to search for.</param>
		/// <returns>The <see cref="View"/> object, otherwise <see langword="null"/>.</returns>
		public View this[string name]
		{
			// Names match ignoring case, so "Sales" and "sales" are treated as the same view.
			get { return this.FirstOrDefault(v => v.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase)); }
		}
	}

	/// <summary>
	/// Contains a collection of <see cref="View"/> items tied to an instance of <see cref="Cloud"/>.
	/// </summary>
	public class CloudViews : Views
	{
		Cloud _cloud;

		internal CloudViews(Cloud cloud)
		{
			_cloud = cloud;
		}

		internal CloudViews(Cloud cloud, XElement root)
			: this(cloud)
		{
			Load(root);
		}

		/// <summary>
		/// Gets a value determining whether the collection is empty.
		/// </summary>	
		public bool IsEmpty
		{
			get { return Count == 0; }
		}

		private void VerifyViewNonExistance(View v)
		{
			var me = this[v.Name];
			// Re-adding the very same instance is allowed; only a different view with a clashing
			// name is rejected.
			if (me != null && !ReferenceEquals(me, v))
			{
				throw new ViewAlreadyExistsException(v);
			}
		}

		/// <summary>
		/// Determines logic for inserting an item into the <see cref="Views"/> collection.
		/// </summary>
		/// <param name="index">Location where the item will be placed.</param>
		/// <param name="v">Item to be inserted.</param>
		protected override void InsertItem(int index, View v)
		{
			// The check runs before insertion, so a rejected view never reaches the list or the
			// cloud.
			VerifyViewNonExistance(v);

			base.InsertItem(index, v);

			// The cloud is told only after the item is in place, so its handler already sees the
			// view in the collection.
			_cloud.HandleViewAdded(this[index]);
		}

		/// <summary>
		/// Determines logic for adding an item to the <see cref="Views"/> collection.
		/// </summary>
		/// <param name="index">Index of the item to be replaced.</param>
		/// <param name="v">The new value for the element at the specified index.</param>
		protected override void SetItem(int index, View v)
		{
			// Verify name is not already present in the collection (if the name is not the name of this item).
			if (v.Name != this[index].Name)
			{
				// Keeping the same name at the same slot skips the check, which would otherwise
				// find the outgoing view and reject the replacement.
				VerifyViewNonExistance(v);
			}

			// The outgoing view is reported as removed before it is replaced, so the cloud sees a
			// removal followed by an addition.
			_cloud.HandleViewRemoved(this[index]);
			base.SetItem(index, v);
			_cloud.HandleViewAdded(this[index]);
		}

		/// <summary>
		/// Removes an item from the <see cref="Views"/> collection.
		/// </summary>
		/// <param name="index">The index of the item to remove.</param>
		protected override void RemoveItem(int index)
		{
			// The view is reported while it is still at its index, before the base removal.
			_cloud.HandleViewRemoved(this[index]);
			base.RemoveItem(index);
		}

		/// <summary>
		/// Converts the <see cref="Views"/> to its equivalent XML representation.
		/// </summary>
		/// <returns>The <see cref="XElement"/> representation of the <see cref="Views"/>.</returns>
		public XElement GetXml()
		{
			var root = new XElement("Views");
			for (int i = 0; i < Count; i++)
			{
				root.Add(this[i].GetXml());
			}
			return root;
		}

		/// <summary>
		/// Loads the <see cref="Views"/> from the provided <see cref="XElement"/>.
		/// </summary>
		/// <param name="root">The XML element that holds the class data.</param>
		internal void Load(XElement root)
		{
			PrismNullArgumentException.VerifyNotNull(root, "root");

			if (!IsEmpty)
			{
				// Clear goes through the collection's own removal path, not RemoveItem, so cleared
				// views are not reported to the cloud one by one.
				Clear();
			}

			root = root.Get("Views", false);
			foreach (var elem in root.Elements())
			{
				// Each Add goes through InsertItem, so a duplicate name in the XML throws and
				// stops the load part way.
				Add(new View(_cloud, elem));
			}
		}
	}
}
