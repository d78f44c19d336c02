/*
 * Creates a MergedColumnViewHost for each column view model in the bound source and mirrors
 * membership onto the host's DiagramPage roots. The factory accepts only merged column view
 * models. When a host is added, its column view gets the merged-column hosted style and is hidden
 * if the page is zoomed out far enough. Removing or replacing an item removes the old host from
 * the page.
 */
using LanveRel.Abacus.UI.Diagram.ViewModels ;
using LanveRel.Abacus.UI.Diagram.Views.Hosts;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using System.Windows;

namespace LanveRel.Abacus.UI.Diagram.Views
{
	public class MergedColumnViewHosts : BoundCollection<ColumnViewModel, MergedColumnViewHost>
	{
		#region Fields

		private DiagramView _host;

		#endregion

		#region Constructor
		
		internal MergedColumnViewHosts(DiagramView host, ColumnViewModels sourceCollection)
		{
			PrismNullArgumentException.VerifyNotNull(host, "host");
			_host = host;
			Bind(sourceCollection, CreateTableViewHost);
		}

		#endregion

		#region private methods

		private MergedColumnViewHost CreateTableViewHost(ColumnViewModel c)
		{
			PrismNullArgumentException.VerifyNotNull(c, "c");
			// Items that are not MergedColumnViewModel are rejected here, before the cast below.
			TypeErrorException.CheckType<MergedColumnViewModel>(c);
			return new MergedColumnViewHost((MergedColumnViewModel)c);
		}

		private void HandleHostRemoved(MergedColumnViewHost view)
		{
			_host.DiagramPage.RemoveRoot(view);
		}

		private void HandleHostAdded(MergedColumnViewHost view)
		{
			_host.DiagramPage.AddRoot(view);
            // FindResource throws if the style key cannot be found in the host's resources.
            view.ColumnView.Style = (Style)_host.FindResource("columnVisual_mergedColumnHosted_style");
            // Below 0.31 the host is collapsed: 0.3 hides it, 0.31 shows it. Zoom is checked only
            // when the host is added.
            if (_host.DiagramPage.ZoomFactor < 0.31)
            {
                view.Visibility = System.Windows.Visibility.Collapsed;
            }
		}

		#endregion

		#region Overrides

        public MergedColumnViewHost this[MergedColumnViewModel viewModel]
        {
            get
            {
                // Casting to ColumnViewModel selects the base indexer. Without the cast this
                // indexer would call itself.
                return this[viewModel as ColumnViewModel];
            }
        }

		protected override void RemoveItem(int index)
		{
			// The root is removed while this[index] still holds the item.
			HandleHostRemoved(this[index]);
			base.RemoveItem(index);
		}

		protected override void InsertItem(int index, MergedColumnViewHost item)
		{
			base.InsertItem(index, item);
			HandleHostAdded(this[index]);
		}

		protected override void ClearItems()
		{
			foreach (MergedColumnViewHost view in this)
			{
				HandleHostRemoved(view);
			}
			base.ClearItems();
		}

		protected override void SetItem(int index, MergedColumnViewHost item)
		{
			// The old host leaves the page before the new one is added.
			HandleHostRemoved(this[index]);
			base.SetItem(index, item);
			HandleHostAdded(item);
		}

		#endregion
	}
}
