using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Dravovex.ViewModels;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Wizard.Views.Connectivity;
using Prism.Dravovex.Windows;
using LanveRel.Abacus.UI.Management.Views;
using Prism.Runtime.Base;
using System.Windows;

namespace LanveRel.Abacus.UI
{
  /// <summary>
  /// The view model for AbacusEnvironment.
  /// </summary>
  public class vmManagement : ViewModelBase<AbacusEnvironment>
  {

    /// <summary>
    /// Constructor of vmManagement.
    /// </summary>
    public vmManagement(AbacusEnvironment env)
      : base(env)
    {
    }

    // Keep track of dependent windows.
    private List<System.Windows.Window> _windows;

    /// <summary>
    /// Runs when a server-management window closes; it is unhooked and dropped from the list so the
    /// next command opens a fresh window.
    /// </summary>
    private void ManageServersWindow_Closed(object sender, EventArgs e)
    {
      lock (this)
      {
        ManageServersWindow window = sender as ManageServersWindow;
        // Unsubscribing here keeps the list and this view model from holding the closed window
        // alive.
        window.Closed -= ManageServersWindow_Closed;
        _windows.Remove(window);
      }
    }

    ///<summary>
    /// This command is invoked, when the user presses the plus signs, and thus adds a new server
    /// using the provided data as input.
    /// </summary>
    private GenericCommand _addServerCommand;
    public GenericCommand AddServerCommand
    {
      get
      {
        if (_addServerCommand == null)
        {
          // Created once on first access, so every binding shares the same command instance.
          _addServerCommand = new GenericCommand(
            prm =>
            {
              var args = new ConnectionArgs(Environment);
              ConnectivityWindow window = new ConnectivityWindow(args);
              // Shown as a child dialog of the application window, so args holds the outcome once
              // it returns.
              Environment.ApplicationWindow.ShowChildDialog(window);

              // Anything other than Success, such as a cancelled dialog, leaves servers and
              // history untouched.
              if (args.Result != ConnectionArgs.ConnectivityResult.Success)
              {
                return null;
              }

              // An existing entry for this address and name only gets its credentials replaced; no
              // second entry is added.
              var server = Environment.Servers[args.Server, args.ServerDescriptiveName];

              if (server != null)
              {
                server.User = args.User;
                server.Password = args.Password;
              }
              else
              {
                // History is updated before the server is added, and only for servers not already
                // known.
                ServerHistory.Update(new ServerCredentials(args.ServerDescriptiveName, args.Server, args.User, args.Password));
                Environment.Servers.Add(Environment, args.ServerDescriptiveName, args.Server, args.User, args.Password);
              }

              return null;
            });
        }

        return _addServerCommand;
      }
    }

    ///<summary>
    /// This command is invoked, when the user wants to manage the servers, and thus opens
    /// the server management window or brings it to the front.
    /// </summary>
    private GenericCommand _manageServersCommand;
    public GenericCommand ManageServersCommand
    {
      get
      {
        if (_manageServersCommand == null)
        {
          _manageServersCommand = new GenericCommand(this, ManageServersCommand_Execute, ManageServersCommand_CanExecute);
        }

        return _manageServersCommand;
      }
    }

    private bool ManageServersCommand_CanExecute(object parameter)
    {
      return true;
    }

    /// <summary>
    /// Opens at most one management window; a second call brings the open one back instead of
    /// creating another.
    /// </summary>
    private object ManageServersCommand_Execute(object parameter)
    {
      // Only show one window at once.
      if (_windows == null)
      {
        // The list is created lazily on first use, so it stays null until the command has run
        // once.
        _windows = new List<System.Windows.Window>();
      }
      if (_windows.OfType<ManageServersWindow>().Count() > 0)
      {
        var window = _windows.OfType<ManageServersWindow>().First();
        // Activate alone does not restore a minimized window, so its state is reset first.
        if (window.WindowState == WindowState.Minimized)
        {
          window.WindowState = WindowState.Normal;
        }
        window.Activate();
        window.Focus();
      }
      else
      {
        var window = new ManageServersWindow(Environment);
        Environment.ApplicationWindow.ShowChildWindow(window);
        // Tracked so the next call can find it; the Closed handler takes it out of the list again.
        _windows.Add(window);
        window.Closed += ManageServersWindow_Closed;
      }
      return null;
    }

  }
}
