/*
 * Backs a searchable navigator that lists a cloud's tables and merged columns. AttachModel creates
 * the item collection, installs a name filter and a sorter, and loads the current tables and
 * merged columns between Freeze and UnFreeze. The Handle methods each add or remove one item, and
 * the HandleCloud methods unwrap event arguments to reach them. SearchTerm drives the filter, and
 * ClearSearchTermCommand resets it to null. Items stays null until a non-null model is attached,
 * so the SearchTerm setter and the handlers rely on AttachModel having run first.
 */
using System;
using System.Linq;
using System.Windows;
using LanveRel.Abacus.UI.Diagram.Views;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Events;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Dravovex.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class TableNavigatorViewModel : ViewModelHierarchyItem<AbacusEnvironment, DiagramViewModel, Cloud>
    {
        #region Fields

        /// <summary>
        /// Null or empty means no filtering.
        /// </summary>
        private string _searchTerm;
        private BindableCollection<TableNavigatorMetadataViewModel> _items;

        #endregion // Fields

        #region Default Constructor

        public TableNavigatorViewModel()
        {
        }

        #endregion // Default Constructor

        #region Constructor
        public TableNavigatorViewModel(AbacusEnvironment env, DiagramViewModel parent, Cloud model)
            : base(env, parent, model)
        {
        }
        #endregion // Constructor

        #region Event Handlers

        /// <summary>
        /// Assumes AttachModel has already created _items.
        /// </summary>
        private void HandleTableAdded(Table table)
        {
            _items.Add(new TableNavigatorTableViewModel(this, table));
        }

        private void HandleTableRemoved(Table table)
        {
            _items.RemoveFirst(item => item.Metadata == table);
        }

        private void HandleMergedColumnAdded(MergedColumn mergedColumn)
        {
            _items.Add(new TableNavigatorMergedColumnViewModel(this, mergedColumn));
        }

        private void HandleMergedColumnRemoved(MergedColumn mergedColumn)
        {
            _items.RemoveFirst(item => item.Metadata == mergedColumn);
        }

        #endregion

        #region Properties

        public string SearchTerm
        {
            get
            {
                return _searchTerm;
            }
            set
            {
                // An unchanged value returns early, so no change notification or filter refresh
                // happens.
                if (value == _searchTerm) return;
                _searchTerm = value;
                RaisePropertyChanged(Prism.Runtime.Base.Tools.Properties.GetPropertyName(() => SearchTerm));
                // Makes the collection re-run Filter over its items; e.g. the term "ord" keeps
                // "Orders" and "Border", because matching is a case-insensitive substring search.
                _items.InvalidateViewedCollection();
            }
        }

        public BindableCollection<TableNavigatorMetadataViewModel> Items
        {
            get { return _items; }
        }

        public vmCloudVisual CloudVisualModel { get; private set; }

        #endregion // Properties

        #region Base ViewModel Overrides

        private void HandleCloudTableAdded(object sender, TableEventArgs e)
        {
            HandleTableAdded(e.Table);
        }

        private void HandleCloudTableRemoved(object sender, TableEventArgs e)
        {
            HandleTableRemoved(e.Table);
        }

        private void HandleCloudMergedColumnAdded(object sender, ColumnEventArgs e)
        {
            // A column that is not a MergedColumn reaches the handler as null because of the as
            // cast.
            HandleMergedColumnAdded(e.Column as MergedColumn);
        }

        private void HandleCloudMergedColumnRemoved(object sender, ColumnEventArgs e)
        {
            HandleMergedColumnRemoved(e.Column as MergedColumn);
        }

        public override void AttachModel(Cloud model, bool attachOwningThread = true)
        {
            base.AttachModel(model, attachOwningThread);

            // The base attach runs even for a null model; in that case _items keeps whatever it
            // held before.
            if (model == null) return;

            _items = new BindableCollection<TableNavigatorMetadataViewModel>();
            _items.Filter = item => !string.IsNullOrEmpty(_searchTerm) ? item.Metadata.Name.IndexOf(_searchTerm, StringComparison.OrdinalIgnoreCase) > -1 : true;
            // Items of the same type are ordered by name with CompareTo; when types differ, a
            // merged column compares greater, so the table "Z" sorts before the merged column "A".
            _items.Sorter = (x, y) => x.GetType() == y.GetType() ? x.Metadata.Name.CompareTo(y.Metadata.Name) : x is TableNavigatorMergedColumnViewModel ? 1 : -1;

            _items.Freeze();

            // Tables are inserted first, then only those entries of MergedColumns.Columns that are
            // MergedColumn instances.
            model.Tables.ForEach(t => HandleTableAdded(t));
            model.MergedColumns.Columns.OfType<MergedColumn>().ForEach(mc => HandleMergedColumnAdded(mc));

            _items.UnFreeze(false);
        }
        #endregion

        #region Base RelayCommand Overrides

        GenericCommand _clearSearchTermCommand;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public GenericCommand ClearSearchTermCommand
        {
            get
            {
                if (_clearSearchTermCommand == null)
                {
                    _clearSearchTermCommand = new GenericCommand(ClearSearchTerm_ExecutionBody, ClearSearchTerm_CanExecute);
                }
                return _clearSearchTermCommand;
            }
        }
        private object ClearSearchTerm_ExecutionBody(object arg)
        {
            // Goes through the property rather than the field, so the filter refreshes and
            // CanExecute becomes false.
            SearchTerm = null;
            return null;
        }

        private bool ClearSearchTerm_CanExecute(object arg)
        {
            return !string.IsNullOrEmpty(_searchTerm);
        }

        #endregion
    }
}
