/*
 * Code-behind for the browser task pane. The environment constructor initializes the view inside a
 * waiting state and publishes its browser control through the static Browser property. Adding a
 * server opens a connectivity dialog. On success, it either updates the credentials of a matching
 * server or records the new one in ServerHistory and adds it to the environment's server list.
 * Servers passes straight through to the browser control and is null without one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Prism.Runtime.AES.Host;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Wizard.Views.Connectivity;
using Prism.Dravovex.Windows;
using Microsoft.Win32;
using LanveRel.Abacus.UI.Browser.Controls;
using LanveRel.Abacus.UI.CloudConnectivity;
using Prism.Dravovex.Controls.Window;

namespace LanveRel.Abacus.UI.Browser.Taskpane
{
    public partial class TaskpaneVisual : TaskpaneViewBase
    {
        /// <summary>
        /// Static, so every instance shares it, and the last instance built with an environment
        /// replaces it.
        /// </summary>
        public static LanveRel.Abacus.UI.Browser.Controls.BrowserVisual Browser
        {
            get;
            set;
        }

        internal void Cmd_AddNewServer(object sender, ExecutedRoutedEventArgs e)
        {
            var eventArgs = new ConnectionArgs(Env);
            var connectionWindow = new ConnectivityWindow(eventArgs);
            // An AbacusEnvironment shows the dialog as a child of its application window; any
            // other environment gets a plain modal dialog.
            if (this._env is AbacusEnvironment)
            {
                (this._env as AbacusEnvironment).ApplicationWindow.ShowChildDialog(connectionWindow);
            }
            else
            {
                connectionWindow.ShowDialog();
            }

            // Any result other than Success leaves the servers and the history untouched.
            if (eventArgs.Result != ConnectionArgs.ConnectivityResult.Success)
            {
                return;
            }

            // Looks the server up by address and descriptive name. A match gets the new user and
            // password in memory only, and the history document is not written in this branch.
            var existingServer = Env.Servers[eventArgs.Server, eventArgs.ServerDescriptiveName];
            if (existingServer != null)
            {
                existingServer.User = eventArgs.User;
                existingServer.Password = eventArgs.Password;
            }
            else
            { 
                // Saves the entry to the history before adding it to the live list.
                ServerHistory.Update(new ServerCredentials(eventArgs.ServerDescriptiveName, 
                                                           eventArgs.Server,
                                                           eventArgs.User, 
                                                           eventArgs.Password));
                Env.Servers.Add(Env, eventArgs.ServerDescriptiveName, eventArgs.Server, eventArgs.User, eventArgs.Password);
            }
        }

        internal void AddNewServer_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        internal void Cmd_RemoveServer(object sender, ExecutedRoutedEventArgs e)
        {
        }

        internal void RemoveServer_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        internal void Cmd_AddNewCloud(object sender, ExecutedRoutedEventArgs e)
        {

        }

        internal void AddNewCloud_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

        }

        internal void Cmd_ImportCloud(object sender, ExecutedRoutedEventArgs e)
        {
        }

        internal void ImportCloud_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        internal void Cmd_RefreshBrowser(object sender, ExecutedRoutedEventArgs e)
        {

        }

        internal void RefreshBrowser_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        public TaskpaneVisual()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Specific contructor
        /// </summary>
        /// <param name="env"></param>
        public TaskpaneVisual(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            InitializeComponent();
            // Waiting is switched on around the browser hand-off and released right after it.
            env.WaitingHandler.SetWaiting(true, true, true);
            Browser = this._browser;
            env.WaitingHandler.ReleaseWaiting();
        }

        public AbacusEnvironment Env
        {
            get
            {
                // Read from the inherited AppWindow environment property; null when that is unset
                // or not an AbacusEnvironment.
                return this.GetValue(AppWindow.EnvironmentProperty) as AbacusEnvironment;
            }
        }

        public AvailableServers Servers
        {
            get
            {
                if (_browser == null)
                {
                    return null;
                }
                return _browser.Servers;
            }
            set
            {
                if (_browser == null)
                {
                    return;
                }
                _browser.Servers = value;
            }
        }

        private void _serverSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
