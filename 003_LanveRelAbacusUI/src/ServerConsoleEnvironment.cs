using System;
using System.Linq;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Prism.Runtime.AES.Windows;
using LanveRel.Abacus.UI.Management.Views;
using LanveRel.Abacus.UI.Management.ViewModels;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base.Tools;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.Abacus.UI
{
    /// <summary>
    /// Represents ServerConsole environment.
    /// </summary>
    public class ServerConsoleEnvironment : AbacusEnvironment
    {
        #region .ctor

        /// <summary>
        /// .ctor
        /// </summary>
        public ServerConsoleEnvironment()
            : this(WindowLoadBehavior.LoadAndShow)
        { }

        /// <summary>
        /// .ctor
        /// </summary>
        public ServerConsoleEnvironment(WindowLoadBehavior windowLoadBehavior)
            : base(
                ApplicationInstance.Instance.SynchronizationContext,
                ApplicationInstance.Instance.Thread,
                windowLoadBehavior,
                typeof(ServerConsoleWindow))
        { }

        #endregion //.ctor

        #region Public properties

        /// <summary>
        /// Gets the server console view model.
        /// </summary>
        public ServerConsoleVM ServerConsoleViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Represents environment window instance.
        /// </summary>
        public ServerConsoleWindow ConsoleWindow
        {
            get { return _envWindow as ServerConsoleWindow; }
        }

        #endregion //Public properties

        #region Overidden methods

        /// <summary>
        /// Initializes the environment, using a given <see cref="WindowLoadBehavior">WindowLoadBehavior</see>.
        /// </summary>
        /// <param name="windowLoadBehavior">The <see cref="WindowLoadBehavior">WindowLoadBehavior</see> to use for the environment window.</param>
        protected override void Init(Prism.Runtime.AES.Windows.WindowLoadBehavior windowLoadBehavior)
        {
            base.Init(windowLoadBehavior);
        }

        /// <summary>
        /// When implemented in a derived class, performs initialization for the <see cref="Environment">environment</see>.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            ServerConsoleViewModel = new ServerConsoleVM(this);
        }

        /// <summary>
        /// Activates the environment and all of its top level window
        /// </summary>
        public override void Activate()
        {
            // An environment that is closing or closed is never activated again.
            if (this._closing || this._closed)
            {
                return;
            }
            // Make sure we're on the right thread to deal with the environment window.
            if (!this.CheckThreadAccess())
            {
                // Send blocks until the call has run on the environment thread, and the recursion
                // then passes the thread check.
                this.SynchronizationContext.Send(o => this.Activate(), null);
                return;
            }

            base.Activate();

            if (this.ApplicationWindow != null)
            {
                this.ApplicationWindow.Show();
                // WPF fails to activate the window from time to time, so retry a few times.
                if (!this.ApplicationWindow.Activate() && !this.ApplicationWindow.Activate() && !this.ApplicationWindow.Activate())
                {
                    // This is the fourth and last try; its result is ignored.
                    this.ApplicationWindow.Activate();
                }
            }
        }

        /// <summary>
        /// Closes the environment, including all its clouds and windows.
        /// </summary>
        public override void Close()
        {
            // The first element is always removed, because RemoveCloud shrinks the collection; a
            // foreach would fail once the list changes.
            while (this._clouds.Count > 0)
            {
                this.RemoveCloud(this._clouds[0]);
            }

            base.Close();
        }

        /// <summary>
        /// Checks whether the command pre-requisites are met.
        /// </summary>
        protected override bool Cmd_EditCloud_CanExecute(object param)
        {
            return param is AvailableCloud;
        }

        /// <summary>
        /// Performs the command on the specified parameter.
        /// </summary>
        protected override object Cmd_EditCloud_Execute(object param)
        {
            AvailableCloud selectedCloud = param as AvailableCloud;
            // The cloud URI is built from the parent server name and the cloud name, so a cloud
            // without a parent server fails here.
            var uri = new CloudUri(selectedCloud.ParentViewModel.Name, selectedCloud.Name);
            Prism.Runtime.Base.Tools.AbacusTools.OpenElasiCube(uri.CloudUriString);
            // Return the parameter
            return selectedCloud;
        }

        #endregion //Overidden methods
    }
}
