/*
 * Holds a daily schedule at a fixed hour, minute and second, and finds the next run at or after a
 * given last run. NextExecution starts from today at that time and adds whole days. The read and
 * write methods map the three fields to XML attributes, and the ScheduleInfoType attribute names
 * this class.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.AES.Managers.Timelines
{
    public class ScheduleHourOfDay : ScheduleInfoBase
    {
        protected const string _xmlScheduledHour = "ScheduledHour";
        protected const string _xmlScheduledMinute = "ScheduledMinute";
        protected const string _xmlScheduledSecond = "ScheduledSecond";

        private int _hour;
        private int _minute;
        private int _second;

        public ScheduleHourOfDay(int hour, int minute, int second)
        {
            _hour = hour;
            _minute = minute;
            _second = second;
        }

        public int Hour { get { return _hour; } set { _hour = value; } }
        public int Minute { get { return _minute; } set { _minute = value; } }
        public int Second { get { return _second; } set { _second = value; } }

        public override DateTime NextExecution(DateTime lastExecution)
        {
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;

            // Example: time 08:30:00, lastExecution today at 08:30:05. Today at 08:30 is earlier,
            // so the loop adds one day and returns tomorrow at 08:30. An hour outside 0–23, or a
            // minute or second outside 0–59, makes this constructor throw.
            DateTime nextExecTime = new DateTime(year, month, day, _hour, _minute, _second);
            for (; (nextExecTime.CompareTo(lastExecution) < 0); nextExecTime = nextExecTime.AddDays(1)) ;

            return nextExecTime;
        }


        #region Clone

        public override ScheduleInfoBase Clone()
        {
            return (ScheduleHourOfDay)MemberwiseClone();
        }

        #endregion

        #region IOS

        /// <summary>
        /// Attributes are found by name in any order. A missing one throws
        /// DeserializationException, and non-numeric text makes Int32.Parse throw.
        /// </summary>
        public override void ReadScheduleInfo(System.Xml.XmlReader reader)
        {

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
            // GetScheduleObject matches this type name to create this class when reading back.
            writer.WriteAttributeString(_xmlScheduleInfoType, ScheduleTypes.HOUR_OF_DAY.ToString());

            writer.WriteAttributeString(_xmlScheduledHour, _hour.ToString());
            writer.WriteAttributeString(_xmlScheduledMinute, _minute.ToString());
            writer.WriteAttributeString(_xmlScheduledSecond, _second.ToString());
        }

        #endregion
    }
}
