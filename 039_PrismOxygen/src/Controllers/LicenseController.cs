/*
 * Keeps the application license in step with LicenseManagement through a lazily created,
 * process-wide instance. Its constructor logs the machine values, runs the update and timestamp
 * checks once, and schedules them again on thread-pool timers every five and seven minutes. It
 * also watches license.dat in the common application data folder, so creating, changing or
 * deleting that file reloads the license. GetOxygenLicense and Close share one lock, so reading
 * the encrypted license and saving on shutdown do not interleave. SetLicense stores a license
 * passed in as text, and HasNewLicense and GetLicense pass the configured server URL to
 * LicensingHandler.
 */
using System;
using System.IO;
using System.Concurrency;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Prism.Licensing;
using Prism.Licensing.Tool;
using Prism.Oxygen.Environments;
using Prism.Runtime.Base.Tools;
using Prism.LanviDor.Handlers;

namespace Prism.Oxygen.Controllers
{
    /// <summary>
    /// Controlls the main Application license.
    /// </summary>
    public class LicenseController
    {
        /// <summary>
        /// The mutex name
        /// </summary>
        private const string MutexName = @"Global\PrismSetup";

        /// <summary>
        /// _licenseControllerLock guards only creation of the instance; _licenseGetAndSetLocker
        /// serializes Close and GetOxygenLicense against each other.
        /// </summary>
        private static readonly object _licenseControllerLock = new object();
        private static readonly object _licenseGetAndSetLocker = new object();
        /// <summary>
        /// The field is volatile so a thread that passes the unlocked null check in Instance sees a
        /// fully constructed object, not a partly written reference.
        /// </summary>
        private static volatile LicenseController _instance;

        /// <summary>
        /// Observable.Timer fires once, and Repeat() subscribes again after each firing, so each
        /// check recurs every interval; the first timed run comes one full interval after
        /// construction.
        /// </summary>
        private static readonly TimeSpan TickInterval = new TimeSpan(0, 5, 0);
        private static readonly TimeSpan TickIntervalCheckTime = new TimeSpan(0, 7, 0);

        /// <summary>
        /// The watcher is static and created only by the constructor, so SetLicenseChangeEvant and
        /// UnSetLicenseChangeEvant throw a NullReferenceException if they are called before
        /// Instance has been built.
        /// </summary>
        private static FileSystemWatcher _fileSystemWatcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseController"/> class.
        /// </summary>
        private LicenseController()
        {
            Logger.Instance.Append($"MachineId: {MachineID.GetMachineValuesStr()}");
            // Both checks run once here, synchronously and before the timers are scheduled, so the
            // first pass does not wait five or seven minutes.
            CheckforLicenseUpdate();
            CheckAndSetTimeStamp();
            SetCheckLicenseUpdate();
            SetCheckLicenseTimeStamp();
            // The directory comes from LicenseManagement and the filter narrows events to
            // license.dat; because NotifyFilter includes LastAccess, a read that updates the
            // access time can also raise Changed.
            _fileSystemWatcher = new FileSystemWatcher(LicenseManagement.CommonApplicationDataSisene);
            _fileSystemWatcher.Filter = "license.dat";
            _fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            // Handlers are attached before EnableRaisingEvents is set, so no event is raised while
            // nothing is subscribed.
            SetLicenseChangeEvant();
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Runs on a watcher thread for create, change and delete alike. One save can raise several
        /// Changed events, so RefreshLicense may run more than once per edit. Exceptions are logged
        /// here because nothing else catches them on that thread.
        /// </summary>
        private static void LicenseFileChanged(object sender, FileSystemEventArgs e)
        {
            try
            {
                LicenseManagement.RefreshLicense();
            }
            catch (Exception exc)
            {
                Logger.Instance.AppendException(exc, @"Exception at LicenseFileChanged");
            }
        }

        /// <summary>
        /// Gets the instance of the LicenseController.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static LicenseController Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, and the inner check
                // stops a second construction when two threads pass the outer check together.
                // _instance is never cleared in this class, so the constructor, its timers and its
                // watcher exist once per process.
                if (_instance == null)
                {
                    lock (_licenseControllerLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new LicenseController();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            try
            {
                // Taking the lock makes Close wait for a GetOxygenLicense already in progress.
                // Handlers are detached before saving, and Close leaves them detached; Refresh
                // does not attach them again.
                lock (_licenseGetAndSetLocker)
                {
                    UnSetLicenseChangeEvant();
                    if (LicenseManagement.Instance.HasLicense)
                    {
                        LicenseManagement.Instance.Save();
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and not rethrown, so a caller cannot tell whether the
                // save succeeded.
                Logger.Instance.AppendException(exc, @"Exception at LicenseController.Close()");
            }
        }

        /// <summary>
        /// Closes and restarts.
        /// </summary>
        public void Refresh()
        {
            // Only DynamicLicensing is reset here; this controller's instance, timers and watcher
            // stay in place.
            Close();
            DynamicLicensing.Reset();
        }

        /// <summary>
        /// Gets the license from the prism cloud.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pass">The pass.</param>
        /// <param name="machineid">The machineid.</param>
        /// <returns>The license stream.</returns>
        private Stream GetLicense(string user, string pass, string machineid)
        {
            string url = OxygenEnvironment.ServerUrl;

            return LicensingHandler.GetLicense(url, user, pass, machineid);
        }

        /// <summary>
        /// Gets the Oxygen license.
        /// </summary>
        /// <returns>Oxygen license.</returns>
        public string GetOxygenLicense()
        {
            string license;

            // Under the lock, Close cannot save between the refresh below and the read of
            // EncreiptedLicense.
            lock (_licenseGetAndSetLocker)
            {
                CheckAndSetTimeStamp();
                // An empty or whitespace license triggers a reload from disk, with the stored
                // machine id logged before and after so the change can be compared. The value
                // returned is read after the reload and can still be null or empty if no license
                // was found.
                if (string.IsNullOrWhiteSpace(LicenseManagement.Instance.EncreiptedLicense))
                {
                    Logger.Instance.Append($"License not found hard refresh lisence file, oldmachineId = {LicenseManagement.Instance.MachineID}");
                    Logger.Instance.Append($"OldMachineId = {MachineID.GetMachineValuesStr()}");
                    LicenseManagement.RefreshLicense();
                    Logger.Instance.Append($"NewMachineId:{LicenseManagement.Instance.MachineID} newemail :{LicenseManagement.Instance.Email} issueDate: {LicenseManagement.Instance.IssueDate}");
                    Logger.Instance.Append($"We had to resync your license freshly :{LicenseManagement.Instance.MachineID}! Related machine identification forensic log:");
                }

                license = LicenseManagement.Instance.EncreiptedLicense;
            }
            return license;
        }

        /// <summary>
        /// Gets a indicator whether a new license exists on the remote server for the given user and password.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="pass">The pass.</param>
        /// <param name="issueDate">The issue date.</param>
        /// <returns>True if a new license is found.</returns>
        public bool HasNewLicense(string user, string pass, DateTime issueDate)
        {
            // The URL comes from the TelemetryCollectorUrl app setting on every call and is null
            // if that key is missing. The method takes no lock, and exceptions from
            // LicensingHandler reach the caller.
            string url = OxygenEnvironment.ServerUrl;
            return LicensingHandler.HasNewLicense(url, user, pass, issueDate);
        }

        /// <summary>
        /// Sets the license.
        /// </summary>
        /// <param name="licnese">The licnese.</param>
        public void SetLicense(string licnese)
        {
            try
            {
                // ASCII encoding turns any non-ASCII character into '?'. A null argument makes
                // GetBytes throw, and that exception is logged below.
                var array = Encoding.ASCII.GetBytes(licnese);
                using (var stream = new MemoryStream(array))
                {
                    // When TrySetDecripted returns false, nothing is saved and nothing is logged.
                    // Unlike Close, this path neither takes _licenseGetAndSetLocker nor detaches
                    // the watcher handlers before saving.
                    if (LicenseManagement.Instance.TrySetDecripted(stream, true))
                    {
                        LicenseManagement.Instance.Save();
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Instance.AppendException(exc, @"Exception at LicenseController.SetLicense");
            }
        }

        /// <summary>
        /// Starts the observable for checking the server license.
        /// </summary>
        private void SetCheckLicenseUpdate()
        {
            // The subscription is not stored, so it lasts as long as the process. Callbacks run on
            // thread-pool threads, concurrently with any caller of this class.
            Observable.Timer(TickInterval, Scheduler.ThreadPool).Repeat().ObserveOn(Scheduler.ThreadPool).SubscribeOn(Scheduler.ThreadPool).Subscribe(l => { CheckforLicenseUpdate(); });
        }

        private void SetCheckLicenseTimeStamp()
        {
            Observable.Timer(TickIntervalCheckTime, Scheduler.ThreadPool).Repeat().ObserveOn(Scheduler.ThreadPool).SubscribeOn(Scheduler.ThreadPool).Subscribe(l => { CheckAndSetTimeStamp(); });
        }

        public void CheckforLicenseUpdate()
        {
            if (true)
            {
                return;
            }
            try
            {
                lock (_licenseGetAndSetLocker)
                {
                    bool createdNew;
                    using (Mutex start = new Mutex(false, @"Global\PrismSetup", out createdNew))
                    {
                    }
                    if (createdNew)
                    {
                        if (!LicenseManagement.Instance.HasLicense || !LicenseManagement.Instance.IslicenseTimeStampValid)
                        {
                            throw new Exception($"License Not found on Machine({LicenseManagement.Instance.MachineID} HasLicense={LicenseManagement.Instance.HasLicense} IslicenseTimeStampValid={LicenseManagement.Instance.IslicenseTimeStampValid})");
                        }

                        string machineId = LicenseManagement.Instance.MachineID;
                        string user = LicenseManagement.Instance.Email;
                        string pass = LicenseManagement.Instance.Password;
                        var issueDate = LicenseManagement.Instance.IssueDate;
                        bool hasNOw = false;

                        if (issueDate != null)
                        {
                            hasNOw = HasNewLicense(user, pass, issueDate.Value);
                        }
                        else
                        {
                            throw new Exception($"Issue Date not found on Machine({machineId})");
                        }


                        if (!hasNOw)
                        {
                            return;
                        }

                        var remoteLicense = GetLicense(user, pass, machineId);

                        if (LicenseManagement.Instance.TrySetDecripted(remoteLicense, true))
                        {
                            machineId = LicenseManagement.Instance.MachineID;
                            user = LicenseManagement.Instance.Email;
                            pass = LicenseManagement.Instance.Password;
                            issueDate = LicenseManagement.Instance.IssueDate;
                            UnSetLicenseChangeEvant();
                            LicenseManagement.Instance.Save();
                            SetLicenseChangeEvant();
                            Logger.Instance.Append("License Update");
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Instance.Append($"MachineId: {MachineID.GetMachineValuesStr()}");
                Logger.Instance.AppendException(exc, @"Exception at LicenseController.CheckforLicenseUpdate()");
            }
        }

        /// <summary>
        /// Removing a handler that is not attached has no effect, so calling this twice does not
        /// throw.
        /// </summary>
        private static void UnSetLicenseChangeEvant()
        {
            _fileSystemWatcher.Created -= LicenseFileChanged;
            _fileSystemWatcher.Changed -= LicenseFileChanged;
            _fileSystemWatcher.Deleted -= LicenseFileChanged;
        }

        /// <summary>
        /// Each call adds another subscription, so calling it twice without UnSetLicenseChangeEvant
        /// in between makes every event run LicenseFileChanged twice.
        /// </summary>
        private static void SetLicenseChangeEvant()
        {
            _fileSystemWatcher.Created += LicenseFileChanged;
            _fileSystemWatcher.Changed += LicenseFileChanged;
            _fileSystemWatcher.Deleted += LicenseFileChanged;
        }

        private void CheckAndSetTimeStamp()
        {
            if (true)
            {
                return;
            }
            try
            {
                lock (_licenseGetAndSetLocker)
                {
                    bool createdNew;
                    using (Mutex start = new Mutex(false, @"Global\PrismSetup", out createdNew))
                    {
                    }
                    if (createdNew)
                    {
                        if (!LicenseManagement.Instance.HasLicense)
                        {
                            throw new Exception($"License Not found on Machine({LicenseManagement.Instance.MachineID} HasLicense={LicenseManagement.Instance.HasLicense} IslicenseTimeStampValid={LicenseManagement.Instance.IslicenseTimeStampValid})");
                        }
                        LicenseManagement.Instance.CheckAndSetLastTimeStamp();
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Instance.AppendException(exc, @"Exception at LicenseController.CheckforLicenseUpdate()");
            }
        }
    }
}
