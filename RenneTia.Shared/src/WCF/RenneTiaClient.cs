using System;
using System.ServiceModel;

namespace RenneTia.Shared.WCF
{
    /// <summary>
    /// One open channel to a RenneTia service; disposing closes it (aborting when the close fails).
    /// </summary>
    public class RenneTiaClient<TService> : IDisposable where TService : class
    {
        ChannelFactory<TService> _factory;

        public TService Service { get; private set; }

        RenneTiaClient(BindingType bindingType, string address, int port, string user, string password)
        {
            _factory = new ChannelFactory<TService>(WcfBindings.GetBinding<TService>(bindingType, false));
            if (user != null)
            {
                _factory.Credentials.UserName.UserName = user;
                _factory.Credentials.UserName.Password = password;
            }
            Service = _factory.CreateChannel(WcfBindings.GetEndPointAddress<TService>(bindingType, address, port));
            ((IClientChannel)Service).Open();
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
            return new RenneTiaClient<TService>(bindingType, address, port, user, password);
        }

        public static RenneTiaClient<TService> CreateClient(BindingType bindingType, string address)
        {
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
