using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LanveRel.Abacus.UI.Browser.Controls;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Dravovex.Windows;
using BrowserResources = LanveRel.Abacus.UI.Resources.Localized.Browser;

namespace LanveRel.Abacus.UI.Wizard.Views.Connectivity
{
    /// <summary>
    /// The add/edit server dialog: hosts a ConnectionVisual filled from the given ConnectionArgs.
    /// When the server answers, the entered values and Success are written back into the args;
    /// cancelling closes the dialog and leaves the args as they were (Unchecked).
    /// </summary>
    public class ConnectivityWindow : WindowBase
    {
        private readonly ConnectionArgs _args;
        private readonly ConnectionVisual _visual;

        public ConnectivityWindow(ConnectionArgs args)
        {
            _args = args;
            Title = BrowserResources.ConnectionSettings_Window_Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            _visual = new ConnectionVisual();
            Content = _visual;

            // The other servers' names may not be taken again; the server being edited keeps its own.
            List<AvailableServer> others = args.AvailableServers == null
                ? new List<AvailableServer>()
                : args.AvailableServers.Where(s => s != args.AvailableServer).ToList();

            _visual.Init(args.ServerDescriptiveName, args.Server, args.User, args.Password, args.ErrorMessage,
                others.Select(s => (s.Name ?? string.Empty).Trim().ToLower()).ToList(),
                others.Select(s => (s.DescriptiveName ?? string.Empty).Trim().ToLower()).ToList(),
                args.Env, Cancelled, Connected);
        }

        private void Cancelled()
        {
            Close();
        }

        private void Connected()
        {
            _args.ServerDescriptiveName = _visual.DescriptiveName;
            _args.Server = _visual.Server;
            _args.User = _visual.User;
            _args.Result = ConnectionArgs.ConnectivityResult.Success;
            Close();
        }
    }
}
