/*
 * Computes the next daily run at a fixed hour, minute and second by taking today's date at that
 * time and adding days until it is not before the last execution.
 */
using System;
using System.Xml.Serialization;
using Prism.Runtime.Base;

namespace Scheduler
{
    public class ScheduleHourOfDay : ScheduleInfoBase
    {
        #region Properties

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

        public ScheduleHourOfDay()
            : base(ScheduleTypes.HOUR_OF_DAY)
        { }

        public ScheduleHourOfDay(int hour, int minute, int second)
            : this()
        {
            _hour = hour;
            _minute = minute;
            _second = second;
        }
        #endregion

        public override DateTime NextExecution(DateTime lastExecution)
        {
            var now = DateTime.Now;
            // The DateTime constructor throws ArgumentOutOfRangeException unless hour is 0 to 23
            // and minute and second are 0 to 59.
            var nextExecution = new DateTime(now.Year, now.Month, now.Day, _hour, _minute, _second);

            // Example: 14:30:00 with a last run today at 14:30:02 moves to tomorrow at 14:30:00. A
            // last run at the minimum date keeps today's time even if it has already passed.
            while (nextExecution.CompareTo(lastExecution) < 0)
            {
                nextExecution = nextExecution.AddDays(1);
            }

            return nextExecution;
        }
    }
}
