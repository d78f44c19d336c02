/*
 * Collection of ColumnView objects that also keeps a dictionary from each view's ColumnViewModel
 * to the view. Every insert, set, remove and clear override updates that dictionary, so a view can
 * be found from its view model without scanning the list.
 */
using System.Collections.Generic;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Abacus.UI.Diagram.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.Views
{
	public class DiagramColumns : BindableCollection<ColumnView>
	{
		#region fields

		private DiagramView _host;
		private Dictionary<ColumnViewModel, ColumnView> _map;

		#endregion

		#region Constructor


		internal DiagramColumns(DiagramView host)
		{
			PrismNullArgumentException.VerifyNotNull(host, "host");
			_host = host;
			_map = new Dictionary<ColumnViewModel, ColumnView>();
		}

		#endregion

		#region Private methods

		private void HandleHostRemoved(ColumnView view)
		{
			_map.Remove(view.ViewModel);
		}
		private void HandleHostAdded(ColumnView view)
		{
			// Assigning by key means a second view with the same view model replaces the first in
			// the map.
			_map[view.ViewModel] = view;
		}

		#endregion

		public bool Contains(ColumnViewModel viewModel)
		{
			// Goes through the indexer, so a null or unknown view model gives false.
			return this[viewModel] != null;
		}

		public ColumnView this[ColumnViewModel viewModel]
		{
			get
			{
				if (viewModel == null)
					return null;
				ColumnView view = null;
				_map.TryGetValue(viewModel, out view);
				return view;
			}
		}

		#region Overrides

		protected override void RemoveItem(int index)
		{
			// The map entry is dropped while this[index] still holds the item, before the base
			// removes it.
			HandleHostRemoved(this[index]);
			base.RemoveItem(index);
		}

		protected override void InsertItem(int index, ColumnView item)
		{
			base.InsertItem(index, item);
			// The item is read back from its new position after the base insert, then mapped.
			HandleHostAdded(this[index]);
		}

		protected override void ClearItems()
		{
			foreach (ColumnView view in this)
			{
				HandleHostRemoved(view);
			}
			base.ClearItems();
		}

		protected override void SetItem(int index, ColumnView item)
		{
			HandleHostRemoved(this[index]);
			base.SetItem(index, item);
			HandleHostAdded(item);
		}

		#endregion
	}
}
