/*
 * Builds the flat, searchable list of table and column entries shown by the diagram overview, and
 * tracks which entry is selected. Each change of SearchTerm rebuilds Items from the parent
 * diagram's tables, wrapping each hit in an overview model. After each rebuild the selection moves
 * to an entry in the new list, or is cleared when the list is empty. A lazily created command
 * hides the measures in the model's default view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using LanveRel.InformationSourceWizard.Views;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using Image=System.Windows.Controls.Image;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class OverViewModel : ViewModelHierarchyItem<AbacusEnvironment, DiagramViewModel, Cloud>
    {
        /// <summary>
        /// The constructor ends by setting SearchTerm to an empty string. The backing field starts
        /// as null, so this is a change and runs the first filter pass. IndexOf with an empty
        /// string returns 0, so that first list holds every table and column.
        /// </summary>
        public OverViewModel(DiagramViewModel parent)
            : base(parent.Environment, parent, null)
        {
            IsAttachedingToModel = false;
            AttachModel(parent.Model);
            SearchTerm = string.Empty;
        }

        private BindableCollection<BindableObject> _items = new BindableCollection<BindableObject>();

        public BindableCollection<BindableObject> Items
        {
            get { return _items; }
            private set { UpdateOnChangeAndRaise(ref _items, value, () => Items); }
        }

        private string _searchTerm;

        public string SearchTerm
        {
            get { return _searchTerm; }
            set
            {
                if (value == null) value = string.Empty;
                var prev = _searchTerm;
                // Filtering runs only when UpdateOnChangeAndRaise returns true, and a null term
                // has already been turned into an empty one.
                if (UpdateOnChangeAndRaise(ref _searchTerm, value, () => SearchTerm))
                {
                    ApplyFilter(prev, value);
                }
            }
        }

        private BindableObject _activeViewModel;

        public BindableObject ActiveViewModel
        {
            get { return _activeViewModel; }
            set { UpdateOnChangeAndRaise(ref _activeViewModel, value, () => ActiveViewModel); }
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on names. Example: with the term "ord",
        /// table "Orders" is listed with all its columns, but for table "Customers" only a column
        /// such as "OrderCount" is listed. A matched table's columns point to its entry, while a
        /// column matched on its own has no Table. A new collection replaces Items as a whole.
        /// </summary>
        private void ApplyFilter(string prev, string current)
        {
            var ocs = ParentViewModel.Tables;
            var items = new BindableCollection<BindableObject>();
            BindableObject newSelection = null;
            foreach (var tableViewModel in ocs)
            {
                if (tableViewModel.Model.Name.IndexOf(current, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    AddTableToResult(items, tableViewModel, ref newSelection);
                    // This skips the column scan, so the columns of a matched table are not added
                    // a second time.
                    continue;
                }

                foreach (var columnViewModel in tableViewModel.Columns)
                {
                    if (columnViewModel.Model.Name.IndexOf(current, StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        AddColumnToResult(items, columnViewModel, null, ref newSelection);
                    }
                }
            }

            Items = items;

            // newSelection is set whenever any entry was added, so the else branch only runs for
            // an empty result.
            if (newSelection != null)
            {
                ActiveViewModel = newSelection;
            }
            else if (items.Count == 0)
            {
                ActiveViewModel = null;
            }
        }

        private void AddTableToResult(IList<BindableObject> items, TableViewModel table, ref BindableObject newSelection)
        {
            var tableModel = new OverviewTableModel(table);
            items.Add(tableModel);

            // The first entry added becomes the candidate selection. A later entry replaces it
            // when it wraps the TableViewModel that ActiveViewModel currently holds.
            if (newSelection == null || ActiveViewModel is TableViewModel && ((TableViewModel) ActiveViewModel) == table)
            {
                newSelection = tableModel;
            }

            foreach (var column in table.Columns)
            {
                AddColumnToResult(items, column, tableModel, ref newSelection);
            }
        }

        private void AddColumnToResult(IList<BindableObject> items, ColumnViewModel column, OverviewTableModel table, ref BindableObject newSelection)
        {
            // Same candidate rule as for tables, compared against a ColumnViewModel; table is null
            // for a column matched on its own name.
            var columnModel = new OverviewColumnModel(column) {Table = table};

            if (newSelection == null || ActiveViewModel is ColumnViewModel && ((ColumnViewModel) ActiveViewModel) == column)
            {
                newSelection = columnModel;
            }

            items.Add(columnModel);
        }

        private GenericCommand _resetMeasures;

        public GenericCommand ResetMeasuresCommand
        {
            get
            {
                // The command is created on first use and cached, and it can run only while
                // IsLoaded is true. It hides measures by setting Visible to false across all
                // dimensions of the default view; it does not remove them.
                return _resetMeasures ?? (_resetMeasures = new GenericCommand(o =>
                                                                                   {
                                                                                       foreach (var m in Model.DefaultView.Dimensions.SelectMany(dd => dd.Measures))
                                                                                       {
                                                                                           m.Visible = false;
                                                                                       }
                                                                                       return null;
                                                                                   }, o => IsLoaded));
            }
        }
    }
}
