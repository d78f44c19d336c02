using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Collections;

namespace LanveRel.IntelliAppServices.Data.Panels
{
    ///<summary>
    ///The class describes single-dimension selection panel.
    ///</summary>
    public class SingleDimensionSelectionPanel : SelectionPanelBase, IMultiSelectionPanel
    {
        #region Fields

        private SelectionMode _autoSelectionMode;

        private bool _isMultiSelection = true;

        // Collection of the selected members
        private AssignableDictionary _data = new AssignableDictionary(); 

        //used to store prev. query result as current may be updated by the panel per se and we need a chance to track the diff
        private IResult _previousResultBackup;

        #endregion
        
        #region Constructors
        /// <summary>
        /// Istantiates new instance
        /// </summary>
        public SingleDimensionSelectionPanel()
        {
            ValueType = IntelliValueType.Tuple;
        }

        /// <summary>
        /// Istantiates new instance
        /// </summary>
        /// <param name="host"></param>
        public SingleDimensionSelectionPanel(WidgetData host)
            : this()
        {
            Host = host;
        }
        #endregion

        #region Protected & Private Methods

        protected virtual bool TryGetAffectingPanel(out DataPanel panel)
        {
            // Only the first RowsPanel in the host is used. Every method that needs rows depends
            // on this lookup.
            panel = Host.Panels.OfType<RowsPanel>().FirstOrDefault();

            return (panel != null);
        }

        /// <summary>
        /// attenptp to get an SetItem object
        /// </summary>
        protected virtual bool TryGetAffectingItem(out SetItem item)
        {
            item = null;
            DataPanel panel;
            if (TryGetAffectingPanel(out panel))
            {
                item = panel.Items.OfType<SetItem>().FirstOrDefault();
            }
            return (item != null);
        }

        /// <summary>
        /// attempt to do something use would like - logic here is just conditional on panle property
        /// and could be overloaded
        /// </summary>
        protected virtual bool TryApplyAutoSelectionOnChange(IEnumerable<IMemberExpression> members, IEnumerable<IMemberExpression> prevMembers)
        {
            var result = false;
            IMemberExpression m;

            // SelectionMode.Empty never reaches this switch, because the IResult overload handles
            // it first. Modes with no case here leave the selection as it is and return false.
            switch (AutoSelectionMode)
            {
                case SelectionMode.All:
                    SelectAllCore();
                    result = true;
                    break;
                case SelectionMode.LastMember:
                    // Both single-member modes throw away whatever was stored, even when the same
                    // member is picked again, and they always report a change.
                    _data.Clear();
                    m = members.LastOrDefault();
                    if (m != null)
                    {
                        _data.Add(m);
                    }
                    else
                    {
                        SelectNothingCore();
                    }
                    result = true;
                    break;
                case SelectionMode.FirstMember:
                    _data.Clear();
                    m = members.FirstOrDefault();
                    if (m != null)
                    {
                        _data.Add(m);
                    }
                    else
                    {
                        SelectNothingCore();
                    }
                    result = true;
                    break;
                case SelectionMode.None:
                    if (!IsEmptyMemberSelected)
                    {
                        // With "all" stored and an earlier result present, None mode drops the
                        // all-set so that nothing is stored, and the exposed selection falls back
                        // to every member of the dimension. With no earlier result the all-set is
                        // instead checked against the new members like an ordinary entry.
                        if (IsAllSelected && prevMembers != null)
                        {
                            _data.Clear();
                            result = true;
                        }
                        else
                        {
                            // Deletes stored members missing from the new result and keeps the
                            // rest in order. The index advances only when nothing was removed,
                            // because RemoveAt moves the next item into the current slot. Example:
                            // stored [A, B, C] with result {A, C} removes B, leaves [A, C], and
                            // returns true.
                            var index = 0;
                            // ToDictionary throws on a duplicate UniqueID. The members come from
                            // GetMembers, which already de-duplicates by UniqueID.
                            var membersMap = members.ToDictionary(a => a.UniqueID);
                            while (index < _data.Count)
                            {
                                if (!membersMap.ContainsKey(_data[index].UniqueID))
                                {
                                    _data.RemoveAt(index);
                                    result = true;
                                }
                                else
                                {
                                    index++;
                                }
                            }
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// GetMembers
        /// </summary>
        /// <param name="queryResult"></param>
        /// <returns></returns>
        protected IEnumerable<IMemberExpression> GetMembers(IResult queryResult)
        {
            if (queryResult is MembersQueryBuilder.Result)
            {
                // Duplicates are removed by UniqueID, so the same member appearing in several rows
                // is returned once.
                return
                    ((MembersQueryBuilder.Result)queryResult)
                        .OfType<IMemberExpression>()
                        .Distinct(
                            (a, b) => a.UniqueID.Equals(b.UniqueID), 
                            a => a.UniqueID.GetHashCode());
            }

            if (queryResult is ListResult)
            {
                return
                    ((ListResult)queryResult)
                        .Select(r => r.Assignable)
                        .OfType<IMemberExpression>()
                        .Distinct(
                            (a, b) => a.UniqueID.Equals(b.UniqueID),
                            a => a.UniqueID.GetHashCode());
            }

            if (queryResult is ArrayResult)
            {
                return
                    ((ArrayResult)queryResult)
                        .Select(i => i.ResultObject)
                        .OfType<IMemberExpression>()
                        .Distinct(
                            (a, b) => a.UniqueID.Equals(b.UniqueID),
                            a => a.UniqueID.GetHashCode());
            }
            // Unknown or null results give no members and do not throw.
            return new IMemberExpression[] { };
        }

        /// <summary>
        /// attempt to do what we configured - logic behind AutoSelectionMode is in the virtual sibling that uses
        /// IEnumerable<IMemberExpression> 
        /// </summary>
        protected virtual bool TryApplyAutoSelectionOnChange(IResult queryResult)
        {
            var result = false;
            // Runs only when the result object differs from the one saved before the query. A
            // re-executed query that returns an equal result leaves the selection alone, even when
            // the member list would give the same answer.
            if (!queryResult.Equals(_previousResultBackup))
            {
                if (queryResult.IsEmpty || AutoSelectionMode == SelectionMode.Empty)
                {
                    if (_data.Count > 0 && !IsEmptyMemberSelected)
                    {
                        SelectNothing(SelectionChangedSources.environment);
                        result = true;
                    }
                }
                else
                {
                    // The previous result can be null when no pre-query step ran. GetMembers then
                    // falls through every type test and returns an empty array, and only None mode
                    // reads the previous members at all.
                    result = TryApplyAutoSelectionOnChange(GetMembers(queryResult), GetMembers(_previousResultBackup));
                }
            }
            return result;
        }

        /// <summary>
        /// GetAllSelection
        /// </summary>
        /// <returns></returns>
        private SetCollection GetAllSelection()
        {
            DataPanel rows;
            if (!TryGetAffectingPanel(out rows) || rows.IsEmpty)
            {
                return null;
            }
            var result = new SetCollection();
            if (rows.Count == 1)
            {
                result.Add(((SetItem)rows[0]).Set.Clone());
            }
            else
            {
                var sets = rows.Items.OfType<SetItem>().Select(item => item.Set);
                result.Add(SetTools.Union(sets));
            }
            return result;
        }

        /// <summary>
        /// GetEmptySelection
        /// </summary>
        /// <returns></returns>
        private EmptyMember GetEmptySelection()
        {
            DataPanel rows;
            if (!TryGetAffectingPanel(out rows) || rows.IsEmpty)
            {
                return null;
            }
            return GetEmptySelection(rows[0].Dimensionality);
        }

        /// <summary>
        /// GetEmptySelection
        /// </summary>
        /// <param name="dimensionality"></param>
        /// <returns></returns>
        private EmptyMember GetEmptySelection(IDimension dimensionality)
        {
            return new EmptyMember(dimensionality.LastLevel);
        }

        /// <summary>
        /// GenerateExposedSelection
        /// </summary>
        /// <returns></returns>
        private Set GenerateExposedSelection()
        {
            DataPanel rows;
            if (!TryGetAffectingPanel(out rows) || rows.IsEmpty)
            {
                return null;
            }
            // Nothing stored means no filter, so every member of the first row's dimension is
            // exposed. An explicit empty member is stored as one entry and does not take this
            // path.
            if ((_data == null) || (_data.Count == 0))
            {
                return SetTools.CreateAllMembersSet(rows[0].Dimensionality);
            }
            Set result = null;

            // Plain members are gathered into one set, and sets already stored, such as the "all"
            // set, sit beside it. One set is cloned so callers cannot change the stored set;
            // several sets are joined by union.
            IMember[] members = _data.OfType<IMember>().ToArray();
            var sets = _data.OfType<Set>().ToList();

            if (members.Length > 0)
            {
                sets.Add(new Set(MSTools.Create(members)));
            }

            if (sets.Count > 0)
            {
                if (sets.Count == 1)
                {
                    result = sets[0].Clone();
                }
                else
                {
                    result = SetTools.Union(sets);
                }
            }
            return result;
        }

        /// <summary>
        /// Selects the specified list of members
        /// </summary>
        private bool SelectMembersCore(IList<IMemberExpression> members)
        {
            // A call that would leave the selection unchanged returns false so that no change
            // event is raised. An explicit member list replaces a stored "all".
            if (members.Count == _data.Count && members.All(m => _data.Contains(m.UniqueID)))
            {
                return false;
            }
            var resultMembers = GetMembers(Host.QueryResult).ToArray();
            var resultMembersMap =
                resultMembers
                    .OfType<IMemberExpression>()
                    .Distinct(
                        (a, b) => a.UniqueID.Equals(b.UniqueID),
                        a => a.UniqueID.GetHashCode())
                    .ToDictionary(m => m.UniqueID);
            // If the list covers every member of the current result, "all" is stored instead of
            // the list. Example: a result of {A, B, C} and a request for [C, A, B] becomes "all",
            // so members added by later queries are picked up automatically.
            if (resultMembers.Length == members.Count &&
                members.All(m => resultMembersMap.ContainsKey(m.UniqueID)))
            {
                return SelectAllCore();
            }
            _data.Clear();
            _data.AddRange(members.Cast<IAssignable>());
            return true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a flag indicating whether more than one item can be selected at a time
        /// </summary>
        public bool IsMultiSelection
        {
            get { return _isMultiSelection; }
            set
            {
                // Turning multi-selection off keeps only the first stored item and raises every
                // kind of update. Turning it on, or setting the value it already has, does nothing
                // more.
                if (
                    UpdateOnChangeAndRaise(ref _isMultiSelection, value) &&
                    !value &&
                    _data != null &&
                    _data.Count > 0)
                {
                    ReplaceSelection(_data.Take(1).ToList(), true, true, true);
                }
            }
        }

        /// <summary>
        /// Gets flag that shows whether an empty member is currently selected or not
        /// </summary>
        public bool IsEmptyMemberSelected
        {
            get
            {
                // The empty member counts only as the single stored entry.
                return _data != null && _data.Count == 1 && _data[0] is EmptyMember;
            }
        }

        /// <summary>
        /// Gets flag that shows whether all of the available members are currently selected or not
        /// </summary>
        public bool IsAllSelected
        {
            get
            {
                // "All" is represented as exactly one stored Set.
                return _data != null && _data.Count == 1 && _data[0] is Set;
            }
        }

        /// <summary>
        /// Gets or sets the flag, indicating which member will be selected automatically when the panel got enabled 
        /// and/or the ancestors selection got changed
        /// </summary>
        public SelectionMode AutoSelectionMode
        {
            get
            {
                return _autoSelectionMode;
            }
            set
            {
                if (UpdateOnChangeAndRaise(ref _autoSelectionMode, value))
                {
                    switch (value)
                    {
                        case SelectionMode.Empty:
                            break;
                        case SelectionMode.All:
                            break;
                        case SelectionMode.FirstMember:
                            break;
                        case SelectionMode.LastMember:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of currently selected members
        /// </summary>
        public IEnumerable<IMember> SelectedMembers
        {
            get
            {
                var selection = new List<IMember>();
                if (IsAllSelected)
                {
                    // With "all" stored, the members are taken from the current query result.
                    // Result types other than these two give an empty list.
                    if (Host.QueryResult is MembersQueryBuilder.Result)
                    {
                        selection.AddRange((MembersQueryBuilder.Result)Host.QueryResult);
                    }
                    else if (Host.QueryResult is ListResult)
                    {
                        selection.AddRange(((ListResult)Host.QueryResult).GetAllMembers());
                    }
                }
                else if (!IsEmptyMemberSelected)
                {
                    selection.AddRange(_data.OfType<IMember>());
                }
                return selection;
            }
        }

        public IEnumerable<IAssignable> SelectedAssignables
        {
            get { 
                return _data == null ? new IAssignable[] {} : _data.AsEnumerable(); 
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Replaces the current selection with the supplied one
        /// </summary>
        public void ReplaceSelection(IEnumerable<IAssignable> items)
        {
            ReplaceSelection(items, false, false, false);
        }

        /// <summary>
        /// Replaces the current selection with the supplied one
        /// </summary>
        public void ReplaceSelection(IEnumerable<IAssignable> items,
            bool updateOutgoingWidgets,
            bool updateScopeHierarchy,
            bool refresh)
        {
            ClearSelection(SelectionChangedSources.ui);
            AppendSelection(items, updateOutgoingWidgets, updateScopeHierarchy, refresh);
        }

        /// <summary>
        /// Receives a collection of members to be added to the current selection
        /// </summary>
        /// <param name="members">collection of IAssignable instancesn to be added to the selection</param>
        public void AppendSelection(IEnumerable<IAssignable> members)
        {
            AppendSelection(members, false, false, false);
        }

        /// <summary>
        /// Adds a member to the panel's collection
        /// </summary>
        public void AppendSelection(IEnumerable<IAssignable> items,
             bool updateOutgoingWidgets,
             bool updateScopeHierarchy,
             bool refresh)
        {
            if (items == null) { return; }
            // In single-selection mode the old selection is cleared and only the first supplied
            // item is kept.
            if (!IsMultiSelection)
            {
                ClearSelection(SelectionChangedSources.ui, false, false, false);
                if (items.Count() > 1)
                {
                    items = items.Take(1);
                }
            }
            // A stored "all" set is swapped out for the explicit items, so that the "all" set and
            // members are never stored side by side.
            if (IsAllSelected)
            {
                _data.Clear();
            }
            _data.AddRange(items);
            if (updateOutgoingWidgets || updateScopeHierarchy || refresh)
            {
                RaiseSelectionChange(SelectionChangedSources.ui, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            }
        }

        /// <summary>
        /// Replaces the current selection with the supplied one
        /// </summary>
        /// <param name="memberCaptions"></param>
        public void ReplaceSelection(IEnumerable<string> memberCaptions)
        {
            ReplaceSelection(memberCaptions, true, true, true);
        }

        /// <summary>
        /// Replaces the current selection with the supplied one
        /// </summary>
        /// <param name="memberCaptions"></param>
        /// <param name="updateOutgoingWidgets"></param>
        /// <param name="updateScopeHierarchy"></param>
        /// <param name="refresh"></param>
        public void ReplaceSelection(IEnumerable<string> memberCaptions,
            bool updateOutgoingWidgets,
            bool updateScopeHierarchy,
            bool refresh)
        {
            // ClearSelection is called with all update flags false, so the replace raises at most
            // one change event, the one from AppendSelection.
            ClearSelection(SelectionChangedSources.ui, false, false, false);
            AppendSelection(memberCaptions, updateOutgoingWidgets, updateScopeHierarchy, refresh);
        }

        /// <summary>
        /// Receives a collection of member captions to be added to the current selection
        /// </summary>
        /// <param name="memberCaptions">collection of member captions to be added to the selection</param>
        public void AppendSelection(IEnumerable<string> memberCaptions)
        {
            AppendSelection(memberCaptions, false, false, false);
        }

        /// <summary>
        /// Appends the list of members represented by the supplied user-friendly names to the current selection
        /// </summary>
        public void AppendSelection(IEnumerable<string> memberCaptions,
             bool updateOutgoingWidgets,
             bool updateScopeHierarchy,
             bool refresh)
        {
            if (memberCaptions == null) { return; }
            SetItem row;
            if (!TryGetAffectingItem(out row))
            {
                return;
            }
            var members = new List<IAssignable>();
            if (row.IsMeasures)
            {
                // Measures are matched by the caption from MetadataCaptions, after removing
                // duplicates by Caption. Captions with no match are skipped without an error.
                // ToDictionary throws if two measures with different Captions map to the same
                // lookup caption.
                var measures =
                    ((SlicerBase)row.Set.Members).Parameters["Members Of The Same Dimension"].Value
                        .OfType<IMetadataElement>()
                        .Distinct(m => m.Caption)
                        .Cast<IAssignable>()
                        .ToDictionary(m => MetadataCaptions.Get(m), m => m);
                foreach (var member in memberCaptions)
                {
                    IAssignable measure;
                    if (measures.TryGetValue(member, out measure))
                    {
                        members.Add(measure);
                    }
                }
            }
            else
            {
                members.AddRange(
                    TEXT2UAL.CreateMembers(
                            row.Dimensionality,
                            memberCaptions, row.MaskFormatProvider, row.MaskFormatString));
            }
            if (members.Count > 0)
            {
                // Events are suppressed here and raised once below. This way one event is raised
                // even when no caption matched.
                AppendSelection(members, false, false, false);
            }
            if (updateOutgoingWidgets || updateScopeHierarchy || refresh)
            {
                RaiseSelectionChange(SelectionChangedSources.ui, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            }
        }

        #region IMultiSelectionPanel Members

        ///<summary>
        ///Returns the currently selected assignables
        ///</summary>
        public IEnumerable<IAssignable> GetAssignablesEnumerable()
        {
            return _data.AsEnumerable();
        }

        #endregion
        #endregion

        #region IValueExposer Members

        /// <summary>
        /// Gets the current selection
        /// </summary>
        public override IntelliValue Selection
        {
            get
            {
                var selection = GenerateExposedSelection();
                if (selection == null) { return null; }
                IntelliValue result = null;
                var backgroundSets = Host.Panels.Get<BgPanel>("BG");

                if ((backgroundSets != null) && PropagateBackground && !backgroundSets.IsEmpty)
                {
                    var exposedSelection = new SetCollection();
                    // The selection is narrowed by the background set whose dimensionality matches
                    // it. The other background sets are exposed next to it unchanged, and the
                    // narrowed selection always comes first.
                    var backgroundSetWithMatchingDimensionality = backgroundSets.FirstOrDefault<Set>(set => set.Dimensionality == selection.Dimensionality);
                    if (backgroundSetWithMatchingDimensionality != null)
                    {
                        selection = SetTools.Intersect(backgroundSetWithMatchingDimensionality, selection);
                    }
                    exposedSelection.Add(selection);
                    foreach (var backgroundSet in backgroundSets.Where<Set>(set => set != backgroundSetWithMatchingDimensionality))
                    {
                        exposedSelection.Add(backgroundSet);
                    }
                    result = new IntelliValue((ISelectionWidget)Host.Host, exposedSelection);
                }
                else
                {
                    result = new IntelliValue((ISelectionWidget)Host.Host, selection);
                }
                return result;
            }
        }

        /// <summary>
        /// Receives an xml-serializable reference to an object supporting IValueExposer interface,
        /// containing arbitrary selected value.
        /// This value will be used to fulfill selection in the widget.
        /// The method is expected to return a flag indicating whether any action on environment has been committed and re-exposing of needed
        /// </summary>
        /// <param name="value">reference to the selection value</param>
        protected override bool SetSelectionCore(IntelliValue value)
        {
            DataPanel rows;
            
            if (!TryGetAffectingPanel(out rows) || rows.IsEmpty)
            {
                return false;
            }

            var tuple = value.ValueAsTuple;
            if ((tuple == null) || (tuple.Count == 0))
            {
                return ClearSelectionCore();
            }

            // A dimension-level value is handled as a clear rather than as a selection.
            if (value.ValueAsTuple[0].IsDimension)
            {
                return ClearSelectionCore();
            }

            if (rows != null)
            {
                // Selecting everything is recognised in two ways: the tuple holds every row set by
                // unique ID, or it is a single custom union whose embedded sets all belong to the
                // rows panel. Either way the panel stores "all" rather than a member list, so
                // later result changes keep showing everything.
                if (rows
                        .OfType<SetItem>()
                        .All(item => value.ValueAsTuple.ContainsKey(item.Assignable.UniqueID)) ||
                    value.ValueAsTuple.Count == 1 &&
                    value.ValueAsTuple[0].IsCustomUnion &&
                    Set.ExtractEmbeddedSets(value.ValueAsTuple[0])
                        .OfType<Set>()
                        .All(set => rows.Contains(set.UniqueID)))
                {
                    return SelectAllCore();
                }
            }

            if (value.ValueAsTuple[0].Members != null)
            {
                var members =
                    ((SlicerBase)value.ValueAsTuple[0].Members).Parameters["Members Of The Same Dimension"].Value
                        .OfType<IMemberExpression>()
                        .ToList();
                return SelectMembersCore(members);
            }

            // Any other single value is stored as a clone. The method returns false, so no
            // re-expose is requested even though the stored data changed.
            _data.Clear();
            _data.Add((IAssignable)value.ValueAsTuple[0].Clone());
            return false;
        }

        /// <summary>
        /// Selects all of the available members
        /// </summary>
        protected override bool SelectAllCore()
        {
            DataPanel rows;
            if (!TryGetAffectingPanel(out rows) || rows.IsEmpty)
            {
                return false;
            }
            // Returns false without rebuilding when the first stored entry is a set whose embedded
            // sets all still exist in the rows panel. This keeps repeated select-all calls from
            // reporting a change.
            if (_data.Count > 0 &&
                _data[0] is Set &&
                Set.ExtractEmbeddedSets((Set)_data[0])
                    .OfType<Set>()
                    .All(set => rows.Contains(set.UniqueID)))
            {
                return false;
            }
            _data.Clear();
            // GetAllSelection returns a single union when the rows panel holds several set items.
            // With exactly one row the set is cast straight to SetItem and cloned.
            _data.AddRange(GetAllSelection());
            return true;
        }

        /// <summary>
        /// Selects the empty member
        /// </summary>
        protected override bool SelectNothingCore()
        {
            DataPanel rows;
            // Nothing to do when there are no rows and nothing stored, or when the empty member is
            // already the only entry. If there are no rows the store is emptied and no empty
            // member is added, but the call still returns true.
            if (((!TryGetAffectingPanel(out rows) || rows.IsEmpty) && _data.Count == 0) ||
                (_data.Count == 1 && _data[0] is EmptyMember))
            {
                return false;
            }
            _data.Clear();
            var empty = GetEmptySelection();
            if (empty != null)
            {
                _data.Add(empty);
            }
            return true;
        }

        /// <summary>
        /// Clears the panel selection
        /// </summary>
        /// <returns>
        /// flag, indicating whether the collection has been cleared or had been cleared already
        /// </returns>
        protected override bool ClearSelectionCore()
        {
            if (_data.Count == 0)
            {
                return false;
            }
            _data.Clear();
            return true;
        }
        #endregion

        #region IAssignablesProvider Members
        /// <summary>
        /// Copies the selected entities into the supplied collection
        /// </summary>
        public override void CopyAssignables(IAssignableCollection collection)
        {
            if (_data == null)
            {
                return;
            }
            // With no data store, the method returns before it checks the collection argument.
            PrismNullArgumentException.VerifyNotNull(collection, "collection");
            for (int i = 0; i < _data.Count; i++)
            {
                collection.Add(_data[i]);
            }
        }

        /// <summary>
        /// Returns collection of entities 
        /// </summary>
        public override IAssignableEnumerator GetAssignables()
        {
            var result = new AssignableCollection();
            if (_data == null)
            {
                return result;
            }
            for (int i = 0; i < _data.Count; i++)
            {
                result.Add(_data[i]);
            }
            return result;
        }
        #endregion

        #region IQueryResultHandler Members
        /// <summary>
        /// Handles the subsequence of operations to be executed before execution of the next query
        /// </summary>
        protected override void HandlePreQueryProcessCore()
        {
            // Saved before the query replaces Host.QueryResult, so the post-query step can compare
            // the old members with the new ones.
            _previousResultBackup = Host.QueryResult;
        }

        /// <summary>
        /// Handles operations, which should be done after execution of the query. 
        /// </summary>
        /// <returns>
        /// flag, indicating whether the selection has been changed
        /// </returns>
        protected override bool HandlePostQueryProcessCore(IResult qresult)
        {
            DataPanel rows;
            if (!TryGetAffectingPanel(out rows) || rows.IsEmpty)
            {
                return false;
            }
            var result = false;
            // An empty query result replaces the selection with an empty member at the last level
            // of the rows' dimension. An empty member that already exists is kept only while its
            // parent dimension matches the first row, so a change of dimension rebuilds it.
            if (Host.QueryResult is EmptyResult)
            {
                // The rows panel was already checked for emptiness above, so this branch cannot be
                // reached while that check stands.
                if (rows.IsEmpty)
                {
                    if (_data.Count > 0)
                    {
                        _data.Clear();
                        result = true;
                    }
                }
                else
                {
                    if ((_data.Count == 1) && (_data[0] is EmptyMember))
                    {
                        if (((EmptyMember)_data[0]).ParentDimension != rows[0].Dimensionality)
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                    if (result)
                    {
                        _data.Clear();
                        _data.Add(GetEmptySelection());
                    }
                }
            }
            else
            {
                if (TryApplyAutoSelectionOnChange(Host.QueryResult))
                {
                    result = true;
                }
            }
            // The backup lives only from pre-query to post-query handling. Clearing it makes the
            // next comparison in TryApplyAutoSelectionOnChange see null.
            _previousResultBackup = null;
            return result;
        }
        #endregion

        #region ISerializable Members
        /// <summary>
        /// Deserializes an object
        /// </summary>
        /// <param name="reader">xml reader</param>
        /// <param name="attributes">attributes of the object</param>
        /// <param name="ssid">serialization session ID</param>
        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            base.Deserialize(reader, attributes, ssid);
            // The mode is written as its integer value, so renumbering SelectionMode would break
            // layouts that were already saved.
            _autoSelectionMode = (SelectionMode)attributes["autoSelectionMode"].GetIntValue();
            _isMultiSelection = attributes["isMultiSelection"].GetBoolValue();
            // Members are read only when loadMembers was written as true, which GetAttributes does
            // only for a non-empty store. Serialize skips the Data element under the same
            // condition, so the two stay in step.
            if (!attributes["loadMembers"].GetBoolValue()) { return; }
            _data = (AssignableDictionary)AssignableTools.Read(reader, "Data", Host.DatasourceId, ssid, true);
        }

        /// <summary>
        /// Fills the attributes of the object
        /// </summary>
        /// <param name="attributes"></param>
        public override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
            attributes["loadMembers"] = (_data != null && _data.Count > 0).GetStringValue();
            attributes["autoSelectionMode"] = ((int)AutoSelectionMode).GetStringValue();
            attributes["isMultiSelection"] = IsMultiSelection.GetStringValue();
        }

        /// <summary>
        /// Serializes an object
        /// </summary>
        /// <param name="writer">xml writer</param>
        /// <param name="ssid">serialization session ID</param>
        public override void Serialize(XmlTextWriter writer, string ssid)
        {
            base.Serialize(writer, ssid);
            if ((_data == null) || (_data.Count == 0))
            {
                return;
            }
            AssignableTools.Write(writer, "Data", _data, ssid, true);
        }

        #endregion
    }
}
