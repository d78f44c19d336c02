/*
 * Creates a TableViewHost for each TableViewModel in the bound source and keeps the host's
 * DiagramPage roots in step with the collection. Each insert adds a host as a root, and each
 * remove, replace or clear removes it.
 */
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.Abacus.UI.Diagram.Views.Hosts;

namespace LanveRel.Abacus.UI.Diagram.Views
{
	public class TableViewHosts : BoundCollection<TableViewModel, TableViewHost>
	{
		#region Fields

		private DiagramView _host;

		#endregion

		#region Constructor
		
		internal TableViewHosts(DiagramView host, TableViewModels sourceCollection)
		{
			PrismNullArgumentException.VerifyNotNull(host, "host");
			_host = host;
			Bind(sourceCollection, CreateTableViewHost);
		}

		#endregion

		#region private methods

		private TableViewHost CreateTableViewHost(TableViewModel t)
		{
			PrismNullArgumentException.VerifyNotNull(t, "t");
			return new TableViewHost(t);
		}

		private void HandleHostRemoved(TableViewHost view)
		{
			// Both the host and its table view are collapsed before the host leaves the page.
			view.Visibility = System.Windows.Visibility.Collapsed;
			view.TableView.Visibility = System.Windows.Visibility.Collapsed;
			_host.DiagramPage.RemoveRoot(view);
		}

        private void HandleHostAdded(TableViewHost view)
		{
			_host.DiagramPage.AddRoot(view);
		}

		#endregion

		#region Overrides

		protected override void RemoveItem(int index)
		{
			// The page root is removed while this[index] still returns the item.
			HandleHostRemoved(this[index]);
			base.RemoveItem(index);
		}

		protected override void InsertItem(int index, TableViewHost item)
		{
			base.InsertItem(index, item);
			HandleHostAdded(this[index]);
		}

		protected override void ClearItems()
		{
			foreach (TableViewHost view in this)
			{
				// Every host is removed from the page before the base clears the list.
				HandleHostRemoved(view);
			}
			base.ClearItems();
		}

		protected override void SetItem(int index, TableViewHost item)
		{
			// The old host is collapsed and removed before the new one is added as a root.
			HandleHostRemoved(this[index]);
			base.SetItem(index, item);
			HandleHostAdded(item);
		}

		#endregion
	}
}
