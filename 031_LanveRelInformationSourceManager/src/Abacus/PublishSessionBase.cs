/*
 * Follows one server-side publish process by polling its log entries and adding them to an entry
 * list that the UI can bind to. The constructors that take a process id create a thread-pool timer
 * that first fires after 500 ms and then every second. Each tick measures the server clock offset
 * on its first run, ticks the start entry, and then calls FetchByStartLog while holding a lock,
 * unless the session has already ended. New entries reach Entries through the inherited Invoke.
 * When no new logs arrive and the process state is no longer "Processing", EndSession stops the
 * timer, adds a summary entry and raises Completed. Three consecutive fetch failures end the
 * session with an error entry, and PublishSession overrides the fetch so that a single request
 * returns a whole batch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using Abacus;
using RenneTia.Shared.Types;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;

// ReSharper disable ArrangeTypeMemberModifiers
namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// A session of publishing.
    /// </summary>
    public class PublishSessionBase : BindableObject
    {
        /// <summary>
        /// Consecutive failures are counted: the third one in a row ends the session, and any
        /// successful fetch sets the count back to zero.
        /// </summary>
        private const int FailuresAllowed = 3;
        private const int MSecondInterval = 1000;
        private const int MSecondsToInitialyWait = 500;

        /// <summary>
        /// Server log ids are numbered from 1.
        /// </summary>
        public const int DefaultStartingLogID = 1;
        /// <summary>
        /// IsValidID treats any id above -1 as valid, so 0 counts as valid.
        /// </summary>
        private const int InvalidLogID = -1;
        private const string InvalidCloudID = "Invalid";
        private const int InvalidProcessID = -1;

        /// <summary>
        /// Holds the number of consecutive failed fetches since the last success.
        /// </summary>
        protected int _failureCount;

        private CloudManager _cloudManager;
        private Model.Cloud _cloud;
        private int _processID = InvalidProcessID;

        private Timer _timer;

        private PublishSessionLogEntriesIterator _iterator;
        private bool _hasEnded;
        private bool _hasFailedToFetch;

        /// <summary>
        /// Holds the next server log id to request, which moves forward past each batch that was
        /// fetched successfully.
        /// </summary>
        protected int _nextLogIdToFetch = DefaultStartingLogID;
        protected DateTime? _startTime;
        protected DateTime? _endTime;
        /// <summary>
        /// ToDisplay subtracts this base index, so with 1 it returns server ids unchanged.
        /// </summary>
        private int _firstLogIndex = 1;

        /// <summary>
        /// Locker to serialize rend of session and FetchPreparedSessions calls
        /// </summary>
        private object _locker = 5;
        /// <summary>
        /// MinValue means the clock offset has not been measured yet; the first tick replaces it
        /// with zero or with the measured offset.
        /// </summary>
        private TimeSpan _serverGap = TimeSpan.MinValue;

        /// <summary>
        /// Created when the first handler is added and dropped again when the last one is removed.
        /// </summary>
        private WeakEvent<EventArgs> _completedEvent;
        private PropertyBag _attachedProperties = new PropertyBag();

        #region C-tors

        public PublishSessionBase(int ProcessID, Model.Cloud cloud, SynchronizationContext scontext, Thread thread)
            : base(scontext, thread)
        {
            _cloud = cloud;
            _processID = ProcessID;
            _nextLogIdToFetch = DefaultStartingLogID;

            // CreateTimer makes a timer that does not run yet, and Run starts it with the initial
            // delay and the interval.
            CreateTimer();
            Run(TimeSpan.FromMilliseconds(MSecondsToInitialyWait), TimeSpan.FromMilliseconds(MSecondInterval));
        }

        public PublishSessionBase(int ProcessID, Model.Cloud cloud)
            : this(ProcessID, cloud, new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher), Thread.CurrentThread)
        { }

        /// <summary>
        /// Follows the process whose id Service.GetLastProcessID returns for this cloud.
        /// </summary>
        public PublishSessionBase(Model.Cloud cloud)
            : this(Service.GetLastProcessID(cloud), cloud)
        { }

        /// <summary>
        /// Creates no timer, so this session never polls by itself, and its process id stays -1.
        /// </summary>
        public PublishSessionBase(SynchronizationContext scontext, Thread thread)
            : base(scontext, thread) 
        { }

        public PublishSessionBase()
            : this(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher), Thread.CurrentThread)
        { }

        #endregion

        /// <summary>
        /// Occurs when this <see cref="PublishSession" /> is completed.
        /// </summary>
        public event EventHandler Completed
        {
            add
            {
                if (_completedEvent == null)
                {
                    // Creates the weak event on first use, which saves an object for sessions that
                    // have no listeners.
                    _completedEvent = new WeakEvent<EventArgs>(string.Intern("Completed"));
                }

                _completedEvent.Add(value);
            }

            remove
            {
                if (_completedEvent == null) return;

                _completedEvent.Remove(value);
                if (_completedEvent.IsEmpty)
                {
                    // Setting the event back to null makes EndSession skip raising it when nobody
                    // is listening.
                    _completedEvent = null;
                }
            }
        }

        /// <summary>
        /// Gets an attachable property bag.
        /// </summary>
        /// <value>The attached properties.</value>
        public PropertyBag AttachedProperties
        {
            get { return _attachedProperties; }
        }

        public TimeSpan Duration
        {
            get
            {
                // Gives zero before a start time is set and the running time while there is no end
                // time.
                if (!_startTime.HasValue)
                {
                    return TimeSpan.Zero;
                }

                if (_endTime.HasValue)
                {
                    DateTime endTime = _endTime.Value;
                    return endTime.Subtract(_startTime.Value);
                }
                return DateTime.Now.Subtract(_startTime.Value);
            }
        }

        public string PublishState
        {
            get
            {
                try
                {
                    // If the returned value is an empty string then either a bad thing happened 
                    // or Abacus stopped returning a state for processes that are no longer relevant.
                    string state = Manager.cloudManager.GetProcessStatus(_processID);

                    if (string.IsNullOrEmpty(state))
                    {
                        state = "Finished";
                    }

                    return state;
                }
                catch (Exception)
                {
                    return "Finished";
                }
            }
        }

        public int ProcessId
        {
            get { return _processID; }
        }

        public bool HasEnded
        {
            get { return _hasEnded; }
            set
            {
                _hasEnded = value;
                // The change notification goes out through RaisePropertyChangedSafe on each
                // assignment, even when the value is unchanged.
                RaisePropertyChangedSafe("HasEnded");
            }
        }

        public PublishSessionLogEntriesIterator Entries
        {
            get
            {
                // Created on first access and bound to the cloud set at that moment; assigning
                // Cloud later does not rebuild it.
                if (_iterator == null)
                {
                    _iterator = new PublishSessionLogEntriesIterator(Cloud);

                    _iterator.SetOwningThread(this);
                }

                return _iterator;
            }
        }

        public Model.Cloud Cloud
        {
            get { return _cloud; }
            set { _cloud = value; }
        }

        public ECube ECube
        {
            get
            {
                // Returns a new ECube on each call, built from the cloud id and name.
                return new ECube()
                {
                    ID = CloudID,
                    Title = Cloud.Name
                };
            }
        }

        public CloudInfo CloudInfo
        {
            get
            {
                if (_cloud == null) return null;

                return GetCloudInfo(_cloud);
            }
        }

        public string CloudID
        {
            // Gives "Invalid" when there is no cloud, so callers still get a string.
            get { return _cloud == null ? InvalidCloudID : _cloud.ID; }
        }

        public string ServerName
        {
            // These three read the cloud's connectivity properties directly, so a cloud must be
            // assigned before they are used.
            get { return _cloud.ConnectivityProperties.Server; }
        }

        public string User
        {
            get { return _cloud.ConnectivityProperties.UserName; }
        }

        public string Pass
        {
            get { return _cloud.ConnectivityProperties.Password; }
        }

        public CloudManager Manager
        {
            get
            {
                // Created once from the cloud's server and credentials and then kept; replacing
                // Cloud afterwards keeps the old manager.
                if (_cloudManager == null)
                {
                    _cloudManager = GetCloudManager(_cloud);
                }

                return _cloudManager;
            }
        }

        public bool HasFailedToFetch
        {
            get { return _hasFailedToFetch; }
        }

        /// <summary>
        /// Fetch set of unmached entries and update current item.
        /// </summary>
        private void FetchPreparedSessions()
        {
            // If the lock cannot be taken within 50 ms, this tick fetches nothing and the next
            // tick tries again.
            if (Monitor.TryEnter(_locker, 50))
            {
                try
                {
                    // The check runs inside the lock, so a session that has ended makes no more
                    // requests.
                    if (HasEnded) return;

                    FetchByStartLog();
                }
                finally
                {
                    Monitor.Exit(_locker);
                }
            }
        }


        private bool IsValidID(int id)
        {
            return id > InvalidLogID;
        }
        private bool IsInvalidID(int id)
        {
            return !IsValidID(id);
        }
        private bool IsFailExceeded(int numOfFails)
        {
            return numOfFails >= FailuresAllowed;
        }

        private CloudManager GetCloudManager(Model.Cloud cloud)
        {
            return Service.CreateCloudManager(cloud.ConnectivityProperties.Server, cloud.ConnectivityProperties.UserName, cloud.ConnectivityProperties.Password);
        }

        /// <summary>
        /// Returns the server's clock time, or DateTime.MinValue when the time cannot be read or
        /// parsed, which _timer_Tick uses to tell the two cases apart.
        /// </summary>
        private DateTime GetServerTime()
        {
            try
            {
                string cloudManagerTime = Manager.cloudManager.GetServerUniversalTime();

                // string in fact
                DateTime basicDate = DateTime.MinValue;

                if (DateTime.TryParse(cloudManagerTime, out basicDate))
                {
                    // no coversion is needed
                    return basicDate;
                }

                long ticks;

                // A plain number is read as ticks; DateTime(ticks) has an unspecified kind, which
                // ToLocalTime treats as UTC before converting it.
                if (long.TryParse(cloudManagerTime, out ticks))
                {
                    return new DateTime(ticks).ToLocalTime();
                }
                return DateTime.MinValue;
            }

            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// The offset is positive when the server is ahead: a server time of 12:00:05 against a
        /// local 12:00:00 gives +5 s.
        /// </summary>
        private TimeSpan GetServerTimeDiff(DateTime sTime)
        {
            // 1.3.9 BIStudio does not convert its time to local time
            return sTime.Subtract(DateTime.Now);
        }

        private CloudInfo GetCloudInfo(Model.Cloud cloud)
        {
            return new CloudInfo()
            {
                CloudID = _cloud.ID
            };
        }

        private int GetLastLogID(ECube ecube, int processID)
        {
            return Manager.GetLastLogEntryID(ecube, processID);
        }

        /// <summary>
        /// Builds the failure entry that HandleNewFailure adds once the failure limit is reached.
        /// </summary>
        private PublishSessionLogEntry GetAbortLogEntry(int logID, Exception ex)
        {
            string title = "Error Fetching Logs";

            var abortLog = new PublishSessionLogEntry(title, ToDisplay(logID), (int)Model.View.PublishResult.ItemRank.Error)
            {
                TableName = string.Empty,
                Title =  title
            };

            // An unknown exception is wrapped in a KnownException so that ExceptionTools can still
            // give a message for it.
            if(ExceptionTools.IsKnownException(ex))
            {
                abortLog.SubTitle = ExceptionTools.GetMessage(ex);
            }
            else
            {
                abortLog.SubTitle = ExceptionTools.GetMessage(new exceptions.KnownException(ex));
            }

            abortLog.ServerID = abortLog.EntriesID;
            abortLog.StartTime = DateTime.Now;
            abortLog.Rank = (int)Model.View.PublishResult.ItemRank.Warning;
            abortLog.ResultState = PublishSessionLogEntry.Result.Fail;
            abortLog.SetOwningThread(this);

            // These fixed children fill the entry's detail XML for an error that happened on this
            // side.
            abortLog.Xml.Add(new XElement("StackTrace", "Local"));
            abortLog.Xml.Add(new XElement("Description", "Error Fetching logs"));
            abortLog.Xml.Add(new XElement("Class", "Exception"));
            abortLog.Xml.Add(new XElement("Source", "PublishSession"));
            abortLog.Xml.Add(new XElement("Method", "GetAbortLogEntry"));

            return abortLog;
        }

        /// <summary>
        /// Builds the entry added when the server reports the process as "Aborted", numbered from
        /// the next log id.
        /// </summary>
        private PublishSessionLogEntry GetProcessAbortStateLogEntry(int logID)
        {
            var abortLog = new PublishSessionLogEntry(string.Empty, ToDisplay(logID), (int) Model.View.PublishResult.ItemRank.Warning)
                               {
                                   TableName = string.Empty,
                                   Title = "Build Terminated",
                                   SubTitle = "The server was unexpectedly shut down during the build process",
                                   ServerID = ToDisplay(logID),
                                   StartTime = DateTime.MinValue,
                                   EndTime = DateTime.MinValue,
                                   Rank = (int) Model.View.PublishResult.ItemRank.Warning,
                                   ResultState = PublishSessionLogEntry.Result.Fail
                               };

            abortLog.SetOwningThread(this);

            abortLog.Xml.Add(new XElement("StackTrace", "Local"));
            abortLog.Xml.Add(new XElement("Description", "The server was unexpectedly shut down during the build process"));
            abortLog.Xml.Add(new XElement("Class", "Exception"));
            abortLog.Xml.Add(new XElement("Source", "PublishSession"));
            abortLog.Xml.Add(new XElement("Method", "GetProcessAbortStateLogEntry"));

            return abortLog;
        }

        /// <summary>
        /// Builds a failure entry with rank -1 and fixed detail XML.
        /// </summary>
        private PublishSessionLogEntry GetErrorLogEntry(int logID)
        {
            var dumpLog = new PublishSessionLogEntry("Corrupted log recieved from server !!!", ToDisplay(logID), -1)
            {
                ResultState = PublishSessionLogEntry.Result.Fail
            };

            dumpLog.Xml.Add(new XElement("StackTrace", "Local"));
            dumpLog.Xml.Add(new XElement("Description", "Error Fetching logs"));
            dumpLog.Xml.Add(new XElement("Class", "Exception"));
            dumpLog.Xml.Add(new XElement("Source", "PublishSession"));
            dumpLog.Xml.Add(new XElement("Method", "GetErrorLogEntry"));

            dumpLog.SetOwningThread(this);

            return dumpLog;
        }

        /// <summary>
        /// Downloads one log entry's XML as text, then writes it into a memory stream that the
        /// entry parses.
        /// </summary>
        private PublishSessionLogEntry GetLogEntry(int id)
        {
            string logData = string.Empty;

            var ecube = new ECube()
                {
                    ID = CloudID,
                    Title = Cloud.Name
                };

            using (var source = Manager.cloudManager.GetLogXML(ecube, _processID, id))
            using (var reader = new StreamReader(source))
            {
                logData = reader.ReadToEnd();
            }

            using (Stream memoryStream = new MemoryStream())
            using (var sw = new StreamWriter(memoryStream))
            {
                sw.Write(logData);
                sw.Flush();
                // Sets the position back to the start so that the entry reads the text from its
                // beginning.
                memoryStream.Position = 0;

                // The using blocks close the stream when this method returns, so the entry must
                // read what it needs inside its constructor.
                var entry = new PublishSessionLogEntry(memoryStream, ToDisplay(id));

                entry.SetOwningThread(this);

                return entry;
            }
        }

        /// <summary>
        /// Fetches the entries one after another on the calling thread and hands them over as one
        /// batch.
        /// </summary>
        private void FetchLogs(List<int> logIds)
        {
            var newEntries = new List<PublishSessionEntryBase>();

            foreach (var logId in logIds)
            {
                // If any fetch throws, nothing in the batch is added, and because
                // _nextLogIdToFetch has not moved, the same ids are requested again on the next
                // tick.
                newEntries.Add(GetLogEntry(logId));
            }

            // The batch is passed to UpdateLogsSafe through the inherited Invoke.
            Invoke(new UpdateLogsDelegate(UpdateLogsSafe), new object[] { newEntries });
        }

        protected delegate void UpdateLogsDelegate(List<PublishSessionEntryBase> newEntries);
        protected delegate void UpdateStateDelegate(bool hasSessionEnded);

        /// <summary>
        /// This method is used to fetch all the logs where each log is fetched separately from server
        /// </summary>
        public virtual void FetchByStartLog()
        {
            try
            {
                var ecube = new ECube()
                                {
                                    ID = CloudID,
                                    Title = Cloud.Name
                                };

                int lastLogID = GetLastLogID(ecube, _processID);

                var logIds = new List<int>();

                // Starts at _nextLogIdToFetch; with next = 1 and a last ID of 4 this fetches
                // 1, 2, 3 and 4, then sets next to 5.
                for (int i = _nextLogIdToFetch; i <= lastLogID; ++i)
                {
                    logIds.Add(i); 
                }

                // The list is empty when the last id is below the next one, for example next 5 and
                // last 4.
                if (0 == logIds.Count) // no more logs
                {
                    string state = PublishState;

                    // Only "Processing" keeps polling; any other state, including the "Finished"
                    // that PublishState falls back to, ends the session.
                    if (state != "Processing")
                    {
                        // The session ends first, so the abort entry is added after the summary
                        // entry.
                        EndSession();

                        if (state == "Aborted")
                        {
                            if (Entries != null && Entries.StartEntry != null)
                            {
                                var startEntry = Entries.StartEntry as PublishSessionLogEntry;
                                startEntry.ResultState = PublishSessionLogEntry.Result.Fail;
                                startEntry.Title = "Build aborted";
                            }
                                
                            HandleAbortedState();
                        }

                        if (Entries.Current != null)
                        {
                            Entries.Current.IsCurrent = false;
                        }
                    }

                    return;
                }

                FetchLogs(logIds);

                // Moves the next id past the batch, for example from 1–4 to 5.
                _nextLogIdToFetch = logIds[logIds.Count - 1] + 1;
                _failureCount = 0;
            }

            catch (Exception ex)
            {
                // Any exception, including one raised while handling the state, counts toward the
                // failure limit.
                HandleNewFailure(ex);
            }
        }

        private void CreateTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer(_timer_Tick);
                // The value -1 is Timeout.Infinite, so the timer stays stopped until Run starts
                // it.
                _timer.Change(-1, -1);
            }
        }

        private void Run(TimeSpan dueTime, TimeSpan period)
        {
            _timer.Change(dueTime, period);
        }

        private void _timer_Tick(object sender)
        {
            try
            {
                if (_serverGap == TimeSpan.MinValue)
                {
                    // will not handle again
                    _serverGap = TimeSpan.Zero;

                    // gets the server time
                    DateTime serverTime = GetServerTime();

                    if (serverTime != DateTime.MinValue)
                    {
                        // now
                        _serverGap = GetServerTimeDiff(serverTime);
                    }
                }

                if (Entries.StartEntry != null)
                {
                    if (_serverGap != TimeSpan.MinValue)
                    {
                        Entries.StartEntry.TimmerGap = _serverGap;
                    }
                    // Ticks the start entry on every interval.
                    Entries.StartEntry.Tick();
                }

                //Because some of the logs are fetched with a delay by cloudManager we fetch
                //all of them by start log index
                FetchPreparedSessions();

                return;
            }
            catch (Exception ex)
            {
                // Exceptions are logged here because an unhandled exception in a thread-pool timer
                // callback would end the process.
                Logger.Instance.AppendException(ex, "PublishSession.Tick");
            }
        }

        /// <summary>
        /// Convert index computed by <see cref="PublishSession"/> algorithm to index displayed by log builder application.
        /// </summary>
        /// <param name="logID">ID of the instance</param>
        /// <returns></returns>
        protected int ToDisplay(int logID)
        {
            // With _firstLogIndex 1, log 7 is shown as 7, and log 0 gives 0, which falls back to
            // 1.
            int i = logID - _firstLogIndex + 1;

            if (i >= 1)
                return i;

            return DefaultStartingLogID;
        }

        protected void UpdateLogsSafe(List<PublishSessionEntryBase> newEntries)
        {
             // Adds the entries to Entries in the order in which they were fetched.
             newEntries.ForEach(l => Entries.AddEntry(l));
        }

        private void ShowErrorAbortingMessage(Exception ex)
        {
            string exceptionDescription = string.Empty;

            if (ex != null)
                exceptionDescription = string.Format("Description:\n{0}", ex.Message);

            // A modal error box that gives the display number of the next log, the brand name, the
            // cloud name and, if there is one, the exception message.
            MessageBox.Show(
                            BrandStringFormatter.Convert(
                            "Request for log {0} has failed for {1} '{2}'.\n\n{3}.",
                                ToDisplay(_nextLogIdToFetch).ToString(),
                                Brand.Brand_rennetia, Cloud.Name,
                                exceptionDescription),
                            "Fetch Logs Failed", 
                            MessageBoxButton.OK, 
                            MessageBoxImage.Error);
        }

        protected void HandleAbortedState()
        {
            Invoke(new UpdateLogsDelegate(UpdateLogsSafe), new object[] { 
                new List<PublishSessionEntryBase>() { GetProcessAbortStateLogEntry(_nextLogIdToFetch) } 
            });
        }

        protected void HandleNewFailure(Exception ex)
        {
            // The count goes up before the check, so with a limit of 3 the first two failures are
            // retried quietly on later ticks and the third one ends the session.
            if (IsFailExceeded(++_failureCount))
            {
                _hasFailedToFetch = true;
                var logEntries = new List<PublishSessionEntryBase>();
                logEntries.Add(GetAbortLogEntry(_nextLogIdToFetch, ex));

                Invoke(new UpdateLogsDelegate(UpdateLogsSafe), new object[] { logEntries });
                EndSession();

                // Exceptions that Service.IsIgnorable accepts are not reported.
                if (!Service.IsIgnorable(ex))
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "PublishSession.HandleNewFailure"));
                }
            }
        }

        private PublishSessionLogSummary GetFinalLogEntry()
        {
            // The summary entry uses the calendar's earliest supported date and -1 for both
            // counts, numbered from the next log id.
            var finalLog = new PublishSessionLogSummary(
                CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime,
                CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime,
                -1, -1, 
                ToDisplay(_nextLogIdToFetch));

            finalLog.SetOwningThread(this);

            return finalLog;
        }

        private void NotifySessionEnded()
        {
            var logs = new List<PublishSessionEntryBase>();
            logs.Add(GetFinalLogEntry());

            // put the last ID
            Invoke(new UpdateLogsDelegate(UpdateLogsSafe), new object[] { logs });
        }

        public void EndSession()
        {
            // Repeated calls do nothing, so the fetch paths and the failure path can all call this
            // method.
            if (HasEnded)
            {
                return;
            }

            if (_timer != null)
            {
                // Disposing the timer stops later ticks.
                _timer.Dispose();
                _timer = null;
            }

            // End time is set to DateTime.Now unless it was already assigned
            if (!_endTime.HasValue)
            {
                _endTime = DateTime.Now;
            }

            // Marking the session as ended makes FetchPreparedSessions skip any further fetching.
            HasEnded = true;

            if (Entries != null && Entries.StartEntry != null)
            {
                Entries.End();
                Entries.StartEntry.LastTick();
            }

            NotifySessionEnded();

            if (Entries.Current != null)
            {
                Entries.Current.IsCurrent = false;
            }

            // To notify that session ended
            if (_completedEvent != null)
            {
                // Completed is raised through the inherited Invoke rather than directly on the
                // calling thread.
                Action action = () =>
                    {
                        _completedEvent.Raise(this, EventArgs.Empty);
                    };

                base.Invoke(action, null);
            }
        }

    }

    /// <summary>
    /// Gets all new log entries in a single request that starts at the next log id, instead of
    /// asking for each id separately.
    /// </summary>
    public class PublishSession : PublishSessionBase
    {

        public PublishSession(int ProcessID, Model.Cloud cloud)
            : base(ProcessID, cloud)
        { }

        public PublishSession(Model.Cloud cloud)
            : base(cloud)
        { }

        /// <summary>
        /// This method is used to fetch all the logs using one request returning a whole set of logs 
        /// ( starting from log ID ='_noxtLogIdToFetch' )
        /// </summary>
        public override void FetchByStartLog()
        {
            try
            {
                bool hasFetched = FetchLogsBool();

                if (!hasFetched)
                {
                    string state = PublishState;

                    if (state != "Processing")
                    {
                        EndSession();

                        if (state == "Aborted")
                        {
                            if (Entries != null && Entries.StartEntry != null)
                            {
                                var startEntry = Entries.StartEntry as PublishSessionLogEntry;
                                startEntry.ResultState = PublishSessionLogEntry.Result.Fail;
                                startEntry.Title = "Build Aborted";
                            }

                            HandleAbortedState();
                        }

                        if (Entries.Current != null)
                        {
                            Entries.Current.IsCurrent = false;
                        }
                    }

                    return;
                }

                _failureCount = 0;
            }

            catch (Exception ex)
            {
                HandleNewFailure(ex);
            }
        }

        private bool FetchLogsBool()
        {
            var newEntries = new List<PublishSessionEntryBase>();
            // The server returns one child element for each log entry from _nextLogIdToFetch
            // onward.
            XElement logs = Manager.GetLastLogXMLs(ECube, ProcessId, _nextLogIdToFetch);

            int counter = 0;

            foreach (var log in logs.Elements())
            {
                // The ids go up from the next id: with next 5 and three elements, they are 5, 6
                // and 7.
                newEntries.Add(HandleLogEntry(_nextLogIdToFetch + (counter++), log));
            }

            if (counter > 0)
            {
                // The first entry of a batch that does not start at log 1 is flagged
                // IsFetchedWhileBuilt.
                if (_nextLogIdToFetch > 1)
                {
                    newEntries[0].IsFetchedWhileBuilt = true;
                }

                // The next id follows the last entry's EntriesID; with _firstLogIndex 1, ids 5–7
                // give 8.
                _nextLogIdToFetch = newEntries[newEntries.Count - 1].EntriesID + 1;
                Invoke(new UpdateLogsDelegate(UpdateLogsSafe), new object[] { newEntries });
            }

            // False means nothing new was fetched, which makes FetchByStartLog check the process
            // state.
            return counter > 0;
        }

        private PublishSessionLogEntry HandleLogEntry(int id, XElement entry)
        {
            var logEntry = new PublishSessionLogEntry(entry, ToDisplay(id));
            logEntry.SetOwningThread(this);

            return logEntry;
        }
    }
}
