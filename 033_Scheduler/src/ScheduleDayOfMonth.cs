using System;
using System.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base;

namespace Scheduler
{
    public class ScheduleDayOfMonth : ScheduleInfoBase
    {
        #region Properties

        private int _day;
        [XmlAttribute]
        public int ScheduledDay
        {
            get { return _day; }
            set { _day = value; }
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

        public ScheduleDayOfMonth()
            : base(ScheduleTypes.DAY_OF_MONTH)
        { }

        public ScheduleDayOfMonth(int day, int hour, int minute, int second)
            : this()
        {
            _day = day;
            _hour = hour;
            _minute = minute;
            _second = second;
        }

        #endregion

        /// <summary>
        /// Starts from this month's scheduled day and moves forward a month at a time until it is
        /// not before the last run.
        /// </summary>
        public override DateTime NextExecution(DateTime lastExecution)
        {
            int year;
            int month;

            var now = DateTime.Now;
            year = now.Year;
            month = DateTime.Now.Month;

            var nextExecution = At(year, month);

            while (nextExecution.CompareTo(lastExecution) < 0)
            {
                // The day is clamped again for each month, so a day 31 run on the 28th in February
                // is back on the 31st in March.
                var nextMonth = new DateTime(nextExecution.Year, nextExecution.Month, 1).AddMonths(1);
                nextExecution = At(nextMonth.Year, nextMonth.Month);
            }

            return nextExecution;
        }

        /// <summary>
        /// The scheduled day and time in the given month. The day is clamped to 1 and to the
        /// month's length, so day 31 in a 30-day month runs on the 30th.
        /// </summary>
        private DateTime At(int year, int month)
        {
            int day = Math.Min(Math.Max(_day, 1), DateTime.DaysInMonth(year, month));
            return new DateTime(year, month, day, _hour, _minute, _second);
        }
    }
}
