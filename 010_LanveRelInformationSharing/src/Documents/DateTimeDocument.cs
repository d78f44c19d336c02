/*
 * Backs a calendar widget that shows one year of day values from a time dimension in a month or
 * year view and publishes the user's selected days to other widgets. The time slicer and optional
 * measured value, set through the panels, Set or metadata updates, feed SetQueryElement, which
 * builds a day-level query scoped to one year member. UpdateQueriable turns each query result into
 * per-year TimeValueCollection caches. UpdateTimeValueCollection then copies the current month's
 * or visible range's values into the DateTimeGauge. Month navigation reuses a cached year or
 * triggers a new query. Selection flows both ways between the gauge's dates and an
 * AssignableDictionary of day members, which CurrentValue turns into a set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Serialization;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Online;

using Prism.Runtime.AES;

using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Managers;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using SlicerCollection = Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection;
using Prism.Libraries.QuestionComposition.UalClient;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;

using LanveRel.Visualization.DateTimeControls;
using LanveRel.Visualization.DateTimeControls.MonthView;
using LanveRel.Visualization.DateTimeControls.YearView;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Tools;


using LanveRel.IntelliAppServices.WidgetInput;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSourceManager.MetadataRefresh;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// Calendar document bound globally by default; its displayed data lives in a per-year cache
    /// keyed by calendar year, and its selection is held both as DateTime values and as matching
    /// day members.
    /// </summary>
    [DefaultScopeBinding(ScopeBindings.Global)]
    public class DateTimeDocument : IndicatorDocument,  IQueriable, ISelectionWidget
    {
        #region Fields

        /// <summary>
        /// Root element name for this document type.
        /// </summary>
        public const string _RootNode = "DateTimeDocument";

        private bool? _hasOutgoingRelations;
        private DateTimeViewType oViewType;
        private bool oShowBars;
        /// <summary>
        /// The time slicer driving the widget. Most query, dimension and cache code reads its
        /// Dimensionality as an ITimeDimension, so those paths expect it to be set.
        /// </summary>
        private ISlicer oCurrentTimeSlicer;
        private MeasuredValue oMeasuredValue;
        /// <summary>
        /// Day members returned by the last data query, keyed by the Ticks of each member's date;
        /// null means no data query has filled it yet, which SelectionChanged uses to decide
        /// between re-publishing and re-querying.
        /// </summary>
        private IDictionary<long, IMember> oFilteredSet;
        /// <summary>
        /// Day members matching the selected dates; kept in step with oSelectedDates by
        /// SetSelectedMembers, InitFromDeserialization and SetSelection.
        /// </summary>
        private AssignableDictionary oSelectedMembers;
        private DimensionDictionary oDimensions;
        private ILevel oYearQueryObject;
        private SetQueryWrap lastReturnedQuery;
        private DateTime lastFoundDate;
        private ScopeBindings _scopeBinding;
        /// <summary>
        /// Set while UpdateCurrentMonthValues runs a refresh, so that a call arriving during that
        /// refresh returns instead of starting another query.
        /// </summary>
        private bool isInRefresh;
        /// <summary>
        /// Values of the year currently displayed; normally the same instance as one entry of
        /// oAllTimeValueCollection.
        /// </summary>
        private TimeValueCollection oTimeValueCollection = new TimeValueCollection();
        /// <summary>
        /// Cache of query results, one TimeValueCollection per calendar year, so moving between
        /// months of an already-loaded year needs no new query.
        /// </summary>
        private IDictionary<int, TimeValueCollection> oAllTimeValueCollection = new Dictionary<int, TimeValueCollection>();
        private TextPosition oTextPosition = TextPosition.SelectedValue;
        private bool oCausesRefresh = true;
        /// <summary>
        /// When true, the next UpdateQueriable clears the year cache and filtered set before
        /// loading results; month navigation sets it false so a newly queried year is merged into
        /// the existing cache instead.
        /// </summary>
        private bool oIsRefreshAll = true;
        /// <summary>
        /// Selected days as plain dates; starts empty, not null, so Length checks work before any
        /// selection.
        /// </summary>
        private DateTime[] oSelectedDates = new DateTime[0];
        internal bool oShouldUpdateSelection = true;
        private EventWaitHandle evQueryFinished = new EventWaitHandle(false, EventResetMode.ManualReset);

        #endregion Fields

        /// <summary>
        /// Only this constructor sets the default size from oSize and the range scheme; field
        /// initializers run first, so oSize already holds 296 by 224 here. All constructors shown
        /// start with two-way scope binding and auto-update on.
        /// </summary>
        public DateTimeDocument(string title, IContext parent)
            : base(title, parent)
        {
            SetSize(oSize, false);
            oRangesSceame = "Three Ranges";
            IsAutoUpdateEnabled = true;
            IsInScopeHierarchy = false;
            _scopeBinding = ScopeBindings.TwoWay;
        }

        public DateTimeDocument(IContext parent)
            : this(String.Empty, parent)
        {
        }

        /// <summary>
        /// Unlike the other constructors, this one leaves IsInScopeHierarchy to the base class.
        /// </summary>
        public DateTimeDocument(string title, IContext parent, string DID)
            : base(title, parent, DID)
        {
            IsAutoUpdateEnabled = true;
            _scopeBinding = ScopeBindings.TwoWay;
        }

        public DateTimeDocument(IContext parent, string did)
            : base(parent, did)
        {
            IsAutoUpdateEnabled = true;
            IsInScopeHierarchy = false;
            _scopeBinding = ScopeBindings.TwoWay;
        }

        public DateTimeDocument(Prism.Runtime.AES.Host.Environment env, string did)
            : base(env, did)
        {
            IsAutoUpdateEnabled = true;
            IsInScopeHierarchy = false;
            _scopeBinding = ScopeBindings.TwoWay;
        }

        /// <summary>
        /// Day cells become selectable only once a time slicer exists; without one the base
        /// activation runs with the indicator's current elements.
        /// </summary>
        public override void ActivateContext()
        {
            if (CurrentTimeSlicer != null)
            {
                IndicatorElement.SelectedElements = SelectedElements.Days | SelectedElements.Defaults;
            }
            base.ActivateContext();
        }

        /// <summary>
        /// Turns off every selectable element of the indicator before the base deactivates the
        /// context.
        /// </summary>
        public override void DeactivateContext()
        {
            IndicatorElement.SelectedElements = SelectedElements.None;
            base.DeactivateContext();
        }

        /// <summary>
        /// The appearance value is reinterpreted as a PrismDateTimeTypes value, which swaps the
        /// indicator between month and year views.
        /// </summary>
        public override void SetAppearanceType(int value, bool makeDirty)
        {
            base.SetAppearanceType(value, makeDirty);
            SetDateTimeType((PrismDateTimeTypes)value);
        }

        #region Metadata Change

        public override void UpdateMetadata(MetadataUpdateArgs args)
        {
            // Only the measured value and the time slicer are replaced. Either may be null, and a
            // null one is skipped.
            for (int j = 0; j < args.UpdatedMetadata.Count; j++)
            {
                if (oMeasuredValue != null && oMeasuredValue.UniqueID == args.UpdatedMetadata[j].UniqueID)
                {
                    oMeasuredValue = args.UpdatedMetadata[j] as MeasuredValue;
                }
                else if (oCurrentTimeSlicer != null && oCurrentTimeSlicer.UniqueID == args.UpdatedMetadata[j].UniqueID)
                {
                    oCurrentTimeSlicer = args.UpdatedMetadata[j] as ISlicer;
                }
            }

            // After the swap the query is rebuilt for the displayed year and a metadata-changed
            // command always runs; the data refresh runs only when the arguments ask for query
            // execution.
            CreateQuery(true, true);
            CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();
            if (args.ExecuteQuery)
                CreateContextCommand("IntelliApp_RefreshElement").Execute();
        }

        #endregion Metadata Change

        #region public properties

        /// <summary>
        /// Raises the property-changed notification only when the binding actually changes.
        /// </summary>
        public ScopeBindings ScopeBinding
        {
            get
            {
                return _scopeBinding;
            }
            set
            {
                if (_scopeBinding == value)
                { return; }

                _scopeBinding = value;
                RaisePropertyChanged("ScopeBinding");
            }
        }

        /// <summary>
        /// Builds three fresh panels on every read (time axis, background inputs, measure); the
        /// setter discards any value, so changes go through BatchUpdateWidgetData instead.
        /// </summary>
        public WidgetPanel[] Panels
        {
            get
            {
                WidgetPanel[] ret = new WidgetPanel[3];

                ret[0] = new WidgetPanel(PanelType.Axis);
                ret[0].CanBeEmpty = false;
                ret[0].HeaderCaption = "Time";
                // The time panel holds at most the single set derived from the current time
                // slicer.
                if (Set != null)
                    ret[0].Sets.Add(Set);
                ret[0].AcceptMultiElements = false;
                ret[0].IsTime = true;

                ret[1] = new WidgetPanel(PanelType.InputSelector);
                ret[1].HeaderCaption = "Background";
                // Backgrounds come from the measured value's second parameter when a measure
                // exists; plain slicers are wrapped into sets. Without a measured value the static
                // inputs are listed instead.
                if (oMeasuredValue != null)
                {
                    IAssignableCollection bs = oMeasuredValue.Parameters[1].Value.GetValuesWithWrappers;
                    for (int j = 0; j < bs.Count; j++)
                    {
                        if (bs[j] is Set)
                            ret[1].Sets.Add(bs[j]);
                        else
                            ret[1].Sets.Add(new Set(bs[j] as ISlicer));
                    }
                }
                else if (oInputs != null && oInputs[PanelType.InputSelector].StaticInput.HasData)
                    for (int j = 0; j < oInputs[PanelType.InputSelector].StaticInput.Data.Count; j++)
                        ret[1].Sets.Add(oInputs[PanelType.InputSelector].StaticInput.Data[j]);
                // Dynamic inputs are appended in either case, after the measured-value or static
                // backgrounds.
                if (oInputs != null && oInputs[PanelType.InputSelector].DynamicInput.HasData)
                    for (int j = 0; j < oInputs[PanelType.InputSelector].DynamicInput.Data.Count; j++)
                        ret[1].Sets.Add(oInputs[PanelType.InputSelector].DynamicInput.Data[j]);



                ret[2] = new WidgetPanel(PanelType.Tension);
                ret[2].HeaderCaption = "Measure";
                ret[2].AcceptMultiElements = false;
                ret[2].UpdateMeasures = false;
                // The measure panel shows the measure from the first parameter wrapped in a member
                // slicer, or stays empty when no measure is assigned.
                if (oMeasuredValue != null)
                {
                    IAssignable measure = oMeasuredValue.Parameters[0].Value.AsIAssignable;
                    if (measure != null)
                    {
                        MemberSlicer memberSlicer = new MemberSlicer();
                        memberSlicer.Parameters[0].Assign(measure);
                        
                        Set setMeasure = new Set(memberSlicer);
                        ret[2].Sets.Add(setMeasure);
                    }

                }

                return ret;
            }
            set
            { }
        }
        #endregion public properties
        /// <summary>
        /// The setter stores null without touching SelectedMembers. Any other array rebuilds the
        /// members, so an empty array clears them.
        /// </summary>
        public DateTime[] SelectedDates
        {
            get
            {
                return oSelectedDates;
            }
            set
            {
                oSelectedDates = value;
                if (value != null)
                    SetSelectedMembers(oSelectedDates);
            }
        }

        /// <summary>
        /// Rebuilds SelectedMembers from dates by finding the year member of the first date and
        /// then matching each date by year, month and day among that year's day members.
        /// </summary>
        void SetSelectedMembers(DateTime[] selectedDates)
        {
            if (SelectedMembers == null)
                SelectedMembers = new AssignableDictionary();            

            SelectedMembers.Clear();

            // An empty date array leaves SelectedMembers cleared and skips the year and day
            // lookups.
            if (selectedDates.Length == 0)
                return;

            // Requires oCurrentTimeSlicer to be set, since its dimension is used for the lookups
            // below.
            ITimeDimension timeDimension = oCurrentTimeSlicer.Dimensionality as ITimeDimension;

            // Get all the years from the database
            List<IMember> years = GetYearMembers(timeDimension, null);

            // Picks the first year member whose year equals the year of selectedDates[0]; e.g.
            // dates 3 and 4 May 2022 select the 2022 member. If none matches, curYear stays null,
            // GetDayMembers returns null and nothing is added.
            IMember curYear = null;
            for (int i = 0; i < years.Count; i++)
            {
                IMember curr = years[i];
                if (curr.HasDateTimeInfo)
                {
                    if (curr.DateTimeInfo.Year == selectedDates[0].Year && curr.DateTimeInfo.Year == selectedDates[0].Year)
                    {
                        curYear = curr;
                        break;
                    }
                }
            }

            // When the day level is not cached, the day query is scoped to that single year, so
            // dates of other years find no match.
            MemberReadOnlyCollection days = GetDayMembers(new IMember[] { curYear }, timeDimension);
            if (days != null)
            {
                // Each date adds at most one member, the first day with the same year, month and
                // day; a date with no day member is skipped.
                for (int i = 0; i < selectedDates.Length; i++)
                {
                    for (int j = 0; j < days.Count; j++)
                    {
                        if (days[j].HasDateTimeInfo)
                        {
                            if (days[j].DateTimeInfo.AsDateTime.Year == selectedDates[i].Year)
                            {
                                if (days[j].DateTimeInfo.AsDateTime.Month == selectedDates[i].Month)
                                {
                                    if (days[j].DateTimeInfo.AsDateTime.Day == selectedDates[i].Day)
                                    {
                                        SelectedMembers.Add(days[j]);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        internal AssignableDictionary SelectedMembers
        {
            get
            {
                return oSelectedMembers;
            }
            set
            {
                oSelectedMembers = value;
            }
        }

        internal IDictionary<long, IMember> FilteredSet
        {
            get
            {
                return oFilteredSet;
            }
            set
            {
                oFilteredSet = value;
            }
        }


        #region IWidget Members

        /// <summary>
        /// Gets or sets the current state of the document.
        /// </summary>
        /// <value>The current state.</value>
        public override string CurrentState
        {
            get
            {
                // Serializes the document layout without its selection into a new temporary file
                // and returns the file name, which is the state token; a new GUID is drawn until
                // the name is unused in the temporary store.
                TemporaryFilesDocument temporaryFilesDocument = ApplicationInstance.Instance.TemporaryFilesDocument;
                string docFileName = Guid.NewGuid().ToString();
                while (temporaryFilesDocument.Contains(docFileName))
                    docFileName = Guid.NewGuid().ToString();

                Stream fileStream = temporaryFilesDocument.BeginWrite(docFileName);
                DateTimeDocumentWriter docWriter = new DateTimeDocumentWriter(Guid.NewGuid().ToString(), this, false);
                docWriter.SerializeData = false;  // don't store current selection

                docWriter.Serialize(fileStream, false);

                temporaryFilesDocument.EndWrite(docFileName);
                return docFileName;

            }
            set
            {
                // Restores state from the temporary file named by value; ShouldSetDocumentValues
                // is off and the values are applied to this existing document through
                // SetDummyDocValues.
                DateTimeDocumentReader docReader = new DateTimeDocumentReader(Guid.NewGuid().ToString(), _env);
                docReader.ShouldSetDocumentValues = false;
                TemporaryFilesDocument temporaryFilesDocument = ApplicationInstance.Instance.TemporaryFilesDocument;

                Stream fileStream = temporaryFilesDocument.BeginRead(value);
                XmlTextReader xmlReader = new XmlTextReader(fileStream);
                // With no resolver the XML reader does not fetch external DTDs or entities.
                xmlReader.XmlResolver = null;

                // Moves the reader onto the first node before handing it to the document reader.
                xmlReader.Read();
                docReader.SetDummyDocValues(this, xmlReader);

                temporaryFilesDocument.EndRead(value);
            }
        }
        #endregion  document state

        #region IQueriable Members

        /// <summary>
        /// Drops every cached year so the next month change or refresh must query again.
        /// </summary>
        internal void ClearAllTimeValueCollections()
        {
            oAllTimeValueCollection.Clear();
        }
        internal ISlicer CurrentTimeSlicer
        {
            get
            {
                return oCurrentTimeSlicer;
            }
            set
            {
                oCurrentTimeSlicer = value;
            }
        }

        internal MeasuredValue MeasuredValue
        {
            set
            {
                oMeasuredValue = value;
            }
            get
            {
                return oMeasuredValue;
            }
        }

        #endregion

        public override IQuery Query
        {
            get
            {
                if (oQueryElement != null)
                    return (oQueryElement as Query).DeepClone();
                return null;
            }
        }

        #region IQueriable methods

        /// <summary>
        /// Both flags are ignored; the query is always rebuilt for the year of the month currently
        /// shown.
        /// </summary>
        internal override void CreateQuery(bool external, bool change)
        {
            SetQueryElement(CurrentMonth.Year);
        }

        #endregion

        #region public properites
        /// <summary>
        /// The month shown lives in the DateTimeGauge; this property only forwards to it.
        /// </summary>
        public DateTime CurrentMonth
        {
            get
            {
                return (IndicatorElement as DateTimeGauge).CurrentMonth;
            }
            set
            {
                // Day marks of the old month are cleared before switching, but only when a time
                // slicer exists.
                if (CurrentTimeSlicer != null)
                    (IndicatorElement as DateTimeGauge).DisableAllDays();

                (IndicatorElement as DateTimeGauge).CurrentMonth = value;
            }
        }

        /// <summary>
        /// Assigning an indicator also sets ViewType to match it (MonthBox gives Month, YearView
        /// gives Year) and, for any DateTimeGauge, hooks selection and month-change events and
        /// applies the stored text position.
        /// </summary>
        public override IIndicator IndicatorElement
        {
            get
            {
                return base.IndicatorElement;
            }
            set
            {
                base.IndicatorElement = value;

                // Set the value of viewType according to the indicator
                if (value is MonthBox)
                {
                    ViewType = DateTimeViewType.Month;
                }
                else if (value is YearView)
                {
                    ViewType = DateTimeViewType.Year;
                }

                if (value is DateTimeGauge)
                {
                    (value as DateTimeGauge).SelectionChanged += new DateTimeGauge.OnChangeSelectionEvent(SelectionChanged);
                    (value as DateTimeGauge).CurrentMonthChanged += new DateTimeGauge.OnChangeCurrentMonthEvent(DateTimeDocument_CurrentMonthChanged);
                    (base.IndicatorElement as DateTimeGauge).SetTextPosition = oTextPosition;
                }
            }
        }
        public bool ShowBars
        {
            get
            {
                return oShowBars;
            }
            set
            {
                oShowBars = value;
            }
        }

        /// <summary>
        /// The text position is stored and pushed to the gauge when one exists, and reapplied
        /// whenever an indicator is assigned or values are redrawn.
        /// </summary>
        public TextPosition TextPos
        {
            get
            {
                return oTextPosition;
            }
            set
            {
                oTextPosition = value;
                if (IndicatorElement != null)
                {
                    (base.IndicatorElement as DateTimeGauge).SetTextPosition = oTextPosition;
                }
            }
        }

        public DateTimeViewType ViewType
        {
            get
            {
                return oViewType;
            }
            set
            {
                oViewType = value;
            }
        }

        #endregion public properites
        /// <summary>
        /// Returns the dimensions available per panel. With no inputs an empty dictionary comes
        /// back. Axis or Series requests get only the time dimension; if none exists, an
        /// InputSelector bit in the same request falls through to the input case.
        /// </summary>
        public override DimensionDictionary GetDimensions(PanelType axis)
        {
            if (oInputs == null)
            {
                return new DimensionDictionary(0);
            }

            // requesting the time axis, only time exists
            if (((PanelType.Axis | PanelType.Series) & axis) != 0)
            {
                // Returns as soon as the time dimension is added; a request without a time
                // dimension continues to the input check.
                DimensionDictionary ret = new DimensionDictionary();
                if (oCurrentTimeSlicer != null && oCurrentTimeSlicer.Dimensionality != null)
                {
                    ret.Add(oCurrentTimeSlicer.Dimensionality);
                    return ret;
                }
            }

            // requesting input axis
            if ((PanelType.InputSelector & axis) != 0)
            {
                // Input dimensions are the time dimension, the dimension of each background slicer
                // in the measured value, then each input dimension not already present.
                DimensionDictionary ret = new DimensionDictionary();
                if (oCurrentTimeSlicer != null && oCurrentTimeSlicer.Dimensionality != null)
                    ret.Add(oCurrentTimeSlicer.Dimensionality);
                if (oMeasuredValue != null)
                {
                    IAssignable[] bg = oMeasuredValue.Parameters[1].Value.AsIAssignableArray;
                    for (int j = 0; j < bg.Length; ++j)
                        ret.Add((bg[j] as ISlicer).Dimensionality);
                }

                for (int j = 0; j < Inputs.Dimensions.Count; ++j)
                    if (!ret.Contains(Inputs.Dimensions[j]))
                        ret.Add(Inputs.Dimensions[j]);

                return ret;
            }
            else
                return new DimensionDictionary();
        }


        /// <summary>
        /// Reacts to finished commands: a batch panel update rebuilds the time slicer, inputs,
        /// measure and query; a rename retitles the set; outgoing-relation changes reset the cached
        /// flag; EndUpdate resyncs the selection and redraws.
        /// </summary>
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            if (source is BatchUpdateWidgetDataCommand)
            {
                oIsRefreshAll = true;

                Set oBackset = null;
                Set oMeasureSet = null;


                int year = CurrentMonth.Year;


                // Panels are processed in array order; year defaults to the year on screen and may
                // be replaced below when a new time slicer is adopted.
                WidgetPanel[] wpanels = (source as BatchUpdateWidgetDataCommand).Panels;
                for (int j = 0; j < wpanels.Length; j++)
                {
                    if (wpanels[j].Type == PanelType.InputSelector)
                    {
                        // Static input is rebuilt from the panel, skipping any set whose key is
                        // already a dynamic input so the same set is not held twice.
                        oInputs[PanelType.InputSelector].StaticInput.Clear();
                        for (int i = 0; i < wpanels[j].Sets.Count; i++)
                        {
                            // Sets are matched by the string form of their Key.
                            if (!(oInputs[PanelType.InputSelector].DynamicInput.ContainsSet(((wpanels[j].Sets[i] as Set).Key).ToString())))
                            {
                                oInputs[PanelType.InputSelector].StaticInput.Data.Add(wpanels[j].Sets[i] as Set);
                            }
                        }

                    }

                    /*Measure Panel can't have multiple Sets*/
                    else if (wpanels[j].Type == PanelType.Tension)
                    {
                        if (wpanels[j].Sets.Count > 0)
                            oMeasureSet = wpanels[j].Sets[0] as Set;
                    }
                    else if (wpanels[j].Type == PanelType.Axis)
                    {
                        if (wpanels[j].Sets.Count > 0)
                        {
                            // The axis set is replaced by a descendants slicer at the day level of
                            // its time dimension, so the query always asks for days whatever level
                            // the user dropped.
                            oBackset = new Set(DescendantsSlicer.Create(DataSourceDocument.GetDayLevel((wpanels[j].Sets[0] as Set).Slicer.Dimensionality as ITimeDimension)));
                            oBackset.Caption = (oBackset.Dimensionality).Caption;
                            wpanels[j].Sets[0] = oBackset;

                            // With no previous slicer, the new one is adopted. If year members are
                            // cached and any exist, the last cached year is shown; otherwise the
                            // year level is kept for a later query.
                            if (oCurrentTimeSlicer == null)
                            {
                                ITimeDimension timeDim = oBackset.Dimensionality as ITimeDimension;
                                oCurrentTimeSlicer = oBackset.Slicer;
                                if (ContainesCachedYears() && timeDim.Years.Count > 0)
                                    year = (timeDim.Years[timeDim.Years.Count - 1]).YearVal;
                                else
                                    oYearQueryObject = timeDim.YearLevel;
                            }
                            else if (oCurrentTimeSlicer.Dimensionality != oBackset.Dimensionality)
                            {
                                // Switching to a different time dimension clears the outgoing
                                // relations of this widget, since related widgets were bound to
                                // the old dimension.
                                ClearWidgetOutgoingRelationsCommand commandOut = Root.IntelliApp.CreateContextCommand("IntelliApp.ClearWidgetOutgoingRelations") as ClearWidgetOutgoingRelationsCommand;
                                commandOut.Execute(DID);
                            }
                            // The slicer is taken from the new axis set in every case, and the
                            // data source follows the set's dimension.
                            oCurrentTimeSlicer = oBackset.Slicer;
                            oCurrentTimeSlicer.Caption = oBackset.Caption;
                            DataSourceDID = oBackset.Dimensionality.ParentDataSource.Tag;
                        }
                        else
                        {
                            // An empty time panel also clears the outgoing relations.
                            ClearWidgetOutgoingRelationsCommand commandOut = Root.IntelliApp.CreateContextCommand("IntelliApp.ClearWidgetOutgoingRelations") as ClearWidgetOutgoingRelationsCommand;
                            commandOut.Execute(DID);
                        }
                    }
                }

                IAssignable measureAssignable = null;

                // The measure is read only from a valid measure set, as the first parameter of its
                // member slicer.
                if (oMeasureSet != null && oMeasureSet.IsValid)
                {
                    measureAssignable = oMeasureSet.Members.Parameters[0].Value.AsIAssignable;
                }

                bool shouldRefresh = false;
                if (oBackset != null)
                {
                    // A new MeasuredValue is built from the measure and the current static inputs;
                    // the backgrounds are assigned only when there is at least one static input.
                    if (measureAssignable != null)
                    {
                        oMeasuredValue = new MeasuredValue();
                        IAssignableWrapper[] assignableWrapperArr = null;

                        if (!(oInputs[PanelType.InputSelector].HasStaticInput))
                        {
                            assignableWrapperArr = new IAssignableWrapper[0];
                        }
                        else
                        {
                            assignableWrapperArr = new IAssignableWrapper[oInputs[PanelType.InputSelector].StaticInput.Data.Count];
                        }

                        // Copies each static input set into the wrapper array in order.
                        for (int i = 0, j = 0; i < oInputs[PanelType.InputSelector].StaticInput.Data.Count; i++)
                        {
                            assignableWrapperArr[j++] = oInputs[PanelType.InputSelector].StaticInput.Data[i];
                        }



                        if (oInputs[PanelType.InputSelector].StaticInput.Data.Count > 0)
                        {
                            oMeasuredValue.Parameters[1].AssignWrappers(assignableWrapperArr);
                        }


                        oMeasuredValue.Parameters[0].Assign(measureAssignable);
                    }
                    // With a time set present the query is rebuilt for the chosen year and a
                    // refresh follows.
                    SetQueryElement(year);
                    shouldRefresh = true;
                }
                else
                {
                    // Without a time set the widget is emptied: set, measure and all panel sets
                    // are cleared, days disabled, the month redrawn from whatever cache remains
                    // and the MonthBox disabled when no slicer is left.
                    Set = null;
                    oMeasuredValue = null;
                    for (int i = 0; i < wpanels.Length; i++)
                        wpanels[i].Sets.Clear();

                    (IndicatorElement as DateTimeGauge).DisableAllDays();
                    UpdateTimeValueCollection(CurrentMonth);

                    if (IndicatorElement is MonthBox)
                        (IndicatorElement as MonthBox).Enabled = (oCurrentTimeSlicer != null) ? true : false;

                    RefreshElementCommand cmdRefreshP = this.CreateContextCommand("Element_Refresh") as RefreshElementCommand;
                    cmdRefreshP.Execute();
                    shouldRefresh = true;
                }

                if (shouldRefresh == true)
                {
                    // The final refresh keeps Prism metadata as is but marks the refresh as a data
                    // source update.
                    RefreshCommand cmdRefresh = this.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
                    cmdRefresh.UpdatePrismMetadata = false;
                    cmdRefresh.IsUpdatingDatasource = true;
                    cmdRefresh.Execute();


                }
                return;
            }
            else if (source is RenameDocumentCommand)
            {
                // update the metadata title
                if (Set != null)
                {
                    // A rename retitles the time set only when one exists, then reports the
                    // metadata change.
                    Set.Caption = Title;
                    Execute<WidgetMetadataChangedCommand>();
                }
            }
            else if (source is OutgoingRelationsChanged)
            {
                // Reset to null so the relation state is read afresh.
                _hasOutgoingRelations = null;
            }
            else if (source is EndUpdateCommand)
            {
                // After a bulk update, the selection is taken from the gauge, the month is redrawn
                // from the cache, the element is refreshed and the formula editor reloaded.
                SelectedDates = (IndicatorElement as DateTimeGauge).SelectedDates;
                (IndicatorElement as DateTimeGauge).DisableAllDays();
                UpdateTimeValueCollection(CurrentMonth);
                if (IndicatorElement is MonthBox)
                    (IndicatorElement as MonthBox).Enabled = (oCurrentTimeSlicer != null) ? true : false;

                RefreshElementCommand cmdRefreshP = this.CreateContextCommand("Element_Refresh") as RefreshElementCommand;
                cmdRefreshP.Execute();

                LoadFormulaEditor();
            }


            base.OnCommandExecutionFinished(source, e);
        }


        /// <summary>
        /// The setter clears the current scopes and copies every entry of value; each value must be
        /// a TimeMeasureStruct or the cast throws partway, after the old entries are gone.
        /// </summary>
        public override Hashtable ValueScopes
        {
            get
            {
                return oValueScopes;
            }
            set
            {
                IDictionaryEnumerator oValuesKeys = value.GetEnumerator();
                oValueScopes.Clear();
                while (oValuesKeys.MoveNext())
                {
                    TimeMeasureStruct timeMeasureStruct = (TimeMeasureStruct)(oValuesKeys.Value);
                    oValueScopes.Add(oValuesKeys.Key, timeMeasureStruct);
                }
            }
        }

        #region IWidget Members

        /// <summary>
        /// Collects every assignable this widget depends on: time slicer, measured value, a member
        /// slicer of the filtered days, the single row slicer of the query and all static and
        /// dynamic inputs.
        /// </summary>
        public override IAssignableEnumerator AssignablesEnumerator
        {
            get
            {
                AssignableDictionary tempDictionary = new AssignableDictionary();
                if (oCurrentTimeSlicer != null)
                {
                    tempDictionary.Add(oCurrentTimeSlicer);
                }
                if (oMeasuredValue != null)
                {
                    tempDictionary.Add(oMeasuredValue);
                }
                // include the assignables of the filtered set
                if (oFilteredSet != null && oFilteredSet.Count > 0)
                {
                    // The filtered day members are packed into one member slicer instead of being
                    // added one by one.
                    MemberSlicer backSlicer = new MemberSlicer();
                    ParameterValue paramValue = backSlicer.Parameters["Members Of The Same Dimension"].Value;
                    foreach (KeyValuePair<long, IMember> mb in oFilteredSet)
                    {
                        paramValue.Append(mb.Value);
                    }
                    tempDictionary.Add(backSlicer);
                }
                if (oQueryElement != null)
                {
                    Query oQuery = oQueryElement.GetQueryObject();
                    // The query's row slicer is included only when the query has exactly one row
                    // section with exactly one slicer.
                    if (oQuery != null && oQuery.Rows.Count == 1 && oQuery.Rows[0].Slicers.Count == 1)
                    {
                        tempDictionary.Add(oQuery.Rows[0].Slicers[0], true);
                    }
                }

                // oInputs is read without a null check here, so inputs are expected to exist when
                // this is read.
                if (oInputs[PanelType.InputSelector].StaticInput.HasData)
                {
                    tempDictionary.AddRangeAndIgnore(oInputs[PanelType.InputSelector].StaticInput.Data);
                }
                if (oInputs[PanelType.InputSelector].DynamicInput.HasData)
                {
                    tempDictionary.AddRangeAndIgnore(oInputs[PanelType.InputSelector].DynamicInput.Data);
                }
                return tempDictionary;
            }
        }

        #endregion

        public IDictionary<int, TimeValueCollection> AllTimeValueCollection
        {
            get
            {
                return oAllTimeValueCollection;
            }
        }

        /// <summary>
        /// Assigning a collection discards the whole year cache and replaces it with this one
        /// collection under the year of its first value; an empty collection leaves the cache
        /// empty. The current month is then redrawn.
        /// </summary>
        public TimeValueCollection TimeValueCollection
        {
            get
            {
                return oTimeValueCollection;
            }
            set
            {
                oTimeValueCollection = value;

                (IndicatorElement as DateTimeGauge).DisableAllDays();
                oAllTimeValueCollection.Clear();
                if (value.Count > 0)
                    oAllTimeValueCollection.Add(value[0].DateTime.Year, value);
                UpdateCurrentMonthValues();
            }
        }


        /// <summary>
        /// Replaces the measure panel with the given measure, or empties it when measure is null,
        /// and sends all panels through BatchUpdateWidgetData, the command type whose completion
        /// OnCommandExecutionFinished handles.
        /// </summary>
        internal void UpdateMeasure(IMember measure)
        {
            Set sMeasure = null;
            if (measure != null)
                sMeasure = new Set(MemberSlicer.CreateFromMember(measure));

            WidgetPanel[] wsPanels = Panels;

            for (int j = 0; j < wsPanels.Length; ++j)
            {
                if (wsPanels[j].Type == PanelType.Tension)
                {
                    wsPanels[j].Sets.Clear();
                    if (sMeasure != null)
                        wsPanels[j].Sets.Add(sMeasure);
                }
            }

            BatchUpdateWidgetDataCommand command = CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
            command.Execute(wsPanels, DataSourceDID);
        }

        #region IDocument Members

        /// <summary>
        /// Applies a new incoming value to one panel. It does nothing without inputs; otherwise
        /// cached data is dropped so the next query reloads it.
        /// </summary>
        public override void UpdateInput(IntelliValue v, PanelType axis)
        {
            if (oInputs == null)
                return;

            // Filtered days and year cache are reset because the new input changes what the query
            // returns.
            oFilteredSet = null;
            oAllTimeValueCollection.Clear();
            Inputs[axis].DynamicInput.UpdateInput(v.ValueAsTuple);

            // Static sets sharing a dimension with an incoming set are removed, so a dimension is
            // filtered by either dynamic or static input, not both.
            if (Inputs[axis].HasStaticInput)
            {
                for (int j = 0; j < v.ValueAsTuple.Count; ++j)
                {
                    Inputs[axis].StaticInput.Data.RemoveSetsByDimensionality(v.ValueAsTuple[j].Dimensionality);
                }
            }

            // Remove measures if they exist in other panels.
            if (oMeasuredValue != null)
            {
                for (int j = 0; j < v.ValueAsTuple.Count; j++)
                {
                    ISet set = v.ValueAsTuple[j];
                    if (oMeasuredValue.Dimensions.Contains(set.Dimensionality.UniqueID))
                    {
                        AssignableCollection measures = oMeasuredValue.GetScopeByDimensionality(set.Dimensionality);
                        for (Int32 k = 0; k < measures.Count; k++)
                        {
                            IAssignableWrapper measure = measures[k] as IAssignableWrapper;
                            // Each measure scoped on that dimension is removed from the measured
                            // value by its unique ID.
                            oMeasuredValue.Parameters["Measured Value Members"].Value.RemoveByUniqueIdWithWrappers(measure.Assignable.UniqueID);
                        }
                    }
                }
            }
            base.UpdateInput(v, axis);
        }
        #endregion



        /// <summary>
        /// Restores inputs and selection after reading a saved document; each selected entry must
        /// be a Member with date information, since its date fills oSelectedDates directly without
        /// a member lookup.
        /// </summary>
        internal void InitFromDeserialization(WidgetInputs inputs, AssignableDictionary currentSelection)
        {
            oInputs = inputs;
            SelectedMembers = currentSelection;

            if (currentSelection != null)
            {
                // Set the selected dates of the indecator
                DateTime[] selectedDates = new DateTime[currentSelection.Count];
                for (int i = 0; i < currentSelection.Count; i++)
                {
                    Member oMember = currentSelection[i] as Member;
                    selectedDates[i] = oMember.DateTimeInfo.AsDateTime;
                }
                oSelectedDates = selectedDates;

                // Set only when a selection was restored.
                oDimensions = new DimensionDictionary(1);
            }
            (base.ContextCommands["IntelliApp_RefreshElement"] as RefreshCommand).Enabled = Set != null;
        }

        /// <summary>
        /// Empties both the current year's values and the per-year cache.
        /// </summary>
        internal void ClearData()
        {
            oTimeValueCollection.Clear();
            oAllTimeValueCollection.Clear();
        }


        /// <summary>
        /// Updates the values of the current month from the cached collections.
        /// </summary>
        private void UpdateCurrentMonthValues()
        {
            DateTime dateTime = CurrentMonth;

            // Nothing is drawn or queried while the data source is disconnected.
            if (!(DataSourceDocument.IsConnected))
                return;

            // If the current collection already covers the month, it is redrawn as is at the
            // bottom.
            if (!(oTimeValueCollection.ContainsMonthDates(dateTime)))
            {
                if (oAllTimeValueCollection.ContainsKey(dateTime.Year))
                {
                    // The year is cached and is already the current collection, so there is
                    // nothing to load; the refresh flag is reset and the method returns.
                    if (oTimeValueCollection == oAllTimeValueCollection[dateTime.Year])
                    {
                        isInRefresh = false;
                        return;
                    }

                    oTimeValueCollection = oAllTimeValueCollection[dateTime.Year];
                }
                else
                {
                    // For an uncached year outside deserialization, a query runs only when a time
                    // slicer exists; otherwise the method returns without drawing.
                    if (!oFromSerialization && oCurrentTimeSlicer != null)
                    {

                        if (ContainesCachedYears())
                        {
                            // The first call queries and refreshes, then draws; a call arriving
                            // while isInRefresh is set returns at once and clears the flag.
                            if (!isInRefresh)
                            {
                                isInRefresh = true;
                                // Query with ual
                                CreateQuery(false, false);
                                CreateContextCommand("IntelliApp_RefreshElement").Execute();

                                isInRefresh = false;
                                UpdateTimeValueCollection(dateTime);
                                return;
                            }
                            else
                            {
                                isInRefresh = false;
                                return;
                            }
                        }
                        else
                        {
                            // Year members are not cached, so the year level is kept and a refresh
                            // is requested without drawing.
                            oYearQueryObject = (oCurrentTimeSlicer.Dimensionality as ITimeDimension).YearLevel;
                            CreateContextCommand("IntelliApp_RefreshElement").Execute();
                        }
                    }
                    return;
                }
            }
            UpdateTimeValueCollection(dateTime);
        }

        /// <summary>
        /// Loads a query result into the per-year caches, then fits the gauge ranges and notifies
        /// dependants. A member slicer result yields zero-valued days; a data reader yields days
        /// with measure values and also fills oFilteredSet.
        /// </summary>
        public override void UpdateQueriable(IIntelliQuery queryResult, QueryResult r)
        {
            object result = queryResult.ResultObj;
            DateTime temp = DateTime.Now;
            Hashtable timeTable = new Hashtable();

            // A query error only flags the indicator; caches and ranges are left as they were.
            if (result is QueryError)
            {
                IndicatorElement.ErrorState = true;
                return;
            }
            IndicatorElement.ErrorState = false;

            // A full refresh starts from an empty cache; a partial one keeps other years and
            // resets the flag for the next call.
            if (oIsRefreshAll)
            {
                oAllTimeValueCollection.Clear();
                oFilteredSet = null;
            }
            else
            {
                //Initialize the value, it will be false only in two places in the code.
                oIsRefreshAll = true;
            }

            // It is a member slicer then we have to get the collection from the intelli query
            if (result is MemberSlicer)
            {
                // Each day member with date information adds a zero value under its year; the
                // first member of a year in this result clears or creates that year's collection.
                MemberSlicer memberSlicer = result as MemberSlicer;
                for (int i = 0; i < memberSlicer.Members.Count; i++)
                {
                    IMember member = memberSlicer.Members[i];
                    if (member.HasDateTimeInfo)
                    {
                        temp = member.DateTimeInfo.AsDateTime;

                        // timeTable records the years already reset in this result, so a year is
                        // cleared once and then appended to.
                        if (!(timeTable.ContainsKey(temp.Year.ToString())))
                        {
                            timeTable.Add(temp.Year.ToString(), temp.Year.ToString());

                            if (oAllTimeValueCollection.ContainsKey(temp.Year))
                            {
                                oAllTimeValueCollection[temp.Year].Clear();
                            }
                            else
                            {
                                oAllTimeValueCollection.Add(temp.Year, new TimeValueCollection());
                            }
                        }
                        oAllTimeValueCollection[temp.Year].Add(new TimeValue(temp, 0));
                    }
                }

            }
            else if (result is UalDataReader)
            {
                UalDataReader reader = result as UalDataReader;

                try
                {
                    // oFilteredSet is recreated on a full refresh or when missing; otherwise new
                    // days are added to the days already filtered.
                    if (oIsRefreshAll || oFilteredSet == null)
                    {
                        oFilteredSet = new Dictionary<long, IMember>();
                    }

                    // An empty result still caches an empty collection for the year on screen, so
                    // that year is treated as loaded.
                    if (!(reader.HasRows))
                    {
                        oTimeValueCollection = new TimeValueCollection();
                        if (oAllTimeValueCollection.ContainsKey(CurrentMonth.Year))
                            oAllTimeValueCollection.Remove(CurrentMonth.Year);
                        oAllTimeValueCollection.Add(CurrentMonth.Year, oTimeValueCollection);
                    }

                    while (reader.Read())
                    {
                        if (reader.ForegroundMembers.Length > 0)
                        {
                            IMember dateTimeMember = reader.ForegroundMembers[0];

                            if (dateTimeMember.HasDateTimeInfo)
                            {
                                temp = dateTimeMember.DateTimeInfo.AsDateTime;

                                // Only the first foreground member of each row is used as the day.
                                oFilteredSet.Add(temp.Ticks, dateTimeMember);


                                if (!(timeTable.ContainsKey(temp.Year.ToString())))
                                {
                                    timeTable.Add(temp.Year.ToString(), temp.Year.ToString());

                                    if (oAllTimeValueCollection.ContainsKey(temp.Year))
                                    {
                                        oAllTimeValueCollection[temp.Year].Clear();
                                    }
                                    else
                                    {
                                        // A year met for the first time gets a new collection that
                                        // also becomes the current one.
                                        oTimeValueCollection = new TimeValueCollection();
                                        oAllTimeValueCollection.Add(temp.Year, oTimeValueCollection);
                                    }
                                }

                                // Without a measure every day gets the value 0.
                                if (oMeasuredValue == null)
                                {
                                    oAllTimeValueCollection[temp.Year].Add(new TimeValue(temp, 0));
                                }
                                else
                                {
                                    // A null value is stored as 0; a value whose text is not a
                                    // number adds no day and flags the indicator as in error,
                                    // while reading continues.
                                    double value = 0;
                                    if (reader.Value == null)
                                    {
                                        oAllTimeValueCollection[temp.Year].Add(new TimeValue(temp, 0));
                                    }
                                    else if (Double.TryParse(reader.Value.ToString(), out value))
                                    {
                                        oAllTimeValueCollection[temp.Year].Add(
                                            new TimeValue(temp, reader.Value == null ? 0 : value)
                                            );
                                    }
                                    else
                                    {
                                        IndicatorElement.ErrorState = true;
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if ((reader != null) && !reader.IsClosed) { reader.Close(); }
                }
            }

            // Auto ranging scans every cached year for the overall minimum and maximum and splits
            // that span evenly over the gauge areas.
            if (ThresholdAutoRangeValues && (IndicatorElement as DateTimeGauge).Areas.Length > 0)
            {
                double minimum = Double.MaxValue;
                double maximum = Double.MinValue;
                bool foundMin = false;
                bool foundMax = false;

                IEnumerator all = AllTimeValueCollection.GetEnumerator();
                while (all.MoveNext())
                {
                    KeyValuePair<int, TimeValueCollection> yearData = (KeyValuePair<int, TimeValueCollection>)(all.Current);
                    if (yearData.Value.Max > maximum)
                    {
                        maximum = yearData.Value.Max;
                        foundMax = true;
                    }

                    if (yearData.Value.Min < minimum)
                    {
                        minimum = yearData.Value.Min;
                        foundMin = true;
                    }
                }

                if (foundMin)
                    (IndicatorElement as DateTimeGauge).MinScale = (float)minimum;

                if (foundMax)
                    IndicatorElement.MaxScale = (float)maximum;

                RangeArea[] oRangeArray = (IndicatorElement as DateTimeGauge).Areas;
                // E.g. minimum 10, maximum 40 and three areas give a step of 10 and areas 10 to
                // 20, 20 to 30 and 30 to 40. If no value was cached, minimum and maximum keep
                // their start values and the areas get those bounds.
                Single oStep = (Single)(maximum - minimum) / oRangeArray.Length;
                for (int i = 0; i < oRangeArray.Length; i++)
                {
                    oRangeArray[i].Min = (Single)minimum + (i * oStep);
                    oRangeArray[i].Max = (Single)minimum + ((i + 1) * oStep);
                }
            }

            // Dependent widgets are told the data changed only when the data source is connected.
            if ((DataSourceDocument != null) && (DataSourceDocument.CheckConnection(base.GetEnvironment())))
            {
                ChangeWidgetDataCommand oCommand = Root.IntelliApp.CreateContextCommand("ChangeWidgetData") as ChangeWidgetDataCommand;
                oCommand.Execute(this);
            }

        }

        /// <summary>
        /// Handles a selection made in the gauge. The dates are copied in, which rebuilds
        /// SelectedMembers. With filtered data loaded the change is published at once; otherwise
        /// the year is queried and refreshed first.
        /// </summary>
        internal void SelectionChanged(bool shouldClose)
        {
            SelectedDates = (IndicatorElement as DateTimeGauge).SelectedDates;
            if (oFilteredSet != null)
            {
                if ((DataSourceDocument != null) && (DataSourceDocument.CheckConnection(base.GetEnvironment())))
                {
                    ChangeWidgetDataCommand oCommand = Root.IntelliApp.CreateContextCommand("ChangeWidgetData") as ChangeWidgetDataCommand;
                    oCommand.Execute(this);
                }
            }
            else
            {
                // No filtered data is loaded yet, so the query for the shown year is rebuilt and
                // refreshed.
                SetQueryElement(CurrentMonth.Year);
                CreateContextCommand("IntelliApp_RefreshElement").Execute();
            }
        }
        /// <summary>
        /// Creating the indicator through the IndicatorElement setter also sets ViewType and hooks
        /// its events; types other than EMonth and EYear leave the indicator unchanged.
        /// </summary>
        private void SetDateTimeType(PrismDateTimeTypes type)
        {
            switch (type)
            {
                case (PrismDateTimeTypes.EMonth):
                    IndicatorElement = new MonthBox();
                    break;
                case (PrismDateTimeTypes.EYear):
                    IndicatorElement = new YearView();
                    break;
            }
        }



        /// <summary>
        /// Copies the cached data to the clipboard as tab-separated lines: a header, then one line
        /// per cached day across all years. Nothing is copied when the cache is empty or no time
        /// set exists.
        /// </summary>
        public override void CommandExecutionFinished_CopyWidgetDataToClipboard(CopyWidgetDataToClipboard command, CommandEventArgs e)
        {
            if (oAllTimeValueCollection == null || oAllTimeValueCollection.Count == 0 || Set == null)
                return;

            List<string> list = new List<string>();

            if (oMeasuredValue != null && oMeasuredValue.Measure != null)
            {
                // With a measure the header is dimension caption and measure caption, and each
                // line is the short date then its value.
                list.Add(Set.Dimensionality.Caption + "\t" + oMeasuredValue.Measure.Caption);

                foreach (KeyValuePair<int, TimeValueCollection> timeValueCollection in AllTimeValueCollection)
                {
                    if (timeValueCollection.Value == null) { continue; }

                    foreach (TimeValue tv in timeValueCollection.Value)
                    {
                        list.Add(tv.DateTime.ToShortDateString() + "\t" + tv.Value);
                    }
                }
            }
            else
            {
                // Without a measure only the dimension caption and the dates are written.
                list.Add(Set.Dimensionality.Caption);
                foreach (KeyValuePair<int, TimeValueCollection> timeValueCollection in AllTimeValueCollection)
                {
                    if (timeValueCollection.Value == null) { continue; }

                    foreach (TimeValue tv in timeValueCollection.Value)
                    {
                        list.Add(tv.DateTime.ToShortDateString());
                    }
                }
            }

            CopyWidgetDataToClipboard.CopyCsvToClipboard(list);
        }


        #region widget selection

        /// <summary>
        /// Applies a selection coming from another widget or source and returns whether it changed;
        /// only a change refreshes the element, pushes data to related widgets and marks the
        /// document dirty.
        /// </summary>
        public bool SetSelection(SelectionChangedSources source, IntelliValue value, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            bool shouldUpdate = false;

            // A missing, empty or unassigned tuple means clear; that counts as a change only when
            // dates were selected before.
            if (value.ValueAsTuple == null || value.ValueAsTuple.IsEmpty || value.ValueAsTuple[0].Members == null || !(value.ValueAsTuple[0].Members.Parameters[0].IsAssigned))
            {
                shouldUpdate = SelectedDates != null && SelectedDates.Length > 0;
                SelectedDates = new DateTime[0];
                oSelectedMembers = new AssignableDictionary();
            }
            else
            {
                // A change is any difference between the current members and the incoming member
                // list.
                shouldUpdate = !AssignableTools.IsEqual(oSelectedMembers, value.ValueAsTuple[0].Members.Parameters[0].Value);

                oSelectedMembers = new AssignableDictionary(value.ValueAsTuple[0].Members.Parameters[0].Value);
                // The field is written directly rather than through SelectedDates, whose setter
                // would rebuild SelectedMembers through year and day lookups and replace the
                // members just received.
                oSelectedDates = oSelectedMembers.OfType<IMember>().Select(m => m.DateTimeInfo.AsDateTime).ToArray();
            }

            // Update the indicator selection
            if (IndicatorElement != null)
            {
                (IndicatorElement as DateTimeGauge).SelectedDates = SelectedDates;
            }

            if (shouldUpdate)
            {
                CreateContextCommand("Element_Refresh").Execute();
                Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);
                IsDirty = true;
            }
            return shouldUpdate;
        }

        public bool IsAutoUpdateEnabled
        {
            get;
            set;
        }


        /// <summary>
        /// Returns false and does nothing when no dates are selected; otherwise clears dates and
        /// members, updates the gauge and publishes the empty selection.
        /// </summary>
        public bool ClearSelection(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            if (SelectedDates == null || SelectedDates.Length == 0)
                return false;

            SelectedDates = new DateTime[0];
            oSelectedMembers = new AssignableDictionary();

            (IndicatorElement as DateTimeGauge).SelectedDates = SelectedDates;

            CreateContextCommand("Element_Refresh").Execute();
            Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);

            IsDirty = true;
            return true;
        }

        private bool AreFollowingDates(DateTime[] dates)
        {
            if (dates.Length > 1)
            {
                DateTime lastDate = dates[0];
                for (int i = 1; i < dates.Length; i++)
                {
                    lastDate = lastDate + new TimeSpan(1, 0, 0, 0);
                    if (lastDate.Ticks != dates[i].Ticks)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Turns the selection into the value published to other widgets. Selected members give a
        /// range or member set; no selection gives the set of all members of the time dimension, or
        /// null when there is none.
        /// </summary>
        public IntelliValue CurrentValue
        {
            get
            {
                AssignableDictionary dirDate = new AssignableDictionary();


                if (oSelectedMembers != null && oSelectedMembers.Count > 0)
                {
                    bool areFollowingDates = true;

                    // Members are sorted by date so gaps can be measured between neighbours.
                    IMember[] selectedDatesMembers = oSelectedMembers.OfType<IMember>().OrderBy(m => m.DateTimeInfo.AsDateTime).ToArray();

                    for (int i = 1; i < selectedDatesMembers.Length; i++)
                    {
                        DateTime dtPrev, dtCur;
                        dtPrev = selectedDatesMembers[i - 1].DateTimeInfo.AsDateTime;
                        dtPrev = dtPrev.Date;
                        dtCur = selectedDatesMembers[i].DateTimeInfo.AsDateTime;
                        dtCur = dtCur.Date;
                        // A gap of more than one day between neighbours, e.g. 3 May then 5 May,
                        // means the dates are not consecutive.
                        if ((dtCur.Subtract(dtPrev)).Days > 1)
                        {
                            areFollowingDates = false;
                            break;
                        }
                    }

                    Set selectedSet = null;
                    // A consecutive run of two or more days, e.g. 3, 4 and 5 May, is sent as a
                    // range slicer; a single day or a run with gaps is sent as a member set.
                    if ((areFollowingDates == true) && (selectedDatesMembers.Length > 1))
                    {
                        RangeSlicer rs = FilterTools.GenerateRangeSlicer(selectedDatesMembers[0], selectedDatesMembers[oSelectedMembers.Count - 1]);
                        selectedSet = new Set(rs);
                    }
                    else
                    {
                        selectedSet = new Set(oSelectedMembers);
                    }

                    return new IntelliValue(this, selectedSet);
                }
                else if (oSelectedDates == null || oSelectedDates.Length == 0)
                {
                    // Uses the first dimension on the time axis, which is the time slicer's
                    // dimension when one exists.
                    IDimension defDimension = this.GetDimensions(PanelType.Axis | PanelType.Series).FirstOrDefault();

                    // There is no defined dimension, this widget is displayed without members selection.
                    if (defDimension != null)
                        return new IntelliValue(this, SetTools.CreateAllMembersSet(defDimension));


                }
                else
                {
                    if (dirDate.Count > 0)
                    {
                        return new IntelliValue(this, new Set(dirDate));
                    }
                    else
                    {
                        return new IntelliValue(this, new EmptySet(Set.Dimensionality));
                    }
                }

                return null;
            }
        }

        public IntelliValueType SelectionType
        {
            get
            {
                return IntelliValueType.SingleValue;
            }
        }
        #endregion widget selection

        #region private methods

        /// <summary>
        /// Handles the gauge moving to another month. Depending on connection and cache state it
        /// clears the query, switches to a cached year, or queries the new year; the month is then
        /// redrawn unless a partial refresh is pending.
        /// </summary>
        private void DateTimeDocument_CurrentMonthChanged(DateTime date)
        {
            CurrentMonth = date;

            bool isNeedToUpdateTime = true;

            // A month already covered by the current collection needs no cache change.
            if (!(oTimeValueCollection.ContainsMonthDates(date)))
            {
                // Without a connection the query element is dropped, and the month is redrawn from
                // cached values only.
                if (DataSourceDocument == null || !(DataSourceDocument.CheckConnection(base.GetEnvironment())))
                {
                    QueryElement = null;
                }
                else if (oAllTimeValueCollection.ContainsKey(date.Year))
                {
                    // The year is cached: it becomes current and the query is rebuilt for it with
                    // no new data request.
                    if (oTimeValueCollection != oAllTimeValueCollection[date.Year])
                    {
                        oTimeValueCollection = oAllTimeValueCollection[date.Year];
                        SetQueryElement(date.Year);
                    }
                }
                else if (oCurrentTimeSlicer != null &&
                ContainesCachedYears())
                {
                    // Years are cached but this one has no data yet: it is queried in partial mode
                    // so the result is added to the cache, and drawing waits for the result.
                    SetQueryElement(date.Year);
                    isNeedToUpdateTime = false;
                    oIsRefreshAll = false;
                    CreateContextCommand("IntelliApp_RefreshElement").Execute();

                }
                else
                {
                    // With uncached year members the new year is queried and refreshed; otherwise
                    // the query element is dropped.
                    if (!(ContainesCachedYears()))
                    {
                        SetQueryElement(date.Year);
                        CreateContextCommand("IntelliApp_RefreshElement").Execute();
                    }
                    else
                    {
                        QueryElement = null;
                    }
                }


            }

            if (isNeedToUpdateTime)
                UpdateTimeValueCollection(date);
        }

        /// <summary>
        /// Draws the values of the year holding date into the gauge, taking the cached year or an
        /// empty collection. Month view adds only days of date's month; year view adds days from
        /// date up to the view's last visible month.
        /// </summary>
        internal void UpdateTimeValueCollection(DateTime date)
        {
            // Show values in the months
            if (oAllTimeValueCollection.ContainsKey(date.Year))
                oTimeValueCollection = oAllTimeValueCollection[date.Year];
            else
                oTimeValueCollection = new TimeValueCollection();
            for (int i = 0; i < oTimeValueCollection.Count; i++)
            {
                TimeValue timeValue = oTimeValueCollection[i];

                switch (ViewType)
                {
                    case DateTimeViewType.Month:
                        {
                            // E.g. for date 15 March only values dated in March are added; the
                            // third argument flags whether a measure exists.
                            if (timeValue.DateTime.Month != date.Month)
                            {
                                continue;
                            }
                            (IndicatorElement as DateTimeGauge).AddDateTimeValue(timeValue.DateTime, timeValue.Value, oMeasuredValue == null ? false : true);
                        }
                        break;

                    case DateTimeViewType.Year:
                        {
                            YearView tempTimeBox = IndicatorElement as YearView;
                            DateTime tempDateTime = tempTimeBox.LastVisibleMonth;

                            // The range is inclusive at both ends, compared by Ticks.
                            if (timeValue.DateTime.Ticks >= date.Ticks)
                            {
                                if (timeValue.DateTime.Ticks <= tempDateTime.Ticks)
                                {
                                    double temp;
                                    // With percent ranges the value is scaled into the gauge
                                    // range, e.g. MinScale 0, MaxScale 200 and value 50 give 25;
                                    // other ranges use the raw value.
                                    if (RangesNumericType == NumericType.Precent)
                                        temp = (timeValue.Value - tempTimeBox.MinScale) / (tempTimeBox.MaxScale - tempTimeBox.MinScale) * 100;
                                    else
                                        temp = timeValue.Value;
                                    (IndicatorElement as DateTimeGauge).AddDateTimeValue(timeValue.DateTime, temp, false);
                                }
                            }
                        }
                        break;

                }

            }

            (IndicatorElement as DateTimeGauge).UpdateTextToMinSize();
            (IndicatorElement as DateTimeGauge).SetTextPosition = oTextPosition;
        }

        private DateTime GetFilteredSetLastMonth()
        {
            if (oFilteredSet != null)
            {

                DateTime current;
                DateTime last = System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
                foreach (KeyValuePair<long, IMember> mb in oFilteredSet)
                {
                    current = mb.Value.DateTimeInfo.AsDateTime;
                    if (current.Ticks > last.Ticks)
                    {
                        last = current;
                    }
                }
                if (last.Ticks == (System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date.Ticks))
                    return DateTime.Now;
                else
                    return last;
            }

            return DateTime.Now;

        }

        #endregion private methods

        #region Usings

        /// <summary>
        /// Default widget size applied by the first constructor.
        /// </summary>
        System.Drawing.Size oSize = new System.Drawing.Size(296, 224);

        public override ThemeBodyColorDefs BodyColorDefs
        {
            get
            {
                return base.BodyColorDefs;
            }
        }

        public override bool IsThemeRoot
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Themes are taken from the parent context, which must implement IThemed or null is
        /// returned.
        /// </summary>
        public override IThemed ThemeRoot
        {
            get
            {
                return this.Parent as IThemed;
            }
        }

        /// <summary>
        /// Adds the widget border definition to those of the base.
        /// </summary>
        public override ThemeBorderDefs BorderDefs
        {
            get
            {
                return Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.Widget | base.BorderDefs;
            }
        }

        public override bool AutoRefreshOnSetAssignment
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reading returns a new set around the time slicer, or null without one. Assigning a set
        /// on a time dimension adopts it and queries its latest year; sets on other dimensions are
        /// ignored; null clears the slicer and selection.
        /// </summary>
        public override Set Set
        {
            get
            {
                // Each read builds a new Set, so changes to it do not reach the document.
                if (CurrentTimeSlicer != null)
                {
                    return new Set(CurrentTimeSlicer) { Caption = CurrentTimeSlicer.Caption };
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // Only time dimensions are accepted; a set on any other dimension changes
                    // nothing but still sends the metadata-changed command below.
                    if (value.Slicer.Dimensionality.DimensionType == DimensionTypes.Time)
                    {
                        oSet = value;
                        ITimeDimension timeDimension = value.Slicer.Dimensionality as ITimeDimension;

                        DataSourceDID = timeDimension.ParentDataSource.Tag;
                        oCurrentTimeSlicer = value.Slicer;
                        oCurrentTimeSlicer.Caption = value.Caption;
                        DataSourceDocument dataSource = InformationSourceManagerDocument.GetManager().GetDataSource(value.Dimensionality.ParentDataSource);



                        // Query connection with the database
                        if (dataSource.CheckConnection(base.GetEnvironment()))
                        {
                            // Update the query with the last year
                            IMember year = GetLastYearMember(timeDimension);
                            if (year != null && year.HasDateTimeInfo)
                            {
                                SetQueryElement(year.DateTimeInfo.Year);
                                CurrentTimeSlicer.Caption = value.Caption;
                            }
                            else
                            {
                                QueryElement = null;
                            }

                            // Setting a set always starts a full refresh, so earlier cached years
                            // are discarded.
                            oIsRefreshAll = true;
                            CreateContextCommand("IntelliApp_RefreshElement").Execute();
                            if (oCurrentTimeSlicer != null)
                            {
                                IndicatorElement.SelectedElements = SelectedElements.Days | SelectedElements.Defaults;
                                UpdateCommandState("ChangeBackColor", true);
                                UpdateCommandState("ChangeFontColor", true);
                                UpdateCommandState("ChangeFont", true);
                                UpdateCommandState("IntelliTheme_SetBorderColor", true);
                                if (ContextCommands.ContainsKey("ChangeFont"))
                                {
                                    (ContextCommands["ChangeFont"] as ChangeFontCommand).SetFont(IndicatorElement.IndicatorFont);
                                }
                            }
                        }

                    }
                }
                else
                {
                    // Clearing the set removes the selection and slicer and refreshes the empty
                    // widget.
                    SelectedMembers = null;
                    CurrentTimeSlicer = null;
                    CreateContextCommand("IntelliApp_RefreshElement").Execute();
                }

                // When the set is changed send a message that alows the modified thumbnail
                CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();
            }
        }

        ///<summary>
        /// Check if were visited and Cached all years
        ///</summary>
        private bool ContainesCachedYears()
        {
            // Requires oCurrentTimeSlicer to be set; the answer depends only on whether the year
            // level has cached members.
            ITimeDimension timeDimension = oCurrentTimeSlicer.Dimensionality as ITimeDimension;

            return timeDimension.YearLevel.HasCachedMembers;

        }


        ///<summary>
        /// create the query in order to recieve all the year members from the database
        ///</summary>
        private void SetYearsQuery()
        {
            ITimeDimension timeDimension = oCurrentTimeSlicer.Dimensionality as ITimeDimension;

            oYearQueryObject = timeDimension.YearLevel;
        }

        private void UpdateQueryYearResults(int year)
        {
            SetQueryElement(year);
        }

        /// <summary>
        /// Builds the day query for one year and stores it as QueryElement. Without a connection,
        /// or when the day or year dimension cannot be resolved, the previous query is kept.
        /// </summary>
        private void SetQueryElement(int year)
        {
            #region Query Value

            if (DataSourceDocument == null || !(DataSourceDocument.CheckConnection(base.GetEnvironment())))
            {
                return;
            }


            (base.ContextCommands["IntelliApp_RefreshElement"] as RefreshCommand).Enabled = true;

            // Day and year dimensions are resolved from the time slicer's dimension through the
            // data source document.
            ITimeDimension timeDimension = oCurrentTimeSlicer.Dimensionality as ITimeDimension;
            ITimeDimension dayDimension = DataSourceDocument.GetDayDimension(timeDimension);
            if (!(ErrorReporting.Assert(dayDimension != null, "DateComboDocument", "SetQueryElement", "Null Day Dimension")))
            {
                return;
            }

            ITimeDimension yearDimension = DataSourceDocument.GetYearDimension(timeDimension);
            if (!(ErrorReporting.Assert(yearDimension != null, "DateComboDocument", "SetQueryElement", "Null Year Dimension")))
            {
                return;
            }


            // Build the query
            Query oQuery = new Query(DataSourceDocument.DataSource);

            // If the requested year has no member, the current calendar year is used when present,
            // otherwise the last year member; with no year members at all the method returns.
            List<IMember> oYears = GetYearMembers(yearDimension, new int[] { year });

            if (oYears.Count == 0)
            {
                oYears = GetYearMembers(yearDimension, null);
                if (oYears != null || oYears.Count >= 0)
                {
                    // show the current year if it is in the result, otherwise the latest year
                    IMember oCurrYear = oYears.FirstOrDefault(y => y.DateTimeInfo.Year == DateTime.Now.Year);
                    if (oCurrYear == null)
                        oCurrYear = oYears.LastOrDefault();

                    if (oCurrYear == null)
                        return;
                    else
                    {
                        oYears = new List<IMember>(1);
                        oYears.Add(oCurrYear);
                    }
                }
                else
                    return;
            }

            // Rows hold every member of the time dimension's last level, and the scope limits them
            // to the chosen year.
            DescendantsSlicer daySsections = DescendantsSlicer.Create(timeDimension.LastLevel);

            // Insert the days rows

            QuerySection section = new QuerySection();
            section.Slicers.Add(daySsections);
            oQuery.Rows.Add(section);

            // change to member slicer to show only actual existing months, and not all
            oQuery.Scope.Add(MemberSlicer.CreateFromMember(oYears[0]));

            // Without a measure the query only lists days; dynamic then static background slicers
            // are added to the scope as filters.
            if (oMeasuredValue == null)
            {
                // add the background sets
                if (oInputs[PanelType.InputSelector].DynamicInput.HasData)
                {
                    SlicerCollection backSets = oInputs[PanelType.InputSelector].DynamicInput.Data.SlicerCollection;
                    for (int j = 0; j < backSets.Count; ++j)
                    {
                        section = new QuerySection();
                        section.Slicers.Add(backSets[j]);
                        // The slicers of each section built in this loop are added to the scope.
                        oQuery.Scope.AddRange(section.Slicers);
                    }
                }
                if (oInputs[PanelType.InputSelector].StaticInput.HasData)
                {
                    SlicerCollection backSets = oInputs[PanelType.InputSelector].StaticInput.Data.SlicerCollection;
                    oQuery.Scope.Add(backSets);
                }
            }
            else
            {
                // With a measure the dynamic backgrounds filter the scope, the measure goes into
                // the columns as a member slicer, and the measured value's own backgrounds are
                // added to the scope when assigned.
                section = new QuerySection();
                if (oInputs[PanelType.InputSelector].DynamicInput.HasData)
                {
                    SlicerCollection backSets = oInputs[PanelType.InputSelector].DynamicInput.Data.SlicerCollection;
                    oQuery.Scope.Add(backSets);
                }
                section = new QuerySection();
                MemberSlicer backSlicer = new MemberSlicer();
                backSlicer.Parameters["Members Of The Same Dimension"].Value.Append(oMeasuredValue.Parameters[0].Value.AsIAssignable);
                section.Slicers.Add(backSlicer);
                oQuery.Columns.Add(section);

                if ((oMeasuredValue.Parameters[1] != null) && (oMeasuredValue.Parameters[1].Value.AsIAssignable != null))
                {
                    // add the background sets
                    oQuery.Scope.Add(oMeasuredValue.Parameters[1].Value.AsCollection);
                }
            }

            #endregion Query Value

            // The query is stored only after every part is added.
            QueryElement = oQuery;
        }

        /// <summary>
        /// Opens the formula preview for the current measure when the document is in context and
        /// has a query; a measure that is neither calculated nor an IMeasure is reported as an
        /// error and no preview opens.
        /// </summary>
        protected override void LoadFormulaEditor()
        {
            if (!IsInContext)
            {
                return;
            }
            if (oQueryElement == null)
            {
                return;
            }

            IMember measure = null;
            Query query = oQueryElement as Query;
            // The measure comes from the first column slicer; a non-member slicer there ends the
            // method.
            if (query.Columns.HasMeasures)
            {
                MemberSlicer measureSlicer = query.Columns[0].Slicers[0] as MemberSlicer;
                if (measureSlicer == null)
                { return; }

                measure = measureSlicer.Members[0];
            }
            else if (!string.IsNullOrEmpty(DataSourceDID))
            {
                // A query without measures gets a new calculated member on the first level of the
                // first measure dimension, as long as a data source is set.
                measure = new CalculatedMember(DataSourceDocument.DataSource.MeasureDimensions[0].Levels[0L], "Calculation");
            }

            CalculatedMember member = null;
            if (measure is CalculatedMember)
            {
                member = measure as CalculatedMember;
            }
            else if (measure is IMeasure)
            {
                // A plain measure is wrapped into a calculated member for the editor.
                member = CMTools.CreateMeasuredValueCM(measure as IMeasure, measure.ParentDimension);
            }
            else
            {
                ErrorReporting.Assert(false, IndicatorDocument._RootNode, "ActivateContext", "Unsupported measure " + measure.GetType().Name);
            }

            if (member != null)
            {
                PreviewFormula2Command cmd = _env.CreateCommand("PreviewFormula2") as PreviewFormula2Command;
                cmd.Execute(this, member, this);
            }
        }

        /// <summary>
        /// Applies an edited formula as the measure. Returns true when nothing is applied (null
        /// member, no query, or a non-member slicer in the first column) and false once the query,
        /// measured value and panels have been updated.
        /// </summary>
        public override bool UpdateFormula(CalculatedMember member)
        {
            if (member == null)
            {
                return true;
            }

            // Update the query
            if (oQueryElement == null)
            {
                return true;
            }

            Query query = oQueryElement as Query;
            // A query without measures gets a column section with an empty member slicer to
            // receive the formula.
            if (!query.Columns.HasMeasures)
            {
                query.Columns.Add(new QuerySection());
                query.Columns[0].Slicers.Add(new MemberSlicer());
            }


            MemberSlicer measureSlicer = query.Columns[0].Slicers[0] as MemberSlicer;
            if (measureSlicer == null)
            { return true; }

            measureSlicer.Parameters[0].Assign(member);

            // The measured value is rebuilt from the formula so Panels below reports it as the
            // measure.
            oMeasuredValue = MVTools.Create(member);

            BatchUpdateWidgetDataCommand command = CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
            command.Execute(Panels, DataSourceDID);




            return false;
        }


        /// <summary>
        /// Returns the year member with the highest year, using cached members or querying the
        /// whole year level; returns null when there are none. For equal years the first one found
        /// is kept.
        /// </summary>
        private IMember GetLastYearMember(ITimeDimension timeDimension)
        {
            IMember year = null;
            IMemberEnumerator members;
            if (timeDimension.YearLevel.HasCachedMembers)
            {
                members = timeDimension.YearLevel.Members;
            }
            else
            {
                Set query = new Set(DescendantsSlicer.Create(timeDimension.YearLevel));
                SetQueryWrap queryWithSet = new SetQueryWrap(_env, query);
                members = RunQuery(queryWithSet);
            }
            for (int i = 0; i < members.Count; i++)
            {
                if (year == null || year.DateTimeInfo.Year < members[i].DateTimeInfo.Year)
                    year = members[i];
            }
            return year;

        }

        /// <summary>
        /// Returns year members of the dimension's year dimension, cached or queried. A null or
        /// empty years array returns all of them; otherwise only members whose year is listed, e.g.
        /// years {2021} gives the 2021 member.
        /// </summary>
        private List<IMember> GetYearMembers(ITimeDimension timeDimension, int[] years)
        {
            timeDimension = DataSourceDocument.GetYearDimension(timeDimension);

            IMemberEnumerator members;
            if (timeDimension.YearLevel.HasCachedMembers)
            {
                members = timeDimension.YearLevel.Members;
            }
            else
            {
                Set query = new Set(DescendantsSlicer.Create(timeDimension.YearLevel));
                SetQueryWrap queryWithSet = new SetQueryWrap(_env, query);
                members = RunQuery(queryWithSet);
            }

            List<IMember> iMembers;

            // Each listed year is compared with every member, so a year repeated in the array adds
            // its member twice.
            if (years != null && years.Length > 0)
            {
                List<IMember> curMember = new List<IMember>();
                for (int i = 0; i < members.Count; i++)
                {
                    for (int j = 0; j < years.Length; j++)
                    {
                        if (years[j] == members[i].DateTimeInfo.Year)
                        {
                            curMember.Add(members[i]);
                        }
                    }
                }
                iMembers = curMember;
            }
            else
            {
                iMembers = new List<IMember>(members.OfType<IMember>());
            }

            return iMembers;

        }

        /// <summary>
        /// Indicates whether the document belongs to a simple ual source or an OLAP cube
        /// </summary>
        private bool IsOlap
        {
            get
            {
                return (DataSourceDocument != null) && DataSourceDocument.DataSource.ParentConnection.IsOlap;
            }
        }

        private RangeSlicer GetDaysRange(IMember[] years, ITimeDimension timeDimension)
        {
            if (IsOlap)
            {
                IMemberEnumerator days;
                if (timeDimension.DayLevel.HasCachedMembers)
                {
                    days = timeDimension.DayLevel.Members;
                }
                else
                {
                    Set query = new Set(DescendantsSlicer.Create(timeDimension.DayLevel));
                    SetQueryWrap queryWithSet = new SetQueryWrap(_env, query);
                    MemberSlicer memberSlicer = new MemberSlicer();
                    for (int i = 0; i < years.Length; i++)
                    {
                        memberSlicer.Parameters[0].Value.Append(years[i]);
                    }

                    queryWithSet.Query.Scope.Add(memberSlicer);
                    days = RunQuery(queryWithSet);
                }

                if (days.Count == 0)
                {
                    return null;
                }
                IMember first = days[0];
                IMember last = days[days.Count - 1];
                for (int i = 0; i < days.Count; i++)
                {
                    DateTime cur = days[i].DateTimeInfo.AsDateTime;
                    first = (first.DateTimeInfo.AsDateTime > cur) ? days[i] : first;
                    last = (last.DateTimeInfo.AsDateTime < cur) ? days[i] : last;
                }


                return new RangeSlicer(first, last);
            }


            int minYear = Int32.MaxValue, maxYear = Int32.MinValue;
            for (int i = 0; i < years.Length; ++i)
            {
                minYear = Math.Min(years[i].DateTimeInfo.Year, minYear);
                maxYear = Math.Max(years[i].DateTimeInfo.Year, maxYear);
            }

            return new RangeSlicer(Member.CreateDayMember(DataSourceDocument.DataSource, timeDimension, minYear, 1, 1),
                                    Member.CreateDayMember(DataSourceDocument.DataSource, timeDimension, maxYear, 12, 31));
        }

        /// <summary>
        /// Returns day members for the given years, or null when years, a year member or the
        /// dimension is null.
        /// </summary>
        private MemberReadOnlyCollection GetDayMembers(IMember[] years, ITimeDimension timeDimension)
        {
            if (years == null || timeDimension == null || years.Any(y => (y == null)))
            {
                return null;
            }

            timeDimension = DataSourceDocument.GetDaysDimension(timeDimension);

            // A cached day level returns all its days, not only those of the given years.
            if (timeDimension.DayLevel.HasCachedMembers)
            {
                return timeDimension.DayLevel.Members;
            }
            else
            {
                // An uncached day level is queried with the years as the scope, so only their days
                // come back.
                Set query = new Set(DescendantsSlicer.Create(timeDimension.DayLevel));
                SetQueryWrap queryWithSet = new SetQueryWrap(_env, query);
                MemberSlicer memberSlicer = new MemberSlicer();
                for (int i = 0; i < years.Length; i++)
                {
                    memberSlicer.Parameters[0].Value.Append(years[i]);
                }

                queryWithSet.Query.Scope.Add(memberSlicer);
                return RunQuery(queryWithSet);
            }
        }


        private RangeSlicer GetDaysRange(IMember[] y, DateTime firstDate, DateTime lastDate, ITimeDimension timeDimension)
        {
            if (IsOlap)
            {
                IMemberEnumerator days;
                if (timeDimension.DayLevel.HasCachedMembers)
                {
                    days = timeDimension.DayLevel.Members;
                }
                else
                {
                    Set query = new Set(DescendantsSlicer.Create(timeDimension.DayLevel));
                    SetQueryWrap queryWithSet = new SetQueryWrap(_env, query);
                    MemberSlicer memberSlicer = new MemberSlicer();
                    for (int i = 0; i < y.Length; i++)
                    {
                        memberSlicer.Parameters[0].Value.Append(y[i]);
                    }

                    queryWithSet.Query.Scope.Add(memberSlicer);
                    days = RunQuery(queryWithSet);
                }
                if (days.Count == 0)
                {
                    return null;
                }
                IMember first = null;
                IMember last = null;
                for (int i = 0; i < days.Count; i++)
                {
                    DateTime cur = days[i].DateTimeInfo.AsDateTime;
                    if (cur >= firstDate && cur <= lastDate)
                    {
                        if (first == null)
                            first = days[i];
                        last = days[i];
                    }
                }
                if (first == null || last == null)
                    return null;
                return new RangeSlicer(first, last);
            }


            return new RangeSlicer(Member.CreateDayMember(DataSourceDocument.DataSource, timeDimension, firstDate.Year, firstDate.Month, firstDate.Day),
                Member.CreateDayMember(DataSourceDocument.DataSource, timeDimension, lastDate.Year, lastDate.Month, lastDate.Day));
        }
        /// <summary>
        /// Runs the query through a QueryThread of this environment and reads the result members
        /// from the wrapper after the thread has been disposed.
        /// </summary>
        private MemberReadOnlyCollection RunQuery(SetQueryWrap query)
        {
            using (QueryThread thread = new QueryThread(base.GetEnvironment()))
            {
                thread.Query(new IntelliQueryCollection(IntelliQuery.Create(query)), false, false);
            }

            return query.ResultMembers;
        }

        private void QueryReturned(object sender, EventArgs e)
        {
            (sender as SetQueryWrap).BeforeExecutionFinished -= QueryReturned;
            lastReturnedQuery = sender as SetQueryWrap;
            evQueryFinished.Set();
        }

        #endregion Usings

        /// <summary>
        /// View kinds with power-of-two values; the IndicatorElement setter assigns only Month and
        /// Year.
        /// </summary>
        public enum DateTimeViewType : int
        {
            Day = 2,
            Week = 4,
            Month = 8,
            Year = 16,
        }
    }
}
