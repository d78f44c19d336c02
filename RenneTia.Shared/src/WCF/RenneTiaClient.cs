/*
 * Wraps one opened WCF channel to a RenneTia service contract together with the factory that made
 * it. The CreateClient overloads resolve a binding and address through WcfBindings, fill in the
 * port when it is missing, and open the channel at construction. InvokeFunction and InvokeAction
 * open a client, make one call and dispose it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using RenneTia.Shared.Interfaces;

namespace RenneTia.Shared.WCF
{
    /// <summary>
    /// One open channel to a RenneTia service; disposing closes it (aborting when the close fails).
    /// </summary>
    public class RenneTiaClient<TService> : IDisposable where TService : class
    {
        /// <summary>
        /// Owned by this client and closed or aborted along with the channel in Dispose.
        /// </summary>
        ChannelFactory<TService> _factory;

        public TService Service { get; private set; }

        /// <summary>
        /// Attempts Ping makes before it gives up.
        /// </summary>
        public int RetryCount { get; set; } = 3;

        /// <summary>
        /// User-name credentials are set only when a user is given. The channel is opened here, so
        /// an unreachable server fails in CreateClient, not on the first call.
        /// </summary>
        RenneTiaClient(Binding binding, EndpointAddress endpoint, string user, string password)
        {
            _factory = new ChannelFactory<TService>(binding);
            if (user != null)
            {
                _factory.Credentials.UserName.UserName = user;
                _factory.Credentials.UserName.Password = password;
            }
            Service = _factory.CreateChannel(endpoint);
            ((IClientChannel)Service).Open();
        }

        /// <summary>
        /// Takes the binding and endpoint exactly as given, with no credentials.
        /// </summary>
        public static RenneTiaClient<TService> CreateClient(BindingType bindingType, Binding binding, EndpointAddress endpoint)
        {
            return new RenneTiaClient<TService>(binding, endpoint, null, null);
        }

        /// <summary>
        /// The service at scheme://server:port/directory; a port of 0 or less as in CreateClient.
        /// </summary>
        public static RenneTiaClient<TService> CreateClient(BindingType bindingType, string address, string directory, int port, string user, string password)
        {
            // When the address has no port either, the -1 from TryGetPort makes
            // GetEndPointAddressUri use the service's default port.
            if (port <= 0)
            {
                port = WcfBindings.TryGetPort(address);
            }
            var uri = WcfBindings.GetEndPointAddressUri<TService>(bindingType, address, port);
            var endpoint = new EndpointAddress(new Uri(uri, directory));
            return new RenneTiaClient<TService>(WcfBindings.GetBinding<TService>(bindingType, false), endpoint, user, password);
        }

        /// <summary>
        /// Calls the service's Ping up to RetryCount times. When every attempt fails it returns
        /// false, or throws the last error if throwExceptions is set.
        /// </summary>
        public bool Ping(bool throwExceptions)
        {
            // Contracts that do not implement IService fall back to checking that the channel is
            // still Opened.
            var service = Service as IService;
            // A RetryCount of 0 or less still makes one attempt.
            int attempts = Math.Max(1, RetryCount);
            for (int i = 1; ; i++)
            {
                try
                {
                    return service != null ? service.Ping() : ((IClientChannel)Service).State == CommunicationState.Opened;
                }
                catch (Exception)
                {
                    if (i >= attempts)
                    {
                        // A bare throw rethrows the last attempt's error with its stack trace.
                        if (throwExceptions) throw;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// A port of 0 or less is taken from the address, else the service's default port.
        /// </summary>
        public static RenneTiaClient<TService> CreateClient(BindingType bindingType, string address, int port, string user, string password)
        {
            if (port <= 0)
            {
                port = WcfBindings.TryGetPort(address);
            }
            return new RenneTiaClient<TService>(WcfBindings.GetBinding<TService>(bindingType, false), WcfBindings.GetEndPointAddress<TService>(bindingType, address, port), user, password);
        }

        public static RenneTiaClient<TService> CreateClient(BindingType bindingType, string address)
        {
            // -1 makes the port come from the address, or else the default port.
            return CreateClient(bindingType, address, -1, null, null);
        }

        public static RenneTiaClient<TService> CreateClient(string address)
        {
            return CreateClient(WcfBindings.DetermineBindingType(address), address);
        }

        public static TResult InvokeFunction<TResult>(BindingType bindingType, string address, int port, string user, string password, Func<TService, TResult> function)
        {
            using (var client = CreateClient(bindingType, address, port, user, password))
            {
                // The client is disposed as soon as the function returns, so the result must not
                // need the channel afterwards.
                return function(client.Service);
            }
        }

        public static void InvokeAction(BindingType bindingType, string address, int port, string user, string password, Action<TService> action)
        {
            using (var client = CreateClient(bindingType, address, port, user, password))
            {
                action(client.Service);
            }
        }

        public static void InvokeAction(ConnectionMetadata meta, Action<TService> action)
        {
            InvokeAction(meta.BindingType, meta.URI, meta.Port, meta.User, meta.Password, action);
        }

        /// <summary>
        /// Close is tried first; a communication or timeout error while closing falls back to
        /// aborting both channel and factory, and any other exception propagates.
        /// </summary>
        public void Dispose()
        {
            var channel = (IClientChannel)Service;
            try
            {
                channel.Close();
                _factory.Close();
            }
            catch (CommunicationException)
            {
                channel.Abort();
                _factory.Abort();
            }
            catch (TimeoutException)
            {
                channel.Abort();
                _factory.Abort();
            }
        }
    }
}
