/*
 * Holds a monthly schedule made of a day of the month and a time of day, and turns it into the
 * next run at or after a given last run. NextExecution starts in the current month and moves
 * forward one month at a time, using At to build each candidate date. ReadScheduleInfo and
 * WriteScheduleInfo map the four fields to XML attributes. The ScheduleInfoType attribute that
 * WriteScheduleInfo writes lets ScheduleInfoBase.GetScheduleObject rebuild this class.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.AES.Managers.Timelines
{
    public class ScheduleDayOfMonth : ScheduleInfoBase
    {
        protected const string _xmlScheduledDay = "ScheduledDay";
        protected const string _xmlScheduledHour = "ScheduledHour";
        protected const string _xmlScheduledMinute = "ScheduledMinute";
        protected const string _xmlScheduledSecond = "ScheduledSecond";

        /// <summary>
        /// The fields are stored unchecked. At clamps the day, but an hour outside 0–23, or a
        /// minute or second outside 0–59, makes the DateTime constructor in At throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private int _day;
        private int _hour;
        private int _minute;
        private int _second;

        public ScheduleDayOfMonth(int day, int hour, int minute, int second)
        {
            _day = day;
            _hour = hour;
            _minute = minute;
            _second = second;
        }

        public int Day { get { return _day; } set { _day = value; } }
        public int Hour { get { return _hour; } set { _hour = value; } }
        public int Minute { get { return _minute; } set { _minute = value; } }
        public int Second { get { return _second; } set { _second = value; } }

        public override DateTime NextExecution(DateTime lastExecution)
        {
            // Year and month come from the clock, not from lastExecution, so no result falls
            // before the current month.
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            // Example: day 31 at 06:00, now in April, lastExecution 30 April 06:00:05. At gives 30
            // April 06:00, which is earlier than lastExecution, so the loop moves on to 31 May
            // 06:00.
            DateTime nextExecTime = At(year, month);
            // Steps a month at a time until not earlier than lastExecution. The day is clamped to
            // each month's own length, so the 31st falls on the 30th only in 30-day months.
            // A lastExecution far in the past returns the current month's date at once.
            while (nextExecTime.CompareTo(lastExecution) < 0)
            {
                // Only the year and month of nextMonth are used; At supplies the day.
                DateTime nextMonth = new DateTime(nextExecTime.Year, nextExecTime.Month, 1).AddMonths(1);
                nextExecTime = At(nextMonth.Year, nextMonth.Month);
            }

            return nextExecTime;
        }

        /// <summary>
        /// The scheduled day and time in the given month. The day is clamped to 1 and to the
        /// month's length, so it is valid in every month.
        /// </summary>
        private DateTime At(int year, int month)
        {
            int day = Math.Min(Math.Max(_day, 1), DateTime.DaysInMonth(year, month));
            return new DateTime(year, month, day, _hour, _minute, _second);
        }

        #region Clone

        public override ScheduleInfoBase Clone()
        {
            // MemberwiseClone copies the four int fields and the inherited Enabled flag, so the
            // copy can be changed without touching this schedule.
            return (ScheduleDayOfMonth)MemberwiseClone();
        }

        #endregion

        #region IOS

        /// <summary>
        /// Each attribute is found by name, so their order in the XML does not matter. A missing
        /// attribute throws DeserializationException, and non-numeric text makes Int32.Parse throw.
        /// Fields read before a failure keep their new values.
        /// </summary>
        public override void ReadScheduleInfo(System.Xml.XmlReader reader)
        {

            if (!reader.MoveToAttribute(_xmlScheduledDay))
            {
                throw new DeserializationException("Expecting ScheduledDay");
            }
            _day = Int32.Parse(reader.Value);


            if (!reader.MoveToAttribute(_xmlScheduledHour))
            {
                throw new DeserializationException("Expecting ScheduledHour");
            }
            _hour = Int32.Parse(reader.Value);


            if (!reader.MoveToAttribute(_xmlScheduledMinute))
            {
                throw new DeserializationException("Expecting ScheduledMinute");
            }
            _minute = Int32.Parse(reader.Value);


            if (!reader.MoveToAttribute(_xmlScheduledSecond))
            {
                throw new DeserializationException("Expecting ScheduledSecond");
            }
            _second = Int32.Parse(reader.Value);
        }

        public override void WriteScheduleInfo(System.Xml.XmlWriter writer)
        {
            // This type name is the text GetScheduleObject compares against to choose this class
            // when reading.
            writer.WriteAttributeString(_xmlScheduleInfoType, ScheduleTypes.DAY_OF_MONTH.ToString());

            writer.WriteAttributeString(_xmlScheduledDay, _day.ToString());
            writer.WriteAttributeString(_xmlScheduledHour, _hour.ToString());
            writer.WriteAttributeString(_xmlScheduledMinute, _minute.ToString());
            writer.WriteAttributeString(_xmlScheduledSecond, _second.ToString());
        }

        #endregion
    }
}
