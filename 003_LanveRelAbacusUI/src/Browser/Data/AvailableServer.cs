using Localized = LanveRel.Abacus.UI.Resources.Localized;
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Windows.Forms;
using Abacus;
using AbacusADO;
using RenneTia.Shared;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using LanveRel.Abacus.UI.Management.ViewModels;
using LanveRel.Abacus.UI.Management.Views;
using LanveRel.Abacus.UI.ProgressMonitoring.ViewModels;
using LanveRel.Abacus.UI.ProgressMonitoring.Views;
using LanveRel.Abacus.UI.Wizard.Views.Connectivity;
using LanveRel.Abacus.UI.Resources;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows;
using Prism.Dravovex.Windows.Messaging;
using Brand = Prism.Runtime.Common.Resources.Branding.Brand;
using MessageBoxButton = System.Windows.MessageBoxButton;

#endregion

namespace LanveRel.Abacus.UI.Browser.Data
{
  /// <summary>
  /// View model for one server in the browser tree. It connects lazily through Manager, holds the
  /// server's cubes in Clouds, and exposes the commands for that server node.
  /// </summary>
  public class AvailableServer : ViewModelBase<AbacusEnvironment>, IDisposable, IBusy
  {
    #region Fields

    private const string ObjectID = "AvailableServer";

    private CloudManager _manager;
    private AvailableClouds _clouds;
    private AvailableServerState _state;
    private ServerInfo _serverInfo;
    private string _name;
    private string _descriptiveName;
    private string _attachedFolder = string.Empty;
    private bool _isBusy;
    private bool _isExpanded;
    private ServiceControllerBase _serviceController;

    #endregion

    public AvailableServer(AbacusEnvironment env, string serverDescriptiveName, string serverName,
                          string userName, string password) : base(env)
    {
      DescriptiveName = serverDescriptiveName;
      Name = serverName;
      User = userName;
      Password = password;
      EventSource = new AvailableServerEventSource(env, this);
    }

    #region Public Members

    /// <summary>
    /// Enumartion for the server state.
    /// </summary>
    public enum AvailableServerState
    {
      /// <summary>
      /// Server disconnected.
      /// </summary>
      Disconnected,

      /// <summary>
      /// Connecting to the server.
      /// </summary>
      Connecting,

      /// <summary>
      /// Server connected.
      /// </summary>
      Connected,

      /// <summary>
      /// Server is busy.
      /// </summary>
      Busy,

      /// <summary>
      /// Connection error.
      /// </summary>
      Error
    };

    /// <summary>
    /// Result of an operation on the server.
    /// </summary>
    public enum Result
    {
      Fail,
      Success
    };

    /// <summary>
    /// Gets or sets the servers state.
    /// </summary>
    public virtual AvailableServerState State
    {
      get { return _state; }
      private set
      {
        _state = value;
        RaisePropertyChangedSafe("State");
      }
    }

    /// <summary>
    /// Gets a UI model of the server's event source
    /// </summary>
    public AvailableServerEventSource EventSource { get; private set; }

    /// <summary>
    /// Gets or sets the server name or IP address.
    /// </summary>
    public string Name
    {
      get { return _name; }
      set
      {
        // An empty name is ignored rather than stored, so the server always keeps its last
        // non-empty address.
        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        _name = value;
        if (_manager != null)
        {
          _manager.Dispose();
          _manager = null;
        }

        // The event source is reconnected only if it is already loaded, so it picks up the new
        // address. An unloaded source connects later.
        if (EventSource != null && EventSource.IsLoaded)
        {
          EventSource.Disconnect();
          EventSource.Connect();
        }

        // Both of these depend on Name.
        RaisePropertyChangedSafe("IsLocalHost");
        RaisePropertyChangedSafe("ServiceController");
      }
    }

    /// <summary>
    /// Gets or sets the server's descriptive name
    /// </summary>
    public string DescriptiveName
    {
      get { return _descriptiveName; }
      set { UpdateOnChangeAndRaise(ref _descriptiveName, value, "DescriptiveName"); }
    }

    /// <summary>
    /// Gets or sets user name.
    /// </summary>
    public string User { get; set; }

    /// <summary>
    /// Gets or sets the user's password to connect with.
    /// </summary>
    public string Password { get; set; }

    /// <summary>
    /// Gets or sets true if the server object is expanded in the Browser
    /// </summary>
    /// <value>True if expanded, false otherwise.</value>
    public bool IsExpanded
    {
      get { return _isExpanded; }
      set
      {
        UpdateOnChangeAndRaise(ref _isExpanded, value, "IsExpanded");
      }
    }

    /// <summary>
    /// Gets a value indicating whether Windows authentication is
    /// currently in use.
    /// </summary>
    /// <value>True if windows authentication is in use, false otherwise.</value>
    public bool WindowsAuthentication
    {
      // Empty user and password together mean the current Windows identity is used. A password
      // without a user does not count as Windows authentication.
      get { return string.IsNullOrEmpty(User) && string.IsNullOrEmpty(Password); }
    }

    /// <summary>
    /// Gets the Abacus cloud manager.
    /// </summary>
    public virtual CloudManager Manager
    {
      get
      {
        // The manager is cached after the first successful connection. Setting Name or calling
        // UpdateProperties clears the cache, so the next access reconnects with the current name
        // and credentials.
        if (_manager != null)
        {
          return _manager;
        }

        CloudManager manager = null;

        try
        {
          // State moves from Connecting to Connected only after TestService answers. A failed test
          // leaves State at Error, and the exception goes on to the caller, so this getter either
          // returns a tested manager or throws.
          State = AvailableServerState.Connecting;

          manager = LanveRel.InformationSourceManager.Abacus.Service.CreateCloudManager(Name, User, Password);
          // A manager is created without contacting the server, so this call is what proves the
          // server is reachable and the credentials are accepted.
          manager.cloudManager.TestService();

          State = AvailableServerState.Connected;
        }

        catch (Exception exception)
        {
          State = AvailableServerState.Error;

          if (manager != null)
          {
            manager.Close();
            manager.Dispose();
            manager = null;
          }

          throw exception;
        }

        // The cache is assigned only after the test succeeds, so a failed connection is retried on
        // the next access.
        _manager = manager;
        return _manager;
      }
    }

    /// <summary>
    /// Gets a list of clouds. 
    /// </summary>
    public AvailableClouds Clouds
    {
      get
      {
        if (_clouds == null)
        {
          _clouds = new AvailableClouds(this);
        }

        return _clouds;
      }
      internal set
      {
        UpdateOnChangeAndRaise(ref _clouds, value, "Clouds");
      }
    }

    /// <summary>
    /// Gets the server list.
    /// </summary>
    public AvailableServers Servers { get; internal set; }

    /// <summary>
    /// Gets true if the connection status is Up
    /// </summary>
    public bool IsConnected { get; set; }

    /// <summary>
    /// Gets true if the server is busy an cannot acknowledge additional requests
    /// </summary>
    public bool IsBusy
    {
      get { return _isBusy; }
      set { UpdateOnChangeAndRaise(ref _isBusy, value, "IsBusy"); }
    }

    /// <summary>
    /// Gets true if the server's name is localhost or another variant of the local machine
    /// </summary>
    public bool IsLocalHost
    {
      get { return WcfBindings.IsLocalHost(Name); }
    }

    /// <summary>
    /// Gets a list of the names of all the other servers
    /// </summary>
    public List<string> SiblingNames
    {
      get
      {
        var allNames = Servers.ServerNames;
        // Remove drops only the first entry equal to Name, so a duplicate of this server's name
        // still appears as a sibling.
        allNames.Remove(Name);
        return allNames;
      }
    }

    /// <summary>
    /// Gets a list of the trimmed and lowered names of all the other servers
    /// </summary>
    public List<string> SiblingNamesTrimmedAndLowered
    {
      get
      {
        var allNames = Servers.ServerNamesTrimmedAndLowerCased;
        // The comparison uses the current culture's lower-casing, which must match how the server
        // list produced its lowered names.
        allNames.Remove(Name.Trim().ToLower());
        return allNames;
      }
    }

    /// <summary>
    /// Gets a list of the descriptive names of all the other servers
    /// </summary>
    public List<string> SiblingDescriptives
    {
      get
      {
        var allDescriptives = Servers.ServerDescriptiveNames;
        allDescriptives.Remove(DescriptiveName);
        return allDescriptives;
      }
    }

    /// <summary>
    /// Gets a list of the trimmed and lowered descriptive names of all the other servers
    /// </summary>
    public List<string> SiblingDescriptivesTrimmedAndLowered
    {
      get
      {
        var allDescriptives = Servers.ServerDescriptiveNamesTrimmedAndLowerCased;
        allDescriptives.Remove(DescriptiveName.Trim().ToLower());
        return allDescriptives;
      }
    }

    /// <summary>
    /// Gets or sets the attached folder to the server
    /// </summary>
    public string AttachedFolder
    {
      get { return _attachedFolder; }
      set { UpdateOnChangeAndRaise(ref _attachedFolder, value, "AttachedFolder"); }
    }

    /// <summary>
    /// Gets or sets the additional meta data about the server that is provided by the file
    /// Info.xml of the service itself to its Abacus users
    /// </summary>
    public ServerInfo ServerInfo
    {
      get { return _serverInfo; }
      set { UpdateOnChangeAndRaise(ref _serverInfo, value, "ServerInfo"); }
    }

    /// <summary>
    /// Gives access to the service controller of the server (if it is a local server in this machine)
    /// </summary>
    public ServiceControllerBase ServiceController
    {
      get
      {
        // Created only for a server on the local machine and then cached. A remote server returns
        // null unless a controller was assigned.
        if (_serviceController == null && IsLocalHost)
        {
          _serviceController = new LocalServiceControllerVM {LocalServer = this};
        }

        return _serviceController;
      }
      set { UpdateOnChangeAndRaise(ref _serviceController, value, "ServiceController"); }
    }

    /// <summary>
    /// Gets the cloud that represents the provided InformationSourceManager cloud
    /// </summary>
    /// <param name="c">Indicates the cloud for which a counterpart available cloud is required</param>
    /// <returns>The available cloud representation of the instance's Cloud</returns>
    public AvailableCloud this[LanveRel.InformationSourceManager.Abacus.Model.Cloud c] 
    {
      // Returns the first cube whose ID matches, or null if none matches. Reading Clouds creates
      // an empty collection if none exists.
      get { return Clouds.FirstOrDefault(lc => lc.CloudID == c.ID); }
    }

    /// <summary>
    /// Gets the cloud with the provided name
    /// </summary>
    /// <param name="name">Indicates the name of the required cloud</param>
    /// <returns>The available cloud with that name</returns>
    public AvailableCloud this[string name] { get { return Clouds.FirstOrDefault(lc => lc.Name == name); } }

    public AvailableCloud GetCloud(string cloudName)
    {
      if (Clouds == null)
        return null;
      return Clouds[cloudName];
    }

    #endregion

    #region Methods

    #region General

    /// <summary>
    /// Gets the parent of the server in the command hierarchy
    /// </summary>
    public override ICommandHierarchyMember Parent
    {
      get { return Environment; }
    }

    /// <summary>
    /// Clears the server members, disposes the server manager and any other unmanaged resources
    /// </summary>
    public void Dispose()
    {
      if (Clouds != null)
      {
        // ToArray takes a snapshot because detaching a cube may change the collection being
        // enumerated.
        foreach (var availableCloud in Clouds.ToArray())
        {
          availableCloud.AttachEnvironment(null);
          availableCloud.AttachModel(null);
          availableCloud.AttachParent(null);
        }

        // The Clouds getter creates a new empty collection on next access, so Clouds is not null
        // after Dispose.
        Clouds = null;
      }

      if (_manager != null)
      {
        _manager.Dispose();
        _manager = null;
      }

      if (EventSource != null)
      {
        EventSource.Dispose();
        EventSource = null;
      }

      if (Environment != null)
      {
        AttachEnvironment(null);
      }
    }

    /// <summary>
    /// Updates the cloud list.
    /// </summary>
    public AvailableClouds FetchClouds()
    {
      // IsBusy is cleared on every exit: the early return below, the finally block, and an
      // exception thrown by the Manager getter.
      IsBusy = true;

      CloudManager manager;
      try
      {
        manager = Manager;
      }
      catch
      {
        IsBusy = false;
        throw;
      }

      if (manager == null) // The only context where this could occur is connecting to an existing server that failed
      {
        IsBusy = false;
        return null;
      }

      // The old collection is kept so that cubes still present on the server keep their existing
      // AvailableCloud objects and state. The field is replaced directly, bypassing the setter, so
      // listeners hear one "Clouds" change, raised in the finally block.
      var oldClouds = Clouds;
      _clouds = new AvailableClouds(this);

      IEnumerable<CloudMetaData> remoteClouds;

      try
      {
        remoteClouds = GetRemoteClouds();

        // Locals
        var localCubesMap = oldClouds.ToDictionary<AvailableCloud, string>(c => c.CloudID);
        // ToDictionary throws on a duplicate CloudID, from either the local or the remote list. In
        // that case the exception leaves through the finally block with the new, partly filled
        // collection already in place.
        var remoteCubesMap = remoteClouds.ToDictionary(c => c.CloudID);

        // Assimilates the old ones
        foreach (var localCloud in oldClouds.Where(c => remoteCubesMap.ContainsKey(c.CloudID)))
        {
          Clouds.Add(localCloud);
        }

        // Creates the new ones
        foreach (var remoteCloud in remoteClouds.Where(c => !localCubesMap.ContainsKey(c.CloudID)))
        {
          // The created object is not kept here. It reaches Clouds only through what its
          // constructor does with this server.
          new AvailableCloud(Environment, this, remoteCloud);
        }

        IsConnected = true;
        State = AvailableServerState.Connected;
      }
      finally
      {
        // Runs on failure too, so the UI is told the collection changed even when it was left
        // partly filled.
        IsBusy = false;
        RaisePropertyChangedSafe("Clouds");
      }

      return Clouds;
    }

    /// <summary>
    /// Retrieves the remote clouds' metadata from the server
    /// </summary>
    /// <returns>An enumerable list of cloud metadata received from the server</returns>
    public IEnumerable<CloudMetaData> GetRemoteClouds()
    {
      CloudMetaData[] cloudsInfo = null;

      try
      {
        // State stays Busy after a successful call. FetchClouds and the async refresh set it back
        // to Connected afterwards.
        State = AvailableServerState.Busy;
        cloudsInfo = Manager.cloudManager.GetAllClouds();
      }
      catch (Exception e)
      {
        // The error is recorded on this server before it is rethrown, so bindings show the failure
        // even if a caller swallows the exception.
        State = AvailableServerState.Error;

        IsConnected = false;
        IsBusy = false;

        throw e;
      }

      return cloudsInfo;
    }

    /// <summary>
    /// Refreshes the server.
    /// </summary>
    /// <returns>Always null.</returns>
    private object RefreshAction(object parameter)
    {
      FetchClouds();
      return null;
    }

    /// <summary>
    /// Updates the cloud info for all the clouds on this server
    /// </summary>
    /// <param name="parameter">Set of parameters that were passed with the call to this method</param>
    public object Refresh(object parameter)
    {
      // The error-handling wrapper receives this server, so a failed refresh is reported to the
      // user rather than thrown to the command's caller.
      AbacusTools.ExecuteWithErrorHandling(() => RefreshAction(parameter), true, this, Environment,
                                           ObjectID + ".Refresh");
      return null;
    }

    /// <summary>
    /// Fetches the available clouds
    /// </summary>
    /// <returns>The current collection of clouds</returns>
    public AvailableClouds Update()
    {
      FetchClouds();
      return Clouds;
    }

    /// <summary>
    /// Opens the server for requests and returns the connection
    /// </summary>
    /// <returns>
    /// The cloud manager, or null if it could not be obtained and exceptions are not validated
    /// </returns>
    /// <exception cref="Exception">Failed to get a response from the server, most likely because the server is down, 
    /// or for user credentials not being sufficient</exception>
    public CloudManager TryToGetManager(bool validateExceptions)
    {
      try
      {
        // The getter either returns a tested manager or throws, so null here means only that the
        // exception was suppressed.
        return Manager;
      }
      catch (Exception exception)
      {
        if (validateExceptions)
        {
          throw exception;
        }
        return null;
      }
    }

    /// <summary>
    /// Creates a new <see cref="AbacusConnection"/> to the server.
    /// </summary>
    /// <param name="database">The database.</param>
    public AbacusConnection GetAbacusConnection(string database)
    {
      var newAbacusConnection = LanveRel.InformationSourceManager.Abacus.Service.CreateAbacusConnection(Name, User, Password, database);

      return newAbacusConnection;
    }

    /// <summary>
    /// Updates the server history with the server's properties
    /// </summary>
    public void UpdateHistory()
    {
      // Null properties are stored as empty strings, so a server without a user name or password
      // still gets a complete history entry.
      ServerHistory.Update(new ServerCredentials(DescriptiveName ?? string.Empty, Name ?? string.Empty,
                                                 User ?? string.Empty, Password ?? string.Empty));
    }

    /// <summary>
    /// Updates the history and the properties of the server
    /// </summary>
    public void UpdateProperties(string serverDescriptiveName, string serverAddress, string userName, string password)
    {
      // If the server was already busy before we don't want to prematurely reset the busy flag
      var isStartingBusy = !IsBusy;

      // This method clears IsBusy at the end only if it set the flag itself. A caller that was
      // already busy keeps its busy state.
      if (isStartingBusy)
        IsBusy = true;

      // The entry is removed under the old values before the new values are assigned. Reversing
      // the order would remove the new entry instead, and the stale entry would stay in the
      // history.
      ServerHistory.Remove(new ServerCredentials(DescriptiveName, Name, User, Password));

      ServerHistory.Update(new ServerCredentials(serverDescriptiveName, serverAddress, userName, password));

      DescriptiveName = serverDescriptiveName;
      // The Name setter ignores a null or empty address, so the old address stays in that case.
      // For any other address it disposes the cached manager.
      Name = serverAddress;
      User = userName;
      Password = password;

      // Also clears the cache when Name was unchanged or ignored, so changed credentials still
      // force a new connection on the next Manager access.
      _manager = null;

      if (isStartingBusy)
        IsBusy = false;
    }

    #endregion

    #region Commands

    #region RefreshCommand

    private GenericCommand _refreshServerCommand;

    /// <summary>
    /// Refreshes the available servers list
    /// </summary>
    public GenericCommand RefreshServerCommand
    {
      get
      {
        if (_refreshServerCommand == null)
        {
          _refreshServerCommand = new GenericCommand(RefreshServerCommand_Execute);
        }

        return _refreshServerCommand;
      }
    }

    private object RefreshServerCommand_Execute(object parameter)
    {
      return Refresh(parameter);
    }

    #endregion

    #region RefreshAsync

    private GenericCommand _refreshServerAsyncCommand;

    /// <summary>
    /// Refreshes the available servers list asynchronously, using threads
    /// </summary>
    public GenericCommand RefreshServerAsyncCommand
    {
      get
      {
        if (_refreshServerAsyncCommand == null)
        {
          _refreshServerAsyncCommand = new GenericCommand(RefreshServerAsyncCommand_Execute);
        }

        return _refreshServerAsyncCommand;
      }
    }

    private object RefreshServerAsyncCommand_Execute(object parameter)
    {
      var isConnected = false;

      // The connection is made synchronously first, with errors reported. The list is cleared and
      // the background fetch started only when a manager was actually obtained.
      AbacusTools.ExecuteWithErrorHandling(
        () => { isConnected = Manager != null; }
        , true, this, Environment, ObjectID + ".RefreshAsync", new List<IBusy> {this});

      if (!isConnected)
        return null;

      // The cubes are cleared before the fetch, so the tree stays empty until the background call
      // finishes. This differs from FetchClouds, which keeps cubes still present on the server.
      Clouds.Clear();

      State = AvailableServerState.Busy;

      CloudMetaData[] cloudsInfo = null;

      ThreadTools.Run("AvailableServer.Refresh",
                      () => AbacusTools.ExecuteWithErrorHandling(
                          () =>
                          {
                            // Runs off the UI thread. It uses the field directly, because the
                            // Manager getter could start a new connection and change State from
                            // that thread.
                            cloudsInfo = _manager.cloudManager.GetAllClouds();
                            ServerInfo = _manager.cloudManager.GetInfo();
                          }
                          , true, this, Environment, ObjectID + ".RefreshAsync", new List<IBusy> {this})
                    , () =>
                    {
                      // Runs after the background work completes. cloudsInfo stays null if the
                      // wrapper handled a failure, and then no cubes are added.
                      if (cloudsInfo != null)
                      {
                        foreach (var cubeInfo in cloudsInfo)
                        {
                          new AvailableCloud(Environment, this, cubeInfo);
                        }
                      }

                      IsConnected = true;
                      State = AvailableServerState.Connected;
                    },
                      (ex) =>
                      {
                        // Error callback. It leaves State at Error and clears the flags that the
                        // success path would otherwise set.
                        State = AvailableServerState.Error;

                        IsConnected = false;
                        IsBusy = false;
                      }
        );

      return null;
    }

    #endregion

    #region StartCommand

    private GenericCommand _startCommand;

    /// <summary>
    /// Starts the server.
    /// </summary>
    public GenericCommand StartCommand
    {
      get
      {
        if (_startCommand == null)
        {
          _startCommand = new GenericCommand(this, StartCommand_Execute, StartCommand_CanExecute);
        }

        return _startCommand;
      }
    }

    private bool StartCommand_CanExecute(object parameter)
    {
      return IsLocalHost;
    }

    private object StartCommand_Execute(object parameter)
    {
      return null;
    }

    #endregion

    #region StopCommand

    private GenericCommand _stopCommand;

    /// <summary>
    /// Stops the server.
    /// </summary>
    public GenericCommand StopCommand
    {
      get
      {
        if (_stopCommand == null)
        {
          _stopCommand = new GenericCommand(this, StopCommand_Execute, StopCommand_CanExecute);
        }

        return _stopCommand;
      }
    }

    private bool StopCommand_CanExecute(object parameter)
    {
      return IsLocalHost;
    }

    private object StopCommand_Execute(object parameter)
    {
      return null;
    }

    #endregion

    #region RestartCommand

    private GenericCommand _restartCommand;

    /// <summary>
    /// Restarts the server.
    /// </summary>
    public GenericCommand RestartCommand
    {
      get
      {
        if (_restartCommand == null)
        {
          _restartCommand = new GenericCommand(this, RestartCommand_Execute, RestartCommand_CanExecute);
        }

        return _restartCommand;
      }
    }

    private bool RestartCommand_CanExecute(object parameter)
    {
      return IsLocalHost;
    }

    private object RestartCommand_Execute(object parameter)
    {
      return null;
    }

    #endregion

    #region RemoveServerCommand

    private GenericCommand _removeServerCommand;

    /// <summary>
    /// Removes the server object from the server list
    /// </summary>
    public GenericCommand RemoveServerCommand
    {
      get
      {
        if (_removeServerCommand == null)
        {
          _removeServerCommand = new GenericCommand(this, RemoveServerCommand_Execute, RemoveServerCommand_CanExecute);
        }

        return _removeServerCommand;
      }
    }

    /// <summary>
    /// Index 0 of the server list is treated as the local server and can never be removed.
    /// </summary>
    private bool RemoveServerCommand_CanExecute(object parameter)
    {
      // Prevent the removal of the local server
      return !ReferenceEquals(Servers[0], this);
    }

    private object RemoveServerCommand_Execute(object parameter)
    {
      if (AbacusSettings.Instance.PromptServerRemoval)
      {
        StringBuilder messageBody = new StringBuilder();
        messageBody.AppendLine(string.Format(Localized.Browser.Dialog_RemoveServer_Confirmation_BodyQuestion, Name));
        var dontShowMeAgainHandler = new MessageCustomBoxArgs.DontShowMeAgainHandler(false);
        var yesButton = ButtonsWrapper.DefaultButtons.ButtonYes;
        var args = new MessageCustomBoxArgs(
            Localized.Browser.Dialog_RemoveCloud_Confirmation_Title,
            messageBody.ToString(),
            new ButtonsWrapper(new[] { yesButton, ButtonsWrapper.DefaultButtons.ButtonNo }),
            dontShowMeAgainHandler
            );

        Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));

        if (args.ResultButton != yesButton)
          return null;

        if (dontShowMeAgainHandler.IsDontShow)
        {
          AbacusSettings.Instance.PromptServerRemoval = false;
          AbacusSettings.Instance.Save();
        }
      }

      // Cubes with edits are moved under an offline server before Dispose, because Dispose
      // detaches every cube still in this server's collection. ToList takes a snapshot because
      // re-parenting may change that collection.
      foreach (var affectedCloud in Clouds.GetEditedClouds().ToList())
      {
        affectedCloud.AttachParent(new OfflineServer(Environment), false);
      }

      // The order matters: the history entry is removed, then the list entry, and only then is the
      // object disposed. Dispose detaches the environment that the earlier steps may still need.
      ServerHistory.Remove(Name, DescriptiveName, User, Password);
      Servers.Remove(this);
      Dispose();
      return null;
    }

    #endregion

    #region EditSettingsCommand

    private GenericCommand _editSettingsCommand;

    /// <summary>
    /// Edits the server settings
    /// </summary>
    public GenericCommand EditSettingsCommand
    {
      get
      {
        if (_editSettingsCommand == null)
        {
          _editSettingsCommand = new GenericCommand(this, EditSettingsCommand_Execute, EditSettingsCommand_CanExecute);
        }

        return _editSettingsCommand;
      }
    }

    private bool EditSettingsCommand_CanExecute(object parameter)
    {
      return !IsLocalHost;
    }

    private object EditSettingsCommand_Execute(object parameter)
    {
      var connectionParams = new ConnectionArgs(this, string.Empty, Environment);
      var wizard = new ConnectivityWindow(connectionParams);

      Environment.ApplicationWindow.ShowChildDialog(wizard);

      // Only a successful connectivity check applies the new values. Fail and Unchecked leave the
      // server unchanged.
      switch (connectionParams.Result)
      {
        case ConnectionArgs.ConnectivityResult.Success:
          UpdateProperties(connectionParams.ServerDescriptiveName, connectionParams.Server, connectionParams.User, connectionParams.Password);
          break;
        case ConnectionArgs.ConnectivityResult.Fail:
          break;
        case ConnectionArgs.ConnectivityResult.Unchecked:
          break;
      }

      return null;
    }

    #endregion

    #region EditPreferencesCommand

    private GenericCommand _editPreferencesCommand;

    /// <summary>
    /// Opens the server preferences window 
    /// </summary>
    public GenericCommand EditPreferencesCommand
    {
      get
      {
        if (_editPreferencesCommand == null)
        {
          _editPreferencesCommand = new GenericCommand(o =>
          {
            // The window loads its model when shown, so preferences are read fresh each time the
            // dialog opens.
            var serverPreferencesWindow = new ServerPreferencesWindow() { DataContext = new ServerPreferencesVM(Environment, this) };
            serverPreferencesWindow.View.IsLoadingModelOnLoad = true;

            WindowBase env = Environment.ApplicationWindow;
            // A WindowBase passed as the parameter becomes the owner of the dialog. Otherwise the
            // application window owns it.
            if (o is WindowBase)
              env = (WindowBase)o;

            env.ShowChildDialog(serverPreferencesWindow);

            return null;
          },
         (o) => Environment.ApplicationWindow != null);
        }

        return _editPreferencesCommand;
      }
    }

    #endregion

    #region AttachFolderCommand

    private GenericCommand _attachFolderCommand;

    /// <summary>
    /// Gets a command that supports decleration and attachment of cube folders to a local server
    /// </summary>
    /// <value>The attach folder command.</value>
    public GenericCommand AttachFolderCommand
    {
      get
      {
        if (_attachFolderCommand == null)
        {
          _attachFolderCommand = new GenericCommand(this, AttachFolderCommand_Execute, AttachFolderCommand_CanExecute);
        }

        return _attachFolderCommand;
      }
    }

    private bool AttachFolderCommand_CanExecute(object parameter)
    {
      return IsLocalHost;
    }

    public object AttachFolderCommand_Execute(object parameter)
    {
      var dialog = new FolderBrowserDialog();
      dialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
      dialog.ShowNewFolderButton = false;
      dialog.Description = string.IsNullOrEmpty(DescriptiveName) ? 
        BrandStringFormatter.Convert(Localized.Browser.FolderDialog_guideline_attach_withoutServerName, Brand.Brand_rennetia) : 
        BrandStringFormatter.Convert(Localized.Browser.FolderDialog_guideline_attach_withServerName, Brand.Brand_rennetia, DescriptiveName);

      
      // if we have the server's data location, we use that (assuming we would have it at the far corner of the user's
      // local world.
      if (ServerInfo != null)
      {
        // DataLocation refers to the server's own machine. It is used as the starting folder only
        // if the same path exists locally, which this command's local-host check makes likely.
        var di = new System.IO.DirectoryInfo(ServerInfo.DataLocation);
        if (di.Exists)
          dialog.SelectedPath = ServerInfo.DataLocation;
      }

      // Without an application window no dialog is shown. A string parameter is used as the folder
      // path instead, and with no parameter the method returns null.
      if (Environment.ApplicationWindow != null)
      {
        if (dialog.ShowDialog(Environment.ApplicationWindow) != DialogResult.OK)
        {
          return null;
        }
      }
      else if (parameter != null && parameter is string)
      {
        dialog.SelectedPath = parameter as string;
      }

      if (string.IsNullOrEmpty(dialog.SelectedPath))
      {
        return null;
      }

      AttachedFolder = dialog.SelectedPath;

      return Attach(AttachedFolder);
    }

    #endregion

    #region ImportCommand

    private GenericCommand _importCommand;

    /// <summary>
    /// Gets a command that supports import of cube folders from compressed format to a local server
    /// </summary>
    /// <value>The import command.</value>
    public GenericCommand ImportCommand
    {
      get
      {
        if (_importCommand == null)
        {
          _importCommand = new GenericCommand(this, ImportCommand_Execute, ImportCommand_CanExecute);
        }

        return _importCommand;
      }
    }

    private bool ImportCommand_CanExecute(object parameter)
    {
      return IsLocalHost;
    }

    private object ImportCommand_Execute(object parameter)
    {
      return Import(parameter);
    }

    #endregion

    #region Helpers

    private object Import(object parameter)
    {
      var fileDialog = new OpenFileDialog();

      fileDialog.Filter = BrandStringFormatter.Convert(Localized.Browser.FileDialog_filter_ecdata, Brand.Brand_rennetia);
      // The chosen file's folder is saved below, so the next import opens in the same place.
      fileDialog.InitialDirectory = AbacusSettings.Instance.LastExportImportubeDialogPath;
      fileDialog.Multiselect = false;
      fileDialog.Title = BrandStringFormatter.Convert(Localized.Browser.FileDialog_import_title, Brand.Brand_rennetias);
      fileDialog.ValidateNames = true;

      if (Environment.ApplicationWindow != null)
      {
        if (fileDialog.ShowDialog(Environment.ApplicationWindow) != DialogResult.OK)
        {
          return null;
        }
      }
      else if (parameter != null && parameter is string)
      {
        fileDialog.FileName = parameter as string;
      }

      // Empty when the dialog has no window to show from and the parameter was not a string.
      if (string.IsNullOrEmpty(fileDialog.FileName))
      {
        return null;
      }

      var dir = new System.IO.FileInfo(fileDialog.FileName);
      AbacusSettings.Instance.LastExportImportubeDialogPath = dir.Directory.FullName;

      // isProceedNotificationOnFail is passed as false here.
      return Import(fileDialog.FileName, false);
    }

    /// <summary>
    /// Imports the specified file and shows its progress
    /// </summary>
    /// <param name="fileName">Name of the file to import</param>
    /// <param name="isProceedNotificationOnFail"><c>true</c> if we should 
    /// proceed with the execution after the import fails</param>
    /// <returns>A moitoring view model that represents the import process</returns>
    private object Import(string fileName, bool isProceedNotificationOnFail)
    {
      ImportMonitorVM importMonitor = null;
      try
      {
        importMonitor = new ImportMonitorVM(fileName);
        var importProcessWindow = new ProgressMonitorWindow(importMonitor);

        if (Environment.ApplicationWindow != null)
        {
          Environment.ApplicationWindow.ShowChildWindow(importProcessWindow);
        }

        // The progress window is shown before the call. The import call is made from this thread,
        // and its result reaches the user through the monitor.
        Manager.cloudManager.Import(fileName);
      }
      catch (FaultException<LicensingFault> ex)
      {
        // A licensing fault's message is read through ExceptionTools, while other exceptions use
        // their own Message property. Both produce the same localized text.
        var detail = BrandStringFormatter.Convert(Localized.ErrorMessages.ImportFailed, Brand.Brand_rennetia, fileName, ExceptionTools.GetMessage(ex));

        // The monitor is null only when creating it threw. Then the error goes to a message box,
        // or, with no application window, is dropped and null is returned.
        if (importMonitor == null)
        {
          if (Environment.ApplicationWindow != null)
          {
            Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(new MessageCustomBoxArgs(
              "Import Failed",
              detail,
              new ButtonsWrapper { ButtonsWrapper.DefaultButtons.ButtonOK })));
          }
          else
          {
            return null;
          }
        }
        else
        {
          // Once the monitor exists, the failure is shown in its window and the monitor is still
          // returned.
          importMonitor.ErrorMessage = detail;
        }
      }
      catch (Exception ex)
      {
        var detail = BrandStringFormatter.Convert(Localized.ErrorMessages.ImportFailed, Brand.Brand_rennetia, fileName, ex.Message);

        if (importMonitor == null)
        {
          if (Environment.ApplicationWindow != null)
          {
            Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(new MessageCustomBoxArgs(
              "Import Failed",
              detail,
              new ButtonsWrapper { ButtonsWrapper.DefaultButtons.ButtonOK })));
          }
          else
          {
            return null;
          }
        }
        else
        {
          importMonitor.ErrorMessage = detail;
        }
      }

      return importMonitor;
    }

    private AttachMonitorVM Attach(string folder)
    {
      AttachMonitorVM attachMonitor = null;
      try
      {
        attachMonitor = new AttachMonitorVM(folder);
        var attachProcessWindow = new ProgressMonitorWindow(attachMonitor);

        if (Environment.ApplicationWindow != null)
        {
          Environment.ApplicationWindow.ShowChildWindow(attachProcessWindow);
        }

        // Same flow as Import: the progress window opens first, and failures are shown in it.
        Manager.cloudManager.Attach(folder);
      }
      catch (FaultException<LicensingFault> ex)
      {
        var detail = string.Format(Localized.ErrorMessages.AttachFailed, folder, ExceptionTools.GetMessage(ex));

        if (attachMonitor == null)
        {
          if (Environment.ApplicationWindow != null)
          {
            Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(new MessageCustomBoxArgs(
              "Attach Failed",
              detail,
              new ButtonsWrapper { ButtonsWrapper.DefaultButtons.ButtonOK })));
          }
          else
          {
            return null;
          }
        }
        else
        {
          attachMonitor.ErrorMessage = detail;
        }
      }
      catch (Exception ex)
      {
        // Uses string.Format, unlike Import's brand formatter, so the localized attach message
        // holds only the folder and the error text.
        var detail = string.Format(Localized.ErrorMessages.AttachFailed, folder, ex.Message);

        if (attachMonitor == null)
        {
          if (Environment.ApplicationWindow != null)
          {
            Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(new MessageCustomBoxArgs(
              "Attach Failed",
              detail,
              new ButtonsWrapper { ButtonsWrapper.DefaultButtons.ButtonOK })));
          }
          else
          {
            return null;
          }
        }
        else
        {
          attachMonitor.ErrorMessage = detail;
        }
      }

      return attachMonitor;
    }

    #endregion
    #endregion
    #endregion
  }
}
