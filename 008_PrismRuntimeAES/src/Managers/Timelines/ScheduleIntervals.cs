/*
 * Holds a repeating interval of days, hours, minutes and seconds, and computes the next run by
 * adding it to the last run. Unlike the other kinds it never reads the clock, so the result
 * depends only on lastExecution. The read and write methods map the four parts to XML attributes,
 * and days are optional on read.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.AES.Managers.Timelines
{
    public class ScheduleIntervals : ScheduleInfoBase
    {
        protected const string _xmlScheduledDays = "ScheduledDays";
        protected const string _xmlScheduledHour = "ScheduledHour";
        protected const string _xmlScheduledMinute = "ScheduledMinute";
        protected const string _xmlScheduledSecond = "ScheduledSecond";

        /// <summary>
        /// A schedule saved without the days attribute keeps the value set at construction when
        /// read.
        /// </summary>
        private int _days = 0;
        private int _hour = 0;
        private int _minute = 0;
        private int _second = 0;

        public ScheduleIntervals(int dayIntervals, int hourIntervals, int minuteIntervals, int secondIntervals)
        {
            _days = dayIntervals;
            _hour = hourIntervals;
            _minute = minuteIntervals;
            _second = secondIntervals;
        }

        public int Days { get { return _days; } set { _days = value; } }
        public int Hour { get { return _hour; } set { _hour = value; } }
        public int Minute { get { return _minute; } set { _minute = value; } }
        public int Second { get { return _second; } set { _second = value; } }

        public override DateTime NextExecution(DateTime lastExecution)
        {
            // Each part is added on its own, so the values need not be normalized: 0 days, 1 hour
            // and 90 minutes after 10:00 gives 12:30. When all parts are zero, lastExecution
            // itself is returned, and negative parts move the time earlier.
            return lastExecution.AddDays(_days).AddHours(_hour).AddMinutes(_minute).AddSeconds(_second);
        }

        #region Clone

        public override ScheduleInfoBase Clone()
        {
            return (ScheduleIntervals)MemberwiseClone();
        }

        #endregion

        #region IOS

        public override void ReadScheduleInfo(System.Xml.XmlReader reader)
        {
            // Only ScheduledDays may be absent. The other three throw DeserializationException
            // when missing, and Int32.Parse throws on non-numeric text.
            if (reader.MoveToAttribute(_xmlScheduledDays))
            {
                _days = Int32.Parse(reader.Value);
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
            // GetScheduleObject matches this INTERVALS type name, and that factory's default
            // interval is 0, 0, 1, 0, which is one minute.
            writer.WriteAttributeString(_xmlScheduleInfoType, ScheduleTypes.INTERVALS.ToString());

            writer.WriteAttributeString(_xmlScheduledDays, _days.ToString());
            writer.WriteAttributeString(_xmlScheduledHour, _hour.ToString());
            writer.WriteAttributeString(_xmlScheduledMinute, _minute.ToString());
            writer.WriteAttributeString(_xmlScheduledSecond, _second.ToString());
        }

        #endregion
    }
}
