using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

//TIMED ACTION ===========================================
//This object is an abstract base for all timed actions. Timed actions are scheduled based actions to peform.
//Notes:
//Execute - is used to allow the derived class to perform its execution.
//LastExecutionTime gets set to the time of a successful execution.

namespace Prism.Runtime.AES.Managers.Timelines
{
    /// <summary>
    /// Base for scheduled jobs: tracks the last successful run and a reentrancy flag, and asks its
    /// schedule for the next due time.
    /// </summary>
    public abstract class TimedActionBase : XmlAble
    {
        public enum Result
        {
            FAIL = 0,
            SUCCESS,
            // A run that was carried out (a scheduled refresh): its execution time is recorded.
            Active = SUCCESS
        }

        protected const string _xmlTimedActionRoot = "TimedAction";
        protected const string _xmlTimedActionLastExecutionTime = "LET";

        protected Environment _env;
        protected string _uniqueId;
        protected ScheduleInfoBase _scheduleInfo;

        /// <summary>
        /// Replaced straight away in the constructor; this default only stands if the constructor
        /// chain is bypassed.
        /// </summary>
        protected DateTime _lastExecutionTime = System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date;
        protected bool _isRunning = false;



        /// <summary>
        /// Seconds before the due time at which TimedActions starts the countdown.
        /// </summary>
        protected const int CountdownDefault = 10;
        protected int _countdown = CountdownDefault;
        protected bool _isCountdownStarted = false;

        public TimedActionBase(Environment env)
        {
            _env = env;
            // A new GUID is the key in TimedActions, so every instance is distinct even with
            // identical settings.
            _uniqueId = Guid.NewGuid().ToString();

            //Start by default execution which really never happens (in one use, but in the PipelineManager, it represents on startup)
            //this is simply to prevent the use of first time check
            _lastExecutionTime = GetTimeOfLastRoundMinute();
        }
        /// <summary>
        /// Throws when scheduleInfo is null; the single-argument constructor leaves it null, so
        /// NextExecutionTime is the maximum date and Enabled is false.
        /// </summary>
        public TimedActionBase(Environment env, ScheduleInfoBase scheduleInfo)
            : this(env)
        {
            PrismNullArgumentException.VerifyNotNull(scheduleInfo, "scheduleInfo");
            _scheduleInfo = scheduleInfo;
        }

        public Environment Environment { get { return _env; } internal set { _env = value; } }
        public string UniqueID { get { return _uniqueId; } }
        public ScheduleInfoBase ScheduleInfo { get { return _scheduleInfo; } set { _scheduleInfo = value; } }
        public DateTime LastExecutionTime { get { return _lastExecutionTime; } set { _lastExecutionTime = value; } }
        public DateTime NextExecutionTime
        {
            get
            {
                if (_scheduleInfo == null)
                {
                    // Without a schedule the job is never due.
                    return System.Globalization.CultureInfo.CurrentCulture.Calendar.MaxSupportedDateTime.Date;
                }
                return _scheduleInfo.NextExecution(_lastExecutionTime);
            }
        }
        public bool IsRunning { get { return _isRunning; } set { _isRunning = value; } }
        /// <summary>
        /// Due once the next run is at or before now.
        /// </summary>
        public bool HasExpired { get { return (NextExecutionTime.CompareTo(DateTime.Now) <= 0); } }
        public bool Enabled { get { return ((_scheduleInfo != null) && (_scheduleInfo.Enabled == true)); } }

        public int Countdown { get { return _countdown; } set { _countdown = value; } }
        public bool IsCountdownStarted { get { return _isCountdownStarted; } set { _isCountdownStarted = value; } }

        //return time starting one round up to the next round minute
        //used for Execution body to retriee files on start up only
        protected DateTime GetTimeOfNextRoundMinute()
        {
            DateTime t = DateTime.Now;
            // Example: 10:15:42 gives 10:16:00, the start of the next whole minute.
            return t.AddMinutes(1).AddSeconds(-t.Second);
        }
        //return time starting where not seconds are available
        //this is so that initial startup of the system will allow retrieving of "existing" recorded objects
        protected DateTime GetTimeOfLastRoundMinute()
        {
            DateTime t = DateTime.Now;
            // Example: 10:15:42 gives 10:15:00. Milliseconds are not removed.
            return t.AddSeconds(-t.Second);
        }

        /// <summary>
        /// Runs ExecutionBody once and refuses overlapping calls by returning FAIL while a run is
        /// in progress.
        /// </summary>
        public Result Execute()
        {
            if (_isRunning)
            {
                return Result.FAIL;
            }

            _isRunning = true;

            
            //Derived class body of execution
            Result result;
            try
            {
                result = ExecutionBody();

                //Successful execution.. set it's execution time
                if (result == Result.SUCCESS)
                {
                    // Only a successful run moves the last execution time, so a failed job stays due
                    // and is tried again.
                    _lastExecutionTime = DateTime.Now;
                }
            }
            finally
            {
            
                // These flags are reset whether ExecutionBody returns or throws, so TimedActions
                // can run the action again.
                _isRunning = false;
                _isCountdownStarted = false;
            }

            return result;
            
        }

        public abstract Result ExecutionBody();


        /// <summary>
        /// Called when the countdown window is entered; the base does nothing.
        /// </summary>
        public virtual void CountDown()
        {
        }








        #region IOS

        public virtual void ReadActionAdditionalData(System.Xml.XmlTextReader reader)
        {
        }

        public virtual void WriteActionAdditionalData(System.Xml.XmlTextWriter writer)
        {
        }

        public virtual void Deserialize(System.Xml.XmlTextReader reader)
        {
            //LastExeccutionTime
            //Scheduling Info
            ReadActionLastExecutionTime(reader);
            // Must come after the LET read: the schedule reader uses the same attribute cursor on
            // the element.
            ReadActionScheduleInfo(reader);

            //Call read derived action
            ReadActionAdditionalData(reader);
        }

        public virtual void Serialize(System.Xml.XmlTextWriter writer)
        {
            //START TIMED ACTION
            writer.WriteStartElement(TimedActionBase._xmlTimedActionRoot);

            //ACTION DEFINITION TYPE: Example ActionDefinition type=PrismDatabaseBackup
            System.Reflection.AssemblyName assemblyName = this.GetType().Assembly.GetName();
            writer.WriteAttributeString("assembly", assemblyName.Name);
            writer.WriteAttributeString("type", this.GetType().ToString());

            //ACTION KEY
            WriteActionKey(writer);

            //ACTION LastExecutionTime & ScheduleInfo
            WriteActionLastExecutionTime(writer);
            // WriteActionScheduleInfo tolerates a null schedule.
            WriteActionScheduleInfo(writer);


            //Call Write derived action
            WriteActionAdditionalData(writer);
            //END TIMED ACTION
            writer.WriteEndElement();
        }

        private void ReadActionScheduleInfo(System.Xml.XmlReader reader)
        {
            if (reader == null)
            {
                return;
            }

            _scheduleInfo = ScheduleInfoBase.GetScheduleObject(reader);
            if (_scheduleInfo != null)
            {
                _scheduleInfo.Deserialize(reader);
            }
        }

        private void ReadActionLastExecutionTime(System.Xml.XmlTextReader reader)
        {
            if (!reader.MoveToAttribute(_xmlTimedActionLastExecutionTime))
            {
                throw new DeserializationException("Expecting LET");
            }
            // LET holds DateTime ticks, as WriteActionLastExecutionTime writes it; ticks keep full
            // precision and do not depend on culture.
            _lastExecutionTime = new DateTime(long.Parse(reader.Value));
        }

        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);

            // Here LET goes through GetAttDateTime, the format SetAtt writes in GetXml; this path
            // and the tick format are not interchangeable.
            _lastExecutionTime = root.GetAttDateTime(_xmlTimedActionLastExecutionTime, System.Globalization.CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date);
            using (var reader = root.CreateReader())
            {
                // Read moves the reader onto the root element so its attributes can be reached
                // with MoveToAttribute.
                reader.Read();
                ReadActionScheduleInfo(reader);
            }
        }

        private void WriteActionScheduleInfo(System.Xml.XmlWriter writer)
        {
            if (writer == null || _scheduleInfo == null)
            {
                return;
            }
            _scheduleInfo.Serialize(writer);
        }

        private void WriteActionLastExecutionTime(System.Xml.XmlTextWriter writer)
        {
            writer.WriteAttributeString(_xmlTimedActionLastExecutionTime, _lastExecutionTime.Ticks.ToString());
        }

        private void WriteActionKey(System.Xml.XmlTextWriter writer)
        {
        }

        public override XElement GetXml()
        {
            XElement root = new XElement(_xmlTimedActionRoot);

            //ACTION DEFINITION TYPE: Example ActionDefinition type=PrismDatabaseBackup
            XmlAble.AddXmlAbleAttributes(root, this);

            //ACTION LastExecutionTime & ScheduleInfo
            root.SetAtt(_xmlTimedActionLastExecutionTime, _lastExecutionTime);
            // The schedule attributes are written onto the root through this writer; disposing it
            // commits them to the XElement.
            using (var writer = root.CreateWriter())
            {
                WriteActionScheduleInfo(writer);
            }

            return root;
        }
        #endregion
        //This method will create an instance of a type inherited from this class.
        public static TimedActionBase CreateTimedAction(Environment env, System.Xml.XmlTextReader reader)
        {
            if (reader == null)
            {
                throw Exceptions.NullReference("reader");
            }

            if (!reader.Name.Equals(_xmlTimedActionRoot))
            {
                throw DeserializationException.Generate(reader.Name, _xmlTimedActionRoot);
            }

            //get the assembly name (without the dll)
            string assemblyName = reader.GetAttribute("assembly");
            if (string.IsNullOrEmpty(assemblyName))
            {
                throw new DeserializationException("Error Getting Definition Assembly name from XML");
            }
            // A trailing ".dll" is removed in any case, because the assembly is looked up by name.
            if (assemblyName.ToLower().EndsWith(".dll"))
            {
                //remove the .dll file extension
                assemblyName = assemblyName.Substring(0, assemblyName.Length - 4);
            }
            //get access to the assembly
            System.Reflection.Assembly assembly = Assemblies.Get(assemblyName);
            if (assembly == null)
            {
                throw new System.InvalidOperationException("Error Creating Assembly (" + assemblyName + ")from XML");
            }
            //get the name of the type from that assembly
            string typeName = reader.GetAttribute("type");
            if (string.IsNullOrEmpty(typeName))
            {
                throw new DeserializationException("Error Getting Action type from XML");
            }
            //get the type from the definition assembly
            Type type = assembly.GetType(typeName);
            if (type == null)
            {
                throw new InvalidOperationException("Error getting " + typeName + " from assembly: " + assemblyName);
            }

            //create a reference to the definition type from the assembly
            TimedActionBase ta = (TimedActionBase)Activator.CreateInstance(type, new object[] { env });
            if (ta == null)
            {
                return null;
            }

            //pass in this instance of this action definition and let it sort out deserializing the data it knows of
            ta.Deserialize(reader);

            return ta;
        }
    }
}
