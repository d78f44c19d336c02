/*
 * Keeps a calendar widget's day selection either as a start/end range or as a list of explicit
 * days, and turns that state into, or back from, an IntelliValue slicer built on the days
 * dimension of the host's calendar panel. SetsPanel holds SetItem entries that each wrap a Set,
 * and CalendarPanel narrows it to a single item, re-targeted to a days dimension. Selection looks
 * that panel up by CalendarPanel.Name, so a calendar selection yields null until the host has a
 * non-empty calendar panel. ScopeContainerBehaviors parks a selection on a widget and applies it
 * when an EndUpdateCommand arrives, and the remaining classes are argument objects that carry a
 * changed item and its formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;
using LanveRel.IntelliAppServices.Parameters;
namespace LanveRel.IntelliAppServices.Data.Panels
{
    
    public class CalendarSelectionPanel : global::LanveRel.IntelliAppServices.Data.Panels.SelectionPanelBase
    {
        /// <summary>
        /// A default DateTime in both range fields means "no range". The setters keep range mode
        /// and explicit mode exclusive: SetRange empties _explicit, and SetDays resets both fields
        /// to default.
        /// </summary>
        DateTime _rangeStart;
        DateTime _rangeEnd;
        /// <summary>
        /// Explicit days in the order they were given. Comparisons and serialization both depend on
        /// that order.
        /// </summary>
        readonly List<DateTime> _explicit = new List<DateTime>();
        public CalendarSelectionPanel() {
            // The selection is exposed as a tuple, and SetSelectionCore reads it back through
            // ValueAsTuple.
            ValueType = global::LanveRel.IntelliAppServices.Parameters.IntelliValueType.Tuple;
        }
        public CalendarSelectionPanel(WidgetData host):this() {
            Host = host;
        }
        /// <summary>
        /// If both texts are empty the selection is cleared. If only one is empty, the other is
        /// used for both bounds, so ("", D) becomes the single-day range D..D.
        /// </summary>
        public bool SetRange(string start, string end, IFormatProvider formatProvider, string format, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh) {
            if (String.IsNullOrEmpty(start) && String.IsNullOrEmpty(end))
                return ClearSelection(SelectionChangedSources.ui, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            if (String.IsNullOrEmpty(start))
                start = end;
            if (String.IsNullOrEmpty(end))
                end = start;
            return SetRange(DateTimeConverter.FromText(start,formatProvider, format), DateTimeConverter.FromText(end,formatProvider, format), updateOutgoingWidgets, updateScopeHierarchy, refresh);
        }
        /// <summary>
        /// Returns false only when already in range mode with identical bounds. If explicit days
        /// are held, the call always switches to range mode, even for equal bounds. A true result
        /// means the stored state changed.
        /// </summary>
        public bool SetRange(DateTime start, DateTime end, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh) {
            if (_explicit.Count == 0) {
                if (start == _rangeStart && end == _rangeEnd)
                    return false;
            }

            _explicit.Clear();
            _rangeStart = start;
            _rangeEnd = end;

            // With all three flags false the state changes without notification, which is how
            // SetSelectionCore calls it.
            if (updateOutgoingWidgets || updateScopeHierarchy || refresh)
                RaiseSelectionChange(SelectionChangedSources.ui, updateOutgoingWidgets, updateScopeHierarchy, refresh);

            return true;
        }
       
        /// <summary>
        /// A null sequence clears the selection (no filter), while an empty one selects nothing.
        /// Callers must keep the two cases apart.
        /// </summary>
        public bool SetDays(IEnumerable<DateTime> days, bool tryOptimizeToRange, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh) {
            if (days == null)
                return ClearSelection(SelectionChangedSources.ui, updateOutgoingWidgets, updateScopeHierarchy, refresh);

            var daysList = days.ToList();
            if (daysList.Count == 0)
                return SelectNothing(SelectionChangedSources.ui, updateOutgoingWidgets, updateScopeHierarchy, refresh);

            // Collapses a run of days into a range when each day is exactly one day after the
            // previous one, time of day included. D, D+1, D+2 becomes SetRange(D, D+2). A
            // descending list or a single day stays explicit.
            if (tryOptimizeToRange) {
                if (daysList.Count > 1) {
                    var continues = true;
                    var dayBefore = days.FirstOrDefault();

                    foreach (var d0 in days.Skip(1)) {
                        if (d0.AddDays(-1) != dayBefore) {
                            continues = false;
                            break;
                        }
                        dayBefore = d0;
                    }

                    if (continues)
                        return SetRange(daysList[0], daysList[daysList.Count - 1], updateOutgoingWidgets, updateScopeHierarchy, refresh);
                }
            }

            // The element-by-element check depends on order: the same days in a different order
            // count as a change and return true.
            if (_explicit.Count == daysList.Count) {
                var equal = true;
                for (var i = 0; i < daysList.Count; i++) {
                    if (daysList[i] != _explicit[i]) {
                        equal = false;
                        break;
                    }
                }

                if (equal)
                    return false;
            }

            // Entering explicit mode resets the range fields to default, so GetSelectedDates and
            // Selection take the explicit branch.
            _explicit.Clear();
            _explicit.AddRange(days);
            _rangeStart = new DateTime();
            _rangeEnd = new DateTime();

            if (updateOutgoingWidgets || updateScopeHierarchy || refresh)
                RaiseSelectionChange(SelectionChangedSources.ui, updateOutgoingWidgets, updateScopeHierarchy, refresh);

            return true;
        }
        /// <summary>
        /// Each tick count becomes a DateTime through the DateTime(long) constructor. The result
        /// then follows the same null, empty and optimization rules as the DateTime overload.
        /// </summary>
        public bool SetDays(IEnumerable<long> daysTicks, bool tryOptimizeToRange, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh) {
            return SetDays(
                daysTicks.Select(t => new DateTime(t)),
                tryOptimizeToRange,
                updateOutgoingWidgets,
                updateScopeHierarchy,
                refresh
            );
        }

        /// <summary>
        /// Null or empty strings are skipped. If none remain, the selection is cleared rather than
        /// set to nothing, unlike the DateTime overload, which selects nothing for an empty list.
        /// </summary>
        public bool SetDays(IEnumerable<string> daysStrings, IFormatProvider formatProvider, string format, bool tryOptimizeToRange, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh) {
            var daysTicks = new List<DateTime>();
            foreach (var ds in daysStrings.Where(ds => !String.IsNullOrEmpty(ds)))
                daysTicks.Add(DateTimeConverter.FromText(ds, formatProvider, format));
            if (daysTicks.Count == 0)
                return ClearSelection(SelectionChangedSources.ui, updateOutgoingWidgets, updateScopeHierarchy, refresh);

            return SetDays(daysTicks, tryOptimizeToRange, updateOutgoingWidgets, updateScopeHierarchy, refresh);
        }

        /// <summary>
        /// In range mode the result is every calendar day from start.Date to end.Date inclusive, at
        /// midnight. A start of D at 15:00 with an end of D+2 gives D, D+1, D+2. A start after the
        /// end falls through to the explicit days, and an empty array comes back when neither mode
        /// holds data.
        /// </summary>
        public DateTime[] GetSelectedDates() {
            if (_rangeStart != new DateTime()) {
                if (_rangeEnd != new DateTime())
                {
                    var start = _rangeStart.Date;
                    var end = _rangeEnd.Date;
                    // A single-day range returns the stored start value with its time of day
                    // intact, not the truncated date.
                    if (start == end) // Day
                        return new[] { _rangeStart };

                    if (start < end) {// Many days
                        var days = new List<DateTime>();
                        for (var day = start; day <= end; day = day.AddDays(1))
                            days.Add(day);
                        return days.ToArray();
                    }
                }
            }

            if (_explicit.Count > 0)
                return _explicit.ToArray();
           
            return new DateTime[0];
        }

        public override IntelliValue Selection {
            get {
                // The days dimension comes from the calendar panel's items, so this returns null
                // if that panel is missing or empty, or if no item's dimensionality is a time
                // dimension.
                var calendar = Host.Panels.Get<global::LanveRel.IntelliAppServices.Data.Panels.CalendarPanel>(CalendarPanel.Name);
                if (calendar == null || calendar.IsEmpty)
                    return null;

                var daysDimension = calendar.Items.Select(item => item.Dimensionality).OfType<global::Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension>().FirstOrDefault();
                if (daysDimension == null)
                    return null;

                global::Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = null;
                // Range mode becomes a range slicer between two day members, and explicit mode
                // becomes the grouped slicer that OptimizeGroup returns for one day member per
                // date. With neither mode, slicer stays null but a value wrapping it is still
                // returned.
                if (_rangeStart != new DateTime() && _rangeEnd != new DateTime()) {
                    var s = global::Prism.Libraries.QuestionComposition.Data.Member.CreateDayMember(daysDimension, _rangeStart);
                    var e = global::Prism.Libraries.QuestionComposition.Data.Member.CreateDayMember(daysDimension, _rangeEnd);
                    slicer = global::LanveRel.InformationSourceManager.Tools.FilterTools.GenerateRangeSlicer(s, e);
                } else if (_explicit.Count > 0)
                    slicer = global::LanveRel.InformationSourceManager.Tools.SlicerTools.OptimizeGroup(daysDimension, _explicit.Select(dtime => global::Prism.Libraries.QuestionComposition.Data.Member.CreateDayMember(daysDimension, dtime)).ToList());
                

                return new IntelliValue(Host.Host, slicer);
            }
        }

        /// <summary>
        /// Returns false when the panel is already in the default state, so callers can skip
        /// notifying on a no-op.
        /// </summary>
        protected override bool ClearSelectionCore() {
            if (_explicit.Count == 0 && _rangeStart == new DateTime() && _rangeEnd == new DateTime())
                return false;

            _rangeEnd = new DateTime();
            _rangeStart = new DateTime();

            _explicit.Clear();
            return true;
        }

        /// <summary>
        /// Selecting all resets to the same default state as clearing: no range and no explicit
        /// days.
        /// </summary>
        protected override bool SelectAllCore() {
            if (_explicit.Count == 0 && _rangeStart == new DateTime() && _rangeEnd == new DateTime())
                return false;

            _rangeEnd = new DateTime();
            _rangeStart = new DateTime();

            _explicit.Clear();
            return true;
        }

        /// <summary>
        /// The "nothing selected" state is marked with the current culture calendar's minimum
        /// supported date in both range fields, or its maximum supported date when the minimum
        /// equals the default DateTime that means "no range".
        /// </summary>
        protected override bool SelectNothingCore() {
            var mindate = Thread.CurrentThread.CurrentCulture.Calendar.MinSupportedDateTime;
            if (mindate == new DateTime())
                mindate = Thread.CurrentThread.CurrentCulture.Calendar.MaxSupportedDateTime;
            if (_explicit.Count == 0 && _rangeStart == mindate && _rangeEnd == mindate)
                return false;

            _rangeStart = mindate;
            _rangeEnd = mindate;
            _explicit.Clear();
            return true;
        }

        /// <summary>
        /// Only the first tuple element is examined. Null or empty values and whole-dimension
        /// elements all clear the selection, and every path below suppresses notification by
        /// passing false flags.
        /// </summary>
        protected override bool SetSelectionCore(IntelliValue value) {
            if (value == null || value.ValueAsTuple == null || value.ValueAsTuple.Count == 0)
                return ClearSelectionCore();

                var set = value.ValueAsTuple;
                if (set[0].IsDimension)
                    return ClearSelectionCore();
                if (set[0].Slicer is RangeSlicer)
                {
                    // The range bounds are read from the slicer parameters named "Start Member"
                    // and "End Member". Both must be members with date information, or the
                    // selection is cleared.
                    var start = ((RangeSlicer)set[0].Slicer).Parameters["Start Member"].Value.OfType<IAssignable>().FirstOrDefault() as IMember;
                    var end = ((RangeSlicer)set[0].Slicer).Parameters["End Member"].Value.OfType<IAssignable>().FirstOrDefault() as IMember;
                    if (start != null && start.HasDateTimeInfo && end != null && end.HasDateTimeInfo)
                        return SetRange(start.DateTimeInfo.AsDateTime, end.DateTimeInfo.AsDateTime, false, false, false);
                    else {
                        return ClearSelectionCore();
                    }
                } else if (set[0].Slicer is MemberSlicer) {
                    // Members without date information are dropped. If none remain, SetDays
                    // receives an empty list and selects nothing rather than clearing.
                    var members = ((MemberSlicer)set[0].Slicer).Parameters["Members Of The Same Dimension"].Value.OfType<IMember>().Where(m => m.HasDateTimeInfo);
                    return SetDays(members.Select(m => m.DateTimeInfo.AsDateTime), true, false, false, false);
                } else {
                    return ClearSelectionCore();
                }
        }

        /// <summary>
        /// Range bounds come from the "start" and "end" attributes that GetAttributes writes. When
        /// hasExplicit is "1", each attribute the reader moves on to is taken as one day in
        /// position order, ignoring its name, and appended to _explicit.
        /// </summary>
        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid) {
            base.Deserialize(reader, attributes, ssid);

            string val;
            if (attributes.TryGetValue("start", out val))
                _rangeStart = IobjectTools.GetDateTime(val);
            if (attributes.TryGetValue("end", out val))
                _rangeEnd = IobjectTools.GetDateTime(val);

            if (attributes.TryGetValue("hasExplicit", out val) && val == "1") {
                while (reader.MoveToNextAttribute())
                    _explicit.Add(IobjectTools.GetDateTime(reader.Value));
                // Moves the reader past the node whose attributes were just consumed.
                reader.Read();
            }
        }

        /// <summary>
        /// Only the explicit days are written here, as attributes d0, d1, … on an Explicit element.
        /// The range bounds travel through GetAttributes.
        /// </summary>
        public override void Serialize(XmlTextWriter writer, string ssid) {
            base.Serialize(writer, ssid);

            if (_explicit != null && _explicit.Count > 0) {
                writer.WriteStartElement("Explicit");
                for (var i = 0; i < _explicit.Count; i++)
                    writer.WriteAttributeString("d" + i.ToString(), _explicit[i].GetStringValue());
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The start and end attributes are emitted only when they differ from default, and the
        /// hasExplicit flag tells Deserialize to read the day attributes.
        /// </summary>
        public override void GetAttributes(Dictionary<string, string> attributes) {
            base.GetAttributes(attributes);

            if (_rangeStart != new DateTime())
                attributes["start"] = _rangeStart.GetStringValue();
            if (_rangeEnd != new DateTime())
                attributes["end"] = _rangeEnd.GetStringValue();

            if (_explicit != null && _explicit.Count > 0)
                attributes["hasExplicit"] = "1";
        }
    }
}
namespace LanveRel.IntelliAppServices.Data.Panels
{
    
    /// <summary>
    /// A data panel of SetItem entries that can also be enumerated directly as the Sets those items
    /// wrap.
    /// </summary>
    public class SetsPanel : global::LanveRel.IntelliAppServices.Data.Panels.DataPanel, IEnumerable<global::Prism.Libraries.QuestionComposition.Data.Sets.Set>, System.Collections.IEnumerable {
        
        /// <summary>
        /// When true, IsSupported rejects any assignable whose dimensionality differs from the
        /// first item's.
        /// </summary>
        bool _isSingleDimension;
        
        /// <summary>
        /// Only stored and persisted here, through the _showAllMembers attribute.
        /// </summary>
        bool _showAllMembers;
        
        protected SetsPanel(WidgetData host, string id, int? minItems, int? maxItems) : 
                base(host, id, minItems, maxItems) {
        }
        
        public bool HasMeasures {
            get {
                // True if any SetItem reports IsMeasures. Items of other types are ignored.
                return this.OfType<global::LanveRel.IntelliAppServices.Data.Panels.Items.SetItem>().FirstOrDefault(item => item.IsMeasures == true) != null;
            }
        }
        
        public bool IsSingleDimension {
            get {
                return this._isSingleDimension;
            }
            set {
                this._isSingleDimension = value;
            }
        }
        
        public bool ShowAllMembers {
            get {
                return this._showAllMembers;
            }
            set {
                this._showAllMembers = value;
            }
        }
        
        /// <summary>
        /// Normalizes the input to a Set. A Set is used as is, a slicer is wrapped in a new Set,
        /// and a member expression first becomes a MemberSlicer. Any other input returns null and
        /// creates no item.
        /// </summary>
        public override global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem CreateItem(global::Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable assignable) {
            global::Prism.Libraries.QuestionComposition.Data.Sets.Set set = null;
            if ((assignable is global::Prism.Libraries.QuestionComposition.Data.Sets.Set)) {
                set = (assignable as global::Prism.Libraries.QuestionComposition.Data.Sets.Set);
            }
            else {
                if ((assignable is global::Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)) {
                    set = new global::Prism.Libraries.QuestionComposition.Data.Sets.Set((assignable as global::Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer));
                }
                else {
                    if ((assignable is global::Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression)) {
                        set = new global::Prism.Libraries.QuestionComposition.Data.Sets.Set(global::Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer.CreateFromMember((assignable as global::Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression)));
                    }
                }
            }
            if ((set == null)) {
                return null;
            }
            return new global::LanveRel.IntelliAppServices.Data.Panels.Items.SetItem(this, set);
        }
        
        public override bool IsSupported(global::Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable assignable) {
            // Only the three kinds that CreateItem can convert are accepted.
            if (((assignable is global::Prism.Libraries.QuestionComposition.Data.Sets.Set) == false) && ((assignable is global::Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer) == false) && ((assignable is global::Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression) == false)) {
                return false;
            }
            global::LanveRel.InformationSourceManager.Documents.DataSourceDocument assignableDataSource = global::LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDatasource(assignable);
            global::LanveRel.InformationSourceManager.Documents.DataSourceDocument hostDataSource = this.Host.Datasource;
            // Once the host has a data source, assignables from a different data source are
            // rejected. With no host data source, this check is skipped.
            if (((hostDataSource != null) && (assignableDataSource != hostDataSource))) {
                return false;
            }
            // An empty panel accepts any dimensionality even in single-dimension mode, and the
            // first item then fixes it.
            if (this._isSingleDimension && !this.IsEmpty && this[0].Dimensionality != global::LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDimensionality(assignable)) {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Builds a WidgetPanel of type None, captioned "N/A", holding each item's Set. The loop
        /// casts every item to SetItem, so it relies on items being SetItems.
        /// </summary>
        public override global::LanveRel.IntelliAppServices.WidgetPanel oGetOldPanelInstace() {
            global::LanveRel.IntelliAppServices.WidgetPanel panel = new global::LanveRel.IntelliAppServices.WidgetPanel(global::LanveRel.IntelliAppServices.PanelType.None);
            panel.HeaderCaption = "N/A";
            for (int i = 0; (i < this.Count); i = (i + 1)) {
                panel.Sets.Add((this[i] as global::LanveRel.IntelliAppServices.Data.Panels.Items.SetItem).Set);
            }
            return panel;
        }
        
        public override void Deserialize(System.Xml.XmlTextReader reader, Dictionary<string, string> attributes, string ssid) {
            base.Deserialize(reader, attributes, ssid);
            // Both keys are read through the Dictionary indexer, so each must be present, as
            // GetAttributes writes them, or a KeyNotFoundException is thrown.
            this._showAllMembers = attributes["_showAllMembers"].GetBoolValue();
            this._isSingleDimension = attributes["_isSingleDimension"].GetBoolValue();
        }
        
        public override void GetAttributes(Dictionary<string, string> attributes) {
            base.GetAttributes(attributes);
            // Dictionary.Add throws if a key already exists, so the dictionary passed in must not
            // already hold these two keys.
            attributes.Add("_showAllMembers", this._showAllMembers.GetStringValue());
            attributes.Add("_isSingleDimension", this._isSingleDimension.GetStringValue());
        }
        
        public override void Serialize(System.Xml.XmlTextWriter writer, string ssid) {
            base.Serialize(writer, ssid);
        }

        public IEnumerable<global::Prism.Libraries.QuestionComposition.Data.Sets.Set> GetEnumerable()
        {
            // Evaluated lazily over the current items, skipping any that are not SetItems.
            return this.Items.OfType<global::LanveRel.IntelliAppServices.Data.Panels.Items.SetItem>().Select(item => item.Set);
        }


        
        public IEnumerator<global::Prism.Libraries.QuestionComposition.Data.Sets.Set> GetEnumerator() {
            return GetEnumerable().GetEnumerator();
        }
        
        /// <summary>
        /// Each slicer is deep-cloned before it is added, so the target collection does not share
        /// slicer objects with this panel. Every item is cast to SetItem.
        /// </summary>
        public void AppendSlicers(global::Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection slicers) {
            PrismNullArgumentException.VerifyNotNull(slicers, "slicers");
            for (int i = 0; (i < this.Count); i = (i + 1)) {
                slicers.Add((this[i] as global::LanveRel.IntelliAppServices.Data.Panels.Items.SetItem).Set.Slicer.DeepClone(true));
            }
        }
    }
}
namespace LanveRel.IntelliAppServices.Data.Panels
{
    
    /// <summary>
    /// A sets panel with a minimum and maximum of one item. Name is the key that
    /// CalendarSelectionPanel uses to find it among the host's panels.
    /// </summary>
    public class CalendarPanel : global::LanveRel.IntelliAppServices.Data.Panels.SetsPanel {

        public const string Name = "CALENDAR";

        public CalendarPanel(WidgetData host) : this(host, Name) { }

        public CalendarPanel(WidgetData host, string name) : base(host, name, 1, 1) { }

        /// <summary>
        /// If the assignable's dimensionality is not itself the days dimension that
        /// GetDaysDimension returns, it is replaced by a set of all members of that days dimension.
        /// The base class then wraps that set as usual.
        /// </summary>
        public override global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem CreateItem(global::Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable assignable) {
            var dimension = global::LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDimensionality(assignable);
            var daysDimension = global::LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDaysDimension(dimension);
            if (daysDimension != dimension)
                assignable = global::LanveRel.IntelliAppServices.Tools.SetTools.CreateAllMembersSet(daysDimension);

            return base.CreateItem(assignable);
        }

        /// <summary>
        /// Like the base conversion but typed Date and captioned "Date". With MaxItems fixed at 1
        /// by the constructors, AcceptMultiElements comes out false.
        /// </summary>
        public override global::LanveRel.IntelliAppServices.WidgetPanel oGetOldPanelInstace() {
            var panel = new global::LanveRel.IntelliAppServices.WidgetPanel(global::LanveRel.IntelliAppServices.PanelType.Date);
            panel.HeaderCaption = "Date";
            panel.AcceptMultiElements = !MaxItems.HasValue || MaxItems.Value > 1;
            panel.IsSingleDimension = IsSingleDimension;
            for (int i = 0; (i < this.Count); i = (i + 1)) {
                panel.Sets.Add((this[i] as global::LanveRel.IntelliAppServices.Data.Panels.Items.SetItem).Set);
            }
            return panel;
        }
    }
}

namespace LanveRel.IntelliAppServices.Data {
    /// <summary>
    /// Keeps a pending selection as an attached property on a widget until an EndUpdateCommand is
    /// seen. HasPendingSelection reports whether one is waiting.
    /// </summary>
    public static class ScopeContainerBehaviors
    {
        const string PropertyName_PendingSelection = "[Pending__Selection]";

        public static bool HasPendingSelection(this IWidget widget) {
            return widget != null && widget.AttachedProperties.ContainsProperty(PropertyName_PendingSelection);
        }

        /// <summary>
        /// The value is stored before the handler is subscribed, so the property already exists
        /// when the handler first runs. Calling this again overwrites the stored value and adds
        /// another subscription.
        /// </summary>
        public static void SetApplySelectionOnQueryFinished(ISelectionWidget w, IntelliValue value) {
            PrismNullArgumentException.VerifyNotNull(w, "w");
            PrismNullArgumentException.VerifyNotNull(value, "value");

            w.AttachedProperties.SetValue(PropertyName_PendingSelection, value);
            w.OnDocumentUpdated += SetApplySelectionOnQueryFinished_HandleCommandExecuted;
        }

        /// <summary>
        /// Any other command is ignored and the handler stays subscribed, so it runs until an
        /// EndUpdateCommand arrives.
        /// </summary>
        static void SetApplySelectionOnQueryFinished_HandleCommandExecuted(IDocument source, Prism.Runtime.AES.Commands.ICommand command,EventArgs e) {
            if (!(command is global::LanveRel.IntelliAppServices.Query.EndUpdateCommand)) return;

            var w = (ISelectionWidget)source;
            // The handler unsubscribes itself before applying the selection, so later document
            // updates, including any caused by SetSelection, do not run it again.
            w.OnDocumentUpdated -= SetApplySelectionOnQueryFinished_HandleCommandExecuted;
            IntelliValue value;
            // A missing property, for example one already consumed by an earlier subscription,
            // ends the handler without changing the selection.
            if (!w.AttachedProperties.TryGetValue<IntelliValue>(PropertyName_PendingSelection, out value)) return;
            // The property is removed before SetSelection, so HasPendingSelection is already false
            // while the selection is applied. The change is marked as coming from the environment,
            // with all propagation flags off.
            w.AttachedProperties.RemoveProperty(PropertyName_PendingSelection);
            w.SetSelection(SelectionChangedSources.environment, value, false, false,false); 
        }
    }


}
namespace LanveRel.IntelliAppServices.Data
{

    /// <summary>
    /// Event arguments for formats added to a panel item. Item and formats must be non-null, and
    /// the sequence is held as given.
    /// </summary>
    public class FormatsAddedArgs : global::LanveRel.IntelliAppServices.Data.MetadataChangedArgs
    {

        public FormatsAddedArgs(global::LanveRel.IntelliAppServices.Data.WidgetData data, global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem item, IEnumerable<global::LanveRel.InformationSourceManager.DataFormatting.VisualFormat> formats)
            : base(data)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNull(formats, "formats");
            Item = item;
            Formats = formats;
        }

        public global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem Item { get; private set; }

        public IEnumerable<global::LanveRel.InformationSourceManager.DataFormatting.VisualFormat> Formats { get; private set; }
    }
}
namespace LanveRel.IntelliAppServices.Data
{

    /// <summary>
    /// Event arguments for one updated format of a panel item. Item and format must be non-null.
    /// </summary>
    public class FormatUpdatedArgs : global::LanveRel.IntelliAppServices.Data.MetadataChangedArgs
    {

        public FormatUpdatedArgs(global::LanveRel.IntelliAppServices.Data.WidgetData data, global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem item, global::LanveRel.InformationSourceManager.DataFormatting.VisualFormat format)
            : base(data)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNull(format, "format");
            Item = item;
            Format = format;
        }

        public global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem Item { get; private set; }

        public global::LanveRel.InformationSourceManager.DataFormatting.VisualFormat Format { get; private set; }
    }
}
namespace LanveRel.IntelliAppServices.Data
{

    /// <summary>
    /// Event arguments for formats removed from a panel item, with the same null checks as
    /// FormatsAddedArgs.
    /// </summary>
    public class FormatsRemovedArgs : global::LanveRel.IntelliAppServices.Data.MetadataChangedArgs
    {

        public FormatsRemovedArgs(global::LanveRel.IntelliAppServices.Data.WidgetData data, global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem item, IEnumerable<global::LanveRel.InformationSourceManager.DataFormatting.VisualFormat> formats)
            : base(data)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNull(formats, "formats");
            Item = item;
            Formats = formats;
        }

        public global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem Item { get; private set; }

        public IEnumerable<global::LanveRel.InformationSourceManager.DataFormatting.VisualFormat> Formats { get; private set; }
    }
}
namespace LanveRel.IntelliAppServices.Data
{

    /// <summary>
    /// Event arguments for a changed panel item, with no format data.
    /// </summary>
    public class MetadataItemUpdatedArgs : global::LanveRel.IntelliAppServices.Data.MetadataChangedArgs
    {

        public MetadataItemUpdatedArgs(global::LanveRel.IntelliAppServices.Data.WidgetData data, global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem item) : base(data)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");
            Item = item;
        }

        /// <summary>
        /// Passes a null WidgetData to the base constructor. Only the item is checked here.
        /// </summary>
        internal MetadataItemUpdatedArgs(global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem item)
            : this(null, item) { }

        public global::LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem Item { get; private set; }
    }
}
