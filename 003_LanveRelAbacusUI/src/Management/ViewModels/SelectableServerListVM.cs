/*
 * Keeps a list of available servers with one selected entry and keeps a live connection to
 * whichever server is selected. Setting Servers subscribes to the list's changes and selects its
 * local entry. Setting Selected passes the old and new server to SelectServer, which queues attach
 * or detach work on a background thread. That work shares _connectionLock and _attached, and
 * re-checks Selected under the lock so that requests overtaken by a newer selection are dropped.
 * Faults from a server's event source become ErrorMessage. A controller that reports running while
 * an error shows starts a timer that reconnects once a ping succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows.Messaging;

namespace LanveRel.Abacus.UI.Management.ViewModels
{
  /// <summary>
  /// IsBusy is set together with the selected server's own busy flag by SetBusy and ReleaseBusy.
  /// </summary>
  public class SelectableServerListVM : ViewModelBase<AbacusEnvironment>, IBusy
  {
    private const string ID = "SelectableServerListVM";
    #region Private Fields

    /// <summary>
    /// Held for each whole attach or detach sequence, so two queued selection tasks never
    /// interleave their hook-up and tear-down of _attached.
    /// </summary>
    private object _connectionLock = new object();
    /// <summary>
    /// Server whose controller, fault handler and event source were last hooked up; it can differ
    /// from Selected while a queued attach is pending.
    /// </summary>
    private AvailableServer _attached;
    /// <summary>
    /// Poll interval of the reconnect timer started in ServiceController_PropertyChanged.
    /// </summary>
    private readonly TimeSpan CONNECTOR_INTERVAL = TimeSpan.FromSeconds(1.5);
    AvailableServers _servers;
    AvailableServer _selected;
    string _errorMessage;
    bool _isBusy;
    /// <summary>
    /// Key that TimerService uses to tell whether the reconnect loop is running; it is checked
    /// before a new loop is started.
    /// </summary>
    object _connectionTimerServiceLock = new object();
    GenericCommand _reconnectCommand;
    #endregion
    #region CTOR

    public SelectableServerListVM(AbacusEnvironment env) : base(env)
    {
      // With no environment or no server list, Servers stays null, nothing is selected and no
      // collection subscription is made.
      if (env?.Servers == null)
        return;
      Servers = env.Servers;
    }

    public SelectableServerListVM(AbacusEnvironment env, AvailableServers servers) : base(env)
    {
      Servers = servers;
    }

    #endregion

    #region Public Properties

    public bool IsBusy
    {
      get { return _isBusy; }
      set { UpdateOnChangeAndRaise(ref _isBusy, value, "IsBusy"); }
    }

    public string ErrorMessage
    {
      get { return _errorMessage; }
      // IsErrored is raised as well because it is derived from ErrorMessage.
      set { UpdateOnChangeAndRaise(ref _errorMessage, value, new List<string> { "ErrorMessage", "IsErrored" }); }
    }

    public bool IsErrored
    {
      // An empty string means no error, which is the value ResetError writes.
      get { return !string.IsNullOrEmpty(ErrorMessage); }
    }

    #endregion

    #region Public Interface

    public AvailableServers Servers
    {
      get { return _servers; }
      set
      {
        // Assigning the same list returns here, so the current selection is not reset to the local
        // server.
        if (_servers == value)
          return;


        if (_servers != null)
          _servers.CollectionChanged -= _servers_CollectionChanged;

        // Clearing the selection first queues a detach for the old list's server before the new
        // list is installed.
        Selected = null;

        _servers = value;

        RaisePropertyChanged("Servers");

        if (_servers != null)
          Selected = _servers.GetLocal();

        // The handler is hooked only after the initial selection, so that assignment never reaches
        // HandleServerAdded or HandleServerRemoved.
        if (_servers != null)
          _servers.CollectionChanged += _servers_CollectionChanged;
      }
    }

    public AvailableServer Selected
    {
      get { return _selected; }
      set
      {
        // Reference check: re-selecting the same server does nothing here, which is why
        // ReconnectCommand calls SelectServer directly.
        if (_selected == value)
          return;

        var oldServer = _selected;
        _selected = value;

        // The attach itself runs on a background thread, so it may finish after the
        // PropertyChanged below has been raised.
        SelectServer(oldServer, value);

        RaisePropertyChanged("Selected");
      }
    }

    public GenericCommand ReconnectCommand
    {
      get { return _reconnectCommand ?? (_reconnectCommand = new GenericCommand(ReconnectCommand_Execute, ReconnectCommand_CanExecute)); }
    }

    #endregion

    #region Private Methods
    #region Event handlers

    void EventSource_Faulted(object sender, GenericArgs<Exception> args)
    {
      SetError(args.Args);
    }

    void _servers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Only the last item of each batch is handled; if three servers are added at once, only the
      // third one prompts.
      if (e.NewItems != null && e.NewItems.Count > 0)
        HandleServerAdded(e.NewItems[e.NewItems.Count - 1] as AvailableServer);
      if (e.OldItems != null && e.OldItems.Count > 0)
        HandleServerRemoved(e.OldItems[e.OldItems.Count - 1] as AvailableServer);
    }

    void ServiceController_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      AvailableServer target = Selected;
      // Starts a retry only on a Status change, with the selected controller running, an error
      // showing and no retry loop already active.
      if (e.PropertyName == "Status" &&
          target != null && target.ServiceController != null && target.ServiceController.IsRunning && IsErrored &&
          !TimerService.IsRunning(_connectionTimerServiceLock))
      {
        try
        {
          // Returning false stops the timer after a successful ping and reconnect; returning true
          // keeps polling every 1.5 s. Each tick pings the server that is selected at that moment.
          TimerService.Run(CONNECTOR_INTERVAL, o =>
                                                 {
                                                   if (IsServerUp(Selected))
                                                   {
                                                     ReconnectCommand_Execute(null);
                                                     return false;
                                                   }
                                                   return true;
                                                 }, _connectionTimerServiceLock);
        }
        catch
        {
        }
      }
    }
    #endregion
    /// <summary>
    /// A null server or any exception from the ping counts as down.
    /// </summary>
    bool IsServerUp(AvailableServer server)
    {
      if (server == null)
        return false;
      try
      {
        return server.Manager.cloudManager.Ping();
      }
      catch
      {
        return false;
      }
    }

    void Connect(AvailableServer server)
    {
      if (server == null)
        return;
      server.EventSource.Connect();
    }

    void Disconnect(AvailableServer server)
    {
      // A server without an event source has nothing to release.
      if (server == null || server.EventSource == null)
        return;

      server.EventSource.Dispose();
    }

    void AttachServiceController(AvailableServer server)
    {
      if (server != null && server.ServiceController != null)
      {
        server.ServiceController.PropertyChanged += ServiceController_PropertyChanged;
        // Attach receives the server's own thread and synchronization context.
        server.ServiceController.Attach(server.Thread, server.SynchronizationContext);
      }
    }

    void DetachServiceController(AvailableServer server)
    {
      if (server != null && server.ServiceController != null)
      {
        server.ServiceController.PropertyChanged -= ServiceController_PropertyChanged;
        server.ServiceController.Detach();
        // The controller is disposed as well as detached and unhooked.
        server.ServiceController.Dispose();
      }
    }

    void Register(AvailableServer server)
    {
      if (server == null)
        return;

      if (server.EventSource != null)
        server.EventSource.Faulted += EventSource_Faulted;
    }

    void Unregister(AvailableServer server)
    {
      if (server == null)
        return;

      if (server.EventSource != null)
        server.EventSource.Faulted -= EventSource_Faulted;
    }

    /// <summary>
    /// Virtual hook for every selection change, including old equal to new when a reconnect is
    /// forced.
    /// </summary>
    protected virtual void SelectServer(AvailableServer oldServer, AvailableServer newServer)
    {
      // Attaching and detaching run off the UI thread under the connection lock: an attach holds
      // it while it connects and calls the server, and raises its changes on the UI thread.
      if (newServer == null)
      {
        ThreadTools.Run("SelectableServerListVM.SelectServer", () =>
        {
          lock (_connectionLock)
          {
            // A server selected again before this task takes the lock is left to its own
            // AttachToServer, which detaches _attached itself.
            if (Selected != null)
              return;
            DettachFromServer(_attached);
            _attached = null;
          }
        });
        // The error is cleared at once on the calling thread, without waiting for the queued
        // detach.
        ResetError();
        return;
      }

      ThreadTools.Run("SelectableServerListVM.SelectServer", () => AttachToServer(newServer));
    }

    private void DettachFromServer(AvailableServer oldServer)
    {
      if (oldServer == null) return;
      DetachServiceController(oldServer);
      Unregister(oldServer);
      // Tear-down runs in the reverse order of AttachToServer: controller, then fault handler,
      // then event source disposal.
      Disconnect(oldServer);
    }

    private void AttachToServer(AvailableServer newServer)
    {
      lock (_connectionLock)
      {
        // Drops the request if the selection has moved on since it was queued. For example, if A
        // and then B are clicked quickly, A's task sees Selected is B and returns.
        if (newServer != Selected)
          return;
        try
        {
          SetBusy();
          // Also runs when newServer is already _attached (the reconnect case), so the connection
          // is torn down and rebuilt.
          DettachFromServer(_attached);
          _attached = newServer;
          //it's time to attach
          AttachServiceController(newServer);
          Register(newServer);
          Connect(newServer);
          // A failure here, or in Connect, lands in the catch with the server still recorded as
          // _attached.
          newServer.ServerInfo = newServer.Manager.cloudManager.GetInfo();
          ServerStateCheck.HandleServerState(newServer, false);
          // This guard and the ones below keep a server that lost the selection during the attach
          // from clearing or setting the new selection's error or busy state.
          if (newServer == Selected)
            ResetError();
        }
        catch (Exception ex)
        {
          if (AbacusTools.IsUnsupportedServerContract(ex))
            ex = new Exception("Server is of an unsupported version");
          if (newServer == Selected)
            SetError(ex);
        }
        finally
        {
          if (newServer == Selected)
            ReleaseBusy();
        }
      }
    }

    void HandleServerAdded(AvailableServer server)
    {
      // Skips a server that has already left the list by the time the handler runs.
      if (!_servers.Contains(server)) return;
      var messageArgs = new MessageCustomBoxArgs(
        ManageServers.NewServerNotification_Title,
        string.Format(ManageServers.NewServerNotification_Message, server.Name), 
        ButtonsWrapper.DefaultButtons.YesNo);
      var msg = new MessageCustomBox(messageArgs);
      Environment.ApplicationWindow.ShowChildDialog(msg);
      // The server is selected only when the chosen button is the default one of the yes/no pair.
      if (messageArgs.ResultButton.IsDefault == true)
        Selected = server;
    }

    void HandleServerRemoved(AvailableServer server)
    {
      // Falls back to the local server when the removed server was selected or when nothing was
      // selected.
      if (Selected == server || Selected == null)
        Selected = Servers.GetLocal();
    }

    void SetError(Exception exception)
    {
      // A null exception only clears the error.
      if (exception == null)
      {
        ResetError();
        return;
      }

      // Unhooks and disconnects _selected, not _attached, so a fault leaves the selected server
      // without a live event source until the next attach.
      Unregister(_selected);
      Disconnect(_selected);

      // Known exceptions show their own message inside the formatted text; any other exception is
      // logged and a generic text is shown.
      if (exception.IsKnownException())
        ErrorMessage = string.Format(ErrorMessages.ServerSubscriberIsFaulted_withError, exception.GetMessage());
      else
      {
        Logger.Instance.AppendException(exception, "SelectableServerListVM.SetError");
        ErrorMessage = ErrorMessages.ServerSubscriberIsFaulted;
      }
    }

    void ResetError()
    {
      ErrorMessage = string.Empty;
    }

    void SetBusy()
    {
      IsBusy = true;
      if (Selected != null)
        Selected.IsBusy = true;
    }

    void ReleaseBusy()
    {
      IsBusy = false;
      if (Selected != null)
        Selected.IsBusy = false;
    }
    #endregion

    #region Command handling

    bool ReconnectCommand_CanExecute(object parameter)
    {
      return Selected != null;
    }

    object ReconnectCommand_Execute(object parameter)
    {
      // Passing Selected as both arguments bypasses the setter's equality check and forces a full
      // re-attach.
      SelectServer(Selected, Selected);
      return null;
    }
    #endregion
  }
}
