/*
 * Implements a date-picker widget document that lets the user choose one day or a day range from a
 * time dimension of a bound data source, and publishes that choice to other widgets. Binding a set
 * through the Set setter resets the inputs, finds the data source, picks a starting date and
 * starts a refresh. During refresh, BeginUpdateCommand either keeps or clears the caches and calls
 * SetQueryElement, which loads day members year by year through GetYearDays and RunQuery.
 * Selection changes arrive through SelectedDates, SetSelection or ClearSelection; each path
 * resolves day members in SetSelectedRangeMembers and pushes the result onward with
 * ChangeWidgetData or the query manager. Year members and per-year day members are cached in
 * fields shared by all query helpers, and a null cache means the next lookup queries again.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

using APP = LanveRel.IntelliAppServices;
using AES = Prism.Runtime.AES;
using QC = Prism.Libraries.QuestionComposition;
using BASE = Prism.Runtime.Base;

using Prism.Runtime.AES.IntelliTheme;
using LanveRel.IntelliAppServices.WidgetInput;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Runtime.AES.Commands;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSourceManager.MetadataRefresh;
using Prism.Libraries.QuestionComposition.UalClient;
using System.Collections;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// Represents period selection element. 
    /// Selected period could be the <see cref="QC.Data.Member">Day</see> member in the <see cref="AES.Documents.IDocument">current document</see>.
    /// </summary>
    [AES.AttachContextCommand(
    "LanveRel.InformationSharing.Commands.ExportWidgetsToExcelCommand")]
    [APP.Data.DefaultScopeBinding(APP.ScopeBindings.WithinScope)]
    [AES.AttachContextCommand(
    "LanveRel.InformationSharing.Commands.AttachSetCommand",
    AES.PrismEnvironmentType.OfficeAddinCentric)]
    [AES.AttachContextCommand(
    "LanveRel.InformationSharing.Commands.UpdateMemberSelectionCommand")]
    [AES.AttachContextCommand(
    "LanveRel.InformationSharing.Commands.UpdateComboToRangeMonthCommand")]
    [AES.AttachContextCommand(
    "LanveRel.InformationSharing.Commands.UpdateComboToSingleMonthCommand")]
    [AES.AttachContextCommand(
    "LanveRel.InformationSharing.Commands.SwitchToMembersCommand",
    AES.PrismEnvironmentType.OfficeAddinCentric)]
    [AES.AttachContextCommand(
    "LanveRel.InformationSharing.Commands.EditWidgetDataCommand",
    AES.PrismEnvironmentType.OfficeAddinCentric)]
    [AES.AttachContextCommand(
    "LanveRel.InformationSharing.Commands.BatchUpdateWidgetDataCommand")]
    [AES.AttachView("LanveRel.InformationSharing.CanvasViews.Sheet.DateRangePreferences")]
    public class DateComboDocument : ElementDocument, ISetConsumer,
        LanveRel.InformationSourceManager.IDatasourceConsumer,
        LanveRel.InformationSourceManager.IPrismMetadataOwner,
        LanveRel.IntelliAppServices.ISelectionWidget, ICommandsManagedThemed
    {
        public const string _RootNode = "DateComboBoxDocument";
        /// <summary>
        /// Default widget size, applied by the creation constructor.
        /// </summary>
        public static System.Drawing.Size oDefaultSize = new System.Drawing.Size(200, 26);

        //auto dates
        private bool oIsAutoDates = false;
        /// <summary>
        /// Period used by SetAutoDates when auto dates are on; any value other than Day or Month is
        /// treated as a year.
        /// </summary>
        private DatePeriod oAutoPeriod = DatePeriod.Month;
        /// <summary>
        /// Signed count of auto periods. With the default of -1, SetAutoDates takes the backward
        /// branch and adds -1 + 1 = 0 months, so the auto range is today alone.
        /// </summary>
        private int oPeriodUnits = -1;
        /// <summary>
        /// Created on first read of AttachedProperties.
        /// </summary>
        private PropertyBag _attachedProperties = null;

        /// <summary>
        /// Returned by InQueryErrorState, whose setter discards any value assigned to it.
        /// </summary>
        private bool oIsInQueryErrorState = false;
        /// <summary>
        /// Written only through SetComboType, which falls back to SingleMonth for unknown values.
        /// </summary>
        private DateComboType oComboType = DateComboType.SingleMonth;
        /// <summary>
        /// DID of the bound data source document. A null value makes Enabled false and an empty
        /// value makes AssignablesEnumerator return an empty collection; the Set setter empties it
        /// and then stores the new source's DID.
        /// </summary>
        private string oDataSourceDID = null;
        private string _tooltip = null;
        /// <summary>
        /// Backing field for CurrentTimeSet. The Set getter reads it through a cast to Set, and
        /// UpdateMetadata replaces it when refreshed metadata has the same UniqueID.
        /// </summary>
        private ISet oCurrentTimeSet = null;
        /// <summary>
        /// Dimensions of the X input. The Set setter clears this and then adds the bound set's
        /// dimensionality.
        /// </summary>
        private QC.Tools.Collections.DimensionDictionary oDimensions = null;
        /// <summary>
        /// Pending query result. AttachVisuals and RegisterView pass it to UpdateQueriable once a
        /// visual exists, then clear it so it is passed only once.
        /// </summary>
        private IIntelliQuery oLastQueryResult = null;
        /// <summary>
        /// Set to true whenever the Panels setter runs.
        /// </summary>
        private bool oIsRefreshAll = true;
        /// <summary>
        /// Inputs for the X (time) and Filters panels. The Set setter throws while this is null, so
        /// the creation constructor creates it before the first Set assignment.
        /// </summary>
        private WidgetInputs oInputs = null;
        private AES.IntelliTheme.Theme oTheme = null;
        /// <summary>
        /// Backing field for SelectedMonth. It is separate from CurrentMonth, which maps to
        /// oFirstVisibleMonth.
        /// </summary>
        private DateTime oCurrentMonth = DateTime.MinValue;
        private DateTime oSecondaryMonth = DateTime.MinValue;
        /// <summary>
        /// Query set built by SetQueryElement. The finally block in that method sets it back to
        /// null whenever its local slicer is still null.
        /// </summary>
        private IQuery oQueryObject = null;
        /// <summary>
        /// Storage for FilteredSet. The getter rebuilds it from the caches on every read.
        /// </summary>
        private Dictionary<long, IMember> oFilteredSet = null;
        private bool oOnFillFilterSet = false;
        /// <summary>
        /// Query wrap and signal written by QueryReturned. Because the event uses manual reset, it
        /// stays signaled until something resets it.
        /// </summary>
        private SetQueryWrap lastReturnedQuery = null;
        private System.Threading.EventWaitHandle evQueryFinished =
            new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
        /// <summary>
        /// Holds either nothing, when there is no selection, or exactly the two dates [first,
        /// last].
        /// </summary>
        private DateTime[] oSelectedDates = new DateTime[0];
        /// <summary>
        /// First and last visible months of the calendar. The CurrentMonth property reads and
        /// writes the first one.
        /// </summary>
        private DateTime oFirstVisibleMonth = DateTime.Now;
        private DateTime oLastVisibleMonth = DateTime.Now;
        /// <summary>
        /// Latest day date that UpdateViewDays finds beyond today. It starts at today on every
        /// call.
        /// </summary>
        private DateTime lastFoundDate;
        /// <summary>
        /// Day members loaded by the member-array GetDaysRange overloads in OLAP mode.
        /// </summary>
        private MemberReadOnlyCollection olapDayMembers = null;
        /// <summary>
        /// Set by the Set setter just before its own refresh, so the next BeginUpdateCommand keeps
        /// the year cache and only resets this flag.
        /// </summary>
        private bool oIsSelfRefresh = false;

        /// <summary>
        /// Maps a year (boxed int) to a TimeValueCollection of day values built by UpdateViewDays.
        /// </summary>
        internal Hashtable AllTimeValueCollection = new Hashtable();
        internal TimeValueCollection oTimeValueCollection = new TimeValueCollection();

        /// <summary>
        /// ctor 1 - used during creation
        /// </summary>
        /// <param name="parent"></param>
        public DateComboDocument(AES.Documents.IContext parent)
            : this(string.Empty, parent) { }

        /// <summary>
        /// ctor 2 - used during creation
        /// </summary>
        /// <param name="title"></param>
        /// <param name="parent"></param>
        public DateComboDocument(string title, AES.Documents.IContext parent)
            : base(title, parent)
        {
            // Applies the default size without marking the document dirty.
            this.SetSize(oDefaultSize, false);
            // Must come before Set = null below, because the Set setter throws while oInputs is
            // null.
            oInputs = new WidgetInputs(this, APP.PanelType.X | APP.PanelType.Filters);
            this.oDimensions = new QC.Tools.Collections.DimensionDictionary(1);
            // Assigning null runs the Set setter's reset path. It clears the X static input and
            // the dimensions, empties DataSourceDID and disables IntelliApp_RefreshElement, but
            // skips the rename and refresh steps.
            Set = null;

            // Also switches the single/range month state commands, so those context commands must
            // already exist here.
            this.SetComboType(DateComboType.SingleMonth);
            // The theme is created with this document as owner before its context commands are
            // updated.
            this.oTheme = new Prism.Runtime.AES.IntelliTheme.Theme(this);
            this.oTheme.UpdateContextCommands();
            this.UpdateCommands();
            // Turns on auto update of outgoing widgets by default.
            this.IsAutoUpdateEnabled = true;
        }

        /// <summary>
        /// used during deserialization
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="DID"></param>
        public DateComboDocument(AES.Documents.IContext parent, string DID)
            : base(parent, DID)
        {
            // The deserialization constructor creates neither inputs nor theme.
            // InitFromDeserialization supplies the inputs, and the Theme setter supplies the
            // theme.
            this.UpdateCommands();
            this.IsAutoUpdateEnabled = true;
        }

        public DateComboDocument(AES.Host.Environment env, string DID)
            : base(env, DID)
        {
            // Same setup as the deserialization constructor, but built from an environment instead
            // of a parent context.
            this.UpdateCommands();
            this.IsAutoUpdateEnabled = true;
        }


        /// <summary>
        /// Tooltip Text
        /// </summary>
        public string Tooltip
        {
            get { return _tooltip; }
            set
            {
                // Null is stored as an empty string. Change notification fires only when the
                // stored text really changes.
                if (value == null)
                    value = string.Empty;
                if (_tooltip != value)
                {
                    _tooltip = value;
                    RaisePropertyChanged("Tooltip");
                }
            }
        }

        /// <summary>
        /// Wraps oHasSelection, which the SelectedDates setter and SetSelectedRangeMembers write.
        /// </summary>
        internal Boolean HasSelection { get { return oHasSelection; } set { oHasSelection = value; } }

        /// <summary>
        /// Gets/sets scope binding of widget
        /// </summary>
        public APP.ScopeBindings ScopeBinding
        {
            get
            {
                return _scopeBinding;
            }
            set
            {
                // Returns early on an equal value, so PropertyChanged is raised only for real
                // changes.
                if (_scopeBinding == value)
                    return;
                _scopeBinding = value;
                this.RaisePropertyChanged("ScopeBinding");
            }
        }

        /// <summary>
        /// Gets/sets where the widget is current in scope chain
        /// </summary>
        public Boolean IsInScopeHierarchy
        {
            get
            {
                return _isInScopeHierarchy;
            }
            set
            {
                // Same guard as ScopeBinding: no notification when the value is unchanged.
                if (_isInScopeHierarchy == value)
                    return;
                _isInScopeHierarchy = value;
                this.RaisePropertyChanged("IsInScopeHierarchy");
            }
        }
        /// <summary>
        /// Gets/Sets the element's auto period (e.g. Month)
        /// </summary>
        internal DatePeriod AutoPeriod
        {
            get { return oAutoPeriod; }
            set { oAutoPeriod = value; }
        }

        /// <summary>
        /// Gets/Sets whether the element is set to today's dates
        /// </summary>
        internal bool IsAutoDates
        {
            get { return oIsAutoDates; }
            set { oIsAutoDates = value; }
        }

        /// <summary>
        /// Gets/Sets the numeric units to add before the selected date 
        /// (or after, when negative)
        /// </summary>
        internal int PeriodUnits
        {
            get { return oPeriodUnits; }
            set { oPeriodUnits = value; }
        }

		/// <summary>
		/// represent the selection .
		/// </summary>
        internal DateTime FirstSelectedDate { get { return oFirstSelectedDate; } }
        /// <summary>
        /// Upper end of the current range. It can be set without matching day members, for example
        /// when the range has no days in the data.
        /// </summary>
        internal DateTime LastSelectedDate { get { return oLastSelectedDate; } }

        /// <summary>
        /// represents currently selected month on calendar.
        /// </summary>
        internal DateTime CurrentMonth
        {
            // Maps to oFirstVisibleMonth, not to oCurrentMonth, so CurrentMonth and SelectedMonth
            // can differ.
            get { return oFirstVisibleMonth; }
            set { oFirstVisibleMonth = value; }
        }

        internal WidgetInputs Inputs
        {
            get { return oInputs; }
            set { oInputs = value; }
        }

        ///<summary>
        ///Represents if the widget is single or range month
        ///</summary>
        public DateComboType ComboType { get { return oComboType; } }

        /// <summary>
        /// represents the data values that the parent control returns 
        /// according to what the user has selected and clicked on.
        /// </summary>
        public DateTime[] SelectedDates
        {
            get { return oSelectedDates; }
            set
            {
                // Computed from the incoming value before null is replaced and before auto dates
                // are applied. Null or an empty array means no selection.
                oHasSelection = (value != null && value.Length > 0);
                if (value == null)
                    value = new DateTime[0];
                // In auto-dates mode the incoming dates are ignored and the range is rebuilt from
                // today. This path marks nothing dirty and sends no ChangeWidgetData.
                if (oIsAutoDates)
                    SetAutoDates();
                else
                {
                    
                    // With no dates, both ends become DateTime.Now, time of day included.
                    if (value.Length == 0)
                        oFirstSelectedDate = oLastSelectedDate = DateTime.Now;
                    else
                    {
                        // Starts the minimum at the calendar's largest date and the maximum at its
                        // smallest, so any real date replaces them. For {5 Mar, 2 Jan, 9 Feb}, the
                        // loop ends with first = 2 Jan and last = 5 Mar.
                        oFirstSelectedDate = CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime.Date;
                        oLastSelectedDate = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
                    }
                    for (int i = 0; i < value.Length; ++i)
                    {
                        if (value[i] > oLastSelectedDate)
                            oLastSelectedDate = value[i];
                        if (value[i] < oFirstSelectedDate)
                            oFirstSelectedDate = value[i];
                    }

                    // The result always has two entries. One date d gives [d, d], and an empty
                    // input gives [Now, Now].
                    oSelectedDates = new DateTime[] { oFirstSelectedDate, oLastSelectedDate };

                    // While deserializing, the dirty flag, the member lookup and the change
                    // notification are skipped.
                    if (!OnSerialization)
                    {
                        this.IsDirty = true;
                        // Resolves matching day members. The changed/unchanged result it returns
                        // is ignored here.
                        SetSelectedRangeMembers(oFirstSelectedDate, oLastSelectedDate);

                        // Tells the app that this widget's data changed, so bound widgets update.
                        APP.ChangeWidgetDataCommand dataCmd =
                            this.Root.IntelliApp.CreateContextCommand("ChangeWidgetData") as APP.ChangeWidgetDataCommand;
                            dataCmd.Execute(this);
                    }
                }
            }
        }

        internal void ShowAutoDatesDialog()
        {
            // Shows the DateRangePreferences dialog modally, with this document as context.
            Prism.Runtime.Common.PrismDialogResultArgs result = 
                this._env.FrameManager.ShowFloatingModal(typeof(Core.InformationSharing.Dialogs.DateRangePreferences), this);
            
            // Refreshes only on OK and only when a data source document exists.
            if (result.DialogResult == System.Windows.Forms.DialogResult.OK &&
                this.DataSourceDocument != null)
            {
                // Metadata is not refreshed here; only the element's data is queried again, and
                // only when the connection check passes.
                if (this.DataSourceDocument.CheckConnection(this.GetEnvironment()))
                {
                    APP.RefreshCommand cmd =
                       this.CreateContextCommand("IntelliApp_RefreshElement") as APP.RefreshCommand;
                    cmd.UpdatePrismMetadata = false;
                    cmd.Execute();
                }
            }
        }

        /// <summary>
        /// Sets the combo to today, according to Auto Period settings
        /// </summary>
        private void SetAutoDates()
        {
            // Forward mode runs today through today + (units - 1) periods. Example: Month with 3
            // units on 15 Jun gives 15 Jun to 15 Aug.
            if (oPeriodUnits >= 0) //forward
            {
                oFirstSelectedDate = DateTime.Now.Date;
                if (oAutoPeriod == DatePeriod.Day)
                {
                    oLastSelectedDate = DateTime.Now.Date.AddDays(this.oPeriodUnits - 1);
                }
                else if (oAutoPeriod == DatePeriod.Month)
                {
                    oLastSelectedDate = DateTime.Now.Date.AddMonths(this.oPeriodUnits - 1);
                }
                else //year
                {
                    oLastSelectedDate = DateTime.Now.Date.AddYears(this.oPeriodUnits - 1);
                }
            }
            else //backward
            {
                // Backward mode runs today - (|units| - 1) periods through today. Example: Day
                // with -3 units on 10 Jun gives 8 Jun to 10 Jun.
                oLastSelectedDate = DateTime.Now.Date;
                if (oAutoPeriod == DatePeriod.Day)
                {
                    oFirstSelectedDate = DateTime.Now.Date.AddDays(this.oPeriodUnits + 1);
                }
                else if (oAutoPeriod == DatePeriod.Month)
                {
                    oFirstSelectedDate = DateTime.Now.Date.AddMonths(this.oPeriodUnits + 1);
                }
                else //year
                {
                    oFirstSelectedDate = DateTime.Now.Date.AddYears(this.oPeriodUnits + 1);
                }
            }

            // Updates only the date array, not the day members. BeginUpdateCommand calls
            // SetSelectedRangeMembers right afterwards for that.
            this.oSelectedDates = new DateTime[] { oFirstSelectedDate, oLastSelectedDate };
        }

        /// <summary>
        /// Checks if the members cache contains all the years requested
        /// </summary>
        /// <param name="years"></param>
        /// <returns></returns>
        private bool ContainesCachedYears(int[] years)
        {
            // Requires oCachedYearMembers to be non-null. Returns true for an empty array, and
            // false as soon as one requested year has no cached member with that
            // DateTimeInfo.Year.
            for (int i = 0; i < years.Length; i++)
            {
                bool found = false;
                for (int j = 0; j < this.oCachedYearMembers.Count; j++)
                {
                    QC.Data.IMember qcMember = this.oCachedYearMembers[j];
                    if (qcMember.HasDateTimeInfo && years[i] == qcMember.DateTimeInfo.Year)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return false;
            }
            return true;
        }

        private void SetYearsQuery()
        {
            // If the current set's dimensionality is not an ITimeDimension, the cast yields null
            // and the next line throws.
            ITimeDimension dim = this.oCurrentTimeSet.Dimensionality as ITimeDimension;

            oYearQueryObject = dim.YearLevel;
        }

        private void UpdateQueryYearResults(int year)
        {
            // Shortcut that builds the query for a single year.
            SetQueryElement(new int[] { year });
        }

        /// <summary>
        /// While true, the SelectedDates setter skips notifications and GetDays reads
        /// AllTimeValueCollection instead of querying.
        /// </summary>
        internal bool OnSerialization { get; set; }

        ///<summary>
        ///gets or sets the current first selected upper month in the control.	
        ///</summary>
        public DateTime SelectedMonth
        {
            get { return this.oCurrentMonth; }
            set
            {
                // Stores the month, and in single-month mode makes it both the first and last
                // visible month.
                this.oCurrentMonth = value;

                if (ComboType == DateComboType.SingleMonth)
                {
                    this.oFirstVisibleMonth = this.oLastVisibleMonth = value; 
                }

                // UpdateViewDays below moves CurrentMonth to the latest loaded day. The visible
                // month is saved here and put back afterwards so that move is undone.
                DateTime visibleMonth = this.CurrentMonth;
                // Loads, or reads from cache, the days of the month's year. This needs
                // CurrentTimeSet to be bound.
                IMemberEnumerator days = GetYearDays(this.CurrentTimeSet.Dimensionality as ITimeDimension,
                    new int[] { value.Year }, false);
                this.UpdateViewDays(days);
                this.CurrentMonth = visibleMonth;
                // Redraws the element after the day list changes.
                this.CreateContextCommand("Element_Refresh").Execute();
            }
        }

        internal void UpdateViewDays(bool updateAutoSelect, DateTime lastFoundDate)
        {
        }

        public void UpdateViewDays(IMemberEnumerator days)
        {
            // Starts at today, so CurrentMonth moves only when a day later than today exists. If
            // every day is in the past, it stays on today.
            this.CurrentMonth = lastFoundDate = DateTime.Today;
            for (int i = 0; i < days.Count; i++)
            {
                IMember day = days[i];
                if (day.HasDateTimeInfo)
                {
                    DateTime currentDate = day.DateTimeInfo.AsDateTime;
                    // Keeps the latest date seen. Example: days ending 31 Dec 2030 leave
                    // CurrentMonth and lastFoundDate at that date.
                    if (lastFoundDate < currentDate)
                        this.CurrentMonth = lastFoundDate = currentDate;

                    if (AllTimeValueCollection.ContainsKey(currentDate.Year))
                    {
                        (AllTimeValueCollection[currentDate.Year] as TimeValueCollection).Clear();
                    }
                    else
                    {
                        // A year key is created the first time a day of that year is met.
                        AllTimeValueCollection.Add(currentDate.Year, new TimeValueCollection());
                    }
                    (AllTimeValueCollection[currentDate.Year] as TimeValueCollection).Add(new TimeValue(currentDate, 0));
                }
            }
        }

        /// <summary>
        /// Gets or sets the last found date, which is the first selected element in the UI
        /// </summary>
        internal DateTime LastFoundDate
        {
            get { return lastFoundDate; }
            set { lastFoundDate = value; }
        }

        /// <summary>
        /// returns or sets the current first selected lower month in the control.
        /// </summary>
        public DateTime SelectedSecondaryMonth
        {
            get { return oSecondaryMonth; }
            set { oSecondaryMonth = value; }
        }

        internal Dictionary<long, IMember> FilteredSet
        {
            get
            {
                // Rebuilt on every read, and both caches must be non-null. Year members are keyed
                // by Ticks + 1 so a year dated 1 Jan does not share a key with the 1 Jan day
                // member. For example, year 2020 at ticks T gets T + 1, and day 1 Jan 2020 gets T.
                oFilteredSet = new Dictionary<long, IMember>();
                for (int i = 0; i < oCachedYearMembers.Count; ++i)
                    oFilteredSet.Add(oCachedYearMembers[i].DateTimeInfo.AsDateTime.Ticks + 1, oCachedYearMembers[i]);

                foreach (KeyValuePair<int, IMemberEnumerator> pairs in oCachedYearDays)
                {
                    // Dictionary.Add throws if two day members have the same tick value.
                    for (int i = 0; i < pairs.Value.Count; ++i)
                        oFilteredSet.Add(pairs.Value[i].DateTimeInfo.AsDateTime.Ticks, pairs.Value[i]);
                }
                return oFilteredSet;
            }
            set
            {
                // A null value is stored and leaves both caches as they were.
                oFilteredSet = value;
                if (value != null)
                {
                    Dictionary<long, IMember>.Enumerator dict = value.GetEnumerator();
                    MemberCollection years = new MemberCollection();
                    oCachedYearDays = new Dictionary<int, IMemberEnumerator>();

                    while (dict.MoveNext())
                    {
                        IMember day_year = dict.Current.Value;
                        // Year-level members go to the year list without duplicates. All other
                        // members are grouped by DateTimeInfo.Year into a fresh day cache.
                        if (day_year.ParentLevel.LevelType == QC.Data.LevelTypes.Time_Years)
                        {
                            if (!years.Contains(day_year))
                                years.Add(day_year);
                        }
                        else
                        {
                            if (!oCachedYearDays.ContainsKey(day_year.DateTimeInfo.Year))
                                oCachedYearDays.Add(day_year.DateTimeInfo.Year, new MemberCollection());

                            (oCachedYearDays[day_year.DateTimeInfo.Year] as MemberCollection).Add(day_year);
                        }
                    }

                    // Replaces the year cache with the years found in the given dictionary.
                    oCachedYearMembers = years;
                }
            }
        }

        internal void InitFromDeserialization(WidgetInputs inputs,
            QC.Data.Parameterization.AssignableDictionary currentSelection)
        {
            // Supplies the inputs that the deserialization constructors do not create.
            oInputs = inputs;
            DateTime[] selDates;
            if (currentSelection != null)
            {
                selDates = new DateTime[currentSelection.Count];
                // Minimum and maximum seeds, as in the SelectedDates setter, used to find the
                // earliest and latest day members among the restored assignables.
                DateTime dt = CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime.Date;
                DateTime ht = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
                for (int i = 0; i < currentSelection.Count; ++i)
                {
                    QC.Data.Member day = currentSelection[i] as QC.Data.Member;
                    if (day.HasDateTimeInfo)
                    {
                        if (day.DateTimeInfo.AsDateTime < dt)
                        {
                            // Keeps the member object itself, not only its date, so CurrentValue
                            // can rebuild the exact slicer.
                            oFirstSelectedDay = day;
                            dt = day.DateTimeInfo.AsDateTime;
                        }
                        if (day.DateTimeInfo.AsDateTime > ht)
                        {
                            oLastSelectedDay = day;
                            ht = day.DateTimeInfo.AsDateTime;
                        }
                        selDates[i] = day.DateTimeInfo.AsDateTime;

                    }

                }
                // Going through the property recomputes the first and last dates. Unless
                // OnSerialization is set, it also marks the document dirty and sends
                // ChangeWidgetData.
                this.SelectedDates = selDates;
                this.oDimensions = new QC.Tools.Collections.DimensionDictionary(1);
            }

            // Refresh is enabled only while a time set is bound.
            bool enableRefresh = this.Set != null;
            this.ContextCommands["IntelliApp_RefreshElement"].Enabled = enableRefresh;
        }

        internal void SetComboType(DateComboType comboType)
        {
            this.oComboType = comboType;
            // The appearance type and combo type share the same integer value. For an unknown
            // value the raw integer is still stored here, even though the combo type falls back
            // below.
            this.oAppearanceType = (int)comboType;
            if (comboType == DateComboType.RangeMonth)
            {
                (this.ContextCommands["UpdateComboToSingleMonth"] as
                    AES.Commands.StateCommand).State = false;
                (this.ContextCommands["UpdateComboToRangeMonth"] as
                    AES.Commands.StateCommand).State = true;
            }
            else if (comboType == DateComboType.SingleMonth)
            {
                (this.ContextCommands["UpdateComboToSingleMonth"] as
                    AES.Commands.StateCommand).State = true;
                (this.ContextCommands["UpdateComboToRangeMonth"] as
                    AES.Commands.StateCommand).State = false;
            }
            else
            {
                // Unknown combo types fall back to single-month mode.
                this.oComboType = DateComboType.SingleMonth;
                (this.ContextCommands["UpdateComboToSingleMonth"] as
                    AES.Commands.StateCommand).State = true;
                (this.ContextCommands["UpdateComboToRangeMonth"] as
                    AES.Commands.StateCommand).State = false;
            }
        }


        public override void SetElementData(object data)
        {
            // Accepts only Set data and throws ArgumentException naming the received type
            // otherwise.
            if (!(data is Set))
                throw new ArgumentException(
                    "Expecting Set object, got " + data.GetType().ToString());

            // Assigning through Set runs the full rebinding in the Set setter.
            this.Set = data as Set;
        }

        public override void SetAppearanceType(int value, bool makeDirty)
        {
            base.SetAppearanceType(value, makeDirty);
            // Keeps the combo type and its state commands in step with the appearance value.
            SetComboType((DateComboType)value);
        }

        //New Set Implementation
        public string DataSourceDID { get { return this.oDataSourceDID; } set { this.oDataSourceDID = value; } }
        /// <summary>
        /// Plain setter: unlike Set, it does not reset inputs or start a refresh.
        /// </summary>
        public QC.Data.Sets.ISet CurrentTimeSet { get { return this.oCurrentTimeSet; } set { this.oCurrentTimeSet = value; } }


        public DataSourceDocument DataSourceDocument
        {
            get
            {
                // Looked up from the source manager on every access, not cached.
                return InformationSourceManagerDocument.GetManager().
                    GetDataSource(this);
            }
        }

        public bool Enabled
        {
            get
            {
                // No DID means disabled. Otherwise the state follows the data source's connection,
                // and the setter ignores values.
                if (oDataSourceDID == null)
                    return false;

                return DataSourceDocument.IsConnected;
            }
            set { }
        }

        public QC.Data.Parameterization.IAssignableEnumerator AssignablesEnumerator
        {
            get
            {

                // Without a data source there is nothing to assign, so an empty collection is
                // returned.
                if (string.IsNullOrEmpty(this.DataSourceDID))
                    return new QC.Data.Parameterization.AssignableCollection();

                QC.Data.Parameterization.AssignableDictionary dict =
                    new QC.Data.Parameterization.AssignableDictionary();
                if (oCurrentTimeSet == null)
                {
                    // Reports the missing set and returns an empty dictionary.
                    BASE.Online.ErrorReporting.Assert(false, "DateComboDocument", "AssignablesEnumerator", "oCurrentTimeSet is null");
                    return dict;
                }
                // Order of entries: the time set, cached year members, cached day members, the
                // selected first and last days if not already present, then static and dynamic
                // filter data.
                dict.Add(oCurrentTimeSet);
                QC.Data.Parameterization.AssignableCollection coll =
                    new QC.Data.Parameterization.AssignableCollection();
                if (oCachedYearMembers != null)
                {
                    for (int j = 0; j < oCachedYearMembers.Count; ++j)
                        coll.Add(oCachedYearMembers[j]);
                }
                if (this.oCachedYearDays != null)
                {
                    foreach (KeyValuePair<int, QC.Data.IMemberEnumerator> pairs in oCachedYearDays)
                    {
                        for (int j = 0; j < pairs.Value.Count; ++j)
                            coll.Add(pairs.Value[j]);
                    }
                }
                dict.AddRangeAndIgnore(coll);
                // The selected day members are checked by UniqueID because they may not be in the
                // cache, for example when restored from serialization.
                if (oFirstSelectedDay != null)
                    if (!dict.Contains(oFirstSelectedDay.UniqueID))
                        dict.Add(oFirstSelectedDay);
                if (oLastSelectedDay != null)
                    if (!dict.Contains(oLastSelectedDay.UniqueID))
                        dict.Add(oLastSelectedDay);
                // Needs oInputs to be non-null.
                if (oInputs[APP.PanelType.Filters].StaticInput.HasData)
                    dict.AddRangeAndIgnore(oInputs[APP.PanelType.Filters].StaticInput.Data);
                if (oInputs[APP.PanelType.Filters].DynamicInput.HasData)
                    dict.AddRangeAndIgnore(oInputs[APP.PanelType.Filters].DynamicInput.Data);

                return dict;
            }
        }

        public override void AttachVisuals(LanveRel.Visualization.Canvas.Interfaces.IElementVisual visual,
            Core.Visualization.Canvas.Interfaces.IElementHostVisual visualHost)
        {
            base.AttachVisuals(visual, visualHost);
            // A result that arrived before any visual existed is applied now and then cleared.
            if (this.oLastQueryResult != null)
            {
                UpdateQueriable(this.oLastQueryResult, null);
                this.oLastQueryResult = null;
            }
        }


        public override void OnCommandExecutionFinished(AES.Commands.ICommand source,
            AES.CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);
            // After a batch panel edit, the X and Filters panels are read back into the widget.
            if (source is BatchUpdateWidgetDataCommand)
            {
                Set newSet = null;
                APP.WidgetPanel[] panels = (source as BatchUpdateWidgetDataCommand).Panels;
                for (int i = 0; i < panels.Length; ++i)
                {
                    // The widget always binds to the day level of the chosen time dimension,
                    // whatever set was picked. If several X panels carry sets, the last one wins.
                    if (panels[i].Type == APP.PanelType.X && panels[i].Sets.Count > 0)
                    {
                        ITimeDimension timeDim = (panels[i].Sets[0] as Set).Slicer.Dimensionality as ITimeDimension;

                        ILevel dayLevel = DataSourceDocument.GetDayLevel(timeDim);

                        newSet = new Set(
                            DescendantsSlicer.Create(dayLevel), dayLevel.Caption);
                    }

                    if (panels[i].Type == APP.PanelType.Filters)
                    {
                        // The static filters are replaced, not merged.
                        oInputs[APP.PanelType.Filters].StaticInput.Clear();
                        for (int j = 0; j < panels[i].Sets.Count; ++j)
                        {
                            oInputs[APP.PanelType.Filters].StaticInput.Data.Add(
                                panels[i].Sets[j] as Set);
                        }
                    }
                }

                // Rebinding happens after the filters are updated, so the refresh started by the
                // Set setter already runs under the new filters.
                if (newSet != null)
                {
                    Set = newSet;
                }
            }
            else if (source is AES.Commands.RenameDocumentCommand)
            {
                // Keeps the set caption equal to the document title and announces the change.
                if (this.Set != null)
                {
                    this.Set.Caption = this.Title;
                    this.Execute<Core.IntelliAppServices.WidgetMetadataChangedCommand>();
                }
            }
            else if (source is Core.IntelliAppServices.Query.BeginUpdateCommand)
            {
                // A self-refresh started by the Set setter consumes the flag and keeps the caches.
                // Any other refresh drops both caches so members are queried again.
                if (oIsSelfRefresh == true)
                    oIsSelfRefresh = false;
                else
                {
                    oCachedYearMembers = null; //forces refreshing of (adding members)
                    oCachedYearDays = null;
                }
                if (oIsAutoDates)
                {
                    SetAutoDates();
                    // Lists every year the auto range touches. Example: 10 Nov 2023 to 10 Feb 2025
                    // gives {2023, 2024, 2025}.
                    int[] years = new int[oLastSelectedDate.Year - oFirstSelectedDate.Year + 1];
                    int j = 0;
                    for (int i = oFirstSelectedDate.Year; i <= oLastSelectedDate.Year; ++i)
                        years[j++] = i;
                    SetQueryElement(years);
                    // Shows the start of the auto range on the calendar.
                    oFirstVisibleMonth = this.oFirstSelectedDate;
                    this.SetSelectedRangeMembers(oFirstSelectedDate, this.oLastSelectedDate);
                    this.IsDirty = true;

                    // Pushes the recomputed auto range to bound widgets.
                    APP.ChangeWidgetDataCommand dataCmd =
                        this.Root.IntelliApp.CreateContextCommand("ChangeWidgetData")
                        as APP.ChangeWidgetDataCommand;
                    dataCmd.Execute(this);
                }
                else //one month
                {
                    // Outside auto mode, only the year of the visible month is loaded.
                    SetQueryElement(new int[] { this.CurrentMonth.Year });
                }
            }
            else if (source is Core.IntelliAppServices.Query.EndUpdateCommand)
            {
                // After all queries finish, the view days are updated and the element is redrawn.
                UpdateViewDays(true, this.lastFoundDate);
                RefreshElementCommand cmd =
                    this.CreateContextCommand("Element_Refresh") as
                    RefreshElementCommand;
                cmd.Execute();
            }
        }

        /// <summary>
        /// Called when the document visual is created
        /// </summary>
        /// <param name="view"></param>
        public override void RegisterView(AES.Views.IView view)
        {
            base.RegisterView(view);
            if (this.oLastQueryResult != null)
            {
                this.UpdateQueriable(this.oLastQueryResult, null);
                this.oLastQueryResult = null;
            }
        }

        /// <summary>
        /// When set to true, this widget will auto update its bound
        /// outgoing widgets whenever the selection is changed
        /// </summary>
        public bool IsAutoUpdateEnabled { get; set; }

        /// <summary>
        /// Should be called to inform the document of a change in 
        /// the document selection set via the UI
        /// </summary>
        /// <param name="source">An indication of the source of the change</param>
        /// <param name="value">The given selection value (new selection)</param>
        /// <param name="updateOutgoingWidgets">Explicitly indicates whether to
        /// update the outgoing widgets (shouldn't use IsAutoUpdateEnabled or
        /// its equivalent)</param>
        /// <param name="updateScopeHierarchy">Explicitly indicates whether
        /// to update the scope hierarchy</param>
        /// <param name="refresh"></param>
        public bool SetSelection(APP.Data.SelectionChangedSources source, IntelliAppServices.Parameters.IntelliValue value,
            bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            bool ret = false;
            // Null, empty or unassigned input is treated as a clear. The result is true only if
            // something was selected before.
            if (value.ValueAsTuple == null || value.ValueAsTuple.IsEmpty || value.ValueAsTuple[0].Members == null ||
                value.ValueAsTuple[0].Members.Parameters[0].IsAssigned == false)
            {
                ret = oSelectedDates.Length > 0;
                this.oSelectedDates = new System.DateTime[0];
                this.oFirstSelectedDay = this.oLastSelectedDay = null;
                this.oFirstSelectedDate = System.DateTime.Now.Date;
                this.oLastSelectedDate = System.DateTime.Now.Date;
                // If the set's last level has cached members, the default date becomes the latest
                // member date instead of today.
                if (Set != null && Set.Dimensionality != null &&
                    Set.Dimensionality.LastLevel.HasCachedMembers)
                    oLastSelectedDate = oFirstSelectedDate = Set.Dimensionality.LastLevel.Members.OfType<IMember>().Select(m => m.DateTimeInfo.AsDateTime).Max();
            }
            else
            {
                // Uses the earliest and latest member dates as the range. SetSelectedRangeMembers
                // returns whether the range changed.
                DateTime[] times = value.ValueAsTuple[0].Members.Parameters[0].Value.OfType<IMember>().Select(m => m.DateTimeInfo.AsDateTime).ToArray();
                ret = this.SetSelectedRangeMembers(times.Min(), times.Max());
            }
            // Redraw and propagation happen whether or not the selection changed. The caller's
            // flags decide which widgets and scopes are updated.
            this.CreateContextCommand("Element_Refresh").Execute();
            this.Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);

            // Only a real change marks the document dirty.
            if (ret == true)
                this.IsDirty = true;
            return ret;
        }

        public bool ClearSelection(APP.Data.SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            // If nothing is selected, it returns false without redrawing or propagating.
            if (oSelectedDates.Length == 0)
                return false;

            oSelectedDates = new System.DateTime[0];
            oFirstSelectedDay = oLastSelectedDay = null;
            oFirstSelectedDate = System.DateTime.Now.Date;
            oLastSelectedDate = System.DateTime.Now.Date;
            // Same default as in SetSelection: the latest cached date of the set's last level, or
            // today.
            if (Set != null && Set.Dimensionality != null &&
                Set.Dimensionality.LastLevel.HasCachedMembers)
                oLastSelectedDate = oFirstSelectedDate = Set.Dimensionality.LastLevel.Members.OfType<IMember>().Select(m => m.DateTimeInfo.AsDateTime).Max();

            this.CreateContextCommand("Element_Refresh").Execute();

            this.Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            return true;
        }

        internal QC.Data.IMember FirstSelectedDay { get { return oFirstSelectedDay; } }
        internal QC.Data.IMember LastSelectedDay { get { return oLastSelectedDay; } }

        /// <summary>
        /// Gets the intelli-value (set, member, etc.) for this widget
        /// </summary>
        public IntelliAppServices.Parameters.IntelliValue CurrentValue
        {
            get
            {
                QC.Data.Slicers.ISlicer slicer = null;
                if (FirstSelectedDay != null && LastSelectedDay != null)
                {
                    // A single selected member gives a member slicer. Two different member objects
                    // give a RangeSlicer.
                    if (FirstSelectedDay == LastSelectedDay)
                        slicer = MSTools.Create(new IMember[] { FirstSelectedDay });
                    else
                        slicer = new RangeSlicer(FirstSelectedDay, LastSelectedDay);
                }
                else if (oSelectedDates != null && oSelectedDates.Length > 0)
                {
                    // Without resolved members, the stored dates are turned into day members of
                    // the first time dimension in the Values panel.
                    ITimeDimension timeDim = GetDimensions(
                        APP.PanelType.Values).OfType<ITimeDimension>().FirstOrDefault();
                    if (timeDim != null)
                    {
                        DateTime firstDate = oSelectedDates[0];
                        DateTime lastDate = oSelectedDates[oSelectedDates.Length - 1];

                        // The first and last array entries are used. Every non-empty
                        // oSelectedDates array written in this file holds [first, last].
                        IMember firstMember = Member.CreateQuickDayMember(timeDim.ParentDataSource,
                            timeDim, firstDate.Year, firstDate.Month, firstDate.Day);
                        IMember secondMember = Member.CreateQuickDayMember(timeDim.ParentDataSource,
                            timeDim, lastDate.Year, lastDate.Month, lastDate.Day);

                        slicer = new RangeSlicer(firstMember, secondMember);
                    }
                }

                if (slicer != null)
                    return new IntelliAppServices.Parameters.IntelliValue(this, new Set(slicer));

                else
                {
                    // With no range at all, the value falls back to an all-members set of the
                    // first Values dimension, or null if there is none.
                    QC.Data.IDimension dim = GetDimensions(
                        APP.PanelType.Values).FirstOrDefault();
                    if (dim != null)
                        return new IntelliAppServices.Parameters.IntelliValue(this,
                            dim.CreateAllMembersSet());
                }

                return null;
            }
        }

        /// <summary>
        /// returns set and date values
        /// </summary>
        public APP.Parameters.IntelliValueType SelectionType
        {
            get
            {
                // The widget reports values as both a set and dates.
                return APP.Parameters.IntelliValueType.Both;
            }
        }

        public bool InQueryErrorState
        {
            get { return oIsInQueryErrorState; }
            set { }
        }

        internal IIntelliQuery LastQueryResult
        {
            get { return this.oLastQueryResult; }
        }

        /// <summary>
        /// this function is called asynchronously by the query manager when all
        /// the queries initiated within a refresh operation are completed.
        /// The intent is to give each widget the opportunity to update itself
        /// with the response values.  The widget can access the query responses
        /// by calling the GetResult method of the IQueryWrap object.
        /// </summary>
        public void UpdateQueriable(IIntelliQuery queryResult, QueryResult r)
        {
        }

        /// <summary>
        /// returns the query that should be initiated the next time this 
        /// expression has to be resolved.
        /// </summary>
        public virtual IQuery Query
        {
            get
            {
                // Gives an empty set over the data source's first dimension once dimensions are
                // loaded, and null before that.
                if (this.DataSourceDocument != null &&
                    this.DataSourceDocument.DataSource != null &&
                    this.DataSourceDocument.DataSource.Dimensions != null &&
                    this.DataSourceDocument.DataSource.Dimensions.Count > 0)
                    return new EmptySet(this.DataSourceDocument.DataSource.Dimensions[0]);
                return null;
            }
        }

        /// <summary>
        /// returns the AttachedProperties for this document.   The attached
        /// properties will be serialized along with the document such that 
        /// child documents of this document can store and retrieve document
        /// specific information.
        /// </summary>
        public BASE.ObjectModel.PropertyBag AttachedProperties
        {
            get
            {
                // Created on first use, so an untouched widget holds no property bag.
                if (this._attachedProperties == null)
                    this._attachedProperties = new BASE.ObjectModel.PropertyBag();
                return this._attachedProperties;
            }
        }

        public Core.IntelliAppServices.IWidget LinkedWidget { get { return null; } }


        /// <summary>
        /// this function returns the current Widget Panels collection for use
        /// when configuring the input panels.
        /// </summary>
        public APP.WidgetPanel[] Panels
        {
            get
            {
                // A fresh array is built on every read, so changing it does not change the widget.
                APP.WidgetPanel[] panels = new APP.WidgetPanel[2];
                panels[0] = new APP.WidgetPanel(APP.PanelType.X);
                panels[0].HeaderCaption = "Time";
                if (this.Set != null)
                    panels[0].Sets.Add(this.Set);
                // The Time panel accepts one set only and is marked as a time panel.
                panels[0].AcceptMultiElements = false;
                panels[0].IsTime = true;

                panels[1] = new APP.WidgetPanel(APP.PanelType.Filters);
                panels[1].HeaderCaption = "Background";
                // Filters are listed with static input first, then dynamic input.
                if (this.oInputs != null && this.oInputs[APP.PanelType.Filters].StaticInput.HasData)
                {
                    for (int i = 0; i < this.oInputs[APP.PanelType.Filters].StaticInput.Data.Count; i++)
                        panels[1].Sets.Add(this.oInputs[APP.PanelType.Filters].StaticInput.Data[i]);
                }
                if (this.oInputs != null && this.oInputs[APP.PanelType.Filters].DynamicInput.HasData)
                {
                    for (int i = 0; i < this.oInputs[APP.PanelType.Filters].DynamicInput.Data.Count; i++)
                        panels[1].Sets.Add(this.oInputs[APP.PanelType.Filters].DynamicInput.Data[i]);
                }

                return panels;
            }
            set
            {
                // Assigned panels are not read. The setter only sets oIsRefreshAll.
                this.oIsRefreshAll = true;

            }
        }


        /// <summary>
        /// this function is called to return the list of dimensions from the
        /// input panels that need to be used as crossed list when querying
        /// the member selector for this element's dimension.  The type of dimensions
        /// returned by this function is determined by the PanelType parameter, the
        /// supported panel types are Values, Column, Row and Filters.
        /// </summary>
        public QC.Tools.Collections.DimensionDictionary GetDimensions(APP.PanelType axis)
        {
            // Without inputs, an empty dictionary is returned instead of null.
            if (oInputs == null)
                return new QC.Tools.Collections.DimensionDictionary(0);
            else
                return oInputs.GetDimensions(axis);
        }

        public void RemoveInputs(QC.Tools.Collections.DimensionDictionary dims, APP.PanelType axis)
        {
            if (oInputs == null)
                return;

            // Removes the given dimensions from the axis's dynamic input only.
            for (int i = 0; i < dims.Count; i++)
                Inputs[axis].DynamicInput.RemoveInput(dims[i]);

            // Reloads the visible year under the reduced inputs, then redraws.
            this.SetQueryElement(new int[] { CurrentMonth.Year });
            this.CreateContextCommand("Element_Refresh").Execute();
        }

        /// <summary>
        /// this function is called by the UpdateSelector function with the list of
        /// parameters the user has selected for this selector.
        /// </summary>
        public void UpdateInput(APP.Parameters.IntelliValue v, APP.PanelType axis)
        {
            if (oInputs == null)
                return;
            oOnFillFilterSet = true;
            // The new tuple replaces the dynamic input of the axis before the query for the
            // visible year is rebuilt. No redraw follows here.
            Inputs[axis].DynamicInput.UpdateInput(v.ValueAsTuple);
            this.SetQueryElement(new int[] { CurrentMonth.Year });
        }

        /// <summary>
        /// returns an indication if the parent element of this view supports
        /// body color changes.
        /// </summary>
        public bool SupportBodyColorChanges
        {
            get { return true; }
        }

        /// <summary>
        /// returns an indication if the parent element of this view supports
        /// font changes.
        /// </summary>
        public bool SupportFontChanges
        {
            get { return true; }
        }

        /// <summary>
        /// returns an indication if the parent element of this view supports
        /// border changes.
        /// </summary>
        public bool SupportBorderChanges
        {
            get { return true; }
        }

        /// <summary>
        /// this property returns the theme border definition that would take action
        /// if new border values were inserted to this instance.  This border definition
        /// is evaluated with a context id, and the 'left' flag set.  This means that
        /// if there's another border definition marked as 'left' but without the context
        /// flag, it would also be applied in addition to this border definition.
        /// </summary>
        public ThemeBorderDef ContextedBorderDefinition
        {
            get
            {
                // Needs Theme to be non-null. The deserialization constructors leave it null until
                // the Theme setter runs.
                return this.Theme[ThemeBorderDefs.DefaultLeft, ThemeBorderDefs.DefaultContext];
            }
        }

        /// <summary>
        /// this property returns the theme color definition that would take action
        /// if new body color values were inserted to this instance.
        /// </summary>
        public ThemeColorDef ContextedBodyColorDefinition
        {
            get
            {
                return this.Theme.GetColorDef(ThemeBodyColorDefs.Default);
            }
        }

        /// <summary>
        /// this property returns the theme font definition that would take action
        /// if new body font values were inserted to this instance.
        /// </summary>
        public ThemeFontDef ContextedFontDefinition
        {
            get
            {
                return this.Theme.GetFontDef(ThemeFontDefs.Default);
            }
        }

        /// <summary>
        /// this function is called when the theme needs report new children
        /// theme definitions.  Children themes are themes that are to be grouped
        /// under this theme visual element.  For example, an report layout visual 
        /// element would host all the visual elements it layouts as children themes.
        /// The this visual element should fill those new report theme definitions with
        /// the location definitions for the visual elements in the report.
        /// </summary>
        public virtual void CreateCustomDefinitions(CustomDefinitions defs)
        { }


        public ThemeBodyColorDefs BodyColorDefs { get { return ThemeBodyColorDefs.Default; } }
        public bool IsThemeRoot { get { return false; } }
        public IThemed ThemeRoot
        {
            get
            {
                // Null when the parent does not implement IThemed.
                return this.Parent as IThemed;
            }
        }
        public AES.IntelliTheme.Theme Theme
        {
            get { return this.oTheme; }
            set
            {
                this.oTheme = value;
                // A null theme is accepted and skips the command update.
                if (this.oTheme != null)
                    this.oTheme.UpdateContextCommands();
            }
        }


        public ThemeBorderDefs BorderDefs { get { return ThemeBorderDefs.DefaultLeft; } }
        public ThemeFontDefs FontDefs { get { return ThemeFontDefs.Default; } }

        public bool AutoRefreshOnSetAssignment { get { return false; } }


        public QC.Data.Sets.Set Set
        {
            get
            {
                // Null when the current time set is not a Set.
                return this.CurrentTimeSet as QC.Data.Sets.Set;
            }
            set
            {
                // Guards against use before the inputs exist, for example a deserialized document
                // before InitFromDeserialization.
                if (this.oInputs == null)
                    throw new System.InvalidOperationException("Document not intialized properly!");

                bool hasValue = value != null;

                // If the X panel already had a set and the new value is null or on a different
                // dimension, this widget's outgoing relations are cleared. The same dimension
                // keeps them.
                if (this.oInputs[APP.PanelType.X].HasStaticInput)
                {
                    if (hasValue == false ||
                        !this.oInputs[APP.PanelType.X].StaticInput.Data[0].Dimensionality.Equals(value.Dimensionality))
                    {
                        APP.ClearWidgetOutgoingRelationsCommand cmd =
                            this.Root.IntelliApp.CreateContextCommand("IntelliApp.ClearWidgetOutgoingRelations")
                            as APP.ClearWidgetOutgoingRelationsCommand;
                        cmd.Execute(this.DID);
                    }
                }
                if (this.oDimensions == null)
                    this.oDimensions = new QC.Tools.Collections.DimensionDictionary();
                // Old dimensions, X input and data source id are reset before the new set is
                // bound.
                this.oDimensions.Clear();
                this.oInputs[APP.PanelType.X].StaticInput.Data.Clear();
                this.DataSourceDID = string.Empty;

                this.ContextCommands["IntelliApp_RefreshElement"].Enabled = hasValue;

                if (hasValue)
                {
                    this.CurrentTimeSet = value;

                    // Renames the document to the set's caption without creating an undo step.
                    RenameDocumentCommand cmd =
                        this.CreateContextCommand("Document_Rename") as RenameDocumentCommand;
                    cmd.SupportUndo = false;
                    cmd.Execute(value.Caption, true);

                    this.oInputs[APP.PanelType.X].StaticInput.Data.Add(value);
                    this.oDimensions.Add(value.Dimensionality);
                    // Finds the data source document that owns the set's dimension and stores its
                    // DID.
                    DataSourceDocument doc = InformationSourceManagerDocument.GetManager().
                        GetDataSource(value.Dimensionality.ParentDataSource);
                    this.oDataSourceDID = doc.DID;

                    if (doc.CheckConnection(this.GetEnvironment()))
                    {
                        ITimeDimension timeDimension = value.Dimensionality as ITimeDimension;

                        // Reads, and caches, the year members to find the latest year.
                        IMember lastYear = GetLastYear(timeDimension as ITimeDimension);

                        if (lastYear != null && lastYear.HasDateTimeInfo)
                        {
                            // Starts at 1 January of the latest year, for example 2024-01-01 when
                            // 2024 is the latest. Without a year with date info, it starts at now.
                            this.oLastSelectedDate = oFirstSelectedDate = CurrentMonth = new DateTime(lastYear.DateTimeInfo.Year, 1, 1);
                        }
                        else
                            this.oLastSelectedDate = oFirstSelectedDate = CurrentMonth = DateTime.Now;

                        // Keeps the year cache just filled through the next BeginUpdateCommand,
                        // while the day cache is dropped so days load for the new set.
                        oIsSelfRefresh = true;
                        oCachedYearDays = null;

                        APP.RefreshCommand cmd1 =
                            this.CreateContextCommand("IntelliApp_RefreshElement") as APP.RefreshCommand;
                        cmd1.UpdatePrismMetadata = false;
                        cmd1.Execute();
                    }
                    else //reset members and refresh
                    {
                        // Disconnected: assigning null selects [now, now], then the element is
                        // redrawn and bound widgets are told about the change.
                        SelectedDates = null;
                        this.CreateContextCommand("Element_Refresh").Execute();
                        APP.ChangeWidgetDataCommand cmd2 =
                            this.Root.IntelliApp.CreateContextCommand("ChangeWidgetData")
                            as APP.ChangeWidgetDataCommand;
                        cmd2.Execute(this);
                    }
                    // Announces the metadata change for both the connected and the disconnected
                    // path.
                    this.CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();


                }

            }
        }
        /// <summary>
        /// Cache of year members, null when it must be queried again. The second cache maps each
        /// year to its day members and holds only years already loaded.
        /// </summary>
        IMemberEnumerator oCachedYearMembers = null;
        Dictionary<int, IMemberEnumerator> oCachedYearDays = null;
        /// <summary>
        /// Year level stored by SetYearsQuery.
        /// </summary>
        QC.Data.ILevel oYearQueryObject = null;

        /// <summary>
        /// Resolved day members at both ends of the selection, null when none. The dates below can
        /// exist without them.
        /// </summary>
        IMember oFirstSelectedDay = null;
        IMember oLastSelectedDay = null;
        DateTime oFirstSelectedDate;
        DateTime oLastSelectedDate;

        private void SetQueryElement(int[] years)
        {
            // Cleared first, so an early return leaves no stale query.
            this.oQueryObject = null;
            QC.Data.Slicers.ISlicer slicer = null;
            try
            {
                // Each check reports through ErrorReporting and leaves the method when it fails.
                if (!BASE.Online.ErrorReporting.Assert(this.CurrentTimeSet != null, "DateComboDocument", "SetQueryElement", "Null CurrentTimeSet"))
                {
                    return;
                }
                if (!BASE.Online.ErrorReporting.Assert(years != null && years.Length > 0, "DateComboDocument", "SetQueryElement", "Empty Years Argument"))
                {
                    return;
                }

                if (years.Length > 0 && this.DataSourceDocument.IsConnected)
                {
                    base.UpdateCommandState("IntelliApp_RefreshElement", true);

                    // Day and year dimensions can differ from the set's own dimension; both are
                    // required to continue.
                    ITimeDimension timeDimension = DataSourceDocument.GetDayDimension(this.CurrentTimeSet.Dimensionality as ITimeDimension);

                    if (!BASE.Online.ErrorReporting.Assert(timeDimension != null, "DateComboDocument", "SetQueryElement", "Null Day Dimension"))
                    {
                        return;
                    }
                    ITimeDimension yearDim = DataSourceDocument.GetYearDimension(this.CurrentTimeSet.Dimensionality as ITimeDimension);

                    if (!BASE.Online.ErrorReporting.Assert(yearDim != null, "DateComboDocument", "SetQueryElement", "Null Year Dimension"))
                    {
                        return;
                    }

                    //query the selected element
                    QC.Data.Query qu = new QC.Data.Query(DataSourceDocument.DataSource);

                    // Resolving the year members fills the year cache as a side effect.
                    IMember[] yearMembers = new IMember[years.Length];
                    for (int i = 0; i < yearMembers.Length; ++i)
                        yearMembers[i] = GetYearMember(yearDim, years[i]);

                    RangeSlicer rangeSlicer = null;

                    // Loads days for all requested years, querying only years not already cached.
                    IMemberEnumerator allDays = GetYearDays(timeDimension, years, false);

                    // Moves CurrentMonth and lastFoundDate to the latest loaded day.
                    UpdateViewDays(allDays); 

                    string caption = this.CurrentTimeSet.Caption;
                    if (!BASE.Online.ErrorReporting.Assert(yearDim != null, "DateComboDocument", "SetQueryElement", "CurrentTimeSet.Caption is Null"))
                    {
                        caption = this.CurrentTimeSet.Dimensionality.Caption;
                    }
                    // The query set lists every loaded day explicitly.
                    QC.Data.Slicers.MemberSlicer selSlicer = new QC.Data.Slicers.MemberSlicer();

                    for (int i = 0; i < allDays.Count; ++i)
                        selSlicer.Parameters[0].Value.Append(allDays[i]);
                    this.oQueryObject = new QC.Data.Sets.Set(selSlicer, caption);

                    //add the background set's dimension 
                    if (this.Inputs[APP.PanelType.Filters].HasData)
                        (this.oQueryObject as QC.Data.Sets.Set).Slicer.Scope.Add(
                            this.Inputs[APP.PanelType.Filters].DataAsSlicers);

                    slicer = rangeSlicer;
                }
            }

            finally
            {
                // Whenever slicer is still null here, the query object built above is discarded.
                if (slicer == null)
                    this.oQueryObject = null;
            }
        }

        private IMember GetLastYear(ITimeDimension timeDimension)
        {
            IMember retVal = null;

            // Uses the year cache and fills it if it is empty.
            IMemberEnumerator members = GetYearMembers(timeDimension, false);


            for (int i = 0; i < members.Count; ++i)
            {
                // Keeps the member with the largest year. An empty list gives null.
                if (retVal == null || retVal.DateTimeInfo.Year < members[i].DateTimeInfo.Year)
                    retVal = members[i];
            }
            return retVal;
        }

        private IMember GetLastYearMember(ITimeDimension timeDimension)
        {
            IMember retVal = null;
            IMemberEnumerator members;

            // The level's cached members are used only when no filters apply. Otherwise years are
            // queried under the filters. The widget's year cache is not touched.
            if (timeDimension.YearLevel.HasCachedMembers && !oInputs[APP.PanelType.Filters].HasData)
            {
                members = timeDimension.YearLevel.Members;
            }
            else
            {
                QC.Data.Sets.Set set = new QC.Data.Sets.Set(
                    DescendantsSlicer.Create(timeDimension.YearLevel));

                if (oInputs[APP.PanelType.Filters].HasData)
                    set.Slicer.Scope.Add(oInputs[APP.PanelType.Filters].DataAsSlicers);

                APP.Query.SetQueryWrap query =
                    new LanveRel.IntelliAppServices.Query.SetQueryWrap(this._env, set);
                members = RunQuery(query);
            }

            for (int i = 0; i < members.Count; ++i)
            {
                if (retVal == null || retVal.DateTimeInfo.Year < members[i].DateTimeInfo.Year)
                    retVal = members[i];
            }
            return retVal;
        }

        private IMemberEnumerator GetYearMembers(ITimeDimension timeDimension,
            Boolean fromCache)
        {
            // With fromCache set, no query runs and the current cache is returned as it is, even
            // if null.
            if (oCachedYearMembers == null && !fromCache)
            {
                // Outside OLAP, the data source's separate year dimension is queried instead.
                if (!IsOlap)
                    timeDimension = DataSourceDocument.GetYearDimension(timeDimension);

                QC.Data.Sets.Set set = new QC.Data.Sets.Set(
                    DescendantsSlicer.Create(timeDimension.YearLevel));

                if (oInputs[APP.PanelType.Filters].HasData)
                    set.Slicer.Scope.Add(oInputs[APP.PanelType.Filters].DataAsSlicers);

                APP.Query.SetQueryWrap query =
                    new APP.Query.SetQueryWrap(this._env, set);
                // The result is cached until a refresh or FilteredSet replaces it. After a query
                // error it holds an empty collection.
                oCachedYearMembers = RunQuery(query);
            }
            return oCachedYearMembers;
        }

        private IMember GetYearMember(ITimeDimension timeDimension, int year)
        {
            // Fills the cache first, then scans it linearly. Returns null when the year has no
            // member.
            if (oCachedYearMembers == null)
                GetYearMembers(timeDimension, false);

            for (int i = 0; i < oCachedYearMembers.Count; i++)
            {
                IMember retVal = oCachedYearMembers[i];
                if (retVal != null && retVal.HasDateTimeInfo && year == retVal.DateTimeInfo.Year)
                    return retVal;
            }

            return null;
        }

        private Boolean IsOlap
        {
            get
            {
                // False when there is no data source document.
                return this.DataSourceDocument != null &&
                    this.DataSourceDocument.DataSource.ParentConnection.IsOlap;
            }
        }

        Boolean _isInScopeHierarchy = false;
        APP.ScopeBindings _scopeBinding = APP.ScopeBindings.None;

        Boolean oHasSelection= false;

        /// <summary>
        /// Sets the selected dates and switches to range mode
        /// </summary>
        /// <param name="firstDay"></param>
        /// <param name="lastDay"></param>
        /// <returns></returns>
        private Boolean SetSelectedRangeMembers(DateTime firstDay, DateTime lastDay)
        {
            // Returns whether the stored selection changed. Example: an earlier [1 Jan, 31 Jan]
            // and new dates 1 Jan to 31 Jan give false.
            bool raiseDirty = true;
            QC.Data.Slicers.Functions.RangeSlicer rangeSlicer =
                GetDaysRange(firstDay, lastDay, this.CurrentTimeSet.Dimensionality as ITimeDimension);

            if (rangeSlicer != null)
            {
                // A previous two-date selection is compared by value. With no previous selection,
                // any new range counts as a change.
                if (oSelectedDates.Length == 2)
                    raiseDirty = !firstDay.Equals(oSelectedDates[0]) ||
                        !lastDay.Equals(oSelectedDates[1]);

                // Keeps the member objects that bound the range, so CurrentValue can reuse them.
                oFirstSelectedDay = (rangeSlicer.Parameters[0].Value.AsIAssignable as IMember);
                oLastSelectedDay = (rangeSlicer.Parameters[1].Value.AsIAssignable as IMember);
                oFirstSelectedDate = firstDay;
                oLastSelectedDate = lastDay;
                this.oSelectedDates = new DateTime[] { firstDay, lastDay };
                oHasSelection = true;
            }
            else
            {
                // No day members exist in the range, so the selection is cleared, but the
                // requested dates are still stored as first and last dates. This counts as a
                // change only if dates were selected before.
                raiseDirty = oSelectedDates.Length > 0; //we had a selection which is now cleared
                this.oSelectedDates = new DateTime[0];
                this.oFirstSelectedDay = null;
                this.oLastSelectedDay = null;
                this.oFirstSelectedDate = firstDay;
                this.oLastSelectedDate = lastDay;
                oHasSelection = false;
            }
            return raiseDirty;
        }

        private QC.Data.Slicers.Functions.RangeSlicer GetDaysRange(
            QC.Data.IMember[] years,
            ITimeDimension timeDimension)
        {
            // In OLAP mode, day members are loaded, from the level cache when no filter applies or
            // else by a query scoped to the filters and the given years.
            if (IsOlap)
            {
                olapDayMembers = null;
                if (timeDimension.DayLevel.HasCachedMembers && !oInputs[APP.PanelType.Filters].HasData)
                {
                    olapDayMembers = timeDimension.DayLevel.Members;
                }
                else
                {
                    QC.Data.Sets.Set set = new QC.Data.Sets.Set(
                        DescendantsSlicer.Create(timeDimension.DayLevel));

                    if (oInputs[APP.PanelType.Filters].HasData)
                        set.Slicer.Scope.Add(oInputs[APP.PanelType.Filters].DataAsSlicers);

                    APP.Query.SetQueryWrap query =
                        new APP.Query.SetQueryWrap(this._env, set);

                    QC.Data.Slicers.MemberSlicer ms = new QC.Data.Slicers.MemberSlicer();
                    for (int i = 0; i < years.Length; ++i)
                        ms.Parameters[0].Value.Append(years[i]);
                    query.Query.Scope.Add(ms);
                    olapDayMembers = RunQuery(query);
                }

                if (olapDayMembers.Count == 0)
                    return null;
                IMember first = olapDayMembers[0];
                IMember last = olapDayMembers[olapDayMembers.Count - 1];

                // Picks the earliest and latest dated members. If there are none, null is
                // returned.
                for (int i = 0; i < olapDayMembers.Count; i++)
                {
                    if (olapDayMembers[i].HasDateTimeInfo)
                    {
                        DateTime memberDate = olapDayMembers[i].DateTimeInfo.AsDateTime;
                        if (first.DateTimeInfo.AsDateTime > memberDate)
                            first = olapDayMembers[i];
                        if (last.DateTimeInfo.AsDateTime < memberDate)
                            last = olapDayMembers[i];
                    }
                }

                return new QC.Data.Slicers.Functions.RangeSlicer(first, last);
            }
            else
            {
                // Outside OLAP, the range is built from whole years. Example: years {2022, 2024}
                // give 1 Jan 2022 to 31 Dec 2024.
                int firstYear = int.MaxValue;
                int lastYear = int.MinValue;
                for (int i = 0; i < years.Length; i++)
                {
                    if (years[i].HasDateTimeInfo)
                    {
                        firstYear = Math.Min(years[i].DateTimeInfo.Year, firstYear);
                        lastYear = Math.Max(years[i].DateTimeInfo.Year, lastYear);
                    }
                }
                return new QC.Data.Slicers.Functions.RangeSlicer(
                    Member.CreateDayMember(this.DataSourceDocument.DataSource, timeDimension,
                    firstYear, 1, 1),
                    Member.CreateDayMember(this.DataSourceDocument.DataSource, timeDimension,
                    lastYear, 12, 31));
            }
        }

        private IMemberEnumerator GetYearDays(ITimeDimension td, int[] years, Boolean fromCache)
        {
            // Makes sure the year cache exists, unless fromCache asks to skip querying.
            GetYearMembers(td, fromCache);
            List<int> deltaYears = new List<int>();


            if (oCachedYearDays == null)
            {
                oCachedYearDays = new Dictionary<int, IMemberEnumerator>();
                // With no day cache, every requested year must be loaded; otherwise only years
                // missing from the cache are.
                deltaYears = new List<int>(years);
            }
            else
            {
                for (int i = 0; i < years.Length; ++i)
                {
                    if (oCachedYearDays.ContainsKey(years[i]) == false)
                        deltaYears.Add(years[i]);
                }
            }

            if (deltaYears.Count > 0)
            {
                QC.Data.Slicers.MemberSlicer ys = new QC.Data.Slicers.MemberSlicer();
                Boolean hasValue = false;
                for (int i = 0; i < deltaYears.Count; ++i)
                {
                    // Years without a year member are skipped. If none remain, no query runs.
                    IMember iMem = GetYearMember(td, deltaYears[i]);
                    if (iMem != null)
                    {
                        hasValue = true;
                        ys.Parameters[0].Value.Append(iMem);
                    }
                }

                if (hasValue)
                {
                    // Outside OLAP, days come from the data source's separate day dimension.
                    if (!IsOlap)
                        td = DataSourceDocument.GetDayDimension(td);

                    QC.Data.Sets.Set set = new QC.Data.Sets.Set(
                        DescendantsSlicer.Create(td.DayLevel));

                    APP.Query.SetQueryWrap query =
                        new APP.Query.SetQueryWrap(this._env, set);

                    QC.Data.Slicers.MemberSlicer ms = new QC.Data.Slicers.MemberSlicer();
                    for (int i = 0; i < ys.Parameters[0].Value.AsActualIAssignableArray.Length; ++i)
                        ms.Parameters[0].Value.Append(ys.Parameters[0].Value.AsActualIAssignableArray[i]);
                    // Scopes the day-level query to the missing years.
                    query.Query.Scope.Add(ms);
                    IMemberEnumerator newDays = this.RunQuery(query);
                    if (newDays != null)
                    {
                        for (int i = 0; i < newDays.Count; ++i)
                        {
                            IMember _day = newDays[i];
                            if (_day.HasDateTimeInfo)
                            {
                                IMemberEnumerator _coll = null;
                                // Loaded days are grouped into the cache by their own year. A
                                // requested year with no days gets no entry and is queried again
                                // on the next call.
                                if (!oCachedYearDays.TryGetValue(_day.DateTimeInfo.Year, out _coll))
                                {
                                    _coll = new MemberCollection();
                                    oCachedYearDays.Add(_day.DateTimeInfo.Year, _coll);
                                }
                                (_coll as MemberCollection).Add(_day);
                            }
                        }
                    }

                }
            }

            IMemberEnumerator retVal;

            // A single year returns the cached collection itself, or a new empty one when the year
            // has no days.
            if (years.Length == 1)
            {
                if (oCachedYearDays.TryGetValue(years[0], out retVal) == false)
                {
                    return new MemberCollection();
                }
            }
            else
            {
                // Several years are concatenated in the order requested, and years without days
                // are skipped.
                MemberCollection retVals = new MemberCollection();
                for (int i = 0; i < years.Length; i++)
                {
                    IMemberEnumerator _coll;
                    if (oCachedYearDays.TryGetValue(years[i], out _coll))
                    {
                        MemberCollection _colSp = _coll as MemberCollection;
                        for (int j = 0; j < _colSp.Count; ++j)
                            retVals.Add(_colSp[j]);
                    }
                }
                retVal = retVals;
            }

            return retVal;
        }

        internal TimeValueCollection GetDays(DateTime month, bool fromCache)
        {
            TimeValueCollection newValues = new TimeValueCollection();
            //query all days in that year 
            //then filter them

            if (!OnSerialization)
            {
                if (this.CurrentTimeSet != null)
                {
                    // Loads the whole year, then keeps only days in the given month. Example:
                    // March 2024 keeps only days dated March 2024, each with value 0.
                    IMemberEnumerator _iDays = GetYearDays((this.CurrentTimeSet.Dimensionality as ITimeDimension), new int[] { month.Year }, fromCache);
                    for (int i = 0; i < _iDays.Count; ++i)
                    {
                        if (_iDays[i].DateTimeInfo.Year == month.Year &&
                            _iDays[i].DateTimeInfo.Month == month.Month)
                            newValues.Add(new TimeValue(_iDays[i].DateTimeInfo.AsDateTime, 0));
                    }
                }
            }
            else if (AllTimeValueCollection.ContainsKey(month.Ticks))
                return AllTimeValueCollection[month.Ticks] as TimeValueCollection;
            // While serializing, a collection stored under the month's ticks is returned if one
            // exists. Otherwise the result is empty.
            return newValues;
        }

        private QC.Data.Slicers.Functions.RangeSlicer GetDaysRange(DateTime firstDate,
            DateTime lastDate, ITimeDimension timeDimension)
        {
            MemberCollection days = new MemberCollection();

            // Outside OLAP, exactly two day members are built from the dates, with no query.
            if (!IsOlap)
            {
                IMember firstMember = Member.CreateDayMember(this.DataSourceDocument.DataSource, timeDimension, firstDate.Year, firstDate.Month, firstDate.Day);
                IMember lastMember = Member.CreateDayMember(this.DataSourceDocument.DataSource, timeDimension, lastDate.Year, lastDate.Month, lastDate.Day);
                days.Add(firstMember);
                // The last member is added only when it is a different object from the first.
                if (firstMember != lastMember)
                    days.Add(lastMember);
            }
            else
            {
                // In OLAP mode, every day of each year from the first to the last year is gathered
                // through the day cache.
                for (int i = firstDate.Year; i <= lastDate.Year; i ++)
                {
                    IMemberEnumerator _days = GetYearDays(timeDimension, new int[] { i }, false);
                    for (int j = 0; j < _days.Count; ++ j)
                        days.Add(_days[j]);
                }
            }

            IMember firstDay = null;
            IMember lastDay = null;
            for (int i = 0; i < days.Count; i++)
            {
                if (days[i].HasDateTimeInfo)
                {
                    DateTime dt = days[i].DateTimeInfo.AsDateTime;
                    // Only members inside [firstDate, lastDate] count. The first one met becomes
                    // firstDay and the last one met becomes lastDay, so the result follows the
                    // collection's order.
                    if (dt < firstDate || dt > lastDate)
                        continue;
                    if (dt >= firstDate && firstDay == null)
                        firstDay = days[i];
                    if (dt <= lastDate)
                        lastDay = days[i];
                }
            }

            // Null when no member falls inside the range; callers treat this as an empty
            // selection.
            if (firstDay == null || lastDay == null)
                return null;

            return new QC.Data.Slicers.Functions.RangeSlicer(firstDay, lastDay);
        }
        private QC.Data.Slicers.Functions.RangeSlicer GetDaysRange(
            QC.Data.IMember[] years, DateTime firstDate, DateTime lastDate,
            ITimeDimension timeDimension)
        {
            // Like the year-only overload, but keeps only days between the two dates, taken in
            // collection order.
            if (IsOlap)
            {
                olapDayMembers = null;
                if (timeDimension.DayLevel.HasCachedMembers && !oInputs[APP.PanelType.Filters].HasData)
                {
                    olapDayMembers = timeDimension.DayLevel.Members;
                }
                else
                {
                    QC.Data.Sets.Set set = new QC.Data.Sets.Set(
                        DescendantsSlicer.Create(timeDimension.DayLevel));

                    if (oInputs[APP.PanelType.Filters].HasData)
                        set.Slicer.Scope.Add(oInputs[APP.PanelType.Filters].DataAsSlicers);

                    APP.Query.SetQueryWrap query =
                        new APP.Query.SetQueryWrap(this._env, set);

                    QC.Data.Slicers.MemberSlicer ms = new QC.Data.Slicers.MemberSlicer();
                    for (int i = 0; i < years.Length; ++i)
                        ms.Parameters[0].Value.Append(years[i]);
                    query.Query.Scope.Add(ms);
                    olapDayMembers = RunQuery(query);
                }

                if (olapDayMembers.Count == 0)
                    return null;
                IMember first = null;
                IMember last = null;

                for (int i = 0; i < olapDayMembers.Count; i++)
                {
                    DateTime memberDate = olapDayMembers[i].DateTimeInfo.AsDateTime;
                    if (memberDate >= firstDate &&
                        memberDate <= lastDate &&
                        olapDayMembers[i].HasDateTimeInfo)
                    {
                        if (first == null)
                            first = olapDayMembers[i];
                        last = olapDayMembers[i];
                    }
                }
                if (first == null || last == null)
                    return null;
                return new QC.Data.Slicers.Functions.RangeSlicer(first, last);
            }
            else
            {
                // Outside OLAP, the endpoints are built directly from the dates.
                return new QC.Data.Slicers.Functions.RangeSlicer(
                    Member.CreateDayMember(this.DataSourceDocument.DataSource, timeDimension,
                    firstDate.Year, firstDate.Month, firstDate.Day),
                    Member.CreateDayMember(this.DataSourceDocument.DataSource, timeDimension,
                    lastDate.Year, lastDate.Month, lastDate.Day));
            }
        }

        private MemberReadOnlyCollection RunQuery(LanveRel.IntelliAppServices.Query.SetQueryWrap query)
        {
            // Runs the query synchronously on a QueryThread, with notifications off during the
            // call, and disposes the thread afterwards.
            using (QueryThread qt = new QueryThread(this.GetEnvironment()))
            {
                qt.Notify = false;
                qt.Query(new IntelliQueryCollection(
                    IntelliQuery.Create(query)), false, false);
                qt.Notify = true;
            }

            // When a view exists, the month boxes show the error state of this query. Both range
            // boxes are used when present, otherwise the single month box.
            if (this.View != null)
            {
                CanvasViews.Sheet.DateComboCanvasContainer visual =
                    (CanvasViews.Sheet.DateComboCanvasContainer)(this.View as
                    CanvasViews.Sheet.DateComboBoxView).Combo.DroppedDownElement;


                if (query.Result.IsError)
                {
                    if (visual.RangeMonthBox != null)
                    {
                        visual.RangeMonthBox.StartRangeMonth.ErrorState = true;
                        visual.RangeMonthBox.EndRangeMonth.ErrorState = true;
                    }
                    else
                    {
                        visual.MonthBox.ErrorState = true;
                    }
                    return (MemberReadOnlyCollection)MemberReadOnlyCollection.Empty;
                }
                else
                {
                    if (visual.RangeMonthBox != null)
                    {
                        visual.RangeMonthBox.StartRangeMonth.ErrorState = false;
                        visual.RangeMonthBox.EndRangeMonth.ErrorState = false;
                    }
                    else
                    {
                        visual.MonthBox.ErrorState = false;
                    }
                }
            }
            // A failed query gives an empty collection, whether or not a view exists.
            if (query.Result.IsError)
                return (MemberReadOnlyCollection)MemberReadOnlyCollection.Empty;

            MemberCollection members = new MemberCollection();
            for (int i = 0; i < query.ResultMembers.Count; i++)
            {
                // Result members with either of these two fixed names are left out.
                if (query.ResultMembers[i].Name == "B05AF705BB8D449bB44528D7B791A699" ||
                    query.ResultMembers[i].Name == "A56A9FC261A143a48F6019F602ABF409")
                    continue;
                members.Add(query.ResultMembers[i]);
            }
            // Returns a read-only copy of the remaining members.
            return members.GetReadOnlyCollection();
        }

        void QueryReturned(object sender, EventArgs e)
        {
            (sender as SetQueryWrap).BeforeExecutionFinished -= QueryReturned;
            // The handler removes itself so it runs once per query, then stores the query and
            // signals the event.
            this.lastReturnedQuery = sender as SetQueryWrap;
            this.evQueryFinished.Set();
        }

        /// <summary>
        /// Catches element update
        /// </summary>
        /// <param name="args"></param>
        public void UpdateMetadata(MetadataUpdateArgs args)
        {
            // For each updated item, a match with the bound time set replaces that set and reloads
            // the visible year. A match with a static filter set updates that filter. Needs
            // oCurrentTimeSet to be non-null.
            for (int i = 0; i < args.UpdatedMetadata.Count; ++i)
            {
                if (this.oCurrentTimeSet.UniqueID == args.UpdatedMetadata[i].UniqueID)
                {
                    this.oCurrentTimeSet = args.UpdatedMetadata[i] as Set;

                    SetQueryElement(new int[] { this.CurrentMonth.Year });
                }
                else if (this.oInputs[APP.PanelType.Filters].StaticInput.ContainsSet(
                    args.UpdatedMetadata[i].UniqueID))
                    this.oInputs[APP.PanelType.Filters].StaticInput.UpdateInput(
                        args.UpdatedMetadata[i] as Set);
            }
            // The metadata change is announced once, after all items are handled.
            this.CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();

            // Only when asked does a refresh run, and this time it also refreshes metadata.
            if (args.ExecuteQuery)
            {
                APP.RefreshCommand cmd =
                 this.CreateContextCommand("IntelliApp_RefreshElement") as APP.RefreshCommand;
                cmd.UpdatePrismMetadata = true;
                cmd.Execute();
            }
        }
    }
}
