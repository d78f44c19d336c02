using System;
using Prism.Runtime.AES.Managers.Timelines;

namespace LanveRel.InformationSharing.Tools.ScheduledActions
{
  /// <summary>
  /// Represents the attributes of <see cref="SchedulePickerView"/> which are to be modified in the collect action view.
  /// </summary>
  internal class SchedulePickerViewArgs
  {
    #region Members

    private ScheduleInfoBase.ScheduleTypes _type;
    private int _days;
    private int _hour;
    private int _minute;
    private int _second;
	private int _dayOfMonth;
	private ScheduleDayOfWeek.DAYS_OF_WEEK _daysOfWeek;
    private string _title;
    private string _subTitle;
	private bool _enabled;

    #endregion Members

    #region Ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="SchedulePickerViewArgs"/> class.
    /// </summary>
    public SchedulePickerViewArgs()
    {
      // Starts as a daily schedule at the current time of day, so an unconfigured picker fires at
      // this moment each day.
      _type = ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY; //Default type
      _hour = DateTime.Now.Hour;
      _minute = DateTime.Now.Minute;
      _second = DateTime.Now.Second;
      // Today's day number can be 29 to 31, which not every month has.
      _dayOfMonth = DateTime.Now.Day;
      _daysOfWeek = ScheduleDayOfWeek.DAYS_OF_WEEK.NONEDAY;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SchedulePickerViewArgs"/> class.
    /// </summary>
    /// <param name="title"></param>
    /// <param name="subTitle"></param>
    public SchedulePickerViewArgs(ScheduleInfoBase scheduleInfo, string title, string subTitle)
    {
      // Only the schedule fields and the enabled flag come from the schedule; values that schedule
      // type does not use keep their zero defaults.
      _title = title;
      _subTitle = subTitle;
      ScheduleInfo = scheduleInfo;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SchedulePickerViewArgs"/> class.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="days"></param>
    /// <param name="hour"></param>
    /// <param name="minute"></param>
    /// <param name="second"></param>
    /// <param name="title"></param>
    /// <param name="subTitle"></param>
    public SchedulePickerViewArgs(ScheduleInfoBase.ScheduleTypes type, bool enabled, int days, int hour, int minute, int second, int dayOfMonth, ScheduleDayOfWeek.DAYS_OF_WEEK daysOfWeek, string title, string subTitle)
    {
      _title = title;
      _subTitle = subTitle;
	  _enabled = enabled;
      _type = type;
      _days = days;
      _hour = hour;
      _minute = minute;
      _second = second;
	  _dayOfMonth = dayOfMonth;
	  _daysOfWeek = daysOfWeek;
    }

    #endregion Ctor

    #region Properties

    /// <summary>
    /// Gets the Type.
    /// </summary>
    /// <value>The type.</value>
    public ScheduleInfoBase.ScheduleTypes ScheduleType
    {
      get { return _type; }
      set { _type = value; }
    }

    /// <summary>
    /// Gets the Hour.
    /// </summary>
    /// <value>The hour.</value>
    public int Hour
    {
      get { return _hour; }
      set { _hour = value; }
    }

    /// <summary>
    /// Gets the Minute.
    /// </summary>
    /// <value>The minute.</value>
    public int Minute
    {
      get { return _minute; }
      set { _minute = value; }
    }

    /// <summary>
    /// Gets the Second.
    /// </summary>
    /// <value>The second.</value>
    public int Second
    {
      get { return _second; }
      set { _second = value; }
    }

    /// <summary>
    /// Gets the Days.
    /// </summary>
    /// <value>The days.</value>
    public int Days
    {
      get { return _days; }
      set { _days = value; }
    }

	/// <summary>
	/// Gets the day in month.
	/// </summary>
	/// <value>The day in the month.</value>
	public int DayOfMonth
	{
		get { return _dayOfMonth; }
		set { _dayOfMonth = value; }
	}

	/// <summary>
	/// Gets the days in week.
	/// </summary>
	/// <value>The days in week.</value>
	public ScheduleDayOfWeek.DAYS_OF_WEEK DaysOfWeek
	{
		get { return _daysOfWeek; }
		set { _daysOfWeek = value; }
	}

    /// <summary>
    /// Gets the Title.
    /// </summary>
    /// <value>The title.</value>
    public string Title
    {
      get { return _title; }
      set { _title = value; }
    }

    /// <summary>
    /// Gets the SubTitle.
    /// </summary>
    /// <value>The sub title.</value>
    public string SubTitle
    {
      get { return _subTitle; }
      set { _subTitle = value; }
    }

	/// <summary>
	/// Builds a new schedule object from the current fields on every read, so changes to the
	/// returned object are not kept here and two reads never return the same instance.
	/// </summary>
	public ScheduleInfoBase ScheduleInfo
	{
		get
		{
			ScheduleInfoBase scheduleInfo;
			switch (_type)
			{
				case ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH :
					scheduleInfo = GetDayOfMonthScheduleInfo();
					break;
				case ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK :
					scheduleInfo = GetDayOfWeekScheduleInfo();
					break;
				case ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY :
					scheduleInfo = GetHourOfDayScheduleInfo();
					break;
				case ScheduleInfoBase.ScheduleTypes.INTERVALS :
					scheduleInfo = GetIntervalsScheduleInfo();
					break;
				// Undefined or any other type yields null, and the enabled flag is then dropped.
				default :
					return null;
			}
			// The enabled flag is kept apart from the schedule fields and copied onto each new
			// object.
			scheduleInfo.Enabled = _enabled;
			return scheduleInfo;
		}
		set
		{
            // A null schedule marks the type Undefined but leaves the old day, time and title
            // values as they were, so the getter then returns null.
            if (value == null)
            {
                _type = ScheduleInfoBase.ScheduleTypes.DISABLED;
            }
            else if (value is ScheduleDayOfMonth)
			{
				LoadScheduleInfo(value as ScheduleDayOfMonth);
			}
			else if (value is ScheduleDayOfWeek)
			{
				LoadScheduleInfo(value as ScheduleDayOfWeek);
			}
			else if (value is ScheduleHourOfDay)
			{
				LoadScheduleInfo(value as ScheduleHourOfDay);
			}
			else if (value is ScheduleIntervals)
			{
				LoadScheduleInfo(value as ScheduleIntervals);
			}
			// Runs after the type-specific load so the enabled flag always follows the assigned
			// value, and is false for null.
			_enabled = value != null && value.Enabled;
		}
	}

	public bool Enabled
	{
		get { return _enabled; }
		set { _enabled = value; }
	}

	#endregion Properties

    #region Private Methods

	/// <summary>
	/// Gets day of month ScheduleDayOfMonth object
	/// </summary>
	/// <returns></returns>
	private ScheduleDayOfMonth GetDayOfMonthScheduleInfo()
	{
		return new ScheduleDayOfMonth(_dayOfMonth, _hour, _minute, _second);
	}

	/// <summary>
	/// Gets day of week ScheduleDayOfWeek object
	/// </summary>
	/// <returns></returns>
	private ScheduleDayOfWeek GetDayOfWeekScheduleInfo()
	{
		return new ScheduleDayOfWeek(_daysOfWeek, _hour, _minute, _second);
	}

	/// <summary>
	/// Gets hour of day ScheduleHourOfDay object
	/// </summary>
	/// <returns></returns>
	private ScheduleHourOfDay GetHourOfDayScheduleInfo()
	{
		return new ScheduleHourOfDay(_hour, _minute, _second);
	}

	/// <summary>
	/// Gets intervals ScheduleIntervals object
	/// </summary>
	/// <returns></returns>
	private ScheduleIntervals GetIntervalsScheduleInfo()
	{
		// Here the day, hour, minute and second fields are a length of time between runs, not a
		// point in time.
		return new ScheduleIntervals(_days, _hour, _minute, _second);
	}

	/// <summary>
	/// Each loader copies only the fields its type uses; the others keep their earlier values and
	/// come back if the type is switched.
	/// </summary>
	private void LoadScheduleInfo(ScheduleDayOfMonth scheduleInfo)
	{
		ScheduleType = ScheduleInfoBase.ScheduleTypes.DAY_OF_MONTH;
		DayOfMonth = scheduleInfo.Day;
		Hour = scheduleInfo.Hour;
		Minute = scheduleInfo.Minute;
		Second = scheduleInfo.Second;
	}

	private void LoadScheduleInfo(ScheduleDayOfWeek scheduleInfo)
	{
		ScheduleType = ScheduleInfoBase.ScheduleTypes.DAYS_OF_WEEK;
		DaysOfWeek = scheduleInfo.Days;
		Hour = scheduleInfo.Hour;
		Minute = scheduleInfo.Minute;
		Second = scheduleInfo.Second;
	}

	private void LoadScheduleInfo(ScheduleHourOfDay scheduleInfo)
	{
		ScheduleType = ScheduleInfoBase.ScheduleTypes.HOUR_OF_DAY;
		Hour = scheduleInfo.Hour;
		Minute = scheduleInfo.Minute;
		Second = scheduleInfo.Second;
	}

	private void LoadScheduleInfo(ScheduleIntervals scheduleInfo)
	{
		ScheduleType = ScheduleInfoBase.ScheduleTypes.INTERVALS;
		Days = scheduleInfo.Days;
		Hour = scheduleInfo.Hour;
		Minute = scheduleInfo.Minute;
		Second = scheduleInfo.Second;
	}

	#endregion Private Methods
  }
}
