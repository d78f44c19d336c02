/*
 * View model for the server console that wraps a ServerConsoleEnvironment and exposes its servers
 * through a selectable list view model built once in the constructor.
 */
using System.Windows;
using System.Windows.Forms;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;

namespace LanveRel.Abacus.UI.Management.ViewModels
{
    public class ServerConsoleVM : ViewModelBase<ServerConsoleEnvironment>
    {
        public ServerConsoleVM(ServerConsoleEnvironment env)
            : base(env)
        {
            // The list is built from the same environment and its Servers collection, and the
            // private setter keeps it fixed after construction.
            Servers = new SelectableServerListVM(env, env.Servers);
        }

        public SelectableServerListVM Servers
        {
            get;
            private set;
        }
    }
}
