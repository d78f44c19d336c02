/*
 * Represents a server entry with no live connection. It is built from the environment with fixed
 * 'offline' texts, reports itself as connected and supplies no cloud manager.
 */
using System.ServiceProcess;
using System.Windows;

using Abacus;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI;

namespace LanveRel.Abacus.UI.Browser.Data
{
    public class OfflineServer : AvailableServer
    {
        public OfflineServer(AbacusEnvironment env)
            : base(env, "offline", "offline", null, null)
        {            
        }

        public override AvailableServer.AvailableServerState State
        {
            get
            {
                return AvailableServerState.Connected;
            }
        }

        public override global::Abacus.CloudManager Manager 
        {
            get 
            {
                // Always null, so code that reaches Manager through this server must handle null.
                return null;
            }
        }
    }
}
