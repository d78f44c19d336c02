/*
 * Hosts the Abacus application inside the Prism runtime environment and owns the open clouds, the
 * list of available servers and a management view model. Initialize creates the cloud collection
 * and server list before the base initialization runs, then builds the management view model.
 * Close calls the base close first and then releases clouds, view model and servers. The lookup
 * methods search either the environment's own cloud collection or the clouds reached through each
 * server. Command pipeline notifications arriving through ICommandHierarchyMember are re-raised as
 * public events, and the edit commands are created lazily on first access.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.TableEditor.Commands;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows;

namespace LanveRel.Abacus.UI
{
    public class AbacusEnvironment : Prism.Runtime.AES.Host.Environment, ICommandHierarchyMember
    {
        /// <summary>
        /// Backing field for Servers; Close sets it to null, so Servers, LocalServer and the
        /// server-based lookups are only usable between Initialize and Close.
        /// </summary>
        private AvailableServers _servers;
        /// <summary>
        /// Clouds currently open in the browser; only Initialize creates this collection and only
        /// Close clears it to null, so the Contains and Get methods expect to run between those two
        /// calls.
        /// </summary>
        protected ObservableCollection<AvailableCloud> _clouds;
        /// <summary>
        /// Convenience constructor that picks WindowLoadBehavior.LoadFromType and otherwise
        /// delegates to the full constructor.
        /// </summary>
        public AbacusEnvironment(SynchronizationContext threadContext, Thread owningThread, Type windowType): this(threadContext, owningThread, WindowLoadBehavior.LoadFromType, windowType) {}
        public AbacusEnvironment(SynchronizationContext threadContext, Thread owningThread, WindowLoadBehavior windowLoadBehavior, Type windowType) : base(threadContext, owningThread, PrismEnvironmentType.Abacus, windowType, windowLoadBehavior, true)
        {
        }
        // True if the app is to run in a modal manner
        public bool IsModal { get; private set; }

        // all available clouds
        public IEnumerable<AvailableCloud> Clouds
        {
            // Returns the live collection typed as IEnumerable, so callers see later additions and
            // removals.
            get { return _clouds; }
        }

        public AvailableServer LocalServer
        {
            // Yields null when no server reports IsLocalHost, and the first such server when
            // several do.
            get { return Servers.FirstOrDefault(s => s.IsLocalHost); }
        }

        public vmManagement ManagementViewModel { get; private set; }
        /// <summary>
        /// Null whenever the environment window is missing or is not an AppWindow.
        /// </summary>
        public AppWindow ApplicationWindow { get { return GetEnvironmentWindow() as AppWindow; } }
        #region servers & clouds

        /// <summary>
        /// The cloud collection and Servers exist before base.Initialize runs, and vmManagement is
        /// created only afterwards, against the already initialized environment.
        /// </summary>
        protected override void Initialize()
        {
            _clouds = new ObservableCollection<AvailableCloud>();
            Servers = new AvailableServers(this);
            base.Initialize();
            ManagementViewModel = new vmManagement(this);
        }

        protected override void DisposeWindow()
        {
            if (ApplicationWindow == null) return;

            // Asks the window to close only if it is neither closed nor already closing;
            // _envWindow is cleared in every case where a window existed.
            if (!ApplicationWindow.IsClosed && !ApplicationWindow.IsClosing) ApplicationWindow.Close();

            _envWindow = null;
        }

        public override void Close()
        {
            base.Close();

            // dispose the parents of all clouds
            foreach (var c in _clouds)
                c.ParentViewModel.Dispose();
            _clouds = null;

            // Detaches the view model from this environment before the reference is released.
            ManagementViewModel.AttachEnvironment(null);
            ManagementViewModel = null;

            // close all servers
            foreach (var s in _servers)
                s.Dispose();

            // Clears the servers' back-reference to this environment after every server has been
            // disposed.
            _servers.Environment = null;
            _servers = null;
        }

        public AvailableServers Servers
        {
            get { return _servers; }
            private set { _servers = value; RaisePropertyChanged("Servers"); }
        }

        /// <summary>
        /// Removes the specified cloud from the environment
        /// </summary>
        public virtual void RemoveCloud(AvailableCloud cloud)
        {
            if (cloud == null) return;
            // Detaching continues even when the cloud was not in the collection, because the
            // result of Remove is ignored.
            _clouds.Remove(cloud);
            cloud.AttachModel(null);
            cloud.DiagramViewModel = null;
            cloud.Filename = null;
        }

        /// <summary>
        /// Checks whether specified cloud exists in Abacus Browser
        /// </summary>
        public bool ContainsCloud(string server, string cloud)
        {
            if (string.IsNullOrEmpty(cloud)) return false;
            // A null server is treated as an empty name; both names compare case-insensitively, so
            // asking for ("Main", "sales") matches a cloud named "Sales" whose parent is named
            // "MAIN".
            if (server == null) server = string.Empty;

            var existing = _clouds.FirstOrDefault(c => c.ParentViewModel.Name.Equals(server, StringComparison.OrdinalIgnoreCase) &&
                                                       c.Name.Equals(cloud, StringComparison.OrdinalIgnoreCase));

            return existing != null;
        }

        /// <summary>
        /// Works like ContainsCloud(AvailableCloud) but also hands back the matching instance;
        /// existing is null whenever false is returned.
        /// </summary>
        public bool TryGetCloud(AvailableCloud cloud, out AvailableCloud existing)
        {
            existing = null;
            if (cloud == null) return false;
            // A wrapper with no underlying Cloud never matches anything.
            if (cloud.Cloud == null) return false;

            existing = _clouds.FirstOrDefault(c => AvailableCloud.IsEqual(c, cloud));

            return existing != null;
        }

        /// <summary>
        /// Checks whether the specified cloud exists in Abacus Browser.
        /// </summary>
        public bool ContainsCloud(AvailableCloud cloud)
        {
            if (cloud == null) return false;
            if (cloud.Cloud == null) return false;

            var existing = _clouds.FirstOrDefault(c => AvailableCloud.IsEqual(c, cloud));
            return existing != null;
        }

        public virtual AvailableCloud GetCloudByFile(string filename)
        {
            PrismNullArgumentException.VerifyNotNull(filename, "filename");
            // Open clouds win over server clouds; clouds without a filename are skipped, and names
            // compare case-insensitively.
            var target = _clouds.FirstOrDefault(c => c.HasFilename && c.Filename.Equals(filename, StringComparison.OrdinalIgnoreCase));
            if (target != null) return target;
            return Servers.SelectMany(s => s.Clouds).FirstOrDefault(c => c.HasFilename && c.Filename.Equals(filename, StringComparison.OrdinalIgnoreCase));
        }

        public virtual AvailableCloud GetCloudByName(string cName)
        {
            PrismNullArgumentException.VerifyNotNull(cName, "cName");
            // Searches only the servers' clouds, not _clouds, and the first match in server order
            // wins.
            return Servers.SelectMany(s => s.Clouds).FirstOrDefault(c => c.Name.Equals(cName, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        /// <summary>
        /// Empty overrides mean the base class loads no auto-created documents or templates for
        /// this environment.
        /// </summary>
        protected override void LoadAutoCreatedDocument(Manifest manifest) { }

        protected override void LoadDocumentTemplates(Manifest manifest) { }

        //Command pipeline event handlers
        public event GenericCommandBeforeExecutionHandler CommandBeforeExecution;
        public event GenericCommandExecutedHandler CommandExecuted;

        #region ICommandHierarchyMember Members

        /// <summary>
        /// Re-raises the notification with the command as sender; nothing happens when there are no
        /// subscribers.
        /// </summary>
        void ICommandHierarchyMember.HandleCommandBeforeExecution(GenericCommandBeforeExecutionArgs e)
        {
            if (CommandBeforeExecution != null)
                CommandBeforeExecution(e.Command, e);
        }

        void ICommandHierarchyMember.HandleCommandExecuted(GenericCommandExecutedArgs e)
        {
            if (CommandExecuted != null)
                CommandExecuted(e.Command, e);
        }

        /// <summary>
        /// Returning null makes this environment the root of the command hierarchy.
        /// </summary>
        ICommandHierarchyMember ICommandHierarchyMember.Parent
        {
            get { return null; }
        }

        #endregion

        #region delegated

        #region cloud-related

        /// <summary>
        /// Creates a cloud for the specified server
        /// </summary>
        public static AvailableCloud CreateCloud(AbacusEnvironment env, AvailableServer aserver, Cloud cloud, bool isProcessed)
        {
            return new AvailableCloud(env, aserver, cloud, isProcessed);
        }

        /// <summary>
        /// Creates a cloud for an offline server
        /// </summary>
        public static AvailableCloud CreateOfflineCloud(AbacusEnvironment env, Cloud cloud)
        {
            // Each call makes a new OfflineServer, and the cloud is marked as not processed.
            return CreateCloud(env, new OfflineServer(env), cloud, false);
        }

        /// <summary>
        /// Creates an empty cloud for an offline server
        /// </summary>
        public static AvailableCloud CreateOfflineCloud(AbacusEnvironment env)
        {
            return CreateOfflineCloud(env, new Cloud());
        }

        #endregion

        #region edit cloud

        GenericCommand _editCloudCommand;
        public GenericCommand EditCloudCommand
        {
            get
            {
                // Created on first access and reused afterwards; because the base CanExecute
                // always returns false, the command stays disabled unless a subclass overrides it.
                if (_editCloudCommand == null)
                    _editCloudCommand = new GenericCommand(Cmd_EditCloud_Execute, Cmd_EditCloud_CanExecute);
                return _editCloudCommand;
            }
        }

        protected virtual bool Cmd_EditCloud_CanExecute(object param)
        {
            return false;
        }

        protected virtual object Cmd_EditCloud_Execute(object param)
        {
            return null;
        }

        #endregion

        #region Edit SQl Generated Table

        EditSqlGeneratedTableCommand _editSqlGeneratedTableCommand;
        public EditSqlGeneratedTableCommand EditSqlGeneratedTableCommand
        {
            get
            {
                // Created once, bound to this environment, and reused on every later access.
                if (_editSqlGeneratedTableCommand == null)
                    _editSqlGeneratedTableCommand = new EditSqlGeneratedTableCommand(this);

                return _editSqlGeneratedTableCommand;
            }
        }


        #endregion
        #endregion
    }
}
