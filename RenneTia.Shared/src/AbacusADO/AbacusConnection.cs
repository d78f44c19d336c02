using System;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;

namespace AbacusADO
{
    /// <summary>
    /// Connection to one cube through the RenneTia query service; Open makes the channel that
    /// abacusClient then exposes.
    /// </summary>
    public partial class AbacusConnection : IDisposable
    {
        readonly BindingType _bindingType;
        readonly string _server;
        readonly int _port;
        readonly string _user;
        readonly string _password;
        RenneTiaClient<IQueryService> _client;

        public AbacusConnection(BindingType bindingType, string server, int port, ECube cube)
            : this(bindingType, server, port, null, null, cube)
        {
        }

        /// <summary>
        /// A port of 0 or less is read from the server text, else the query service's default port.
        /// </summary>
        public AbacusConnection(BindingType bindingType, string server, int port, string user, string password, ECube cube)
        {
            if (port <= 0)
            {
                port = WcfBindings.TryGetPort(server);
                if (port <= 0)
                {
                    port = WcfBindings.GetDefaultClientPort<IQueryService>(bindingType);
                }
            }
            _bindingType = bindingType;
            _server = server;
            _port = port;
            _user = user;
            _password = password;
            Cube = cube;
        }

        public ECube Cube { get; private set; }

        public bool IsOpen { get { return _client != null; } }

        /// <summary>
        /// The query service channel; null until Open.
        /// </summary>
        public IQueryService abacusClient { get { return _client == null ? null : _client.Service; } }

        public void Open()
        {
            if (_client == null)
            {
                _client = RenneTiaClient<IQueryService>.CreateClient(_bindingType, _server, _port, _user, _password);
            }
        }

        public void Close()
        {
            if (_client != null)
            {
                _client.Dispose();
                _client = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
