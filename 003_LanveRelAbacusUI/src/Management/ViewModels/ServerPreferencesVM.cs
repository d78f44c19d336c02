/*
 * Edits one server's preferences through named wrapper properties that read and write Model by
 * reflection. The reflection uses a static map of the ServerPreferences properties that carry
 * DataMemberAttribute. LoadModelCommand fetches the preferences over the management channel on a
 * background thread and attaches them. ApplyChangedCommand is enabled only while Model differs
 * from the baseline. It sends Model to the server, optionally restarts the remote services and
 * then takes a new baseline. IsServerRestartRequired compares Model with the baseline over the
 * properties marked RequiredRestartAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex.ViewModels;

namespace LanveRel.Abacus.UI.Management.ViewModels
{
  /// <summary>
  /// View model over one server's preferences. Model holds the edited copy, and _preferencesBackup
  /// holds a clone taken at attach time and after each successful apply, against which dirtiness
  /// and restart needs are measured.
  /// </summary>
  public class ServerPreferencesVM : ViewModelHierarchyItem<AbacusEnvironment, AvailableServer, ServerPreferences>
  {
    /// <summary>
    /// True from the start of LoadModelCommand until its background load ends.
    /// </summary>
    private bool _isLoadingModel;
    /// <summary>
    /// Set to Updating while changes are sent and to Restarting while the remote services restart;
    /// it is reset to NotUpdating after each apply.
    /// </summary>
    private UpdateStatus _serverUpdateStatus;

    private ServerPreferences _preferencesBackup;

    /// <summary>
    /// Keyed by property name; a wrapper whose name has no entry throws KeyNotFoundException once a
    /// model is loaded.
    /// </summary>
    private static readonly Dictionary<string, PropertyInfo> _properties;

    private GenericCommand _applyChangesCommand;

    private GenericCommand _loadModelCommand;

    static ServerPreferencesVM()
    {
      // Built once for the type; only properties marked DataMember can be read or written through
      // the wrappers.
      _properties =
        typeof(ServerPreferences).GetProperties().
        Where(p => p.GetCustomAttributes(typeof(System.Runtime.Serialization.DataMemberAttribute), false).Length > 0).
        ToDictionary(p => p.Name);
    }

    public ServerPreferencesVM(AbacusEnvironment env, AvailableServer parent) : base(env, parent, null)
    {

    }


    private bool IsDirty
    {
      get
      {
        var orig = _preferencesBackup;
        var dup = Model;

        // False while either the baseline or Model is null, so Apply stays disabled before a load.
        // Otherwise it is true when any readable and writable property differs from the baseline.
        return orig != null && dup != null && !orig.ComparePropertyValues(dup, p => p.CanRead && p.CanWrite);
      }
    }

    private T GetModelPropertyValue<T>(string propertyName)
    {
      // Before a load every wrapper reads as its type's default, for example 0 for ports and null
      // for DefaultDataDirectory.
      if (!IsLoaded)
        return default(T);
      // The cast unboxes, so T must be the property's exact type; reading a ushort property as int
      // would throw InvalidCastException.
      return (T)_properties[propertyName].GetValue(Model, null);
    }

    private void SetModelPropertyValue<T>(string propertyName, T value)
    {
      // Setting a value before a load throws, while reading one only yields the default.
      if (!IsLoaded)
        throw new InvalidOperationException("Cannot set serverPreferences property value when model isn't loaded");

      T oldValue = GetModelPropertyValue<T>(propertyName);

      // Null-safe equality check: writing 3 over an existing 3 raises no event and does not
      // re-query commands.
      if ((oldValue == null && value == null) || ((oldValue != null && value != null) && oldValue.Equals(value)))
        return;

      _properties[propertyName].SetValue(Model, value, null);
      // The map key is also the wrapper's name, so this notification refreshes the wrapper's
      // binding.
      RaisePropertyChangedSafe(propertyName);

      // Makes WPF re-evaluate CanExecute, so Apply's IsDirty check reflects the new value.
      CommandManager.InvalidateRequerySuggested();
    }

    private void InvalidateAllModelProperties()
    {
      if (!IsLoaded)
        return;

      // After a new model is attached, every wrapper binding is refreshed in one pass.
      _properties.Keys.ForEach(p => RaisePropertyChangedSafe(p));

      CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Restarts the rennetia service through the management channel, then restarts the query
    /// service over its own connection.
    /// </summary>
    private void RestartRemoteServices()
    {
      // The key passed to Restart is derived from the service interface's name.
      ParentViewModel.Manager.cloudManager.Restart(typeof(IRenneTiaService).Name.Hash_old());

      var meta = new ConnectionMetadata
                   {
                     BindingType = ParentViewModel.Manager.BindingType,
                     URI = ParentViewModel.Name,
                     Port = ParentViewModel.Manager.BindingType == BindingType.NetTcp  ? _preferencesBackup.QueryServiceTcpPort : -1,
                     User = ParentViewModel.User,
                     Password = ParentViewModel.Password
                   };

      var key = typeof(IQueryService).Name.Hash_old();

      RenneTiaClient<IQueryService>.InvokeAction(meta, qs => qs.Restart(key));
    }

    /// <summary>
    /// Each wrapper passes its own name as the map key, which must match a ServerPreferences
    /// property marked DataMember.
    /// </summary>
    public int SimultaneousManagementCalls
    {
      get { return GetModelPropertyValue<int>("SimultaneousManagementCalls"); }
      set { SetModelPropertyValue("SimultaneousManagementCalls", value); }
    }

    public int SimultaneousQueriesCount
    {
      get { return GetModelPropertyValue<int>("SimultaneousQueriesCount"); }
      set { SetModelPropertyValue("SimultaneousQueriesCount", value); }
    }

    public bool CompressOnBuild
    {
      get { return GetModelPropertyValue<bool>("CompressOnBuild"); }
      set { SetModelPropertyValue("CompressOnBuild", value); }
    }

    public bool RecycleQueries
    {
      get { return GetModelPropertyValue<bool>("RecycleQueries"); }
      set { SetModelPropertyValue("RecycleQueries", value); }
    }

    public int NumberOfMonetThreads
    {
      get { return GetModelPropertyValue<int>("NumberOfMonetThreads"); }
      set { SetModelPropertyValue("NumberOfMonetThreads", value); }
    }

    public int MonetMemConsumption
    {
      get { return GetModelPropertyValue<int>("MonetMemConsumption"); }
      set { SetModelPropertyValue("MonetMemConsumption", value); }
    }

    public bool BackupCubeBeforeBuild
    {
      get { return GetModelPropertyValue<bool>("BackupCubeBeforeBuild"); }
      set { SetModelPropertyValue("BackupCubeBeforeBuild", value); }
    }

    public string DefaultDataDirectory
    {
      get { return GetModelPropertyValue<string>("DefaultDataDirectory"); }
      set { SetModelPropertyValue("DefaultDataDirectory", value); }
    }

    public int QueryTimeoutSeconds
    {
      get { return GetModelPropertyValue<int>("QueryTimeoutSeconds"); }
      set { SetModelPropertyValue("QueryTimeoutSeconds", value); }
    }

    public long CopyIntoChunkSize
    {
      get { return GetModelPropertyValue<long>("CopyIntoChunkSize"); }
      set { SetModelPropertyValue("CopyIntoChunkSize", value); }
    }

    public int QueryRetries
    {
      get { return GetModelPropertyValue<int>("QueryRetries"); }
      set { SetModelPropertyValue("QueryRetries", value); }
    }
    public int QueryWaitForEcubeTimeoutSeconds
    {
      get { return GetModelPropertyValue<int>("QueryWaitForEcubeTimeoutSeconds"); }
      set { SetModelPropertyValue("QueryWaitForEcubeTimeoutSeconds", value); }
    }
    public bool RemoveNonPrintableCharacters
    {
      get { return GetModelPropertyValue<bool>("RemoveNonPrintableCharacters"); }
      set { SetModelPropertyValue("RemoveNonPrintableCharacters", value); }
    }
    public int SmartRestartWait
    {
      get { return GetModelPropertyValue<int>("SmartRestartWait"); }
      set { SetModelPropertyValue("SmartRestartWait", value); }
    }
    public int FreeMemoryPercentTreshold
    {
      get { return GetModelPropertyValue<int>("FreeMemoryPercentTreshold"); }
      set { SetModelPropertyValue("FreeMemoryPercentTreshold", value); }
    }

    public int ProcessPercentTreshold
    {
      get { return GetModelPropertyValue<int>("ProcessPercentTreshold"); }
      set { SetModelPropertyValue("ProcessPercentTreshold", value); }
    }

    public int ManagementServiceTcpPort
    {
      get { return GetModelPropertyValue<int>("ManagementServiceTcpPort"); }
      set { SetModelPropertyValue("ManagementServiceTcpPort", value); }
    }
    public int EcubeFirstPort
    {
      get { return GetModelPropertyValue<int>("EcubeFirstPort"); }
      set { SetModelPropertyValue("EcubeFirstPort", value); }
    }
    public int QueryServiceTcpPort
    {
      get { return GetModelPropertyValue<int>("QueryServiceTcpPort"); }
      set { SetModelPropertyValue("QueryServiceTcpPort", value); }
    }
    public int ManagementServiceHttpPort
    {
      get { return GetModelPropertyValue<int>("ManagementServiceHttpPort"); }
      set { SetModelPropertyValue("ManagementServiceHttpPort", value); }
    }
    public int QueryServiceHttpPort
    {
      get { return GetModelPropertyValue<int>("QueryServiceHttpPort"); }
      set { SetModelPropertyValue("QueryServiceHttpPort", value); }
    }
    public ushort ECMemoryManagerPort
    {
      // The type argument is UInt16 to match the model property; the unboxing cast in
      // GetModelPropertyValue would fail with int.
      get { return GetModelPropertyValue<UInt16>("ECMemoryManagerPort"); }
      set { SetModelPropertyValue("ECMemoryManagerPort", value); }
    }

    public bool IgnoreConnectionErrors
    {
      get { return GetModelPropertyValue<bool>("IgnoreConnectionErrors"); }
      set { SetModelPropertyValue("IgnoreConnectionErrors", value); }
    }

    public bool IsServerRestartRequired
    {
      get
      {
        if (!IsLoaded)
          return false;

        // The attribute scan runs again on every read.
        foreach (PropertyInfo prop in typeof(ServerPreferences).GetProperties().Where(p => p.GetCustomAttributes(typeof(RequiredRestartAttribute), false).Length > 0))
        {
          // The first value comes from Model and the second from the baseline.
          object oldValue = prop.GetValue(Model, null), newValue = prop.GetValue(_preferencesBackup, null);
          // True when exactly one value is null, or when both are set and unequal; for example, a
          // port changed from 8080 to 8081 needs a restart.
          if (((oldValue != null) || (newValue != null)) && ((oldValue == null) || (newValue == null) || (!oldValue.Equals(newValue))))
            return true;
        }
        return false;
      }
    }

    public bool IsUpdatingServer
    {
      // Raised together with ServerUpdateStatus by its setter.
      get { return ServerUpdateStatus != UpdateStatus.NotUpdating; }
    }
    public bool IsLoadingModel
    {
      get { return _isLoadingModel; }
      private set { UpdateOnChangeAndRaise(ref _isLoadingModel, value, "IsLoadingModel"); }
    }

    public UpdateStatus ServerUpdateStatus
    {
      get { return _serverUpdateStatus; }
      private set { UpdateOnChangeAndRaise(ref _serverUpdateStatus, value, new[] { "ServerUpdateStatus", "IsUpdatingServer" }); }
    }

    public override void AttachModel(ServerPreferences model, bool attachOwningThread = true)
    {
      base.AttachModel(model, attachOwningThread);

      // Cleared before the null check, so attaching null leaves no baseline and IsDirty false.
      _preferencesBackup = null;
      if (model == null)
        return;

      // The clone becomes the baseline. It is replaced when a model is attached again or after a
      // successful apply.
      _preferencesBackup = (ServerPreferences)model.Clone();

      // The base attach runs first, so these notifications read the newly attached Model.
      InvalidateAllModelProperties();
    }

    protected override void AfterPropertyChanged(string propertyName)
    {
      base.AfterPropertyChanged(propertyName);

      // Every property change re-queries command availability.
      CommandManager.InvalidateRequerySuggested();
    }

    public GenericCommand ApplyChangedCommand
    {
      get
      {
        // A bool argument of true asks for a restart; any other argument applies without one.
        // CanExecute is IsDirty.
        return _applyChangesCommand ?? (_applyChangesCommand = new GenericCommand(o =>
                                                                                    {
                                                                                      bool result = false, restartServer = false;

                                                                                      if (o is bool)
                                                                                        restartServer = (bool)o;

                                                                                      ServerUpdateStatus = UpdateStatus.Updating;

                                                                                      AbacusTools.ExecuteWithErrorHandling(() =>
                                                                                        {
                                                                                          // Compared before sending, against the baseline's
                                                                                          // management TCP port.
                                                                                          var listenersChanged = ManagementServiceTcpPort != _preferencesBackup.ManagementServiceTcpPort;

                                                                                          ParentViewModel.Manager.cloudManager.SetPreferences(Model);

                                                                                          if (restartServer)
                                                                                          {
                                                                                            ServerUpdateStatus = UpdateStatus.Restarting;
                                                                                            RestartRemoteServices();

                                                                                            // Only in the restart branch, and only for a host
                                                                                            // that is not local, the server's name is rewritten
                                                                                            // with the new management port so later connections
                                                                                            // use it.
                                                                                            if (listenersChanged && !WcfBindings.IsLocalHost(ParentViewModel.Name))
                                                                                              ParentViewModel.Name = WcfBindings.UpdatePort(ParentViewModel.Name, ManagementServiceTcpPort);
                                                                                          }

                                                                                          // The new baseline makes IsDirty false and
                                                                                          // IsServerRestartRequired false until the next edit.
                                                                                          _preferencesBackup = (ServerPreferences)Model.Clone();
                                                                                          RaisePropertyChangedSafe("IsServerRestartRequired");
                                                                                          CommandManager.InvalidateRequerySuggested();

                                                                                          ServerStateCheck.HandleServerState(ParentViewModel, true);

                                                                                          // Reached only when no step threw; errors handled by
                                                                                          // ExecuteWithErrorHandling leave the result false.
                                                                                          result = true;
                                                                                        }, false, ParentViewModel, Environment, "ServerPreferencesVM.ApplyChangesCommand", false, null);

                                                                                      // Reset on both success and failure.
                                                                                      ServerUpdateStatus = UpdateStatus.NotUpdating;

                                                                                      return result;
                                                                                    }, o => IsDirty));
      }
    }

    public GenericCommand LoadModelCommand
    {
      get
      {
        return _loadModelCommand ?? (_loadModelCommand = new GenericCommand(o =>
                                                                              {
                                                                                IsLoadingModel = true;

                                                                                // The fetched preferences are attached with
                                                                                // attachOwningThread false. The last delegate clears
                                                                                // IsLoadingModel when the work ends, whether or not
                                                                                // the load succeeded.
                                                                                ThreadTools.
                                                                                  Run("ServerPreferencesVM.ApplyChanges", () => AbacusTools.ExecuteWithErrorHandling(() => AttachModel(ParentViewModel.Manager.cloudManager.GetPreferences(), false), false, ParentViewModel, Environment, "ServerPreferencesVM.LoadModelCommand", null), () => IsLoadingModel = false);

                                                                                return null;
                                                                              }));
      }
    }

    public enum UpdateStatus
    {
      NotUpdating,
      Updating,
      Restarting
    }
  }
}
