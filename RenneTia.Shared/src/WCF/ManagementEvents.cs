/*
 * Carries live cube news from the server to clients over WCF duplex callbacks.
 * ManagementEventsClient opens a duplex channel whose callbacks land on a
 * ManagementEventsSubscriber. The subscriber raises its own .NET events and then forwards each
 * callback to any other IManagementEvents it has attached. A timer drives the client: its first
 * tick creates the channel and subscribes, later ticks ping, and the first failure tears the
 * channel down and raises Faulted. Dispose and every tick share one lock, so they never run at the
 * same time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading;
using Prism.Runtime.Base;
using RenneTia.Shared.Types;

namespace RenneTia.Shared.WCF
{
    /// <summary>
    /// Callback contract the server calls on subscribed clients: cube list, cube status and
    /// data-operation progress.
    /// </summary>
    [ServiceContract]
    public interface IManagementEvents
    {
        /// <summary>
        /// One-way calls let the server send without waiting for a reply, so a slow client does not
        /// hold up the server.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnCubesChanged(ECube[] cubes);

        [OperationContract(IsOneWay = true)]
        void OnCubeStatusChanged(ECube cube);

        [OperationContract(IsOneWay = true)]
        void OnCubeOperation(RemoteCubeOperationArgs args);
    }

    /// <summary>
    /// Management events service of the server: a client subscribes its callback channel and pings
    /// to keep the subscription alive.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IManagementEvents))]
    public interface IManagementEventsService
    {
        /// <summary>
        /// Each of the three service calls is made only from ManagementEventsClient: the first tick
        /// subscribes, later ticks ping, and Dispose unsubscribes.
        /// </summary>
        [OperationContract]
        void Subscribe();

        [OperationContract]
        void Unsubscribe();

        [OperationContract]
        bool Ping();
    }

    /// <summary>
    /// Receives management events and raises them as .NET events; other subscribers can be
    /// attached and get every event forwarded.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class ManagementEventsSubscriber : IManagementEvents
    {
        /// <summary>
        /// Guarded by its own lock, because callbacks run with ConcurrencyMode.Multiple and may
        /// arrive on several threads while Attach or Dettach runs.
        /// </summary>
        private readonly List<IManagementEvents> _attached = new List<IManagementEvents>();

        public event GenericHandler<RemoteCubesArgs> CubesChanged;
        public event GenericHandler<RemoteCubeArgs> CubeStatusChanged;
        public event GenericHandler<RemoteCubeOperationArgs> CubeOperation;

        /// <summary>
        /// A null subscriber, the subscriber itself and one already attached are ignored, so no
        /// callback is forwarded twice or back into itself.
        /// </summary>
        public void Attach(IManagementEvents subscriber)
        {
            lock (_attached)
                if (subscriber != null && subscriber != this && !_attached.Contains(subscriber))
                    _attached.Add(subscriber);
        }

        /// <summary>
        /// Removing a subscriber that is not attached does nothing.
        /// </summary>
        public void Dettach(IManagementEvents subscriber)
        {
            lock (_attached)
                _attached.Remove(subscriber);
        }

        /// <summary>
        /// A snapshot taken under the lock lets forwarding run outside the lock; attaching or
        /// detaching during a forward only takes effect on the next callback.
        /// </summary>
        private IManagementEvents[] Attached
        {
            get { lock (_attached) return _attached.ToArray(); }
        }

        /// <summary>
        /// The own event is raised first and the attached subscribers follow, all on the callback
        /// thread; if a handler throws, the forwarding that comes after it is skipped.
        /// </summary>
        public void OnCubesChanged(ECube[] cubes)
        {
            var h = CubesChanged;
            if (h != null) h(this, new GenericArgs<RemoteCubesArgs>(new RemoteCubesArgs(cubes)));
            foreach (var s in Attached) s.OnCubesChanged(cubes);
        }

        public void OnCubeStatusChanged(ECube cube)
        {
            var h = CubeStatusChanged;
            if (h != null) h(this, new GenericArgs<RemoteCubeArgs>(new RemoteCubeArgs(cube)));
            foreach (var s in Attached) s.OnCubeStatusChanged(cube);
        }

        public void OnCubeOperation(RemoteCubeOperationArgs args)
        {
            var h = CubeOperation;
            if (h != null) h(this, new GenericArgs<RemoteCubeOperationArgs>(args));
            foreach (var s in Attached) s.OnCubeOperation(args);
        }
    }

    /// <summary>
    /// Duplex WCF client of the server's management events service. EventSource receives the
    /// callbacks; the client subscribes on the first successful ping and keeps pinging; a failed
    /// call raises Faulted once and stops the pings.
    /// </summary>
    public class ManagementEventsClient : IDisposable
    {
        /// <summary>
        /// Gap between keep-alive pings after the first one.
        /// </summary>
        private static readonly TimeSpan PingInterval = TimeSpan.FromSeconds(30);
        // The first ping waits a moment, so callers attach their handlers after CreateClient
        // returns and still see BeforeClientInitialized and Faulted.
        private static readonly TimeSpan FirstPingDelay = TimeSpan.FromSeconds(1);
        private readonly DuplexChannelFactory<IManagementEventsService> _factory;
        /// <summary>
        /// Taken by every ping tick and by Dispose, so channel creation, subscription and teardown
        /// never overlap.
        /// </summary>
        private readonly object _lock = new object();
        private IManagementEventsService _channel;
        private Timer _pingTimer;
        /// <summary>
        /// True once Subscribe has succeeded; it tells the next tick to Ping rather than Subscribe,
        /// and tells Dispose whether to Unsubscribe.
        /// </summary>
        private bool _subscribed;
        private bool _disposed;

        public event GenericHandler<Exception> Faulted;
        public event CancelEventHandler BeforeClientInitialized;

        /// <summary>
        /// The timer starts here, so the first connection attempt happens on a timer thread about
        /// one second after construction, not in the caller's thread.
        /// </summary>
        private ManagementEventsClient(ManagementEventsSubscriber eventSource, BindingType bindingType, EndpointAddress address)
        {
            // Without an event source a new subscriber is made; callers reach it through
            // EventSource.
            EventSource = eventSource ?? new ManagementEventsSubscriber();
            var binding = WcfBindings.GetBinding<IManagementEventsService>(bindingType);
            _factory = new DuplexChannelFactory<IManagementEventsService>(new InstanceContext(EventSource), binding, address);
            _pingTimer = new Timer(o => Ping(), null, FirstPingDelay, PingInterval);
        }

        public ManagementEventsSubscriber EventSource { get; private set; }

        /// <summary>Client of the server named by address (host, host:port or URL).</summary>
        public static ManagementEventsClient CreateClient(BindingType bindingType, string address)
        {
            // The management events service is not in ServiceOrder, so its default port is index
            // 0: 810 over TCP, 8810 over HTTP. For example, "server:811" gives host "server" and
            // port 811, and "server" gives port 810.
            int port = WcfBindings.TryGetPort(address);
            if (port < 0) port = WcfBindings.GetDefaultClientPort<IManagementEventsService>(bindingType);
            string host = address;
            int colon = host.LastIndexOf(':');
            // The port is cut off a bare "host:port" only; a URL keeps its text, because
            // GetEndPointAddressUri takes the host from it.
            if (colon > 0 && host.IndexOf("//", StringComparison.Ordinal) < 0) host = host.Substring(0, colon);
            return new ManagementEventsClient(null, bindingType,
                WcfBindings.GetEndPointAddress<IManagementEventsService>(bindingType, host, port));
        }

        /// <summary>Named-pipe client of the local server that delivers the events to subscriber.</summary>
        public static ManagementEventsClient CreatePipesClient(ManagementEventsSubscriber subscriber)
        {
            return new ManagementEventsClient(subscriber, BindingType.NetPipe,
                WcfBindings.GetEndPointAddress<IManagementEventsService>(BindingType.NetPipe, "localhost",
                    WcfBindings.GetDefaultClientPort<IManagementEventsService>(BindingType.NetPipe)));
        }

        private void Ping()
        {
            lock (_lock)
            {
                // A tick that fires after Dispose does nothing.
                if (_disposed) return;
                try
                {
                    // The channel is created on the first tick. If a BeforeClientInitialized
                    // handler cancels, nothing is created and the next tick asks again.
                    if (_channel == null)
                    {
                        var cancel = new CancelEventArgs();
                        var h = BeforeClientInitialized;
                        if (h != null) h(this, cancel);
                        if (cancel.Cancel) return;
                        _channel = _factory.CreateChannel();
                    }
                    if (!_subscribed)
                    {
                        _channel.Subscribe();
                        _subscribed = true;
                    }
                    else
                        _channel.Ping();
                }
                catch (Exception e)
                {
                    // Any error from creating the channel, subscribing or pinging ends the timer
                    // and drops the channel before Faulted is raised. Faulted runs inside the
                    // lock, so its handlers must not call Dispose from another thread and wait for
                    // it.
                    StopPings();
                    var h = Faulted;
                    if (h != null) h(this, new GenericArgs<Exception>(e));
                }
            }
        }

        /// <summary>
        /// Callers hold _lock. The channel is aborted rather than closed, so teardown does not
        /// block on a broken connection.
        /// </summary>
        private void StopPings()
        {
            if (_pingTimer != null)
            {
                _pingTimer.Dispose();
                _pingTimer = null;
            }
            if (_channel != null)
            {
                ((ICommunicationObject)_channel).Abort();
                _channel = null;
            }
            // Cleared so that a later Dispose does not try to unsubscribe on a channel that is
            // gone.
            _subscribed = false;
        }

        public void Dispose()
        {
            // Taken so that Dispose cannot interleave with a tick; setting _disposed first makes
            // any later tick a no-op.
            lock (_lock)
            {
                if (_disposed) return;
                _disposed = true;
                try
                {
                    // An unsubscribe failure is ignored, so Dispose goes on to stop the pings and
                    // abort the factory.
                    if (_subscribed) _channel.Unsubscribe();
                }
                catch (Exception)
                {
                }
                StopPings();
                _factory.Abort();
            }
        }
    }
}
