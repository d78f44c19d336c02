/*
 * Base for a persisted scheduled action identified by a key. The attached schedule turns the last
 * execution time into NextExecutionTime, and HasExpired compares that with the clock. Execute and
 * SimulateExecution both take the per-action lock with Monitor.TryEnter, so a call made while
 * another call holds it returns at once without doing anything. Subclasses supply ExecutionBody
 * and ExecutionFinished, and LoadXml and GetXml round-trip the action and its schedule attributes
 * on one element.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using System.Globalization;

namespace Scheduler
{
    public abstract class TimedActionBase : XmlAble
    {
        #region Constants

        public const string TYPE_ATT = "type";
        public const string KEY_ATT = "key";

        #endregion

        public enum Result
        {
            FAIL,
            SUCCESS
        }

        /// <summary>
        /// Set only by the constructors; TimedActions and Timeline use it as the dictionary key.
        /// </summary>
        protected string _key;

        #region Properties

        public string Key
        {
            get { return _key; }
        }
        
        /// <summary>
        /// Correspond to the assembly property of the action.
        /// </summary>
        public string assembly { get; set; }

        /// <summary>
        /// Indicate which action to execute
        /// </summary>
        public string type { get; set; }

        protected ScheduleInfoBase _scheduleInfo;
        /// <summary>
        /// Property that defines when an action takes place
        /// </summary>
        public virtual ScheduleInfoBase ScheduleInfo
        {
            get { return _scheduleInfo; }
            set { _scheduleInfo = value; }
        }

        protected object _lock = new object();
        /// <summary>
        /// Starts at the calendar's minimum date, so day-based schedules begin from today's slot,
        /// which counts as expired if its time has already passed.
        /// </summary>
        protected DateTime _lastExecutionTime = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
        public DateTime LastExecutionTime
        {
            get { return _lastExecutionTime; }
            set { _lastExecutionTime = value; }
        }

        public DateTime NextExecutionTime
        {
            get 
            {
                // Without a schedule the maximum date is returned, so HasExpired stays false.
                if (_scheduleInfo == null)
                {
                    return CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime;
                }

                return _scheduleInfo.NextExecution(_lastExecutionTime); 
            }

        }

        protected bool _isRunning;
        public bool IsRunning {
            get { return _isRunning; }
            set { _isRunning = value; }
        }

        /// <summary>
        /// Returns whether the action's execution should run now or not.
        /// </summary>
        public bool HasExpired
        {
            get { return (NextExecutionTime <= DateTime.Now); }
        }

        #endregion

        #region Constructors

        public TimedActionBase(string key)
            : this(key, CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime)
        { }
        public TimedActionBase(string key, DateTime lastExecutionTime)
        {
            _key = key;
            _lastExecutionTime = lastExecutionTime;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Example: at 10:15:42.500 this gives 10:16:00.500; only whole seconds are removed, not
        /// milliseconds.
        /// </summary>
        protected DateTime GetTimeOfNextRoundMinute()
        {
            var now = DateTime.Now;
            return now.AddMinutes(1).AddSeconds(-now.Second);
        }

        /// <summary>
        /// Example: at 10:15:42.500 this gives 10:15:00.500.
        /// </summary>
        protected DateTime GetTimeOfLastRoundMinute()
        {
            var now = DateTime.Now;
            return now.AddSeconds(-now.Second);
        }

        /// <summary>
        /// Records a run at the current time without calling ExecutionBody, then reports success
        /// through ExecutionFinished. If the lock is held elsewhere, nothing happens.
        /// </summary>
        public void SimulateExecution()
        {
            if (Monitor.TryEnter(_lock))
            {
                try
                {
                    _isRunning = true;

                    _lastExecutionTime = DateTime.Now;

                    _isRunning = false;
                }
                catch (Exception ex)
                {
                    //error while executing
                    Logger.Instance.AppendException(ex, this.GetType().Name + ".SimulateExecution");
                }
                finally
                {
                    ExecutionFinished(true);
                    Monitor.Exit(_lock);
                }
            }
        }

        public void Execute()
        {
            if (Monitor.TryEnter(_lock))
            {
                // Stays false unless ExecutionBody returns normally, and the last execution time
                // moves only then, so a failing action stays expired and later checks pick it up
                // again.
                var success = false;
                try
                {
                    // Already running? Abort.
                    if (_isRunning) return;

                    // The early return above still runs the finally block, which calls
                    // ExecutionFinished(false) and clears _isRunning.
                    _isRunning = true;

                    ExecutionBody();

                    success = true;
                    _lastExecutionTime = DateTime.Now;
                }
                catch (Exception ex)
                {
                    //error while executing
                    Logger.Instance.AppendException(ex, this.GetType().Name + ".Execute");
                }
                finally
                {
                    // ExecutionFinished runs before _isRunning is cleared, so IsRunning is still
                    // true inside it; the lock is released last.
                    ExecutionFinished(success);
                    _isRunning = false;
                    Monitor.Exit(_lock);
                }
            }
        }

        protected abstract void ExecutionBody();
        protected abstract void ExecutionFinished(bool executedSuccessfully);

        #endregion

        #region Xml Persistence

        public override void LoadXml(XElement element)
        {
            // The assembly, type and LET attributes are required: a missing one makes Attribute
            // return null, and reading Value then throws NullReferenceException. LET holds the
            // last execution time as ticks.
            this.assembly = element.Attribute("assembly").Value;
            this.type = element.Attribute(TYPE_ATT).Value; 

            this.LastExecutionTime = new DateTime(long.Parse(element.Attribute("LET").Value, CommonConstants.Serialization_Culture));
            // The explicit string conversion yields null when the attribute is absent, which
            // matches no case below and leaves ScheduleInfo as it was.
            var classString = (string)element.Attribute("ScheduleInfoType");

            switch (classString)
            {
                case "INTERVALS":
                    this.ScheduleInfo = new ScheduleIntervals();
                    // Interval schedules restart from the load time, so the first run after
                    // loading comes one full interval later.
                    this.LastExecutionTime = DateTime.Now; // Avoid a loop on the same action
                    break;
                case "DAYS_OF_WEEK":
                    this.ScheduleInfo = new ScheduleDayOfWeek();
                    break;
                case "HOUR_OF_DAY":
                    this.ScheduleInfo = new ScheduleHourOfDay();
                    break;
                case "DAY_OF_MONTH":
                    this.ScheduleInfo = new ScheduleDayOfMonth();
                    break;
            }

            if (this.ScheduleInfo != null)
            {
                // The schedule reads its own settings from the same element that holds the action
                // attributes.
                ScheduleInfo.LoadXml(element);
            }
        }

        public override XElement GetXml()
        {
            var element = new XElement("TimedAction");
            element.Add(new XAttribute("assembly", this.assembly));
            element.Add(new XAttribute(TYPE_ATT, this.type));
            element.Add(new XAttribute("ScheduleInfoEnabled", "T"));
            element.Add(new XAttribute("LET", LastExecutionTime.Ticks.ToString(CommonConstants.Serialization_Culture)));

            // Ajout des propriétées du schedule
            if (this.ScheduleInfo != null)
            {
                // Schedule attributes are copied onto the action element, except those named
                // assembly or type, because adding an attribute name that is already present
                // throws InvalidOperationException. The ScheduleInfoType copied here is what
                // LoadXml reads back.
                element.Add(from a in ScheduleInfo.GetXml().Attributes()
                            where a.Name != "assembly" && a.Name != TYPE_ATT
                            select new XAttribute(a));
            }

            return element;
        } 

        #endregion
    }
}
