/*
 * Keeps a list of selection items for a widget's set data items, turns it into a tuple-valued
 * IntelliValue of sets (Selection), and rebuilds it from such a value (SetSelectionCore). After
 * each query, HandlePostQueryProcess checks the stored items against the result according to
 * AutoSelectionBehavior. When needed it falls back to DefaultSelectionMode through
 * ApplyDefaultSelection, then raises a selection change that asks the query manager to update
 * widgets. Every selection method reads or rewrites the private _items list. The multi-selection
 * flag, default mode, auto behavior and the items themselves round-trip through attributes plus
 * serialized child items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Tools;
using System.Xml;
using System.Xml.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Tools;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.IntelliAppServices.Data.Panels
{
    /// <summary>
    /// Selection panel whose value is a collection of sets, one per data item that has a selection.
    /// </summary>
    public class MDTSelectionPanel : SelectionPanelBase, IMultiSelectionPanel
    {
        public MDTSelectionPanel()
        {
            // Tuple because Selection always returns a SetCollection wrapped in an IntelliValue.
            ValueType = IntelliValueType.Tuple;
        }

        public MDTSelectionPanel(WidgetData host)
            : this()
        {
            Host = host;
        }

        /// <summary>
        /// Returns the host's non-background set items with measures items filtered out, unless the
        /// only item is a measures item. Example: [Measures] gives [Measures] with isMeasures true;
        /// [Measures, Region] gives [Region] with isMeasures false. The filtered result is a lazy
        /// query, so each enumeration re-runs the Where.
        /// </summary>
        IEnumerable<SetItem> GetWidgetDataItems(out bool isMeasures)
        {
            isMeasures = false;

            var items = Host.Panels.EnumerateNonBackgroundItems<SetItem>().ToList();

            if (items.Count == 1 && items[0].IsMeasures)
            {
                isMeasures = true;
                return items;
            }

            return items.Where(item => !item.IsMeasures);
        }

        /// <summary>
        /// Same rule as GetWidgetDataItems, projected to each item's dimensionality.
        /// </summary>
        IEnumerable<IDimension> GetWidgetDimensions(out bool isMeasures)
        {
            return GetWidgetDataItems(out isMeasures).Select(item => item.Dimensionality);
        }

        /// <summary>
        /// For each data item, reads the result's data for it and lets itemSelector pick one value
        /// (first or last). Null picks are skipped. If at least one value was picked, those values
        /// replace the selection with all notify flags false, so no change is raised here. Returns
        /// false and leaves the selection untouched when nothing was picked.
        /// </summary>
        bool ApplyDefaultItems(IResult qresult, IEnumerable<SetItem> widgetDataItems, Func<IEnumerable<object>, object> itemSelector)
        {
            var applied = false;

            var items = new List<Tuple<SetItem, object>>();

            foreach (var dataItem in widgetDataItems)
            {
                var value = itemSelector(qresult.GetData(dataItem));
                if (value != null)
                {
                    items.Add(new Tuple<SetItem, object>(dataItem, value));
                }
            }

            if (items.Count > 0)
            {
                var selItems = items.Where(item => item != null).Select(item => MDTSelectionItem.Create(item.Item1, item.Item2));

                ReplaceSelection(selItems, false, false, false);
                applied = true;
            }

            return applied;
        }

        /// <summary>
        /// Applies DefaultSelectionMode. A measures-only widget is never given a default selection.
        /// Modes not handled by the switch leave the selection as it is and return false.
        /// </summary>
        bool ApplyDefaultSelection(IResult qresult)
        {
            bool applied = false;
            bool isMeasures;

            var widgetDataItems = GetWidgetDataItems(out isMeasures);
            if (isMeasures)
            {
                return false;
            }

            switch (DefaultSelectionMode)
            {
                case SelectionMode.All:
                    applied = SelectAllCore();
                    break;
                case SelectionMode.Empty:
                    applied = ClearSelectionCore();
                    break;
                case SelectionMode.FirstMember:
                    // Example: with data items Region and Year, this selects the first value the
                    // result holds for each, giving two items.
                    applied = ApplyDefaultItems(qresult, widgetDataItems, items => items.FirstOrDefault());
                    break;
                case SelectionMode.LastMember:
                    applied = ApplyDefaultItems(qresult, widgetDataItems, items => items.LastOrDefault());
                    break;
            }

            return applied;
        }

        /// <summary>
        /// When false, AppendSelection and SetSelectionCore keep only one item.
        /// </summary>
        [XmlAttribute]
        public bool IsMultiSelection
        {
            get
            {
                return this._isMultiSelection;
            }

            set
            {
                UpdateOnChangeAndRaise(ref _isMultiSelection, value, "IsMultiSelection");
            }
        }
        /// <summary>
        /// Multi-selection is on unless set otherwise or read as "ms".
        /// </summary>
        bool _isMultiSelection = true;

        [XmlAttribute]
        public SelectionBehavior AutoSelectionBehavior
        {
            get
            {
                return this._autoSelectionBehavior;
            }

            set
            {
                UpdateOnChangeAndRaise(ref _autoSelectionBehavior, value, "AutoSelectionBehavior");
            }
        }
        /// <summary>
        /// Default rule: fall back to the default selection only when checking against a result
        /// removes every stored item.
        /// </summary>
        SelectionBehavior _autoSelectionBehavior = SelectionBehavior.EmptyIntersection;

        [XmlAttribute]
        public SelectionMode DefaultSelectionMode
        {
            get
            {
                return this._defaultSelectionMode;
            }

            set
            {
                UpdateOnChangeAndRaise(ref _defaultSelectionMode, value, "AutoSelectionMode");
            }
        }
        /// <summary>
        /// Default: a fresh default selection marks every data item as all.
        /// </summary>
        SelectionMode _defaultSelectionMode = SelectionMode.All;

        /// <summary>
        /// Exposes the live list, not a copy.
        /// </summary>
        public IEnumerable<MDTSelectionItem> Items
        {
            get
            {
                return _items;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return this._items.Count == 0;
            }
        }

        /// <summary>
        /// False for an empty list; true only when every item is an all marker.
        /// </summary>
        public bool IsAllSelected
        {
            get
            {
                return this._items.Count > 0 && this._items.All(item => item.IsAll);
            }
        }

        /// <summary>
        /// Does nothing while the scope container has a pending selection. Scope hierarchy updates
        /// are skipped only when the selection was all both before and after. Example: all before
        /// and all after gives false; anything else gives true.
        /// </summary>
        internal override void HandlePostQueryProcess(IResult result)
        {
            if (ScopeContainerBehaviors.HasPendingSelection(this.Host.Host))
                return;

            var wasAllSelected = IsAllSelected;

            if (HandlePostQueryProcessCore(result))
            {
                var wasSelectionChanged = !wasAllSelected || !IsAllSelected;

                RaiseSelectionChange(SelectionChangedSources.environment, true, wasSelectionChanged, true);
            }
        }

        /// <summary>
        /// Suppressed while the host is loading. An empty list is reported as Cleared, anything
        /// else as Changed. Listeners run first, then the "Selection" property change, then the
        /// query manager updates dependent widgets with the given flags.
        /// </summary>
        public override void RaiseSelectionChange(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            if (this.Host.IsLoading)
                return;

            var sct = SelectionChangedArgs.SelectionChangedTypes.Changed;
            if (IsEmpty)
            {
                sct = SelectionChangedArgs.SelectionChangedTypes.Cleared;
            }

            this.OnSelectionChanged(new SelectionChangedArgs(this.Host, source, sct));

            RaisePropertyChanged("Selection");
            this.Host.IntelliApp.QueryManager.ChangeWidgetsData(this.Host.Host, updateOutgoingWidgets, updateScopeHierarchy, refresh);
        }

        /// <summary>
        /// Clearing raises nothing itself. AppendSelection raises one change only if a flag is set,
        /// so a null item list leaves the selection cleared with no event.
        /// </summary>
        public void ReplaceSelection(IEnumerable<MDTSelectionItem> items, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            ClearSelectionCore();
            AppendSelection(items, updateOutgoingWidgets, updateScopeHierarchy, refresh);
        }

        /// <summary>
        /// Adds to the existing items. With multi-selection off only the first new item is taken,
        /// but items already in the list stay. Changes are marked as coming from the UI.
        /// </summary>
        public void AppendSelection(IEnumerable<MDTSelectionItem> items, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            if (items == null)
            {
                return;
            }

            if (!IsMultiSelection)
            {
                items = items.Take(1);
            }

            this._items.AddRange(items);

            if (updateOutgoingWidgets || updateScopeHierarchy || refresh)
            {
                RaiseSelectionChange(SelectionChangedSources.ui, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            }
        }

        /// <summary>
        /// Builds one set per group of items that share a DataItem caption, matched
        /// case-insensitively against the widget's data items. Groups with no matching data item
        /// are dropped. Then background sets for dimensions not yet covered are added. If nothing
        /// results, the whole widget is treated as all.
        /// </summary>
        public override IntelliValue Selection
        {
            get
            {
                bool isMeasures, all, nothing;
                SetItem dataPanelItem;
                var sets = new SetCollection();

                foreach (var gitems in _items.GroupBy(i => i.DataItem))
                {
                    // Data items are fetched again for every group, which also refreshes
                    // isMeasures used below.
                    var dm = GetWidgetDataItems(out isMeasures);

                    dataPanelItem = dm.Where(dpi => dpi.Caption.Equals(gitems.Key, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                    if (dataPanelItem != null)
                    {
                        all = nothing = false;

                        // A nothing marker wins over an all marker, whatever their order. Example:
                        // [All, Nothing] yields an EmptySet and [All, "2020"] yields the full set.
                        foreach (MDTSelectionItem item in gitems)
                        {
                            if (item.IsAll)
                            {
                                all = true;
                                continue;
                            }
                            else if (item.IsNothing)
                            {
                                nothing = true;
                                break;
                            }
                        }

                        if (nothing)
                        {
                            sets.Add(new EmptySet(dataPanelItem.Dimensionality));
                        }
                        else if (all)
                        {
                            sets.Add(dataPanelItem.Set);
                        }
                        else
                        {
                            IEnumerable<IMember> members = null;

                            // Distinct keeps duplicate names from producing duplicate members and
                            // from breaking the ToDictionary below.
                            var gitemsNames = gitems.Select(item => item.Name).Distinct();

                            if (isMeasures)
                            {
                                // For measures, members come from the first parameter of the data
                                // item's slicer and are kept when their caption is one of the
                                // selected names.
                                var gitemsMap = gitemsNames.ToDictionary(item => item);
                                members = ((IEnumerable)((SlicerBase)dataPanelItem.Set.Members).Parameters[0].
                                    Value).
                                    OfType<IMember>().
                                    Where(m => gitemsMap.ContainsKey(m.Caption));
                            }
                            else
                            {
                                // For other dimensions, members are built from the stored names
                                // using the data item's mask format.
                                members = TEXT2UAL.CreateMembers(dataPanelItem.Dimensionality, gitemsNames, dataPanelItem.MaskFormatProvider, dataPanelItem.MaskFormatString);
                            }
                            var set = new Set(LanveRel.InformationSourceManager.Tools.MSTools.Create(members));
                            // Marked as a custom group of selected members, unlike the full set
                            // used for all.
                            set.IsCustomGroup = true;

                            sets.Add(set);
                        }
                    }
                }

                var bg = Host.Panels.Get<BgPanel>();

                // Background sets are added only when PropagateBackground is on, and only for
                // dimensionalities the selection does not already cover.
                if (bg != null && PropagateBackground && !bg.IsEmpty)
                {
                    foreach (var set in bg.OfType<Set>().Where(s => !sets.ContainsDimensionality(s.Dimensionality)))
                    {
                        sets.Add(set);
                    }
                }

                // With nothing selected, a measures-only widget falls back to its single item's
                // set. Other widgets get an all-members set for each dimension.
                if (sets.IsEmpty)
                {
                    var ds = GetWidgetDimensions(out isMeasures);

                    if (isMeasures)
                    {
                        sets.Add(GetWidgetDataItems(out isMeasures).FirstOrDefault().Set);
                    }
                    else
                    {
                        sets.Add(ds.Select(d => SetTools.CreateAllMembersSet(d)));
                    }

                }

                return new IntelliValue((ISelectionWidget)Host.Host, (object)sets);
            }
        }

        /// <summary>
        /// Checks run in order. A null or empty tuple, or one holding a dimension set, clears the
        /// selection. Any EmptySet selects nothing. A tuple holding every data item's key selects
        /// all. Otherwise group sets become individual items.
        /// </summary>
        protected override bool SetSelectionCore(IntelliValue value)
        {
            bool isMeasures;
            // Keyed by dimensionality; two data items with the same dimensionality make
            // ToDictionary throw.
            var widgetDataItemMap = GetWidgetDataItems(out isMeasures).ToDictionary(item => item.Dimensionality);

            if (value == null || value.ValueAsTuple == null || value.ValueAsTuple.IsEmpty || value.ValueAsTuple.OfType<Set>().Any(s => s.IsDimension))
            {
                return ClearSelectionCore();
            }

            if (value.ValueAsTuple.OfType<Set>().Any(s => s is EmptySet))
            {
                return SelectNothingCore();
            }

            // All is true for an empty map, so a widget without data items reaches SelectAllCore
            // here.
            if (widgetDataItemMap.Values.All(item => value.ValueAsTuple.ContainsKey(item.Key)))
            {
                return SelectAllCore();
            }

            _items.Clear();

            // Only group sets are read; measure-dimension sets are skipped unless the widget is
            // measures-only.
            foreach (var set in value.ValueAsTuple.OfType<Set>().Where(s => s.IsGroup && (isMeasures || s.Dimensionality.DimensionType != DimensionTypes.Measure)))
            {
                SetItem dataItem;

                if (widgetDataItemMap.TryGetValue(set.Dimensionality, out dataItem))
                {
                    MaskFormat format = null;

                    if (dataItem.HasFormats)
                    {
                        format = dataItem.Formats.OfType<MaskFormat>().FirstOrDefault();
                    }

                    // Each member expression from the set's slicer becomes an item tied to the
                    // matching data item and its first mask format, if any.
                    _items.AddRange(((IEnumerable)((SlicerBase)set.Members).Parameters[0].Value).OfType<IMemberExpression>().Select(m => new MDTSelectionItem(dataItem, (IAssignable)m, format)));
                }
            }

            // Trims to the first item so a single-selection panel never holds more than one.
            if (!IsMultiSelection)
            {
                while (_items.Count > 1)
                {
                    _items.RemoveAt(1);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false when already all. Otherwise it stores one all marker per data item, keyed
        /// by caption. With no data items the list ends empty yet true is returned.
        /// </summary>
        protected override bool SelectAllCore()
        {
            if (IsAllSelected)
            {
                return false;
            }

            _items.Clear();

            bool isMeasures;

            foreach (SetItem item in GetWidgetDataItems(out isMeasures))
            {
                _items.Add(MDTSelectionItem.All(item.Caption));
            }

            return true;
        }

        /// <summary>
        /// Nothing is stored as an empty list, which RaiseSelectionChange reports as Cleared.
        /// </summary>
        protected override bool SelectNothingCore()
        {
            if (IsEmpty)
            {
                return false;
            }

            _items.Clear();

            return true;
        }

        protected override bool ClearSelectionCore()
        {
            if (IsEmpty)
            {
                return false;
            }

            _items.Clear();

            return true;
        }

        protected override void HandlePreQueryProcessCore()
        {
        }

        /// <summary>
        /// Order of checks: AlwaysNull never changes anything. Always, or an error result, applies
        /// the default. An empty result selects nothing. Otherwise each group of stored items is
        /// checked against the result, and the method returns whether the selection changed.
        /// </summary>
        protected override bool HandlePostQueryProcessCore(IResult result)
        {
            if (AutoSelectionBehavior == SelectionBehavior.AlwaysNull)
            {
                return false;
            }

            if (AutoSelectionBehavior == SelectionBehavior.Always)
            {
                return ApplyDefaultSelection(result);
            }

            if (result is ErrorResult)
            {
                return ApplyDefaultSelection(result);
            }

            if (result is EmptyResult)
            {
                return SelectNothingCore();
            }

            // Snapshot, because the loop below can clear or shrink _items.
            var bitems = _items.ToArray();
            bool all, nothing, mod = false;

            // Falls back to the panel named "filters" when there is no background panel; it only
            // affects the return value for all markers.
            DataPanel bg = Host.Panels.Get<BgPanel>();

            if (bg == null)
            {
                bg = Host.Panels.TryGetValue("filters");
            }

            IEnumerable<object> missing;
            bool isMeasures;

            foreach (var gitems in bitems.GroupBy(i => i.DataItem))
            {
                var dms = GetWidgetDataItems(out isMeasures).OfType<SetItem>();

                var dataItem = dms.Where(dpi => dpi.Caption.Equals(gitems.Key, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                // Measures-only widgets skip the check, so their items are kept as they are.
                if (dataItem != null && !isMeasures)
                {
                    all = nothing = false;
                    foreach (MDTSelectionItem item in gitems)
                    {
                        if (item.IsAll)
                        {
                            all = true;
                            continue;
                        }
                        else if (item.IsNothing)
                        {
                            nothing = true;
                            break;
                        }
                    }

                    if (all)
                    {
                        // Example: the selection is already all and the filters are not empty.
                        // SelectAllCore returns false, but mod is true, so a change is still
                        // raised.
                        mod = ((bg != null && !bg.IsEmpty) ? true : false);

                        return SelectAllCore() || mod;
                    }
                    else if (nothing)
                    {
                        return SelectNothingCore();
                    }
                    else if (!result.IntersectWith(dataItem, gitems.Select(gitem => gitem.Name), out IEnumerable<object> coffs, out missing))
                    {
                        if (AutoSelectionBehavior == SelectionBehavior.AnyChange)
                        {
                            return ApplyDefaultSelection(result);
                        }
                        else
                        {
                            _items.RemoveAll(p => missing.Contains(p.Name));
                            mod = true;
                            break;
                        }
                    }
                }
            }

            // Only reachable after the removal above emptied the list, so mod is already true and
            // the default's own result is not needed.
            if (AutoSelectionBehavior == SelectionBehavior.EmptyIntersection && bitems.Length > 0 && _items.Count == 0)
            {
                ApplyDefaultSelection(result);
            }

            return mod;
        }

        /// <summary>
        /// Reads the base state first, then the panel attributes. "count" must be present, or the
        /// dictionary lookup throws. That many child items are read from the reader and appended to
        /// any already stored. Fields are set directly, so no change notification is raised.
        /// </summary>
        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            base.Deserialize(reader, attributes, ssid);

            if (attributes.ContainsKey("ms"))
            {
                _isMultiSelection = IobjectTools.GetBoolValue(attributes["ms"]);
            }

            int count = IobjectTools.GetIntValue(attributes["count"]);

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    _items.Add((MDTSelectionItem)IobjectTools.Create(reader, ssid));
                }
            }

            string sdm;
            if (attributes.TryGetValue("dsm", out sdm))
            {
                // Modes are stored as their integer values.
                _defaultSelectionMode = (SelectionMode)Prism.Runtime.AES.Tools.IobjectTools.GetIntValue(sdm);
            }

            string sab;
            if (attributes.TryGetValue("asb", out sab))
            {
                _autoSelectionBehavior = (SelectionBehavior)Prism.Runtime.AES.Tools.IobjectTools.GetIntValue(sab);
            }
        }

        /// <summary>
        /// "count" tells Deserialize how many child items to read back; the enums are written as
        /// integers to match.
        /// </summary>
        public override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
            attributes["count"] = IobjectTools.GetStringValue(_items.Count);
            attributes["ms"] = IobjectTools.GetStringValue(IsMultiSelection);
            attributes["dsm"] = IobjectTools.GetStringValue((int)_defaultSelectionMode);
            attributes["asb"] = IobjectTools.GetStringValue((int)_autoSelectionBehavior);
        }

        /// <summary>
        /// Items follow the base content in list order, the order Deserialize reads them in.
        /// </summary>
        public override void Serialize(XmlTextWriter writer, string ssid)
        {
            base.Serialize(writer, ssid);

            if (_items.Count > 0)
            {
                foreach (MDTSelectionItem item in _items)
                {
                    IobjectTools.Save(item, writer, ssid);
                }
            }
        }

        /// <summary>
        /// Shared selection state, rewritten by every selection and query-processing method.
        /// </summary>
        private List<MDTSelectionItem> _items = new List<MDTSelectionItem>();
    }
}
