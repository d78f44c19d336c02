/*
 * Computes the next run of an action scheduled at one time of day on a set of weekdays held as bit
 * flags. NextExecution starts at today's date at the scheduled time and steps forward one day at a
 * time. It uses CompatibleDay to test each candidate's weekday against the flags.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Prism.Runtime.Base;

namespace Scheduler
{
    public class ScheduleDayOfWeek : ScheduleInfoBase
    {
        /// <summary>
        /// Flags combine with bitwise OR, so MONDAY | FRIDAY is 0x22; NONEDAY means no day is
        /// selected.
        /// </summary>
        public enum DAYS_OF_WEEK
        {
            NONEDAY = 0x00,
            SUNDAY = 0x01,
            MONDAY = 0x02,
            TUESDAY = 0x04,
            WEDNESDAY = 0x08,
            THURSDAY = 0x10,
            FRIDAY = 0x20,
            SATURDAY = 0x40
        }

        #region Properties

        private DAYS_OF_WEEK _days;
        [XmlAttribute]
        public DAYS_OF_WEEK ScheduledDays
        {
            get { return _days; }
            set { _days = value; }
        }

        private int _hour;
        [XmlAttribute]
        public int ScheduledHour
        {
            get { return _hour; }
            set { _hour = value; }
        }

        private int _minute;
        [XmlAttribute]
        public int ScheduledMinute
        {
            get { return _minute; }
            set { _minute = value; }
        }

        private int _second;
        [XmlAttribute]
        public int ScheduledSecond
        {
            get { return _second; }
            set { _second = value; }
        }

        #endregion

        #region Constructor

        public ScheduleDayOfWeek()
            : base(ScheduleTypes.DAYS_OF_WEEK)
        { }

        public ScheduleDayOfWeek(DAYS_OF_WEEK days, int hour, int minute, int second)
            : this()
        {
            _days = days;
            _hour = hour;
            _minute = minute;
            _second = second;
        }

        #endregion

        /// <summary>
        /// Tests the weekday's own bit in _days; the final return is reached only for a DayOfWeek
        /// value outside the seven named days.
        /// </summary>
        private bool CompatibleDay(DayOfWeek day)
        {
            if (day == DayOfWeek.Sunday)
            { return ((_days & DAYS_OF_WEEK.SUNDAY) != 0); }

            if (day == DayOfWeek.Monday)
            { return ((_days & DAYS_OF_WEEK.MONDAY) != 0); }

            if (day == DayOfWeek.Tuesday)
            { return ((_days & DAYS_OF_WEEK.TUESDAY) != 0); }

            if (day == DayOfWeek.Wednesday)
            { return ((_days & DAYS_OF_WEEK.WEDNESDAY) != 0); }

            if (day == DayOfWeek.Thursday)
            { return ((_days & DAYS_OF_WEEK.THURSDAY) != 0); }

            if (day == DayOfWeek.Friday)
            { return ((_days & DAYS_OF_WEEK.FRIDAY) != 0); }

            if (day == DayOfWeek.Saturday)
            { return ((_days & DAYS_OF_WEEK.SATURDAY) != 0); }

            return (_days == DAYS_OF_WEEK.NONEDAY);
        }

        public override DateTime NextExecution(DateTime lastExecution)
        {
            // With no day selected the maximum calendar date is returned, so HasExpired never
            // becomes true for this schedule.
            if (_days == DAYS_OF_WEEK.NONEDAY)
            {
                return CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime;
            }

            var now = DateTime.Now;
            // Starting from today rather than from lastExecution lets the first run happen today
            // while lastExecution is still the minimum date.
            var nextExecution = new DateTime(now.Year, now.Month, now.Day, _hour, _minute, _second);

            // Example: days MONDAY | FRIDAY at 09:00, last run Wednesday 10:00, now Wednesday
            // 10:00:03. Wednesday 09:00 is before the last run and Thursday is not selected, so
            // Friday 09:00 is returned.
            while (nextExecution.CompareTo(lastExecution) < 0 || !CompatibleDay(nextExecution.DayOfWeek))
            {
                nextExecution = nextExecution.AddDays(1);
            }

            return nextExecution;
        }
    }
}
