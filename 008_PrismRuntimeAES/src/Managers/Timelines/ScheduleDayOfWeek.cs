/*
 * Holds a weekly schedule: a set of weekdays as bit flags plus a time of day, and finds the next
 * run at or after a given last run. NextExecution walks forward one day at a time from today at
 * the scheduled time, checking each date against the flags through CompatibleDay. An empty set
 * returns the calendar's latest date at once. ReadScheduleInfo accepts the days as a number or as
 * flag names, and WriteScheduleInfo writes them as names.
 */
using System;
using System.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.AES.Managers.Timelines
{
    public class ScheduleDayOfWeek : ScheduleInfoBase
    {
        /// <summary>
        /// Each weekday owns one bit, so any combination fits in one value. MONDAY | FRIDAY is
        /// 0x22, and its ToString is "MONDAY, FRIDAY".
        /// </summary>
        [Flags]
        public enum DAYS_OF_WEEK
        {
            NONEDAY = 0,
            SUNDAY = 0x1,
            MONDAY = 0x2,
            TUESDAY = 0x4,
            WEDNESDAY = 0x8,
            THURSDAY = 0x10,
            FRIDAY = 0x20,
            SATURDAY = 0x40
        };

        protected const string _xmlScheduledDays = "ScheduledDays";
        protected const string _xmlScheduledHour = "ScheduledHour";
        protected const string _xmlScheduledMinute = "ScheduledMinute";
        protected const string _xmlScheduledSecond = "ScheduledSecond";

        private DAYS_OF_WEEK _days;
        private int _hour;
        private int _minute;
        private int _second;

        public ScheduleDayOfWeek(DAYS_OF_WEEK days, int hour, int minute, int second)
        {
            _days = days;
            _hour = hour;
            _minute = minute;
            _second = second;
        }

        public DAYS_OF_WEEK Days { get { return _days; } set { _days = value; } }
        public int Hour { get { return _hour; } set { _hour = value; } }
        public int Minute { get { return _minute; } set { _minute = value; } }
        public int Second { get { return _second; } set { _second = value; } }

        /// <summary>
        /// Tests the bit for the given DateTime weekday. The line after the switch is reached only
        /// for a value outside Sunday–Saturday, and it then matches only when no day is set.
        /// </summary>
        private bool CompatibleDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return ((_days & DAYS_OF_WEEK.SUNDAY) != 0);
                case DayOfWeek.Monday:
                    return ((_days & DAYS_OF_WEEK.MONDAY) != 0);
                case DayOfWeek.Tuesday:
                    return ((_days & DAYS_OF_WEEK.TUESDAY) != 0);
                case DayOfWeek.Wednesday:
                    return ((_days & DAYS_OF_WEEK.WEDNESDAY) != 0);
                case DayOfWeek.Thursday:
                    return ((_days & DAYS_OF_WEEK.THURSDAY) != 0);
                case DayOfWeek.Friday:
                    return ((_days & DAYS_OF_WEEK.FRIDAY) != 0);
                case DayOfWeek.Saturday:
                    return ((_days & DAYS_OF_WEEK.SATURDAY) != 0);
            }
            return (_days == DAYS_OF_WEEK.NONEDAY);
        }

        public override DateTime NextExecution(DateTime lastExecution)
        {
            // With no day set, no date could satisfy CompatibleDay in the loop below, so a fixed
            // far-future date is returned instead.
            if (_days == DAYS_OF_WEEK.NONEDAY)
            {
                return System.Globalization.CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime.Date;
            }

            DateTime now = DateTime.Now;
            // Hour, minute and second must be valid clock values, or this constructor throws
            // ArgumentOutOfRangeException.
            DateTime nextExecTime = new DateTime(now.Year, now.Month, now.Day, _hour, _minute, _second);
            // Example: days MONDAY | FRIDAY at 09:00, today is Wednesday, lastExecution is
            // Wednesday 09:00:30. Wednesday 09:00 is earlier than lastExecution and Thursday is
            // not flagged, so Friday 09:00 is returned. If lastExecution is long past and today is
            // flagged, today's time is returned even when it has already gone by.
            for (; (nextExecTime.CompareTo(lastExecution) < 0 || !CompatibleDay(nextExecTime.DayOfWeek)); nextExecTime = nextExecTime.AddDays(1)) ;

            return nextExecTime;
        }

        public override ScheduleInfoBase Clone()
        {
            return (ScheduleDayOfWeek)MemberwiseClone();
        }

        #region IOS

        public override void ReadScheduleInfo(System.Xml.XmlReader reader)
        {
            if (!reader.MoveToAttribute(_xmlScheduledDays))
            {
                throw new DeserializationException("Expecting ScheduledDays");
            }
            // A plain number is cast to the flags, with negatives raised to 0, meaning no days.
            // Other text goes to Enum.Parse, which accepts the comma-separated names that
            // WriteScheduleInfo writes. Any exception here is swallowed, so _days keeps its
            // previous value, while hour, minute and second below are still required.
            try
            {
                string numberOrName = reader.Value;
                int number = 0;
                if (int.TryParse(numberOrName, out number))
                {
                    number = Math.Max(0, number);
                    _days = (DAYS_OF_WEEK)number;
                }
                else
                {
                    _days = (DAYS_OF_WEEK)System.Enum.Parse(typeof(DAYS_OF_WEEK), numberOrName);
                }
            }
            catch
            {
            }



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
            writer.WriteAttributeString(_xmlScheduleInfoType, ScheduleTypes.DAYS_OF_WEEK.ToString());

            // Writes flag names such as "MONDAY, FRIDAY". Bits with no name come out as a number,
            // which the number branch of ReadScheduleInfo accepts.
            writer.WriteAttributeString(_xmlScheduledDays, _days.ToString());
            writer.WriteAttributeString(_xmlScheduledHour, _hour.ToString());
            writer.WriteAttributeString(_xmlScheduledMinute, _minute.ToString());
            writer.WriteAttributeString(_xmlScheduledSecond, _second.ToString());
        }

        #endregion
    }
}
