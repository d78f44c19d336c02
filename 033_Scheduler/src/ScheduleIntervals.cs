/*
 * Schedules a repeating run a fixed span after the last execution, the span being built from day,
 * hour, minute and second counts.
 */
using System;
using System.Xml.Serialization;
using Prism.Runtime.Base;

namespace Scheduler
{
    public class ScheduleIntervals : ScheduleInfoBase
    {
        #region Properties

        private int _days;
        [XmlAttribute]
        public int ScheduledDay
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

        public ScheduleIntervals()
            : base(ScheduleTypes.INTERVALS)
        { }

        public ScheduleIntervals(int dayIntervals, int hourIntervals, int minuteIntervals, int secondIntervals)
            : this()
        {
            _days = dayIntervals;
            _hour = hourIntervals;
            _minute = minuteIntervals;
            _second = secondIntervals;
        }

        #endregion

        /// <summary>
        /// This ignores the current time. Example: 0 days, 1 hour and 30 minutes after a last run
        /// at 10:00 gives 11:30. All-zero counts return lastExecution itself, so the action is
        /// expired once that moment has passed, and negative counts move the result earlier.
        /// </summary>
        public override DateTime NextExecution(DateTime lastExecution)
        {            
            var timespan = lastExecution.AddDays(_days);
            timespan = timespan.AddHours(_hour);
            timespan = timespan.AddMinutes(_minute);
            timespan = timespan.AddSeconds(_second);
            return timespan;
        }
    }
}
