/*
 * Tracks one remote cube operation for display. Either constructor ends by attaching handlers to
 * the subscriber's CubeOperation event and the client's Faulted event. The event handler keeps
 * only events for the subclass's Operation and turns them into IsStarted, Progress and IsEnded, or
 * into error text. Completion, an error event, a client fault and Dispose each call Unregister,
 * which schedules a timer callback that detaches both handlers and disposes the client under a
 * lock. Subclasses only provide the texts, the operation and the close-on-end default.
 */
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using System;
using Prism.Runtime.Base.ObjectModel;
using System.Collections.Generic;
using LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.Abacus.UI.ProgressMonitoring.ViewModels
{
    public abstract class ProgressMonitorBase : BindableObject
    {
        /// <summary>
        /// Guards the scheduled teardown. Unregister can be queued several times (error,
        /// completion, fault, Dispose), and the Client null check inside the lock lets only the
        /// first run dispose the client.
        /// </summary>
        private object _locker= new object();
        private const int PING_START_DELAY_MILLISECONDS = 0;
        private const int PING_INTERVAL_DELAY_MILLISECONDS = 2000;

        private ManagementEventsSubscriber _subscriber;
        private ManagementEventsClient _client;

        private bool _isStarted;
        private bool _isEnded;
        private bool _isShutOnEnded;

        private double _progress;

        private string _errorMessage;
        private string _errorDetails;

        // =================================================================================
        // PROPERTIES

        public abstract string Title { get; }
        public abstract string SubTitle { get; }

        /// <summary>
        /// Only subscriber events whose Operation equals this value are handled; all others return
        /// immediately.
        /// </summary>
        protected abstract CubeDataOperation Operation { get; }
        /// <summary>
        /// Read by the parameterless constructor before the derived constructor body runs, so an
        /// override must not depend on derived fields; the four monitors shown all return
        /// constants.
        /// </summary>
        protected abstract bool IsShutOnEndedDefault { get; }

        // =================================================================================
        // CTORS

        protected ProgressMonitorBase()
            : base(ThreadContextType.Current)
        {
            IsShutOnEnded = IsShutOnEndedDefault;

            // The monitor creates its own subscriber and a pipes client bound to it, and later
            // disposes that client in Unregister.
            _subscriber = new ManagementEventsSubscriber();
            _client = ManagementEventsClient.CreatePipesClient(_subscriber);

            // Must run after Client and Subsriber are set, because the registration methods
            // dereference both.
            Register();
        }

        protected ProgressMonitorBase(ManagementEventsSubscriber subsriber, ManagementEventsClient client)
            : base(ThreadContextType.Current)
        {
            // With injected objects the flag starts true, and IsShutOnEndedDefault is not
            // consulted.
            IsShutOnEnded = true;

            Subsriber = subsriber;
            Client = client;

            Register();
        }

        public ManagementEventsSubscriber Subsriber
        {
            get
            {
                return _subscriber;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _subscriber, value, "Subsriber");
            }
        }

        public ManagementEventsClient Client
        {
            get
            {
                return _client;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _client, value, "Client");
            }
        }

        public double Progress
        {
            get
            {
                return _progress;
            }

            protected set
            {
                UpdateOnChangeAndRaise(ref _progress, value, "Progress");
            }
        }

        public bool IsStarted
        {
            get
            {
                return _isStarted;
            }

            protected set
            {
                UpdateOnChangeAndRaise(ref _isStarted, value, "IsStarted");
            }
        }

        public bool IsEnded
        {
            get
            {
                return _isEnded;
            }

            protected set
            {
                UpdateOnChangeAndRaise(ref _isEnded, value, "IsEnded");
            }
        }

        /// <summary>
        /// Has no backing field: it is true once either error string is non-empty. The ErrorMessage
        /// and ErrorDetails setters raise its change notification along with their own, which is
        /// what the window listens for.
        /// </summary>
        public bool IsErrored
        {
            get
            {
                return !string.IsNullOrEmpty(ErrorMessage) || !string.IsNullOrEmpty(ErrorDetails);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }

            set
            {
                UpdateOnChangeAndRaise(ref _errorMessage, value, new List<string>() { "ErrorMessage", "IsErrored" });
            }
        }

        public string ErrorDetails
        {
            get
            {
                return _errorDetails;
            }

            set
            {
                UpdateOnChangeAndRaise(ref _errorDetails, value, new List<string>() { "ErrorDetails", "IsErrored" });
            }
        }

        public bool IsShutOnEnded
        {
            get
            {
                return _isShutOnEnded;
            }

            set
            {
                UpdateOnChangeAndRaise(ref _isShutOnEnded, value, "IsShutOnEnded");
            }
        }

        // =================================================================================
        // METHODS

        private void RegisterClient()
        {
            Client.Faulted += Client_Faulted;
        }

        private void RegisterSubscriber()
        {
            Subsriber.CubeOperation += Subsriber_CubeOperation;
        }

        private void Register()
        {
            // Attaches Faulted first, then CubeOperation; Unregister's callback removes both
            // again.
            RegisterClient();
            RegisterSubscriber();
        }

        private void UnregisterSubsriber()
        {
            Subsriber.CubeOperation -= Subsriber_CubeOperation;
        }

        private void UnregisterClient()
        {
                // Disposing the client should stop it's pings to the server instance
                Client.Faulted -= Client_Faulted;
                Client.Dispose();
                Client = null;
        }

        private void Unregister()
        {
            // Teardown runs in a TimerService callback under _locker. It always removes the
            // CubeOperation handler, and only while Client is still set does it remove Faulted,
            // dispose the client and clear it. A second queued run therefore finds Client null and
            // only repeats the event removal.
            TimerService.Run(TimeSpan.FromSeconds(PING_START_DELAY_MILLISECONDS),
               delegate(object o)
               {
                   lock(_locker)
                   {
                     if (Subsriber != null)
                        Subsriber.CubeOperation -= Subsriber_CubeOperation;

                    if (Client != null)
                    {
                        // Disposing the client should stop it's pings to the server instance
                        Client.Faulted -= Client_Faulted;
                        Client.Dispose();
                        Client = null;
                    }
                   }

                   return false;
               });
        }

        private void Subsriber_CubeOperation(object sender, GenericArgs<RemoteCubeOperationArgs> e)
        {
            // Other monitors may share the same event stream, so anything not matching this
            // monitor's operation is dropped.
            if (e.Args.Operation != Operation)
                return;

            // On an error event the teardown is scheduled first and the texts are then stored.
            // IsStarted, Progress and IsEnded keep their last values, so listeners learn of the
            // failure through IsErrored, not IsEnded.
            if (e.Args.IsError)
            {
                Unregister();
                ErrorMessage = e.Args.Message;
                ErrorDetails = e.Args.Details;
                return;
            }

            // Progress is set before IsEnded, so a listener that acts on IsEnded already sees the
            // final progress value from the same event.
            IsStarted = true;
            Progress = e.Args.Progress;
            IsEnded = e.Args.IsCompleted;

            // if the Operation is completed - we need to delete it's registrations
            if (IsEnded)
                Unregister();
        }

        /// <summary>
        /// Clamps to the range 0 to 100: -5 gives 0, 42 stays 42 and 130 gives 100.
        /// </summary>
        protected int NormalizeProgress(int progress)
        {
            if (progress <= 0)
                return 0;

            return (progress >= 100 ? 100 : progress);
        }

        // =================================================================================
        // EVENT HANDLERS

        private void Client_Faulted(object sender, GenericArgs<Exception> args)
        {
            // Teardown is scheduled before the message is built. A known exception has its message
            // formatted into the error template; any other exception is logged with this handler's
            // name and gets the generic text. ErrorDetails is left unchanged in both cases.
            Unregister();

            var e = args.Args;

            if (ExceptionTools.IsKnownException(e))
            {
                ErrorMessage = string.Format(ErrorMessages.SubscriberIsFaulted_withError, ExceptionTools.GetMessage(e));
            }
            else
            {
                Logger.Instance.AppendException(e, "ProgressMonitorBase.Client_Faulted");
                ErrorMessage = ErrorMessages.SubscriberIsFaulted;
            }
        }

        // =================================================================================
        // INTERFACES

        public void Dispose()
        {
            // Only schedules the teardown. A call after an end or an error is harmless, because
            // the locked callback checks Client for null before disposing it.
            Unregister();
        }
    }
}
