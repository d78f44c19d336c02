#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Collections.Concurrent;
using Prism.Runtime.Common;

#endregion

namespace Prism.Runtime.Base.Tools {
    /// <summary>
    /// Logs information into the specified file.
    /// </summary>
    /// <remarks>
    /// This class will attempt to create the folder where logs will be stored if it doesn't already exist.
    /// The default repository (default logs folder) is set to the repository folder of the Prism host process and is 
    /// stored under the name "Logs" (of the repository folder). This property is also a setter and can be modified at runtime.
    /// <br />
    /// This implementation of the class <see cref="Logger"/> follows the <b>singleton pattern</b>.
    /// <br />
    /// Active instance must be disposed by calling <see cref="End"/> when it is no longer needed, should 
    /// you need to instantiate it.
    /// 
    /// </remarks>
    public class Logger {

        /// <summary>
        /// File extension shared by every session log and by the logger's own error file.
        /// </summary>
        public const String LOG_EXTENTION = "slog";
        /// <summary>
        /// A log is rolled over once the file on disk exceeds this size: 2 * 1024 * 1024 = 2097152
        /// bytes.
        /// </summary>
        private const int MaxLogFileSize = 2 * 1024 * 1024; //2MB
        /// <summary>
        /// Counts the files written in this process; Update stops logging once it goes past 10, so
        /// at most about ten rolled files are produced.
        /// </summary>
        private int fileCount=1;
        private static Object SyncRoot = new Object();
        private static Boolean _enabled = true;
        private static Boolean _hadExceptions = false;
        private static String _logFile;
        private static String _logsFolder;
        private static String _loggerExFile;
        private static Logger _instance = null;
        /// <summary>
        /// The whole document is kept in memory and rewritten on each flush, so every save writes
        /// all entries collected since the last rollover.
        /// </summary>
        private XElement _xml = new XElement("Logger");

        //Logger thread related
        private Boolean _cancelThread = false;
        private Thread _loggerThread;
        /// <summary>
        /// Manual reset: the worker clears the signal itself, so several Set calls made while it
        /// sleeps are folded into one flush.
        /// </summary>
        private EventWaitHandle _taskSignal = new EventWaitHandle(false, EventResetMode.ManualReset);
        private ConcurrentQueue<XElement> _logqueue = new ConcurrentQueue<XElement>();

        /// <summary>
        /// Creating the instance starts the worker thread right away, even before Begin has chosen
        /// a log file.
        /// </summary>
        protected Logger() : base() {
            StartLoggerThread();
        }

        /// <summary>
        /// Writes a plain-text record of a failure inside the logger itself to a separate file, so
        /// a logging error never goes into the XML log. All errors are swallowed.
        /// </summary>
        private void WriteLoggerError(Exception exception, String handler, String additionalInfo) {
            try {
                lock (Logger.SyncRoot) {
                    File.AppendAllText(Logger.LoggerExceptionFile,
                        "----"+Environment.NewLine
                        +DateTime.Now.ToString()+Environment.NewLine
                        +"Handler: "+handler+Environment.NewLine
                        +"Type: "+exception.GetType().Name+Environment.NewLine
                        +"Message: "+exception.Message+Environment.NewLine
                        +"Stacktrace: "+exception.Message+Environment.NewLine
                        +"Type: "+exception.GetType().Name+Environment.NewLine
                        +"Stacktace: "+exception.StackTrace+Environment.NewLine
                        +"OriginalInfo: "+additionalInfo,
                        Encoding.Unicode
                    );
                }
            } catch {
                //Failed to write error on logger
            }
        }

        /// <summary>
        /// Runs under SyncRoot so that two starts cannot interleave their field setup.
        /// </summary>
        private void StartLoggerThread() {
            lock (Logger.SyncRoot) {
                _cancelThread = false;
                _loggerThread = new Thread(LoggerThreadBody);
                // Foreground thread: the process cannot exit while this thread is alive, so End or
                // disabling must be called to let it stop.
                _loggerThread.IsBackground = false;
                _loggerThread.Priority = ThreadPriority.BelowNormal;
                _loggerThread.Name = "Thread.Logger";
                _loggerThread.Start();
            }
        }

        /// <summary>
        /// Sets the cancel flag before signalling, so the worker sees it as soon as it wakes. It
        /// waits for the thread to finish.
        /// </summary>
        private void KillLoggerThread() {
            _cancelThread = true;
            _taskSignal.Set();
            Thread.Sleep(0);
            if (_loggerThread != null)
                _loggerThread.Join();
            _loggerThread = null;
        }

        /// <summary>
        /// Worker loop: it waits for a signal, pauses, then flushes everything queued so far.
        /// Exceptions are swallowed so that one bad write does not end logging.
        /// </summary>
        private void LoggerThreadBody() {

            while (true) {
                try {
                    this._taskSignal.WaitOne();
                    // Reset comes before the pause, so entries queued during the second of sleep
                    // set the signal again and get another pass.
                    this._taskSignal.Reset();

                    // Cancel is only checked after waking, so a pending cancel skips the final
                    // flush; End flushes on its own when needed.
                    if (_cancelThread)
                        return;

                    //Gives time AppendException, call Flush and continue to add other items
                    //Thus achieving buffer effect
                    Thread.Sleep(1000);

                    this.Flush();

                } catch {
                    //Do not crash the thread
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the repository folder of the log, i.e., the folder where log files will be stored.
        /// </summary>
        /// <value>Full path to the folder where log files will be stored.</value>
        /// <remarks>
        /// Setting this property is allowed at runtime.<br />
        /// <br />
        /// Default value for this property is the repository folder of the Prism.Host process.
        /// This allows Apps and DataAccessLayer instances managed by those Host and replicated in 
        /// Host process (via IPC remoting) and/or other process to log runtime information even 
        /// when they are not running under Host process.<br />
        /// (Apps are normally loaded into its own process, sometimes even creating their own 
        /// remoting channels)
        /// </remarks>
        public static String LogsFolder {
            // Returns null while disabled, so every path built from it is also null and callers
            // such as CanWrite see that logging is off.
            get {
                if (!Logger.Enabled)
                    return null;

                if (Logger._logsFolder == null) {
                    DirectoryInfo di = new DirectoryInfo(AppStatics.RepositoryFolder);
                    // The default is a "Logs" folder next to the repository folder, not inside it.
                    return di.Parent.FullName + "\\Logs";
                }
                return Logger._logsFolder;
            }
            // Changing the folder drops the cached file paths and the error flag, so the next
            // Begin starts a fresh session file in the new place.
            set {
                Logger._logsFolder = value;
                Logger._logFile = null;
                Logger._loggerExFile = null;
                Logger._hadExceptions = false;
            }
        }

        private static String LogFile {
            get {
                if (!Logger.Enabled)
                    return null;
                
                // The name is built once per session from the current local time with unpadded
                // parts, for example 2-5 at 3:04:05.006 gives "...-2-5__3-4-5-6.slog". Clearing
                // _logFile forces a new name.
                if (Logger._logFile == null) {
                    DateTime dt = DateTime.Now;
                    Logger._logFile = LogsFolder + "\\"
                    + dt.Year + '-' + dt.Month + '-' + dt.Day + "__"
                    + dt.Hour + '-' + dt.Minute + '-' + dt.Second + '-' + dt.Millisecond
                    + "." + LOG_EXTENTION;
                }
                return Logger._logFile;
            }
        }

        private static String LoggerExceptionFile {
            get {
                if (!Logger.Enabled)
                    return null;
                if (Logger._loggerExFile == null)
                    Logger._loggerExFile = LogsFolder + "\\LoggerErrors.slog";

                return Logger._loggerExFile;
            }
        }

        /// <summary>
        /// Ensures all folders involved in logger exist, including the parent folders.
        /// </summary>
        /// <returns>True if folder structure exist or was successfully included, false otherwise.</returns>
        private static Boolean VerifyLoggerFolder() {
          
            Boolean isValid = false;

             try {
                if (!Directory.Exists(Logger.LogsFolder))
                    Directory.CreateDirectory(Logger.LogsFolder);
                isValid = Directory.Exists(Logger.LogsFolder);
            } catch (Exception) {
            }
            return isValid;
        }

        private void Update(XElement xml, Boolean allowAsync) {
            if (fileCount > 10)
                return;

            // Begin must run first, because it is the only public path that creates _logFile
            // before entries are queued.
            if (_logFile == null)
                throw new Exception("Attempt to update Logger without exisitng log file. Maybe 'Begin' wasn't called");

            try {
                // Stamps the calling thread, not the writer thread, because the entry is only
                // written later on the worker.
                xml.SetAtt("thread", Thread.CurrentThread.Name + "(" + Thread.CurrentThread.ManagedThreadId + ")");
                xml.SetAtt("date", DateTime.Now.ToString("dd-MM-yyyy"));
                // "hh" is a 12-hour clock with no AM/PM marker, so morning and evening times look
                // the same.
                xml.SetAtt("time", DateTime.Now.ToString("hh:mm:ss:fff"));
                _logqueue.Enqueue(xml);
                if (allowAsync) {
                    // Normal entries only wake the worker; the actual write happens after its
                    // one-second pause.
                    _taskSignal.Set();
                } else {
                    //Process higher priority info, this means we will flush the current
                    // log queue now, to assure writting this entry as well
                    Flush();
                }
            } catch (Exception ex) {
                WriteLoggerError(ex, "UpdateLogger", xml.ToString());
            }
        }

        /// <summary>
        /// Drains the whole queue, appends the items to the in-memory document and saves it. On
        /// rollover a new file name is created and the document is cut back to its first child, the
        /// session's Begin element, so every file starts with the session header.
        /// </summary>
        private void Flush() {
            //Collects the queue and 
            XElement xml;
            List<XElement> elements = new List<XElement>();
            while (_logqueue.TryDequeue(out xml)) {
                elements.Add(xml);
            }

            // A local copy is taken so that End clearing _logFile on another thread does not stop
            // this batch halfway.
            String logFile = _logFile;
            //There will be many callers trying to write much too
            if (elements.Count > 0 && logFile != null) {
                FileInfo fi = new FileInfo(logFile);
                if (fi.Exists && fi.Length > MaxLogFileSize) {
                    this.fileCount++;
                    Logger._logFile = null;
                    logFile = LogFile;
                    // Keeps a copy of the first element only. This relies on Begin having added
                    // it; with no children, First would throw.
                    _xml = new XElement(_xml.Elements().First());
                }

                foreach (XElement aet in elements) {
                    _xml.Add(aet);
                }
                // Saves to the field, which after a rollover holds the new name that LogFile just
                // created.
                _xml.Save(_logFile);
            }
        }

        /// <summary>
        /// Builds an XML element for an exception and nests inner exceptions recursively with an
        /// empty handler and no extra info.
        /// </summary>
        private XElement GetExceptionElement(Exception exception, String handler, String additionalInfo) {
            XElement ret = new XElement("Exception");
            ret.SetAtt("handler", handler);
            ret.SetAtt("type", exception.GetType().Name);
            ret.SetAtt("msg", exception.Message);
            if (!String.IsNullOrEmpty(additionalInfo))
                ret.Add(new XElement("AdditionalInfo", additionalInfo));
            if (exception.StackTrace != null)
                ret.Add(new XElement("StackTrace", exception.StackTrace));
            if (exception.InnerException != null)
                ret.Add(new XElement("InnerException", GetExceptionElement(exception.InnerException, String.Empty, String.Empty)));
            return ret;
        }

        #endregion

        /// <summary>
        /// Double-checked creation under SyncRoot, so only one instance and one worker thread are
        /// created.
        /// </summary>
        public static Logger Instance {
            get {
                if (Logger._instance == null) {
                    lock (Logger.SyncRoot) {
                        if (Logger._instance == null)
                            Logger._instance = new Logger();
                    }
                }
                return Logger._instance;
            }
        }

        public static Boolean CanWrite {
            get {
                // Reading LogFile here creates and caches a file name if none exists yet.
                return Logger.Enabled && Logger.Instance != null && Logger.LogFile != null;
            }
        }

        public static Boolean Enabled {
            get {
                return Logger._enabled;
            }
            set {
                if (Logger._enabled == value)
                    return;

                // This is an assignment, not a comparison: the new value is stored, then the
                // worker is started or stopped to match it.
                if (Logger._enabled = value)
                    Logger.Instance.StartLoggerThread();
                else 
                    Logger.Instance.KillLoggerThread();
            }
        }

        /// <summary>
        /// Starts a session: it clears the old file name, makes sure the folder exists, then writes
        /// the Begin header at once so it becomes the first element, which rollover keeps.
        /// </summary>
        public void Begin() {
            lock (Logger.SyncRoot) {
                Logger._logFile = null;
                Logger._hadExceptions = false;
                _xml = new XElement("Logger");
                if (!Logger._enabled || !VerifyLoggerFolder())
                    return;
                if (_loggerThread == null)
                    StartLoggerThread();


                XElement xml = new XElement("Begin");
                String logFile = LogFile;
                try {
                    if (!String.IsNullOrEmpty(AppStatics.AppTypeName))
                        xml.SetAtt("app", AppStatics.AppTypeName.ToString());
                    xml.SetAtt("version", CommonConstants.Version);


                    xml.SetAtt("os", Environment.OSVersion.VersionString);
                    xml.SetAtt("is64bit", Environment.Is64BitProcess);
                    xml.SetAtt("is64bitos", Environment.Is64BitOperatingSystem);
                    xml.SetAtt("dotnet", Environment.Version);
                    // Ticks of the start time serve as the session id.
                    xml.SetAtt("session", DateTime.Now.Ticks.ToString());
                    xml.SetAtt("date", DateTime.Now.ToString("dd-MM-yyyy"));
                    xml.SetAtt("time", DateTime.Now.ToString("hh:mm:ss:fff"));
                    this.Update(xml, false);
                } catch (Exception ex) {
                    WriteLoggerError(ex, "Begin", xml.ToString());
                }
            }
        }

        /// <summary>
        /// Ends the session. The worker is stopped first, then the file is flushed if any exception
        /// was logged; otherwise the session file is deleted, so logs without errors are not kept.
        /// </summary>
        public void End() {
            lock (Logger.SyncRoot) {
                this.KillLoggerThread();
                if (!Logger._enabled || !VerifyLoggerFolder())
                    return;
                if (Logger._hadExceptions)
                    this.Flush();
                else
                    Delegates.InvokeSafe(new Action(() => {
                        File.Delete(Logger.LogFile);
                    }), false);

                // Clearing the name means any later Update throws until Begin is called again.
                Logger._logFile = null;
            }
        }

        public void Append(String caption) {
            Append(caption, (String)null);
        }

        public void Append(String caption, String body) {
            Append(caption, body, null);
        }

        /// <summary>
        /// A null caption is ignored without a message. The folder check runs on every call, so it
        /// costs a file-system access each time.
        /// </summary>
        public void Append(String caption, String body, RuntimeInfo info) {
            if (caption == null || !Logger._enabled || !VerifyLoggerFolder())
                return;

            XElement xml = new XElement("Entry");
            try {
                xml.SetAtt("caption", caption);
                if (!String.IsNullOrEmpty(body))
                    xml.Add(new XElement("Body", body));
                if (info != null)
                    xml.Add(new XElement("RuntimeInfo", info.GetXml()));
                this.Update(xml, true);
            } catch (Exception ex) {
                WriteLoggerError(ex, "Append", xml.ToString());
            }
        }

        public void AppendException(Exception exception, String handler) {
            AppendException(exception, null, handler, null);
        }

        public void AppendException(Exception exception, RuntimeInfo runtimeInfo, String handler) {
            AppendException(exception, runtimeInfo, handler, null);
        }

        public void AppendException(Exception exception, String handler, Boolean collectDefaultRuntimeInfo) {
            AppendException(exception, handler, null, collectDefaultRuntimeInfo);
        }

        public void AppendException(Exception exception, String handler, String additionalInfo) {
            AppendException(exception, null, handler, additionalInfo);
        }

        /// <summary>
        /// Collects default runtime info only when asked to.
        /// </summary>
        public void AppendException(Exception exception, String handler, String additionalInfo, Boolean collectDefaultRuntimeInfo) {
            RuntimeInfo rti = null;
            if (collectDefaultRuntimeInfo)
                rti = RuntimeInfo.Create();
            AppendException(exception, rti, handler, additionalInfo);
        }

        /// <summary>
        /// Marks the session as having errors before the entry is built, so End keeps the file even
        /// if building the entry fails.
        /// </summary>
        public void AppendException(Exception exception, RuntimeInfo runtimeInfo, String handler, String additionalInfo) {
            if (exception == null || !Logger._enabled || !VerifyLoggerFolder())
                return;
            if (String.IsNullOrEmpty(handler))
                handler = "N/A";
            Logger._hadExceptions = true;

            // A placeholder, so that the error record still has some XML if GetExceptionElement
            // throws.
            XElement xml = new XElement("NULLEXCEPTION");
            try {
               
                xml = GetExceptionElement(exception, handler, additionalInfo);
                if (runtimeInfo != null)
                    xml.Add(new XElement("Exception.RuntimeInfo", runtimeInfo.GetXml()));
                this.Update(xml, true);
            } catch (Exception ex) {
                WriteLoggerError(ex, "AppendException", xml.ToString());
            }

        }

    }
}
