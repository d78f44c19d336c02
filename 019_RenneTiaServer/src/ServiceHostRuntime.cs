using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using RenneTia.Shared;
using RenneTia.Shared.WCF;

namespace RenneTia.Server
{
    /// <summary>
    /// A runtime that opens WCF hosts for its services on StartCore and closes them on StopCore.
    /// The listening host name is the "RenneTia.Host" app setting (localhost when unset).
    /// </summary>
    public abstract class ServiceHostRuntime : ServiceRuntimeBase
    {
        readonly List<ServiceHost> _hosts = new List<ServiceHost>();

        public string HostName { get; set; } = ConfigurationManager.AppSettings["RenneTia.Host"] ?? "localhost";

        public BindingType BindingType { get; set; } = BindingType.NetTcp;

        protected void Open<TContract>(object singleton, int port)
        {
            var host = new ServiceHost(singleton);
            AddEndpoint<TContract>(host, WcfBindings.GetBinding<TContract>(BindingType, true), port);
            Open(host);
        }

        /// <summary>
        /// Two contracts of one service on one port share a host and a binding (under Mono a port
        /// is listened on once per binding).
        /// </summary>
        protected void Open<TContract, TShared>(object singleton, int port)
        {
            var host = new ServiceHost(singleton);
            var binding = WcfBindings.GetBinding<TContract>(BindingType, true);
            AddEndpoint<TContract>(host, binding, port);
            AddEndpoint<TShared>(host, binding, port);
            Open(host);
        }

        void AddEndpoint<TContract>(ServiceHost host, Binding binding, int port)
        {
            host.AddServiceEndpoint(typeof(TContract), binding, WcfBindings.GetEndPointAddressUri<TContract>(BindingType, HostName, port));
        }

        void Open(ServiceHost host)
        {
            var debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
            debug.IncludeExceptionDetailInFaults = true;
            host.Open();
            _hosts.Add(host);
        }

        protected override void StopCore()
        {
            foreach (var host in _hosts)
            {
                try { host.Close(); }
                catch (Exception) { host.Abort(); }
            }
            _hosts.Clear();
            base.StopCore();
        }
    }
}
