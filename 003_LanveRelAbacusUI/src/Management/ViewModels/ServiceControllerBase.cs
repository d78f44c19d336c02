/*
 * Tracks the state of one Windows service, named by the subclass, by polling a ServiceController
 * on a thread-pool timer, and exposes the result as bindable status properties plus Start and Stop
 * commands. Attach sets the owning thread, clears the status, reads the service once and starts
 * the timer. Each tick then refreshes the controller, and the ServiceStatus setter maps the raw
 * status to StatusType, whose setter raises change notifications and asks WPF to re-query the
 * commands. Detach stops the timer and clears the status, and Dispose releases the timer and the
 * controller. Failures go through HandleError, which marks the status Errored and so blocks new
 * controller creation until Reset.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using RenneTia.Shared.WindowsServices;
using System.Threading;

namespace LanveRel.Abacus.UI.Management.ViewModels
{
    public abstract class ServiceControllerBase : BindableObject, IDisposable
    {
        /// <summary>
        /// Default polling period in seconds, used when no pendingInterval is passed.
        /// </summary>
        public const double CHECK_STATUS_DEFAULT_INTERVAL_DELAY = 1;
        /// <summary>
        /// Values are distinct bits so IsSolidState and the command predicates can test several
        /// states with one mask; Status itself is only ever assigned a single value.
        /// </summary>
        public enum StatusType
        {
            None        = 0,
            Stopped     = 1,
            Running     = 2,
            Errored     = 4,
            Starting    = 8,
            Stopping    = 16,
        };

        /// <summary>
        /// Created lazily by the Timer property and released by Dispose.
        /// </summary>
        private Timer _timer = null;
        private TimeSpan _timerInterval;
        private StatusType _status = StatusType.None;
        public abstract string ServiceName
        {
            get;
        }

        /// <summary>
        /// Created lazily by Controller and left null after a failed creation.
        /// </summary>
        private ServiceController _controller = null;
        private ServiceControllerStatus _serviceStatus;
        /// <summary>
        /// Held for the length of one tick, so a tick that fires while the previous one is still
        /// running is skipped instead of queued behind it.
        /// </summary>
        private object _ticksLocker = new object();
        /// <summary>
        /// Serializes Attach, Detach and Dispose against each other.
        /// </summary>
        private object _attachDetachLocker = new object();

        private GenericCommand _startCommand = null;
        private GenericCommand _stoptCommand = null;

        public ServiceControllerBase(ThreadContextType contextType)
            : base(contextType)
        {
            _timerInterval = TimeSpan.FromSeconds(CHECK_STATUS_DEFAULT_INTERVAL_DELAY);
        }
        public ServiceControllerBase(SynchronizationContext threadContext, System.Threading.Thread thread)
            : base(threadContext, thread)
        {
            _timerInterval = TimeSpan.FromSeconds(CHECK_STATUS_DEFAULT_INTERVAL_DELAY);
        }
        /// <summary>
        /// pendingInterval is in seconds and replaces the default set by the chained constructor;
        /// for example, 0.5 gives a 500 ms polling period.
        /// </summary>
        public ServiceControllerBase(double pendingInterval, ThreadContextType contextType)
            : this(contextType)
        {
            _timerInterval = TimeSpan.FromSeconds(pendingInterval);
        }
        public ServiceControllerBase(double pendingInterval, SynchronizationContext threadContext, System.Threading.Thread thread)
            : this(threadContext, thread)
        {
            _timerInterval = TimeSpan.FromSeconds(pendingInterval);
        }

        /// <summary>
        /// The timer is created without a due time, so it does not fire until StartTheClock calls
        /// Change.
        /// </summary>
        protected Timer Timer
        {
            get
            {
                if (_timer == null)
                {
                    _timer = new Timer(Timer_Tick);
                }
                return _timer;
            }
        }

        public bool IsRunning
        {
            get
            {
                return Status == StatusType.Running;
            }
        }

        public bool IsStopped
        {
            get
            {
                return Status == StatusType.Stopped;
            }
        }

        public bool IsErrored
        {
            get
            {
                return Status == StatusType.Errored;
            }
        }

        public bool IsStarting
        {
            get
            {
                return Status == StatusType.Starting;
            }
        }
        public bool IsStopping
        {
            get
            {
                return Status == StatusType.Stopping;
            }
        }
        /// <summary>
        /// True for Running or Stopped: Running (2) masked with Running|Stopped (3) gives 2, while
        /// Starting (8) masked with 3 gives 0.
        /// </summary>
        public bool IsSolidState
        {
            get
            {
                return (Status & (StatusType.Running | StatusType.Stopped)) != 0;
            }
        }

        public StatusType Status
        {
            get
            {
                return _status;
            }
            private set
            {
                // Names every derived Is* property, so bindings to them refresh together with
                // Status.
                UpdateOnChangeAndRaise(ref _status, value, new List<string>() { "Status", "IsRunning", "IsStopped", "IsErrored", "IsStarting", "IsStopping", "IsSolidState" });
                // Send runs the callback synchronously on the owning context, so WPF re-evaluates
                // CanExecute for StartCommand and StopCommand under the new status; without a
                // context the commands are not re-queried here.
                if (SynchronizationContext != null)
                {
                    SynchronizationContext.Send(o =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }, null);
                }
            }
        }

        protected ServiceControllerStatus ServiceStatus
        {
            get
            {
                return _serviceStatus;
            }
            set
            {
                // Every assignment recomputes Status, so ServiceStatus is the single input from
                // which Status is derived.
                _serviceStatus = value;
                Status = GetStatus();
            }
        }


        protected ServiceController Controller
        {
            get
            {
                // Once Status is Errored, no new controller is attempted until Reset sets it back
                // to None; a failed attempt leaves _controller null and passes the exception to
                // HandleError.
                if (_controller == null && Status != StatusType.Errored)
                {
                    try
                    {
                        _controller = new ServiceController(ServiceName, System.Environment.MachineName);
                        RaisePropertyChangedSafe("ServiceName");
                        ServiceStatus = _controller.Status;
                    }
                    catch (Exception ex)
                    {
                        _controller = null;
                        HandleError(ex);
                    }
                }
                return _controller;
            }
        }

        /// <summary>
        /// Takes the same lock as Attach and Detach, so the timer and controller are not released
        /// while one of those is running.
        /// </summary>
        public void Dispose()
        {
            Monitor.Enter(_attachDetachLocker);
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
            if (_controller != null)
            {
                _controller.Dispose();
                _controller = null;
            }
            Monitor.Exit(_attachDetachLocker);
        }


        protected virtual void Timer_Tick(object sender)
        {
            // TryEnter returns false at once when another tick still holds the lock.
            if (!Monitor.TryEnter(_ticksLocker))
                return;
            try
            {
                UpdateServiceStatus();
            }
            catch(Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                Monitor.Exit(_ticksLocker);
            }
        }

        private void StartTheClock()
        {
            // A zero due time makes the first poll run immediately, after which it repeats every
            // _timerInterval.
            Timer.Change(TimeSpan.Zero, _timerInterval);
        }

        private void PauseTheClock()
        {
            // -1 is Timeout.Infinite for both due time and period, which stops the timer without
            // disposing it, so a later Attach can restart it.
            Timer.Change(-1, -1);
        }

        /// <summary>
        /// The owning thread and context are set before any status change is raised, and the status
        /// is read once synchronously before the timer starts, so the properties hold a value
        /// without waiting for a tick.
        /// </summary>
        public void Attach(Thread thread, SynchronizationContext threadContext)
        {
            try
            {
                Monitor.Enter(_attachDetachLocker);
                SetOwningThread(thread, threadContext);
                Reset();
                UpdateServiceStatus();
                StartTheClock();
            }
            catch(Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                Monitor.Exit(_attachDetachLocker);
            }
        }

        /// <summary>
        /// Re-attaches with the thread and context the base object already holds.
        /// </summary>
        public void Attach()
        {
            Attach(Thread, SynchronizationContext);
        }

        public void Detach()
        {
            try
            {
                Monitor.Enter(_attachDetachLocker);
                PauseTheClock();
            }
            finally
            {
                Monitor.Exit(_attachDetachLocker);
                // Runs in the finally block after the lock is released, so the status becomes None
                // even if stopping the timer throws.
                Reset();
            }
        }

        /// <summary>
        /// Reading Controller may create the controller and set ServiceStatus on the way; Refresh
        /// is needed because ServiceController caches Status until it is refreshed.
        /// </summary>
        protected virtual void UpdateServiceStatus()
        {
            if (Controller == null)
                return;

            if (Controller != null)
            {
                Controller.Refresh();
            }
            ServiceStatus = Controller.Status;
        }

        public void Reset()
        {
            Status = StatusType.None;
        }

        private StatusType GetStatus()
        {
            return GetStatus(ServiceStatus);
        }

        /// <summary>
        /// StartPending, StopPending, ContinuePending, PausePending and Paused all map to Starting;
        /// Running and Stopped map directly, and any other value maps to None.
        /// </summary>
        private StatusType GetStatus(ServiceControllerStatus status)
        {
            switch (status)
            {
                case ServiceControllerStatus.Running:
                    return StatusType.Running;
                case ServiceControllerStatus.Stopped:
                    return StatusType.Stopped;

                case ServiceControllerStatus.StartPending:
                case ServiceControllerStatus.StopPending:
                case ServiceControllerStatus.ContinuePending:
                case ServiceControllerStatus.PausePending:
                case ServiceControllerStatus.Paused:
                    return StatusType.Starting;
                default:
                    return StatusType.None;
            }
        }


        /// <summary>
        /// Throws when no controller could be created; StartCommand_Execute turns that into an
        /// Errored status.
        /// </summary>
        protected virtual void Start()
        {
            if (Controller == null)
                throw new InvalidOperationException("Errored Service Controller");

            WindowsServiceTools.Start(Controller.ServiceName);
        }
        /// <summary>
        /// Does nothing when there is no controller.
        /// </summary>
        protected virtual void Stop()
        {
            if (Controller != null)
            {
                WindowsServiceTools.Stop(Controller.ServiceName);
            }
        }
        /// <summary>
        /// Subclasses may override this; the base version only sets Errored, which also stops
        /// Controller from retrying creation.
        /// </summary>
        protected virtual void HandleError(Exception ex)
        {
            Status = StatusType.Errored;
        }




        /// <summary>
        /// Built on first access, with execution gated by StartCommand_CanExecute.
        /// </summary>
        public GenericCommand StartCommand
        {
            get
            {
                if (_startCommand == null)
                {
                    _startCommand = new GenericCommand(
                        null,
                        new GenericArgReturnCallback<object, Object>(StartCommand_Execute),
                        new Predicate<Object>(StartCommand_CanExecute));
                }
                return _startCommand;
            }
        }

        /// <summary>
        /// Enabled only while the status is Stopped.
        /// </summary>
        protected virtual bool StartCommand_CanExecute(Object parameter)
        {
            return (Status & StatusType.Stopped) != 0;
        }

        /// <summary>
        /// Exceptions are not passed back to the command source; they set Errored instead, and the
        /// command result is always null.
        /// </summary>
        protected virtual Object StartCommand_Execute(Object parameter)
        {
            try
            {
                Start();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            return null;
        }
        public GenericCommand StopCommand
        {
            get
            {
                if (_stoptCommand == null)
                {
                    _stoptCommand = new GenericCommand(
                        null,
                        new GenericArgReturnCallback<object, Object>(StopCommand_Execute),
                        new Predicate<Object>(StopCommand_CanExecute));
                }
                return _stoptCommand;
            }
        }
        /// <summary>
        /// Enabled only while the status is Running.
        /// </summary>
        protected virtual bool StopCommand_CanExecute(Object parameter)
        {
            return (Status & StatusType.Running) != 0;
        }

        protected virtual Object StopCommand_Execute(Object parameter)
        {
            try
            {
                Stop();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            return null;
        }
    }
}
