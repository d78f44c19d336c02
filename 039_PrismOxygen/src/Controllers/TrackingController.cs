/*
 * Holds a queue of tracking records that SendQueueTrack drains into one JSON array and posts to
 * the server URL read from configuration. The flush runs every five minutes from a thread-pool
 * timer and again when Close or Start is called. PushToMarketo(string) forwards a campaign id,
 * together with the licensed user's email, to MarketoSyncer on a background task. Email and
 * MachineId are read from DynamicLicensing each time they are used. The instance is created lazily
 * under a lock that SendQueueTrack also takes, which keeps two flushes from overlapping.
 */
using System;
using System.Collections.Concurrent;
using System.Concurrency;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prism.Licensing;
using Prism.Oxygen.Environments;
using Prism.Runtime.Base.Tools;
using Prism.LanviDor.Handlers;
using Prism.LanviDor.Lib;

namespace Prism.Oxygen.Controllers
{
    /// <summary>
    /// Tracks the record.
    /// </summary>
    public class TrackingController
    {
        /// <summary>
        /// The Track item buffer before we send over web
        /// </summary>
        private const int TrackItemBuffer = 2000;

        /// <summary>
        /// With Repeat(), the flush recurs every five minutes, and the first one runs five minutes
        /// after construction.
        /// </summary>
        private static readonly TimeSpan TickInterval = new TimeSpan(0, 5, 0);

        private static volatile TrackingController _instance;
        /// <summary>
        /// This lock guards creation of the instance and is also taken with Monitor.TryEnter in
        /// SendQueueTrack, so a flush that runs while Instance is being built skips that turn.
        /// </summary>
        private static readonly object _trackingControllerLock = new object();

        /// <summary>
        /// A concurrent queue lets records be enqueued while a flush is draining it, without any
        /// further locking.
        /// </summary>
        private readonly ConcurrentQueue<obj> _concurrentQueue;

        /// <summary>
        /// Gets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string Email
        {
            get { return DynamicLicensing.Instance.Email; }
        }

        /// <summary>
        /// Gets the id of the machine.
        /// </summary>
        /// <value>
        /// The machine id.
        /// </value>
        public string MachineId
        {
            get { return DynamicLicensing.Instance.MachineId; }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="TrackingController" /> class from being created.
        /// </summary>
        private TrackingController()
        {
            // Each construction starts with an empty queue and subscribes its own timer.
            _concurrentQueue = new ConcurrentQueue<obj>();
            SetPushTrack();
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static TrackingController Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_trackingControllerLock)
                    {
                        if (_instance == null)
                        {
                            // After Close or Start clears _instance, the next access here builds a
                            // new controller with a new queue and another timer.
                            _instance = new TrackingController();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Tracks by the specified track.
        /// </summary>
        /// <param name="trackStream">The track.</param>
        public void PushTrack(Stream trackStream)
        {
            if (true)
            {
                return;
            }
            try
            {
                using (trackStream)
                {
                    var trackingObjectReceived = obj.FromJson(trackStream);
                    if (trackingObjectReceived is arr)
                    {
                        var trackingArrOfObjectsInput = trackingObjectReceived as arr;
                        foreach (obj trackObject in trackingArrOfObjectsInput)
                        {
                            SetDefaultAtributes(trackObject);
                            _concurrentQueue.Enqueue(trackObject);
                        }
                    }
                    else
                    {
                        SetDefaultAtributes(trackingObjectReceived);
                        _concurrentQueue.Enqueue(trackingObjectReceived);
                    }
                    if (_concurrentQueue.Count > TrackItemBuffer)
                    {
                        Task.Factory.StartNew(SendQueueTrack);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Instance.AppendException(exc, @"Exception at TrackingController.PushTrack");
            }
        }

        public void PushToMarketo(Stream trackStream)
        {
            if (true)
            {
                return;
            }
            try
            {
                using (trackStream)
                {
                    var trackingObjectReceived = obj.FromJson(trackStream);
                    var atributes = trackingObjectReceived.ToDictionary(item => item.Key, item => item.Value.ToString());
                    if (atributes.ContainsKey("tags"))
                    {
                        Task.Factory.StartNew(() => { MarketoSyncer.TriggerActivity(Email, atributes["tags"], false); });
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Instance.AppendException(exc, @"Exception at TrackingController.PushToMarketo");
            }
        }

        public void PushToMarketo(string campaignid)
        {
            try
            {
                // The lambda reads Email when the task runs, not when it is queued. An exception
                // inside TriggerActivity stays on the task; the catch below covers only the call
                // to StartNew.
                Task.Factory.StartNew(() => { MarketoSyncer.TriggerActivity(Email, campaignid, false); });
            }
            catch (Exception exc)
            {
                Logger.Instance.AppendException(exc, @"Exception at TrackingController.PushToMarketo");
            }
        }

        /// <summary>
        /// Sets the default atributes.
        /// </summary>
        /// <param name="trackObject">The track object.</param>
        private void SetDefaultAtributes(obj trackObject)
        {
            // Email and MachineId are read from DynamicLicensing at stamping time, so each record
            // carries the identity current at that moment.
            trackObject.Set(@"fenbenoemail", Email);
            trackObject.Set(@"machineid", MachineId);
            trackObject.Set(@"Processtime", DateTime.Now.ToString(@"YYYY-MM-dd HH:mm:ss"));
            trackObject.Set(@"clientapp", @"PrismOxygen");
            trackObject.Set(@"is64bitOperatingSystem", Environment.Is64BitOperatingSystem);
            trackObject.Set(@"OSVersion", Environment.OSVersion.VersionString);
        }

        /// <summary>
        /// Sends the queue track.
        /// </summary>
        public void SendQueueTrack()
        {
            // TryEnter returns false at once if another flush or a construction holds the lock.
            // This call then sends nothing, and the records wait in the queue for the next flush.
            if (Monitor.TryEnter(_trackingControllerLock))
            {
                string body = string.Empty;
                try
                {
                    var stream = new arr();

                    // The loop runs until the queue is empty, so records enqueued during the drain
                    // go into the same batch. An empty queue sends no request.
                    while (_concurrentQueue.TryDequeue(out obj tracking))
                    {
                        stream.Add(tracking);
                    }

                    if (stream.Count > 0)
                    {
                        // body is declared outside the try so the catch can log the payload.
                        // Records already dequeued are not put back when the push fails.
                        body = stream.ToString();
                        TrackingHandler.PushTracking(OxygenEnvironment.ServerUrl, body);
                    }
                }
                catch (Exception exc)
                {
                    Logger.Instance.AppendException(exc, @"Exception at TrackingController.SendQueueTrack, Failed to push track", $"Search track payload: {body}");
                }
                finally
                {
                    // Releasing the lock in finally lets later flushes run even after an
                    // exception.
                    Monitor.Exit(_trackingControllerLock);
                }
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            // The flush is skipped if another one holds the lock. The old instance's timer
            // subscription is not disposed, so it keeps calling SendQueueTrack on the old queue
            // every five minutes.
            SendQueueTrack();
            _instance = null;
        }

        /// <summary>
        /// Starts the controller.
        /// </summary>
        public void Start()
        {
            // Does the same as Close: it flushes once and clears _instance, so the next access to
            // Instance builds a fresh controller.
            SendQueueTrack();
            _instance = null;
        }

        /// <summary>
        /// Sets the track time-out event.
        /// </summary>
        private void SetPushTrack()
        {
            // The subscription is not stored, so it cannot be disposed and outlives any clearing
            // of _instance.
            Observable.Timer(TickInterval, Scheduler.ThreadPool).Repeat().ObserveOn(Scheduler.ThreadPool).SubscribeOn(Scheduler.ThreadPool).Subscribe(l => { SendQueueTrack(); });
        }
    }
}
