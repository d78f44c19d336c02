using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.Abacus.UI
{
    /// <summary>
    /// Represents Management WPF Application.
    /// </summary>
    public partial class ServerConsoleWpfApplication : AppBase
    {
        #region .ctor

        /// <summary>
        /// .ctor
        /// </summary>
        public ServerConsoleWpfApplication()
        {
            InitializeComponent();
        }

        #endregion  /.ctor
    }

    #region Application Instance

    /// <summary>
    /// Represents Abacus Server Console application host.
    /// </summary>
    /// <remarks>
    /// The ApplicationInstanceHostType attribute describes the type of application that
    /// can be hosted by this application loader
    /// </remarks>
    /// <see cref="Application"/>
    [ApplicationInstanceHostType(HostApplicationType.WpfManagement)]
    public class ServerConsoleApplication : AbacusApplication
    {
        #region .ctor

        public ServerConsoleApplication()
            : base()
        {

        }

        #endregion  /.ctor

        #region Public properties

        /// <summary>
        /// Gets the singleton instance of the application.
        /// </summary>
        public static new ServerConsoleApplication SCApplication
        {
            get
            {
                // This gives null when the running application instance is not a
                // ServerConsoleApplication.
                return ApplicationInstance.Instance as ServerConsoleApplication;
            }
        }

        #endregion  /Public properties

        #region Methods

        /// <summary>
        /// Creates a new /<see cref="ServerConsoleEnvironment">ServerConsoleEnvironment</see> instance.
        /// </summary>
        /// <returns>The new /<see cref="ServerConsoleEnvironment">ServerConsoleEnvironment</see> instance.</returns>
        public ServerConsoleEnvironment CreateEnvironment()
        {
            // This builds a new environment with LoadAndShow on every call; no instance is cached.
            return new ServerConsoleEnvironment();
        }

        /// <summary>
        /// Determines the type of the environment window to create.
        /// Returns always ServerConsole type.
        /// </summary>
        protected override Type DetermineEnvWindowType(PrismEnvironmentType envType)
        {
            // The environment type is ignored; every environment gets a ServerConsoleWindow.
            return typeof(LanveRel.Abacus.UI.Management.Views.ServerConsoleWindow);
        }

        /// <summary>
        /// Creates a new <see cref="Prism.Runtime.AES.Host.Environment">PRISM environment</see> instance.
        /// </summary>
        /// <param name="envType">The type of PRISM environment to create.</param>
        /// <returns>The new environment instance.</returns>
        protected override Environment CreateEnvironmentCore(PrismEnvironmentType envType)
        {
            // envType is ignored here too, so every requested environment type gives a
            // ServerConsoleEnvironment.
            return new ServerConsoleEnvironment();
        }

        #endregion  //Methods

    }

    #endregion  /Application Instance
}
