/*
 * Base for the schedule kinds. It owns the Enabled flag and declares the hooks each kind fills in:
 * NextExecution, Clone, and the XML read and write. Serialize and Deserialize handle the enabled
 * attribute, then pass the same writer or reader to the derived WriteScheduleInfo or
 * ReadScheduleInfo. Reading back takes two steps: GetScheduleObject picks the kind from the
 * ScheduleInfoType attribute and builds it with defaults, then Deserialize overwrites those
 * defaults from the attributes.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Runtime.AES.Managers.Timelines
{
    public abstract class ScheduleInfoBase
    {
        /// <summary>
        /// These names are the exact text stored in the ScheduleInfoType attribute. DISABLED has no
        /// class, and both factories return null for it.
        /// </summary>
        public enum ScheduleTypes
        {
            INTERVALS = 0,
            DAY_OF_MONTH,
            DAYS_OF_WEEK,
            HOUR_OF_DAY,
            DISABLED
        };

        protected const string _xmlScheduleInfoType = "ScheduleInfoType";
        protected const string _xmlScheduleInfoEnabled = "ScheduleInfoEnabled";

        private const string _xmlEnabledDisplayText = "T";
        private const string _xmlDisabledDisplayText = "F";

        private const string _xmlScheduleInfoCaption = "ScheduleInfoCaption";

        /// <summary>
        /// Starts false, so a newly built schedule stays off until enabled. TimedActionBase.Enabled
        /// also requires this flag to be true.
        /// </summary>
        private bool _enabled = false;

        public bool Enabled { get { return _enabled; } set { _enabled = value; } }

        private string GetXmlDisplayText(bool enabled)
        {
            return ((enabled == true) ? _xmlEnabledDisplayText : _xmlDisabledDisplayText);
        }
        
        private bool IsXmlDisplaysEnabled(string xmlDisplayedText)
        {
            // The comparison ignores case, so "T" or "t" enables and any other text disables.
            return xmlDisplayedText.Equals(_xmlEnabledDisplayText, StringComparison.InvariantCultureIgnoreCase);
        }

        public virtual void Deserialize(System.Xml.XmlReader reader)
        {
            //enabled
            if (reader.MoveToAttribute(_xmlScheduleInfoEnabled))
            {
                // A missing attribute leaves _enabled unchanged, which is false for an object
                // fresh from GetScheduleObject.
                _enabled = IsXmlDisplaysEnabled(reader.Value);
            }

            //Call read derived action
            ReadScheduleInfo(reader);
        }

        public virtual void Serialize(System.Xml.XmlWriter writer)
        {
            //enabled
            writer.WriteAttributeString(_xmlScheduleInfoEnabled, GetXmlDisplayText(_enabled));

            //Call Write derived action
            WriteScheduleInfo(writer);
        }

        /// <summary>
        /// Creates an instance of an object that is derived from this class. It returns the reflected type as specified
        /// in the reader's attribute.
        /// </summary>
        /// <param name="reader">Holds Attribute for derived type</param>
        /// <returns></returns>
        public static ScheduleInfoBase GetScheduleObject(System.Xml.XmlReader reader)
        {
            // Without the type attribute nothing can be built, so null is returned;
            // ReadActionScheduleInfo in TimedActionBase then stores a null schedule.
            if (!reader.MoveToAttribute(_xmlScheduleInfoType))
            {
                return null;
            }

            string strType = reader.Value;
            // The match is exact and case-sensitive. Unknown text and DISABLED fall through to
            // null.
            if (strType.Equals(ScheduleTypes.DAY_OF_MONTH.ToString()))
                return GetScheduleObject(ScheduleTypes.DAY_OF_MONTH);
            if (strType.Equals(ScheduleTypes.DAYS_OF_WEEK.ToString()))
                return GetScheduleObject(ScheduleTypes.DAYS_OF_WEEK);
            if (strType.Equals(ScheduleTypes.HOUR_OF_DAY.ToString()))
                return GetScheduleObject(ScheduleTypes.HOUR_OF_DAY);
            if (strType.Equals(ScheduleTypes.INTERVALS.ToString()))
                return GetScheduleObject(ScheduleTypes.INTERVALS);

            return null;
        }

        /// <summary>
        /// Create an object of a type of derived from this class. The created object is created with default parameters.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ScheduleInfoBase GetScheduleObject(ScheduleTypes type)
        {
            // Defaults: the day-of-month, weekly and daily kinds take the current day and time
            // (weekly on Monday only), and intervals repeat every minute.
            DateTime now = DateTime.Now;
            switch (type)
            {
                case ScheduleTypes.DAY_OF_MONTH:
                    return new ScheduleDayOfMonth(now.Day, now.Hour, now.Minute, now.Second);
                case ScheduleTypes.DAYS_OF_WEEK:
                    return new ScheduleDayOfWeek(ScheduleDayOfWeek.DAYS_OF_WEEK.MONDAY, now.Hour, now.Minute, now.Second);
                case ScheduleTypes.HOUR_OF_DAY:
                    return new ScheduleHourOfDay(now.Hour, now.Minute, now.Second);
                case ScheduleTypes.INTERVALS:
                    return new ScheduleIntervals(0, 0, 1, 0);
            }

            return null;
        }

        public abstract ScheduleInfoBase Clone();

        public abstract DateTime NextExecution(DateTime lastExecution);

        public abstract void ReadScheduleInfo(System.Xml.XmlReader reader);

        public abstract void WriteScheduleInfo(System.Xml.XmlWriter writer);
    }
}
