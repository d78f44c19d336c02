/*
 * Holds one WCF channel to a cloud-testing service for the object's whole lifetime. The
 * constructor builds the binding and endpoint from the given type, address and port, opens the
 * channel at once and exposes it through cloudTestManager; Close or Dispose shuts it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.WCF;

namespace Abacus
{
    public class CloudTestManager : IDisposable
    {
        internal static string DefaultUserPass = "monetdb";

        private ICloudTestingService _cloudTestManager;
        public ICloudTestingService cloudTestManager
        {
            get{return _cloudTestManager;}
        }

        public CloudTestManager(BindingType connectionType, string ip, int port)
            : this(connectionType, ip, port, DefaultUserPass, DefaultUserPass)
        {
        }

        public CloudTestManager(BindingType connectionType, string ip, int port, string username, string password)
        {
            Binding binding = WcfBindings.GetBinding<ICloudTestingService>(connectionType);
            // The port is used as given, with no fallback for a non-positive value.
            EndpointAddress endPointAddress = WcfBindings.GetEndPointAddress<ICloudTestingService>(connectionType, ip, port);
            ChannelFactory<ICloudTestingService> channel = new ChannelFactory<ICloudTestingService>(binding);
            ICloudTestingService abacus = channel.CreateChannel(endPointAddress);
            _cloudTestManager = abacus;

            ((IClientChannel) _cloudTestManager).Open();
        }

        public void Close()
        {
            // A timeout or communication error while closing aborts the channel instead, so Close
            // does not throw those two kinds of error.
            try
            {
                ((IClientChannel) _cloudTestManager).Close();
            }
            catch(TimeoutException)
            {
                ((IClientChannel) _cloudTestManager).Abort();
            }
            catch (CommunicationException)
            {
                ((IClientChannel) _cloudTestManager).Abort();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
