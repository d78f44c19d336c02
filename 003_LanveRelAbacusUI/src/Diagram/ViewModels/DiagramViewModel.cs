/*
 * Presents a Cloud model as a diagram. It wraps the model's tables, merged-column edges and
 * merged-columns table in child view models and tracks a selection. It also exposes layout
 * settings marked for XML serialization and lazily built commands with keyboard gestures.
 * AttachModel first removes the previous model's subscriptions and search entries, then builds the
 * new child collections and hooks their events, so it is the point where models are swapped.
 * Search state lives in one flat SearchResult list: each table view model is followed by its
 * listed column view models, and the final entry of each group carries IsSearchGroupLastItem.
 * SearchCommand_Execute, which the SearchPhrase setter schedules through TimerService, rebuilds
 * that list wholesale; the table, column and rename handlers patch it in between.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using LanveRel.Abacus.UI.Diagram.ViewModels.Commands;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Events;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
    /// Child of an AvailableCloud in the browser hierarchy; AttachParent keeps that parent's
    /// DiagramViewModel back-reference pointing at this instance.
    /// </summary>
    public class DiagramViewModel : ViewModelHierarchyItem<AbacusEnvironment, Browser.Data.AvailableCloud, Cloud>
    {
        #region Constants

        /// <summary>
        /// IsSelectionTooltulVisible compares the zoom against this value. ZoomFactor clamps at
        /// (double)0.3f, which is below 0.31, so zooming down to the lower bound hides the
        /// selection tooltul: 1 → 0.75 → 0.5 → 0.3 hides it at the last step.
        /// </summary>
        public const double MinZoomFactorShowingSelectionTooltul = 0.31;
        public const double MinZoomFactorShowingTableTooltul = 0.31;

        #endregion

        #region Fields

        private bool _isLogViewVisible = false;

        /// <summary>
        /// These four are created in AttachModel and reset to null before each attach, so they stay
        /// null while no model is attached; AttachEnvironment and the Tables consumers check for
        /// that.
        /// </summary>
        private MergedColumnTableViewModel _mergedColumnsTable = null;
        private TableViewModels _tables = null;
        private EdgeViewModels _mergedColumnEdges = null;
        private double _zoomfactor = 1;
        private DiagramSelection _selection = null;

        private bool _isTableNavigatorVisible = true;
        private GridLength _loggerRowHeight = new GridLength(250);
        private GridLength _tableNavigatorColumnWidth = new GridLength(200);
        private Point _scrollPosition = Points.Empty;
        private bool _isInSearch = false;
        private string _searchPhrase;
        private string _searchPID;

        /// <summary>
        /// Ordered as a table followed by that table's columns, group after group. The search
        /// helpers find a group by locating the table entry and scanning forward over
        /// ColumnViewModel entries, so every insertion has to keep this ordering.
        /// </summary>
        private BindableCollection<BindableObject> _searchResult;

        private bool _isFirstTableAdded;

        private GenericCommand _showOverview;
        private GenericCommand _showDiagram;
        private RemoveElements _removeElementsCommand;
        private GenericCommand _removeSelectedElementsCommand;
        private AddTables _addTablesCommand;
        private GenericCommand _autoLayoutCommand;
        private GenericCommand _addSqlExpressionTableCommand;
        private GenericCommand _showLogViewCommand;
        private GenericCommand _zoomOutCommand;
        private GenericCommand _zoomInCommand;
        private GenericCommand _enterSearchCommand;
        private GenericCommand _exitSearchCommand;
        private GenericCommand _searchCommand;
        private GenericCommand _dismissBuildTipCommand;
        #endregion

        #region ctors

        public DiagramViewModel() { }

        public DiagramViewModel(AbacusEnvironment env, Browser.Data.AvailableCloud parent, Cloud model)
            : base(env, parent, model)
        { }

        #endregion

        #region Properties

        public bool IsFirstTableAdded
        {
            get { return _isFirstTableAdded; }
            set { UpdateOnChangeAndRaise(ref _isFirstTableAdded, value, "IsFirstTableAdded"); }
        }

        public bool IsTablesEmpty
        {
            // True before a model is attached, because Tables is null then. AttachModel and
            // Tables_CollectionChanged raise the change notification for it.
            get { return Tables == null || Tables.Count == 0; }
        }

        public bool IsInSearch
        {
            get { return _isInSearch; }
            set
            {
                UpdateOnChangeAndRaise(ref _isInSearch, value, "IsInSearch");
            }
        }
        public bool HasSearchResults
        {
            // Reading SearchResult creates the list on first access, so this never dereferences
            // null.
            get { return SearchResult.Count > 0; }
        }

        protected string SearchPID
        {
            get
            {
                // Built once per instance from its hash code and reused for every scheduling call
                // in the SearchPhrase setter, so all delayed searches of one diagram share one
                // TimerService identifier.
                if (_searchPID == null)
                    _searchPID = "Search" + GetHashCode();
                return _searchPID;
            }
        }

        public string SearchPhrase
        {
            get
            {
                return _searchPhrase;
            }
            set
            {
                // Only a real change schedules a search. The handler runs SearchCommand_Execute
                // one second later with the phrase captured at this assignment, not with whatever
                // SearchPhrase holds when the timer fires.
                if (UpdateOnChangeAndRaise(ref _searchPhrase, value, "SearchPhrase"))
                {
                    TimerServiceHandler handler = null;

                    TimeSpan interval = TimeSpan.FromSeconds(1);

                    if (handler == null)
                        handler = e =>
                            {
                                SearchCommand_Execute(value);
                                return false;
                            };

                    TimerService.Run(interval, handler, SearchPID);
                }
            }
        }

        public BindableCollection<BindableObject> SearchResult
        {
            get
            {
                if (_searchResult == null)
                {
                    _searchResult = new BindableCollection<BindableObject>();
                    // Subscribed at lazy creation so that every add or remove on the list raises
                    // HasSearchResults.
                    _searchResult.CollectionChanged += _searchResult_CollectionChanged;
                }
                return _searchResult;
            }
            private set
            {
                // The old reference is kept so that, when SearchCommand_Execute swaps in a new
                // list, the change handler moves from the old list to the new one. SearchResult
                // and HasSearchResults are both announced.
                BindableCollection<BindableObject> oldResult = _searchResult;
                if (UpdateOnChangeAndRaise(ref _searchResult, value, new[] { "SearchResult", "HasSearchResults" }))
                {
                    if (oldResult != null) oldResult.CollectionChanged -= _searchResult_CollectionChanged;
                    if (_searchResult != null) _searchResult.CollectionChanged += _searchResult_CollectionChanged;
                }
            }
        }

        #endregion

        #region Base Overrides

        /// <summary>
        /// Order matters here. The previous tables' search entries and column handlers are removed,
        /// and the rename handlers are unhooked, while Model still refers to the old model, because
        /// base.AttachModel replaces it. Passing null leaves every child field null and attaches no
        /// handlers. Existing tables raise no collection event, so they are entered into
        /// SearchResult explicitly; Tables_CollectionChanged then handles later changes.
        /// </summary>
        public override void AttachModel(Cloud model, bool attachOwningThread = true)
        {
            if (_tables != null)
            {
                _tables.CollectionChanged -= Tables_CollectionChanged;
                RemoveSearchedTables(_tables);
            }

            if (Model != null)
            {
                Model.ColumnRenamed -= model_ColumnRenamed;
                Model.TableRenamed -= model_TableRenamed;
            }

            _tables = null;
            _selection = null;
            _mergedColumnEdges = null;
            _mergedColumnsTable = null;

            base.AttachModel(model, attachOwningThread);

            if (model == null)
                return;

            _selection = new DiagramSelection(Environment, this);
            _mergedColumnsTable = new MergedColumnTableViewModel(Environment, this, model.MergedColumns);
            // TableViewModels and EdgeViewModels receive factory methods that turn each model item
            // into a view model; those factories reuse a view model already stored on the item's
            // Attachment.
            _tables = new TableViewModels(model.Tables, CreateTableViewModel);

            _mergedColumnEdges = new EdgeViewModels(
                    model.MergedColumnEdges, CreateMergedColumnEdgeViewModel);

            if (_tables.Count > 0)
                AddSearchedTables(_tables);

            // Announced explicitly because Tables was replaced without any collection event.
            RaisePropertyChanged("IsTablesEmpty");

            _tables.CollectionChanged += Tables_CollectionChanged;
            
            model.ColumnRenamed += model_ColumnRenamed;
            model.TableRenamed += model_TableRenamed;
        }

        /// <summary>
        /// Returns early for the same parent. Otherwise it clears the old parent's DiagramViewModel
        /// before base.AttachParent switches ParentViewModel, then points the new parent at this
        /// instance.
        /// </summary>
        public override void AttachParent(Browser.Data.AvailableCloud parent, bool attachOwningThread = true)
        {
            if (parent == ParentViewModel)
                return;

            /* Detach old */
            if (ParentViewModel != null)
                ParentViewModel.DiagramViewModel = null;

            base.AttachParent(parent, attachOwningThread);

            /* Attach new */
            if (ParentViewModel != null)
                ParentViewModel.DiagramViewModel = this;
        }

        /// <summary>
        /// Passes the new environment down to the child view models. Each child is checked for null
        /// because it exists only after a model has been attached.
        /// </summary>
        public override void AttachEnvironment(AbacusEnvironment env, bool attachOwningThread = true)
        {
            base.AttachEnvironment(env, attachOwningThread);

            if (_mergedColumnsTable != null)
                _mergedColumnsTable.AttachEnvironment(env, attachOwningThread);

            if (_selection != null)
                _selection.AttachEnvironment(env, attachOwningThread);

            if (_mergedColumnEdges != null)
                _mergedColumnEdges.ForEach(e => e.AttachEnvironment(env, attachOwningThread));

            if (_tables != null)
                _tables.ForEach(t => t.AttachEnvironment(env, attachOwningThread));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Factory given to TableViewModels. A view model found on the table's Attachment is
        /// re-attached instead of replaced, so a table seen before yields the same instance. Model
        /// and parent are attached with attachOwningThread false and the environment with true.
        /// VerifyNotNull throws on a null table.
        /// </summary>
        private TableViewModel CreateTableViewModel(Table t)
        {
            PrismNullArgumentException.VerifyNotNull(t, "t");

            /* Reuse the viewmodel already attached to the table, if any */
            TableViewModel vm = null;

            if (t.Attachment is TableViewModel)
                vm = (TableViewModel)t.Attachment;
            else
                vm = new TableViewModel();

            vm.AttachModel(t, false);
            vm.AttachParent(this, false);
            vm.AttachEnvironment(base.Environment, true);

            return vm;
        }

        /// <summary>
        /// Same reuse-or-create pattern as CreateTableViewModel, applied to merged-column edges
        /// through Edge.Attachment.
        /// </summary>
        private EdgeViewModel CreateMergedColumnEdgeViewModel(Edge e)
        {
            PrismNullArgumentException.VerifyNotNull(e, "e");

            EdgeViewModel vm = null;

            if (e.Attachment is EdgeViewModel)
                vm = (EdgeViewModel)e.Attachment;
            else
                vm = new EdgeViewModel();

            vm.AttachModel(e, false);
            vm.AttachParent(this, false);
            vm.AttachEnvironment(base.Environment, true);

            return vm;
        }

        #endregion

        #region Public Interface

        public EdgeViewModels MergedColumnEdges
        {
            get { return _mergedColumnEdges; }
        }

        public TableViewModels Tables
        {
            get { return _tables; }
        }

        public MergedColumnTableViewModel MergedColumnsTable
        {
            get { return _mergedColumnsTable; }
        }

        public DiagramSelection Selection
        {
            get { return _selection; }
        }

        #endregion

        #region Persisted Properties

        /// <summary>
        /// The persisted setters in this group raise change notification on every assignment, even
        /// for an unchanged value. ZoomFactor and ScrollPosition compare before notifying.
        /// </summary>
        [XmlAttribute]
        public GridLength TableNavigatorColumnWidth
        {
            get { return _tableNavigatorColumnWidth; }
            set
            {
                _tableNavigatorColumnWidth = value;
                RaisePropertyChanged("TableNavigatorColumnWidth");
            }
        }

        [XmlAttribute]
        public bool IsTableNavigatorVisible
        {
            get
            {
                return _isTableNavigatorVisible;
            }
            set
            {
                _isTableNavigatorVisible = value;
                RaisePropertyChanged("IsTableNavigatorVisible");
            }
        }

        [XmlAttribute]
        public GridLength LoggerRowHeight
        {
            get { return _loggerRowHeight; }
            set
            {
                _loggerRowHeight = value;
                RaisePropertyChanged("LoggerRowHeight");
            }
        }

        [XmlAttribute]
        public bool IsLogViewVisible
        {
            get { return _isLogViewVisible; }
            set
            {
                // IsLogViewNotVisible is derived from the same field, so its notification is
                // raised here as well.
                _isLogViewVisible = value;
                RaisePropertyChanged("IsLogViewVisible");
                RaisePropertyChanged("IsLogViewNotVisible");
            }
        }

        [XmlAttribute]
        public bool IsLogViewNotVisible
        {
            get { return !_isLogViewVisible;    }
        }

        [XmlAttribute]
        public bool IsLogViewButtonTipVisible
        {
            // Reads a FlagsService flag under a fixed key, defaulting to true. The setter ignores
            // a value equal to the current one and otherwise writes false, so false is the only
            // value it ever stores.
            get { return FlagsService.Get("AbacusUI_IsLogViewButtonTipVisible", true); }
            set            
            {
                if (value == IsLogViewButtonTipVisible)
                    return;

                FlagsService.Set("AbacusUI_IsLogViewButtonTipVisible", false);
                RaisePropertyChanged("IsLogViewButtonTipVisible");
            }
        }

        [XmlAttribute]
        public double ZoomFactor
        {
            get { return _zoomfactor; }
            set
            {
                // Clamps to the range [0.3f, 1]: 1.2 becomes 1, and 0.2 becomes (double)0.3f,
                // which is slightly above 0.3.
                value = Math.Max((double)0.3f, Math.Min(1, value));

                // Before the view is loaded, values above 0.95 snap to 1, so a stored 0.97 becomes
                // 1.
                if (!IsLoaded && value > 0.95)
                    value = 1;

                // An equal value returns before any notification is raised.
                if (_zoomfactor == value)
                    return;

                // Visibility is sampled before and after the assignment, so
                // IsSelectionTooltulVisible is raised only when the zoom crosses 0.31. Going from
                // 0.5 to 0.3 raises it; going from 0.75 to 0.5 does not.
                bool wasVisible = IsSelectionTooltulVisible;

                _zoomfactor = value;
                RaisePropertyChanged("ZoomFactor");

                if (IsSelectionTooltulVisible != wasVisible)
                    RaisePropertyChanged("IsSelectionTooltulVisible");
            }
        }

        public bool IsSelectionTooltulVisible
        {
            get { return _zoomfactor >= MinZoomFactorShowingSelectionTooltul; }
        }

        [XmlAttribute]
        public Point ScrollPosition
        {
            get { return _scrollPosition; }
            set
            {
                // Point.Equals compares X and Y, so assigning the same position again raises
                // nothing.
                if (_scrollPosition.Equals(value))
                    return;

                _scrollPosition = value;
                RaisePropertyChanged("ScrollPosition");
            }
        }

        #endregion

        #region Search Helpers

        /// <summary>
        /// Marks the final entry as the end of its group. Callers invoke it right after appending a
        /// group, so the list is non-empty and its last entry belongs to the group just added.
        /// </summary>
        private void CloseLastSearchElementAsLastGroupItem()
        {
            ISearchableViewModel svm = SearchResult[SearchResult.Count - 1] as ISearchableViewModel;
            svm.IsSearchGroupLastItem = true;
        }

        /// <summary>
        /// Only the upper bound is checked. Callers pass positions derived from an existing entry
        /// or from index - 1 after excluding index 0, which keeps them at zero or above.
        /// </summary>
        private void TrySetGroupLastItem(int index)
        {
            if (index >= SearchResult.Count)
                return;

            SetGroupLastItem(SearchResult[index] as ISearchableViewModel, true);
        }
        private void TryUnsetGroupLastItem(int index)
        {
            if (index >= SearchResult.Count)
                return;

            SetGroupLastItem(SearchResult[index] as ISearchableViewModel, false);
        }
        private void SetGroupLastItem(ISearchableViewModel item, bool value)
        {
            if (item == null) return;
            item.IsSearchGroupLastItem = value;
        }
        /// <summary>
        /// Highlighting applies only while a phrase is set. With an empty phrase every item is
        /// listed but none is flagged.
        /// </summary>
        private void FlagSearchedElement(ISearchableViewModel vm)
        {
            if (vm == null || String.IsNullOrEmpty(SearchPhrase))
                return;

            vm.IsSearchResult = true;
        }
        private void FlagSearchedElements(IEnumerable<ISearchableViewModel> vms)
        {
            if (vms == null || String.IsNullOrEmpty(SearchPhrase))
                return;

            vms.ToList().ForEach(vm => vm.IsSearchResult = true);
        }
        private void UnflagSearchedElement(ISearchableViewModel vm)
        {
            if (vm == null)
                return;

            vm.IsSearchResult = false;
        }
        private void UnflagSearchedElements(IEnumerable<ISearchableViewModel> vms)
        {
            if (vms == null)
                return;

            vms.ToList().ForEach(vm => vm.IsSearchResult = false);
        }
        /// <summary>
        /// Clears stale group-end flags on the table and its columns before deciding what to list.
        /// With an empty phrase the table and all its columns form one group. Otherwise names are
        /// matched as case-insensitive substrings: phrase "id" against table "Orders" with columns
        /// "OrderId" and "Date" lists Orders then OrderId, flags only OrderId, and marks OrderId as
        /// the group end.
        /// </summary>
        private void AddSearchedTable(TableViewModel tvm)
        {
            List<ColumnViewModel> cvms;
            bool hasColumnOnList;
            bool tableMatches;
            
            tvm.IsSearchGroupLastItem = false;
            tvm.Columns.ForEach(cvm => cvm.IsSearchGroupLastItem = false);

            /* - Case 1: search phrase is empty/null so every item is a search result */
            if (String.IsNullOrEmpty(SearchPhrase))
            {
                SearchResult.Add(tvm);
                SearchResult.AddRange(tvm.Columns);
                CloseLastSearchElementAsLastGroupItem();
            }
            /* - Case 2: search phrase not empty, so just consider the items that match */
            else
            {
                cvms = tvm.Columns.Where(cvm => cvm.Model.Name.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) > -1).ToList();
                hasColumnOnList = cvms.Count > 0;
                tableMatches = tvm.Model.Name.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) > -1;

                if (hasColumnOnList || tableMatches)
                {
                    SearchResult.Add(tvm);
                    SearchResult.AddRange(new BindableCollection<BindableObject>(cvms.Cast<BindableObject>()));

                    FlagSearchedElements(cvms.AsEnumerable<ISearchableViewModel>());

                    if (tableMatches)
                        FlagSearchedElement(tvm);

                    CloseLastSearchElementAsLastGroupItem();
                }
            }

            // Subscribed whether or not the table was listed, so a column added later can still
            // bring the table into the results.
            tvm.Columns.CollectionChanged += SearchColumns_CollectionChanged;
        }
        /// <summary>
        /// Removes the table's whole group, meaning the table entry plus the run of ColumnViewModel
        /// entries directly after it, and clears highlight and group-end flags along the way. The
        /// column handler is detached even when the table was not listed, which pairs with the
        /// unconditional subscription in AddSearchedTable.
        /// </summary>
        private void RemoveSearchedTable(TableViewModel tvm)
        {
            int lastHandledIndex = SearchResult.IndexOf(tvm);
            if (lastHandledIndex > -1)
            {
                UnflagSearchedElements(tvm.Columns.AsEnumerable<ISearchableViewModel>().Union((ISearchableViewModel)tvm));
                
                tvm.IsSearchGroupLastItem = false;
                SearchResult.RemoveAt(lastHandledIndex);
                while (lastHandledIndex < SearchResult.Count && SearchResult[lastHandledIndex] is ColumnViewModel)
                {
                    TryUnsetGroupLastItem(lastHandledIndex);
                    SearchResult.RemoveAt(lastHandledIndex);
                }
            }

            tvm.Columns.CollectionChanged -= SearchColumns_CollectionChanged;
        }
        private void AddSearchedTables(IEnumerable<TableViewModel> tables)
        {
            tables.ToList().ForEach(tvm => AddSearchedTable(tvm));
        }
        private void RemoveSearchedTables(IEnumerable<TableViewModel> tables)
        {
            tables.ToList().ForEach(tvm => RemoveSearchedTable(tvm));
        }
        /// <summary>
        /// With isCheckingForMatch false, the caller has already decided that the column matches,
        /// as model_ColumnRenamed does. The column goes to the end of its parent's group, and the
        /// parent is appended first if it is absent. Example: with [T1, C1(end), T2], adding C2 of
        /// T1 scans from index 0 to 2, clears C1's end flag and inserts at 2, giving [T1, C1,
        /// C2(end), T2]. The column and its parent table are both flagged.
        /// </summary>
        private void AddSearchedColumn(ColumnViewModel cvm, bool isCheckingForMatch)
        {
            if (cvm == null)
                return;
       
           bool checkForMatch = !isCheckingForMatch || String.IsNullOrEmpty(SearchPhrase) || cvm.Model.Name.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) > -1;

           if (checkForMatch)
           {
               int index = SearchResult.IndexOf(cvm.ParentViewModel);
               /* If table is not on the list yet, add it (and set it as non-last group item */
               if (index < 0)
               {
                   cvm.ParentViewModel.IsSearchGroupLastItem = false;
                   SearchResult.Add(cvm.ParentViewModel);
                   index = SearchResult.Count - 1;
               }

               while (++index < SearchResult.Count && SearchResult[index] is ColumnViewModel);

               TryUnsetGroupLastItem(index - 1);
               cvm.IsSearchGroupLastItem = true;

               SearchResult.Insert(index, cvm);
               FlagSearchedElements(new ISearchableViewModel[] { cvm, cvm.ParentViewModel });
           }
        }
        /// <summary>
        /// If the removed column ended its group, the entry before it becomes the new end; that
        /// entry may be a column or the table itself. A column found at index 0 has no preceding
        /// entry, so nothing more is done. With an empty phrase the table stays even with no
        /// columns left.
        /// </summary>
        private void RemoveSearchedColumn(ColumnViewModel cvm)
        {
            if (cvm == null)
                return;

            int index = SearchResult.IndexOf(cvm);
            if (index > -1)
            {
                UnflagSearchedElement(cvm);
                
                /* THE ORDER OF THE FOLLOWING 3 actions MATTERS, and this order is INTENDED */
                bool wasGroupLastOnList = cvm.IsSearchGroupLastItem;
                cvm.IsSearchGroupLastItem = false;
                SearchResult.RemoveAt(index);
                /*******************************************************************/

                if (index == 0)
                    return;

                if (wasGroupLastOnList)
                    TrySetGroupLastItem(index - 1);

                if (String.IsNullOrEmpty(SearchPhrase))
                    return;

                /* If the preceding table viewmodel was only there to group the matched column, remove it from the list */
                if (index == SearchResult.Count || SearchResult[index] is TableViewModel)
                {
                    // index now points past the removed column, so index - 1 is the entry before
                    // it; that entry is a table only when no sibling column precedes the removed
                    // one.
                    TableViewModel tvm = SearchResult[index - 1] as TableViewModel;
                    if (tvm != null && tvm.Model.Name.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) < 0)
                        SearchResult.RemoveAt(index - 1);
                }
            }
        }
        private void AddSearchedColumns(IEnumerable<ColumnViewModel> columns)
        {
            columns.ToList().ForEach(cvm => AddSearchedColumn(cvm, true));
        }
        private void RemoveSearchedColumns(IEnumerable<ColumnViewModel> columns)
        {
            columns.ToList().ForEach(cvm => RemoveSearchedColumn(cvm));
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Removals are processed before additions, so a Replace takes the old column out and then
        /// puts the new one in. Added columns are checked against the phrase.
        /// </summary>
        private void SearchColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e == null) return;
            if (e.OldItems != null)
                RemoveSearchedColumns(e.OldItems.OfType<ColumnViewModel>());

            if (e.NewItems != null)
                AddSearchedColumns(e.NewItems.OfType<ColumnViewModel>());
        }
        /// <summary>
        /// Keeps IsTablesEmpty and the search list in step with table changes, removing old groups
        /// before adding new ones.
        /// </summary>
        private void Tables_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
                return;

            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
                RaisePropertyChanged("IsTablesEmpty");

            if (e.OldItems != null)
                RemoveSearchedTables(e.OldItems.OfType<TableViewModel>());

            if (e.NewItems != null)
                AddSearchedTables(e.NewItems.OfType<TableViewModel>());                
        }
        /// <summary>
        /// Fires for every change to the current list, including the in-place edits made by the
        /// search helpers.
        /// </summary>
        private void _searchResult_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("HasSearchResults");
        }
        #endregion

        #region Commands

        public GenericCommand ShowOverview
        {
            get
            {
                if (_showOverview == null)
                {
                    _showOverview = new GenericCommand(o => null, o => IsLoaded);
                    _showOverview.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control | ModifierKeys.Shift));
                }
                return _showOverview;
            }
        }

        public GenericCommand ShowDiagram
        {
            get
            {
                if (_showDiagram == null)
                {
                    _showDiagram = new GenericCommand(o => null, o => IsLoaded);
                    _showDiagram.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Shift));
                }
                return _showDiagram;
            }
        }

        public GenericCommand RemoveTablesCommand
        {
            get
            {
                if (_removeElementsCommand == null)
                    _removeElementsCommand = new RemoveElements(this);

                return _removeElementsCommand;
            }
        }

        public GenericCommand RemoveSelectedElementsCommand
        {            
            get
            { 
                if (_removeSelectedElementsCommand == null)
                {
                    _removeSelectedElementsCommand = new GenericCommand(
                        o =>
                        {
                            // Forwards the current selection to RemoveTablesCommand, so the
                            // removal logic lives in RemoveElements. Delete is bound, and the
                            // command is disabled while the selection is empty.
                            RemoveTablesCommand.Execute(Selection.Selection);
                            return null;
                        },

                        o => IsLoaded && !Selection.Selection.IsEmpty);
                    _removeSelectedElementsCommand.InputGestures.Add(new KeyGesture(Key.Delete));
                }
                return _removeSelectedElementsCommand;
            }
        }

        public GenericCommand AddTablesCommand
        {            
            get 
            {
                if (_addTablesCommand == null)
                    _addTablesCommand = new AddTables(this);

                return _addTablesCommand; 
            }
        }

        public GenericCommand AutoLayoutCommand
        {            
            get 
            {
                if (_autoLayoutCommand == null)
                {
                    _autoLayoutCommand = new GenericCommand(
                        o =>
                        {
                            return null;
                        },
                        o => IsLoaded && !Model.Tables.IsEmpty);
                }
                return _autoLayoutCommand; 
            }
        }

        public GenericCommand AddSqlExpressionTableCommand
        {
            get 
            {
                if (_addSqlExpressionTableCommand == null)
                {
                    _addSqlExpressionTableCommand = new GenericCommand(
                        o =>
                        {
                            // Builds a table with the localized default title and a
                            // TableSqlTransformation, then returns whatever
                            // AddTablesCommand.Execute returns for it.
                            Table table = new Table(Model, null);
                            table.Name = Resources.Localized.Diagram.Table_SqlGenerated_DefaultTitle;
                            table.Transformation = new TableSqlTransformation();
                            return AddTablesCommand.Execute(table);
                        },
                        o => IsLoaded);
                }
                return _addSqlExpressionTableCommand; 
            }
        }

        public GenericCommand ShowLogViewCommand
        {
            get
            {
                if (_showLogViewCommand == null)
                    _showLogViewCommand = new GenericCommand(o => { IsLogViewVisible = true; return null; }, null);

                return _showLogViewCommand;
            }
        }

        public GenericCommand ZoomOutCommand
        {
            get
            {
                if (_zoomOutCommand == null)
                {
                    // Steps by 0.25 and relies on the ZoomFactor clamp: 1 → 0.75 → 0.5, then 0.25
                    // is raised to 0.3f. The minus key on the main keyboard and on the numeric
                    // keypad are both bound.
                    _zoomOutCommand = new GenericCommand(o => { ZoomFactor -= 0.25; return null; });
                    _zoomOutCommand.InputGestures.Add(new KeyGesture(Key.OemMinus, ModifierKeys.Control, "Ctrl--"));
                    _zoomOutCommand.InputGestures.Add(new KeyGesture(Key.Subtract, ModifierKeys.Control, "Ctrl--"));
                }
                return _zoomOutCommand;
            }
        }

        public GenericCommand ZoomInCommand
        {
            get
            {
                if (_zoomInCommand == null)
                {
                    // From the lower bound, 0.3 → 0.55 → 0.8, then 1.05 is clamped to 1. The
                    // main-keyboard and keypad plus keys are both bound.
                    _zoomInCommand = new GenericCommand(o => { ZoomFactor += 0.25; return null; });
                    _zoomInCommand.InputGestures.Add(new KeyGesture(Key.OemPlus, ModifierKeys.Control, "Ctrl-+"));
                    _zoomInCommand.InputGestures.Add(new KeyGesture(Key.Add, ModifierKeys.Control, "Ctrl-+"));
                }
                return _zoomInCommand;
            }
        }

        public GenericCommand EnterSearchCommand
        {
            get
            {
                if (_enterSearchCommand == null)
                    _enterSearchCommand = new GenericCommand(EnterSearchCommand_Execute, EnterSearchCommand_CanExecute,
                        new InputGestureCollection()
                        {
                            new KeyGesture(Key.F, ModifierKeys.Control),
                            new KeyGesture(Key.F3) 
                        });

                return _enterSearchCommand;
            }
        }
        private bool EnterSearchCommand_CanExecute(object parameter)
        {
            // Search can start only when at least one table exists; Tables is null before a model
            // is attached.
            return Tables != null && Tables.Count > 0;
        }
        private object EnterSearchCommand_Execute(object parameter)
        {
            IsInSearch = true;

            return true;
        }

        public GenericCommand ExitSearchCommand
        {
            get
            {
                if (_exitSearchCommand == null)
                    _exitSearchCommand = new GenericCommand(ExitSearchCommand_Execute, ExitSearchCommand_CanExecute,
                        new InputGestureCollection()
                            {
                                new KeyGesture(Key.Escape)
                            });

                return _exitSearchCommand;
            }
        }
        private bool ExitSearchCommand_CanExecute(object parameter)
        {
            return IsInSearch;
        }
        private object ExitSearchCommand_Execute(object parameter)
        {
            // Leaves search mode and removes the highlights, but keeps the entries in
            // SearchResult.
            IsInSearch = false;
            UnflagSearchedElements(SearchResult.Cast<ISearchableViewModel>());
            return false;
        }

        public GenericCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new GenericCommand(SearchCommand_Execute, SearchCommand_CanExecute);

                return _searchCommand;
            }
        }
        private bool SearchCommand_CanExecute(object parameter)
        {
            return true;
        }
        /// <summary>
        /// Rebuilds the list from scratch instead of patching it. The parameter is the phrase: null
        /// becomes empty, and an empty phrase matches every name because IndexOf with an empty
        /// string returns 0. A table enters the list either by its own name or just before its
        /// first matching column; in the second case it is also recorded in tableMatches.
        /// </summary>
        private object SearchCommand_Execute(object parameter)
        {
            BindableCollection<BindableObject> result = new BindableCollection<BindableObject>();
            List<BindableObject> tableMatches = new List<BindableObject>();
            string p = (parameter ?? String.Empty).ToString();

            for (int i = 0; i < Tables.Count; i++)
            {
                TableViewModel tvm = Tables[i];
                // Group-end flags from earlier searches are cleared on every table and column
                // walked, because only the new result marks group ends.
                tvm.IsSearchGroupLastItem = false;

                bool tableIncluded = false;
                /* Look for table matches */
                if (tvm.Model.Name.IndexOf(p, System.StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result.Add(tvm);
                    tableIncluded = true;
                }
                /* Look for column matches */
                for (int j = 0; j < tvm.Columns.Count; j++)
                {
                    ColumnViewModel cvm = tvm.Columns[j];
                    cvm.IsSearchGroupLastItem = false;
                    if (cvm.Model.Name.IndexOf(p, System.StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        if (!tableIncluded)
                        {
                            tableMatches.Add(tvm);
                            result.Add(tvm);
                            tableIncluded = true;
                        }
                        result.Add(cvm);
                    }
                }
                if (tableIncluded) // Mark the last item of the table's group
                    ((ISearchableViewModel)result[result.Count - 1]).IsSearchGroupLastItem = true;
            }
            // With no matches, the existing list is cleared in place and all highlights are
            // removed; SearchResult itself is not replaced.
            if (result.Count == 0)
            {
                UnflagSearchedElements(SearchResult.Cast<ISearchableViewModel>());
                SearchResult.Clear();
            }
            else
            {
                // Flagging is decided from the current SearchPhrase, not from the parameter. An
                // empty phrase means show-all, so old highlights are removed and none are added.
                if (String.IsNullOrEmpty(SearchPhrase))
                {
                    UnflagSearchedElements(SearchResult.Cast<ISearchableViewModel>());
                }
                else
                {
                    /* Unflag items that were matched on the previous iteration, but do not match now */
                    IEnumerable<BindableObject> unflaggedTables = result.Except(tableMatches);
                    // tableMatches holds tables listed only because of a column, so the Except
                    // leaves the entries that matched by their own names. Old entries outside that
                    // set lose their flag, and the set is then flagged.
                    UnflagSearchedElements(SearchResult.Except(unflaggedTables).Cast<ISearchableViewModel>());
                    /* Flag all newly matched items */
                    FlagSearchedElements(unflaggedTables.Cast<ISearchableViewModel>());
                }
                
                /* Set current result */
                SearchResult = result;
            }
            return null;
        }

        #region model_*Renamed Event Handlers
        /// <summary>
        /// Ignored while no phrase is set, since every column is listed regardless of name then.
        /// Only a change in match state matters. With phrase "id", renaming "Date" to "DateId" adds
        /// the column to its table's group without re-checking the match; the reverse rename
        /// removes it.
        /// </summary>
        private void model_ColumnRenamed(object sender, ColumnEventArgs e)
        {
            if (String.IsNullOrEmpty(SearchPhrase))
                return;
            
            /* Skip if matching state has not been changed */
            bool oldMatch = !String.IsNullOrEmpty(e.OldName) && e.OldName.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) > -1,
                 newMatch = !String.IsNullOrEmpty(e.Column.Name) && e.Column.Name.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) > -1;

            if (oldMatch == newMatch)
                return;

            TableViewModel tvm = Tables.FirstOrDefault(t => t.Model == e.Column.Table);
            if (tvm ==null)
                return;

            if (newMatch)
            {
                /* Found new match on renaming, so need to add new result to search results. */
                AddSearchedColumn(tvm.Columns[e.Column], false);
            }
            else if (oldMatch)
            {
                /* Lost matching on renaming, so need to remove item from the search results */
                RemoveSearchedColumn(tvm.Columns[e.Column]);
            }
        }

        /// <summary>
        /// Same match-flip test as for columns. If the new name matches and the table is already
        /// listed through its columns, the method returns with nothing changed; otherwise the table
        /// is appended on its own, without columns, and flagged.
        /// </summary>
        private void model_TableRenamed(object sender, TableEventArgs e)
        {
            if (String.IsNullOrEmpty(SearchPhrase))
                return;

            /* Skip if matching state has not been changed */
            bool oldMatch = !String.IsNullOrEmpty(e.OldName) && e.OldName.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) > -1,
                 newMatch = !String.IsNullOrEmpty(e.Table.Name) && e.Table.Name.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) > -1;

            if (oldMatch == newMatch)
                return;

            TableViewModel tvm = Tables.FirstOrDefault(t => t.Model == e.Table);
            if (tvm == null)
                return;

            if (newMatch)
            {
                if (SearchResult.Contains(tvm))
                    return;
             
                /* Found new match on renaming, so need to add new result to search results. */
                SearchResult.Add(tvm);
                FlagSearchedElement(tvm);
            }
            else if (oldMatch)
            {
                UnflagSearchedElement(tvm);                
                // The table entry is removed only when none of its matching columns follow it.
                int index = SearchResult.IndexOf(tvm);
                if (index > -1 && (index + 1 == SearchResult.Count || !(SearchResult[index + 1] is ColumnViewModel)))
                    SearchResult.RemoveAt(index);
            }
        }        
        #endregion
        #endregion

        #region Buildtip Stuff

        public GenericCommand DismissBuildTipCommand
        {
            get 
            {
                if (_dismissBuildTipCommand == null)
                    _dismissBuildTipCommand = new GenericCommand(DismissBuildTipCommand_Execute, null);

                return _dismissBuildTipCommand; 
            }
        }

        /// <summary>
        /// Dismissing the build tip sets IsFirstTableAdded, which raises its change notification.
        /// </summary>
        private object DismissBuildTipCommand_Execute(object parameter)
        {
            IsFirstTableAdded = true;

            return null;
        }
        #endregion
    }
}
