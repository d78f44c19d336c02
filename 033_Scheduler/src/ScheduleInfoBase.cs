/*
 * Base for the schedule kinds: each subclass passes its ScheduleTypes value to this constructor
 * and implements NextExecution from the last execution time.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace Scheduler
{
    public abstract class ScheduleInfoBase : XmlAble
    {
        public enum ScheduleTypes
        {
            INTERVALS = 0,
            DAY_OF_MONTH = 1,
            DAYS_OF_WEEK = 2,
            HOUR_OF_DAY = 3,
            DISABLED = 4
        }

        #region Constants

        protected const string _xmlScheduleInfoType = "ScheduleInfoType";

        #endregion

        #region Property

        public ScheduleTypes ScheduleInfoType { get; private set; }

        #endregion

        #region Constructor

        protected ScheduleInfoBase(ScheduleTypes type)
        {
            ScheduleInfoType = type;
        }

        #endregion

        public abstract DateTime NextExecution(DateTime lastExecution);

        public override XElement GetXml()
        {
            var e = base.GetXml();
            // The enum name written here, such as HOUR_OF_DAY, is what TimedActionBase.LoadXml
            // switches on to pick the subclass. A name outside that switch, such as DISABLED,
            // makes LoadXml create no schedule.
            e.Add(new XAttribute(_xmlScheduleInfoType, ScheduleInfoType.ToString()));
            return e;
        }
    }
}
