/*
 * A WPF user control that edits one schedule, which is either disabled or in one of four modes:
 * day of month, days of week, time of day or intervals. Each mode's values live in dependency
 * properties. Setting ScheduleInfo pushes the model's schedule into those properties through
 * Update and the LoadScheduleInfo overloads. Reading Result goes the other way and builds a fresh
 * schedule object from whichever mode flag is on. Turning a mode flag on turns the other modes and
 * IsDisabled off, and turning IsDisabled on turns all four modes off, so at most one mode is
 * normally set. IsValidForm lets a caller check the weekday selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AES = Prism.Runtime.AES.Managers.Timelines;
using GUI = Prism.Dravovex.Windows;
using Model = LanveRel.InformationSourceManager.Abacus.Model;
using Localized = LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.Abacus.UI.Scheduler
{
    public partial class ScheduleView : UserControl
    {
        #region Static Members

        /// <summary>
        /// Maps true to red and false to black, reading the bool from arg.Value.
        /// </summary>
        public static readonly Prism.Dravovex.GenericConverter<bool, Brush> DisabledItemHeaderBrushResolver = new Prism.Dravovex.GenericConverter<bool, Brush>(arg => (arg.Value) ? Brushes.Red : Brushes.Black);
        /// <summary>
        /// Same shape as the converter above, but true maps to royal blue instead of red.
        /// </summary>
        public static readonly Prism.Dravovex.GenericConverter<bool, Brush> ItemHeaderBrushResolver         = new Prism.Dravovex.GenericConverter<bool, Brush>(arg => (arg.Value) ? Brushes.RoyalBlue : Brushes.Black );
        
        #endregion

        #region ctor

        public ScheduleView()
        {
            // Loads the markup part of this partial class, which also supplies named elements such
            // as rdDisable used in RadioButton_Click.
            InitializeComponent();
        }

        #endregion

        #region Member Methods

        /// <summary>
        /// Rebuilt on every read, so each read gives a new object, or null when no mode is on.
        /// </summary>
        public AES.ScheduleInfoBase Result { get { return GetResult(); } }

        /// <summary>
        /// Returns null if d is not a ScheduleView; the callbacks below rely on being registered
        /// only for this type.
        /// </summary>
        private static ScheduleView This(DependencyObject d)
        {
            return d as ScheduleView;
        }
        #endregion

        #region Dependency Properties
        #region ScheduleInfo
        /// <summary>
        /// The new value goes through an 'as' cast, so both null and a value of another type reach
        /// Update as null, which resets the whole form.
        /// </summary>
        private static void ScheduleInfo_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = This(d);
            view.Update(e.NewValue as Model.ScheduleInfo);
        }

        /// <summary>
        /// Default is null, so this callback does not run at construction; the form starts from
        /// each property's own default, which matches ResetAllContent.
        /// </summary>
        public static readonly DependencyProperty ScheduleIndoProperty = DependencyProperty.Register("ScheduleInfo", typeof(Model.ScheduleInfo), typeof(ScheduleView), new PropertyMetadata(null, ScheduleInfo_Changed));
        public Model.ScheduleInfo ScheduleInfo
        {
            get { return (Model.ScheduleInfo)GetValue(ScheduleIndoProperty); }
            set { SetValue(ScheduleIndoProperty, value); }
        }
        #endregion ScheduleInfo
        #region  IsDisabled

        private static void IsDisabled_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = This(d);
            // Only turning IsDisabled on has an effect; turning it off leaves the mode flags
            // alone. The chained assignment sets each flag to false, and each flag's callback
            // returns early on false, so nothing cascades back.
            if (!(bool)e.NewValue)
            {
                return;
            }
            view.IsInDayOfMonth  =
            view.IsInDaysOfWeek  = 
            view.IsInIntervals   = 
            view.IsInTimeOfDay   = false;
        }
        /// <summary>
        /// Defaults to true, so a fresh control starts disabled with no mode selected.
        /// </summary>
        public static readonly DependencyProperty IsDisabledProperty = DependencyProperty.Register("IsDisabled", typeof(bool), typeof(ScheduleView), new PropertyMetadata(true, IsDisabled_ValueChanged));
        public bool IsDisabled
        {
            get { return (bool)GetValue(IsDisabledProperty); }
            set { SetValue(IsDisabledProperty, value); }
        }

        #endregion  IsDisabled
        #region  IsInDaysOfWeek

        private static void IsInDaysOfWeek_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a switch to true clears the others. The early return on false is what stops the
            // mutual clearing from recursing, because clearing a sibling runs its callback with
            // false.
            if (!(bool)e.NewValue)
            {
                return;
            }
            var view = This(d);
            view.IsInDayOfMonth  = false;
            view.IsInTimeOfDay   = false;
            view.IsInIntervals   = false;
            // Choosing a mode implies the schedule is active; IsDisabled's own callback ignores
            // the false value.
            view.IsDisabled      = false;
        }
        public static readonly DependencyProperty IsInDaysOfWeekProperty = DependencyProperty.Register("IsInDaysOfWeek", typeof(bool), typeof(ScheduleView), new PropertyMetadata(false, IsInDaysOfWeek_ValueChanged));
        public bool IsInDaysOfWeek
        {
            get { return (bool)GetValue(IsInDaysOfWeekProperty); }
            set { SetValue(IsInDaysOfWeekProperty, value); }
        }

        #endregion
        #region  IsInDayOfMonth

        private static void IsInDayOfMonth_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                return;
            }
            var view = This(d);
            view.IsInTimeOfDay     = false;
            view.IsInDaysOfWeek    = false;
            view.IsInIntervals     = false;
            // As in the other mode callbacks, picking this mode also enables the schedule.
            view.IsDisabled        = false;
        }
        public static readonly DependencyProperty IsInDayOfMonthProperty = DependencyProperty.Register("IsInDayOfMonth", typeof(bool), typeof(ScheduleView), new PropertyMetadata(false, IsInDayOfMonth_ValueChanged));
        public bool IsInDayOfMonth
        {
            get { return (bool)GetValue(IsInDayOfMonthProperty); }
            set { SetValue(IsInDayOfMonthProperty, value); }
        }

        #endregion
        #region  IsInTimeOfDay

        private static void IsInTimeOfDay_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                return;
            }
            var view = This(d);
            view.IsInDayOfMonth  = false;
            view.IsInDaysOfWeek  = false;
            view.IsInIntervals   = false;
            view.IsDisabled      = false;
        }
        public static readonly DependencyProperty IsInTimeOfDayProperty = DependencyProperty.Register("IsInTimeOfDay", typeof(bool), typeof(ScheduleView), new PropertyMetadata(false, IsInTimeOfDay_ValueChanged));
        public bool IsInTimeOfDay
        {
            get { return (bool)GetValue(IsInTimeOfDayProperty); }
            set { SetValue(IsInTimeOfDayProperty, value); }
        }

        #endregion
        #region  IsInIntervals

        private static void IsInIntervals_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                return;
            }
            var view = This(d);
            view.IsInDayOfMonth     = false;
            view.IsInTimeOfDay      = false;
            view.IsInDaysOfWeek     = false;
            view.IsDisabled         = false;
        }
        public static readonly DependencyProperty IsInIntervalsProperty = DependencyProperty.Register("IsInIntervals", typeof(bool), typeof(ScheduleView), new PropertyMetadata(false, IsInIntervals_ValueChanged));
        public bool IsInIntervals
        {
            get { return (bool)GetValue(IsInIntervalsProperty); }
            set { SetValue(IsInIntervalsProperty, value); }
        }

        #endregion
        #region  IsSchedulingDisabled

        /// <summary>
        /// Has no change callback, and no logic in this class reads or sets it.
        /// </summary>
        public static readonly DependencyProperty IsSchedulingDisabledProperty = DependencyProperty.Register("IsSchedulingDisabled", typeof(bool), typeof(ScheduleView), new PropertyMetadata(false));
        public bool IsSchedulingDisabled
        {
            get { return (bool)GetValue(IsSchedulingDisabledProperty); }
            set { SetValue(IsSchedulingDisabledProperty, value); }
        }
        #endregion  IsSchedulingDisabled
        #region  TimeOfDay

        /// <summary>
        /// Registered without metadata, so it defaults to TimeSpan.Zero. The day-of-month,
        /// days-of-week and time-of-day modes all share this one time value.
        /// </summary>
        public static readonly DependencyProperty TimeOfDayProeprty = DependencyProperty.Register("TimeOfDay", typeof(TimeSpan), typeof(ScheduleView));
        public TimeSpan TimeOfDay
        {
            get { return (TimeSpan)GetValue(TimeOfDayProeprty); }
            set { SetValue(TimeOfDayProeprty, value); }
        }
        #endregion  TimeOfDay
        #region  Hour

        /// <summary>
        /// Keeps the interval from totalling zero or less when Hour changes. For example, with
        /// Days, Minute and Second at 0, setting Hour to 0 gives a sum of 0 and Hour is forced back
        /// to 1. That reassignment re-enters the callback, where the sum of 1 stops it. Changing
        /// the other three parts never runs this check.
        /// </summary>
        private static void Hour_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = This(d);
            if ((int)e.NewValue + view.Days + view.Minute + view.Second <= 0)
            {
                view.Hour = 1;
            }
        }
        /// <summary>
        /// Defaults to 1, so a fresh interval is one hour.
        /// </summary>
        public static readonly DependencyProperty HourProperty = DependencyProperty.Register("Hour", typeof(int), typeof(ScheduleView), new PropertyMetadata(1, Hour_ValueChanged));
        public int Hour
        {
            get { return (int)GetValue(HourProperty); }
            set { SetValue(HourProperty, value); }
        }

        #endregion  Hour
        #region  Minute

        public static readonly DependencyProperty MinuteProperty = DependencyProperty.Register("Minute", typeof(int), typeof(ScheduleView), new PropertyMetadata(0));
        public int Minute
        {
            get { return (int)GetValue(MinuteProperty); }
            set { SetValue(MinuteProperty, value); }
        }

        #endregion  Minute
        #region  Second

        public static readonly DependencyProperty SecondProperty = DependencyProperty.Register("Second", typeof(int), typeof(ScheduleView), new PropertyMetadata(0));
        public int Second
        {
            get { return (int)GetValue(SecondProperty); }
            set { SetValue(SecondProperty, value); }
        }

        #endregion  Second
        #region  Days

        public static readonly DependencyProperty DaysProperty = DependencyProperty.Register("Days", typeof(int), typeof(ScheduleView), new PropertyMetadata(0));
        public int Days
        {
            get { return (int)GetValue(DaysProperty); }
            set { SetValue(DaysProperty, value); }
        }

        #endregion  Days
        #region  DayOfMonth

        public static readonly DependencyProperty DayOfMonthProperty = DependencyProperty.Register("DayOfMonth", typeof(int), typeof(ScheduleView), new PropertyMetadata(0));
        public int DayOfMonth
        {
            get { return (int)GetValue(DayOfMonthProperty); }
            set { SetValue(DayOfMonthProperty, value); }
        }

        #endregion  DayOfMonth
        #region  OnSunday
        /// <summary>
        /// Only Monday defaults to true, so a fresh form already has one weekday ticked and passes
        /// IsValidDaysOfWeek.
        /// </summary>
        public static readonly DependencyProperty OnSundayProperty      = DependencyProperty.Register("OnSunday"   , typeof(bool), typeof(ScheduleView), new PropertyMetadata( false));
        public static readonly DependencyProperty OnMondayProperty      = DependencyProperty.Register("OnMonday"   , typeof(bool), typeof(ScheduleView), new PropertyMetadata(  true));
        public static readonly DependencyProperty OnTuesdayProperty     = DependencyProperty.Register("OnTuesday"  , typeof(bool), typeof(ScheduleView), new PropertyMetadata( false));
        public static readonly DependencyProperty OnWednesdayProperty   = DependencyProperty.Register("OnWednesday", typeof(bool), typeof(ScheduleView), new PropertyMetadata( false));
        public static readonly DependencyProperty OnThursdayProperty    = DependencyProperty.Register("OnThursday" , typeof(bool), typeof(ScheduleView), new PropertyMetadata( false));
        public static readonly DependencyProperty OnFridayProperty      = DependencyProperty.Register("OnFriday"   , typeof(bool), typeof(ScheduleView), new PropertyMetadata( false));
        public static readonly DependencyProperty OnSaturdayProperty    = DependencyProperty.Register("OnSaturday" , typeof(bool), typeof(ScheduleView), new PropertyMetadata( false));
        

        public bool OnSunday
        {
            get { return (bool)GetValue(OnSundayProperty); }
            set { SetValue(OnSundayProperty, value); }
        }

        #endregion
        #region  OnMonday

        public bool OnMonday
        {
            get { return (bool)GetValue(OnMondayProperty); }
            set { SetValue(OnMondayProperty, value); }
        }

        #endregion
        #region  OnTuesday

        public bool OnTuesday
        {
            get { return (bool)GetValue(OnTuesdayProperty); }
            set { SetValue(OnTuesdayProperty, value); }
        }

        #endregion
        #region  OnWednesday

        public bool OnWednesday
        {
            get { return (bool)GetValue(OnWednesdayProperty); }
            set { SetValue(OnWednesdayProperty, value); }
        }

        #endregion
        #region  OnThursday

        public bool OnThursday
        {
            get { return (bool)GetValue(OnThursdayProperty); }
            set { SetValue(OnThursdayProperty, value); }
        }

        #endregion
        #region  OnFriday

        public bool OnFriday
        {
            get { return (bool)GetValue(OnFridayProperty); }
            set { SetValue(OnFridayProperty, value); }
        }

        #endregion
        #region  OnSaturday

        public bool OnSaturday
        {
            get { return (bool)GetValue(OnSaturdayProperty); }
            set { SetValue(OnSaturdayProperty, value); }
        }

        #endregion 
        #endregion

        #region Logic Members
        /// <summary>
        /// Check order sets precedence if more than one flag were on. It returns DISABLED when none
        /// is set, which includes the case where IsDisabled is false but no mode was chosen.
        /// </summary>
        private AES.ScheduleInfoBase.ScheduleTypes GetCurrentScheduleType()
        {
            if (IsInDayOfMonth)  return AES.ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH;
            if (IsInDaysOfWeek)  return AES.ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK;
            if (IsInTimeOfDay)   return AES.ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY;
            if (IsInIntervals)   return AES.ScheduleInfoBase.ScheduleTypes.INTERVALS;
            return AES.ScheduleInfoBase.ScheduleTypes.DISABLED;
        }

        /// <summary>
        /// Null and any schedule subtype not listed here both map to DISABLED, which makes Update
        /// ignore them.
        /// </summary>
        private AES.ScheduleInfoBase.ScheduleTypes GetScheduleType(AES.ScheduleInfoBase info)
        {
            if (info == null)                          return AES.ScheduleInfoBase.ScheduleTypes.DISABLED;
            if (info is AES.ScheduleDayOfMonth)        return AES.ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH;
            if (info is AES.ScheduleDayOfWeek)         return AES.ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK;
            if (info is AES.ScheduleHourOfDay)         return AES.ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY;
            if (info is AES.ScheduleIntervals)         return AES.ScheduleInfoBase.ScheduleTypes.INTERVALS;
            
            return AES.ScheduleInfoBase.ScheduleTypes.DISABLED;
        }

        /// <summary>
        /// Starts from an empty mask and ORs in one flag per ticked day. For example, Monday and
        /// Friday give MONDAY|FRIDAY, and no ticked day gives 0.
        /// </summary>
        private AES.ScheduleDayOfWeek.DAYS_OF_WEEK GetDaysOfWeek()
        {
            AES.ScheduleDayOfWeek.DAYS_OF_WEEK result = 0;
            if (OnSunday) result    |= AES.ScheduleDayOfWeek.DAYS_OF_WEEK.SUNDAY;
            if (OnMonday) result    |= AES.ScheduleDayOfWeek.DAYS_OF_WEEK.MONDAY;
            if (OnTuesday) result   |= AES.ScheduleDayOfWeek.DAYS_OF_WEEK.TUESDAY;
            if (OnWednesday) result |= AES.ScheduleDayOfWeek.DAYS_OF_WEEK.WEDNESDAY;
            if (OnThursday) result  |= AES.ScheduleDayOfWeek.DAYS_OF_WEEK.THURSDAY;
            if (OnFriday) result    |= AES.ScheduleDayOfWeek.DAYS_OF_WEEK.FRIDAY;
            if (OnSaturday) result  |= AES.ScheduleDayOfWeek.DAYS_OF_WEEK.SATURDAY;
            return result;
        }

        private bool IsDaySelected()
        {
            return OnSunday || OnMonday || OnTuesday || OnWednesday || OnThursday || OnFriday || OnSaturday;
        }

        /// <summary>
        /// Does nothing without an environment. Otherwise the application window is cast to
        /// GUI.WindowBase, and a window of another type makes the cast throw.
        /// </summary>
        private void ShowInvalidDaysOfWeekMessage(AbacusEnvironment env)
        {
            if (env == null)
            {
                return;
            }
            GUI.Messaging.MessageCustomBoxArgs args;
            args = new GUI.Messaging.MessageCustomBoxArgs(
                Localized.Scheduler.message_invalidDaysOfWeek_title,
                Localized.Scheduler.message_invalidDaysOfWeek_body,
                new GUI.Messaging.ButtonsWrapper (new List<GUI.Messaging.ButtonWrapper> { GUI.Messaging.ButtonsWrapper.DefaultButtons.ButtonOK }));

            ((GUI.WindowBase)env.ApplicationWindow).ShowChildDialog(new GUI.Messaging.MessageCustomBox(args));
        }

        /// <summary>
        /// Any ticked day passes. With none ticked, a disabled form quietly ticks Monday and
        /// passes, so it never fails here but gets a weekday back for later use. Otherwise it shows
        /// the message if asked to and fails. The check applies whatever the mode, so interval mode
        /// with no weekday ticked also fails.
        /// </summary>
        private bool IsValidDaysOfWeek(bool showInvalidMessage, AbacusEnvironment env)
        {
            if (IsDaySelected())
            {
                return true;
            }
            if (IsDisabled)
            {
                OnMonday = true;
                return true;
            }

            if (showInvalidMessage)
            {
                ShowInvalidDaysOfWeekMessage(env);
            }

            return false;
        }

        /// <summary>
        /// The weekday check is the only validation the form performs.
        /// </summary>
        public bool IsValidForm(bool showInvalidMessage, AbacusEnvironment env)
        {
            return IsValidDaysOfWeek(showInvalidMessage, env);
        }

        private AES.ScheduleDayOfMonth GetScheduleDayOfMonth()
        {
            // DayOfMonth is passed through with no range check here. The time parts come from
            // TimeOfDay's components, so a TimeOfDay of 1 day 2 hours gives Hours = 2.
            return new AES.ScheduleDayOfMonth(DayOfMonth, TimeOfDay.Hours, TimeOfDay.Minutes, TimeOfDay.Seconds);
        }
        private AES.ScheduleDayOfWeek  GetScheduleDayOfWeek()
        {
            return new AES.ScheduleDayOfWeek(GetDaysOfWeek(), TimeOfDay.Hours, TimeOfDay.Minutes, TimeOfDay.Seconds);
        }
        private AES.ScheduleHourOfDay  GetScheduleTimeOfDay()
        {
            // The local copy and the property hold the same value, so mixing them gives consistent
            // parts.
            var time = TimeOfDay;
            return new AES.ScheduleHourOfDay(time.Hours, TimeOfDay.Minutes, TimeOfDay.Seconds);
        }
        private AES.ScheduleIntervals  GetScheduleIntervals()
        {
            // Passes the four interval fields straight through; their only guard is the Hour
            // callback.
            return new AES.ScheduleIntervals(Days, Hour, Minute, Second);
        }
        private AES.ScheduleInfoBase   GetScheduleDisabled()
        {
            // Gives null, the same result GetResult's default branch returns for the disabled
            // state.
            return null;
        }

        private AES.ScheduleInfoBase GetResult()
        {
            AES.ScheduleInfoBase result = null;
            switch (GetCurrentScheduleType())
            {
                case AES.ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH : result = GetScheduleDayOfMonth();  break;
                case AES.ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK  : result = GetScheduleDayOfWeek() ;  break;
                case AES.ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY  : result = GetScheduleTimeOfDay() ;  break;
                case AES.ScheduleInfoBase.ScheduleTypes.INTERVALS  : result = GetScheduleIntervals() ;  break;
                // Returns before the Enabled assignment below, which would otherwise dereference
                // null.
                default: return null;
            }
            
            // Every schedule built here is marked enabled; a disabled form is represented by a
            // null result, not by an object with Enabled false.
            result.Enabled = true;
            return result;
        }

        private void LoadScheduleInfo(AES.ScheduleDayOfMonth scheduleInfo)
        {
            // Setting the flag first clears the other modes and IsDisabled through the callbacks;
            // Update sets IsDisabled again after this returns.
            IsInDayOfMonth         = true;
            DayOfMonth             = scheduleInfo.Day;
            // The TimeSpan constructor normalises overflow. For example, hour 25 becomes 1 day 1
            // hour, and the later .Hours read gives 1.
            TimeOfDay              = new TimeSpan(scheduleInfo.Hour, scheduleInfo.Minute, scheduleInfo.Second);
        }
        private void LoadScheduleInfo(AES.ScheduleDayOfWeek scheduleInfo)
        {
            IsInDaysOfWeek         = true;
            TimeOfDay              = new TimeSpan(scheduleInfo.Hour, scheduleInfo.Minute, scheduleInfo.Second);

            // Each day is found by masking its flag out of Days. For example, MONDAY|FRIDAY sets
            // only Monday and Friday. All seven days are assigned, so ticks from an earlier
            // schedule are replaced.
            OnSunday               = ((int)scheduleInfo.Days & (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.SUNDAY   ) == (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.SUNDAY   ;
            OnMonday               = ((int)scheduleInfo.Days & (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.MONDAY   ) == (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.MONDAY   ;
            OnTuesday              = ((int)scheduleInfo.Days & (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.TUESDAY  ) == (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.TUESDAY  ;
            OnWednesday            = ((int)scheduleInfo.Days & (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.WEDNESDAY) == (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.WEDNESDAY;
            OnThursday             = ((int)scheduleInfo.Days & (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.THURSDAY ) == (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.THURSDAY ;
            OnFriday               = ((int)scheduleInfo.Days & (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.FRIDAY   ) == (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.FRIDAY   ;
            OnSaturday             = ((int)scheduleInfo.Days & (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.SATURDAY ) == (int)AES.ScheduleDayOfWeek.DAYS_OF_WEEK.SATURDAY ;
        }
        private void LoadScheduleInfo(AES.ScheduleHourOfDay scheduleInfo)
        {
            IsInTimeOfDay          = true;
            TimeOfDay              = new TimeSpan(scheduleInfo.Hour, scheduleInfo.Minute, scheduleInfo.Second);
        }
        private void LoadScheduleInfo(AES.ScheduleIntervals scheduleInfo)
        {
            IsInIntervals          = true;
            Days                   = scheduleInfo.Days;
            Minute                 = scheduleInfo.Minute;
            Second                 = scheduleInfo.Second;
            // Hour is assigned last so its callback sees the loaded Days, Minute and Second. For
            // example, with a stored interval of 0 days, 0 hours and 30 minutes, setting Hour
            // before Minute could meet a Minute of 0 left from before and force Hour to 1. Only an
            // all-zero stored interval still ends with Hour set to 1.
            Hour                   = scheduleInfo.Hour;
        }

        private void Update(Model.ScheduleInfo info)
        {
            // The model is cast explicitly to AES.TimedActionBase, so a model of another type
            // throws here. A null model or one without a schedule resets the form.
            if (info == null || ((AES.TimedActionBase)info).ScheduleInfo == null)
            {
                ResetAllContent();
                return;
            }
            Update(((AES.TimedActionBase)info).ScheduleInfo);
        }
        private void Update(AES.ScheduleInfoBase info)
        {
            // A type that is not recognised returns early, leaving the form and IsDisabled
            // unchanged.
            switch (GetScheduleType(info))
            {
                case AES.ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH    : LoadScheduleInfo(info as AES.ScheduleDayOfMonth); break;
                case AES.ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK     : LoadScheduleInfo(info as AES.ScheduleDayOfWeek); break;
                case AES.ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY     : LoadScheduleInfo(info as AES.ScheduleHourOfDay) ; break;
                case AES.ScheduleInfoBase.ScheduleTypes.INTERVALS     : LoadScheduleInfo(info as AES.ScheduleIntervals) ; break;
                default : return;
            }

            // This must run after LoadScheduleInfo, because setting the mode flag forced
            // IsDisabled to false. When the stored schedule is not enabled, setting IsDisabled to
            // true here also clears the mode flag. A disabled stored schedule therefore keeps its
            // loaded values but ends with no mode selected.
            IsDisabled = !info.Enabled;
        }

        private void ResetAllContent()
        {
            // Days is zeroed before Hour is set, so Hour's callback sees a positive sum and keeps
            // the 1.
            Days              = 0;
            Hour              = 1;
            Minute            = 0;
            Second            = 0;
            TimeOfDay         = TimeSpan.Zero;

            OnSunday          = false;
            OnMonday          = true;
            OnTuesday         = false;
            OnWednesday       = false;
            OnThursday        = false;
            OnFriday          = false;
            OnSaturday        = false;

            IsInDayOfMonth    = false;
            IsInDaysOfWeek    = false;
            IsInTimeOfDay     = false;
            IsInIntervals     = false;
            // Set last, after the mode flags are already false, so the form ends in the same state
            // as a freshly constructed control.
            IsDisabled        = true;
        }
        #endregion

        /// <summary>
        /// Clicking any radio button other than rdDisable turns IsDisabled off; a click on
        /// rdDisable changes nothing in this handler.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender == rdDisable)
            {
                return;
            }

            IsDisabled = false;
        }
    }
}
