using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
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
            var debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
            debug.IncludeExceptionDetailInFaults = true;
            host.AddServiceEndpoint(typeof(TContract), WcfBindings.GetBinding<TContract>(BindingType, true),
                WcfBindings.GetEndPointAddressUri<TContract>(BindingType, HostName, port));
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
