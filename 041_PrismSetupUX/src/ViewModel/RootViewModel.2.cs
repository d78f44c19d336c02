namespace Prism.Setup.UX.ViewModel
{
    using Queryer;
    using System.Windows;
    using v2019.QueryLanguage;
    using v2019.Webserver.ProductActivation;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Prism.Setup.UX.Helper;
    using Prism.Setup.UX.Validator;
    using Branding;
    using Prism.Setup.UX.Model;
    using Prism.Setup.UX.Model.MenuConfiguration;
    using Prism.Setup.UX.View;
    using System.Diagnostics.CodeAnalysis;
    using Prism.Setup.UX.Model.Setting;
    using Prism.Setup.UX.Templater;
    using Templater.Core;
#if !DEBUG
    using ActivationStatus_Net45;
    using System.Windows.Threading;
#else
    using ActivationStatus_Net45;
    using Prism.Setup.UX.View.DebugView;
    using System.Windows.Threading;
#endif


    /// <summary>
    /// State of the current installation
    /// </summary>
    public enum InstallationState
    {

        /// <summary>
        /// Initial Start up state
        /// </summary>
        None,
        Initializing,
        /// <summary>
        /// Message "Wait V2015"
        /// </summary>
        PreWelcomeScreen,
        /// <summary>
        /// The Registration Screen
        /// </summary>
        Registration,

        /// <summary>
        /// Start the uninstall sequence
        /// </summary>
        Uninstall,

        /// <summary>
        /// View uninstalled right after Applying uninstall.
        /// Waiting for bootstrapper end. Then exit the app.
        /// Allow change state in GUI.
        /// </summary>
        Uninstalling,

        /// <summary>
        /// All is done at this state.
        /// Exit app bootstrapper. Do not change state in GUI.
        /// </summary>
        Uninstaled,

        /// <summary>
        /// View Cancel User Registration
        /// </summary>
        Cancel,

        DetectedAbsent,
        DetectedPresent,

        AdvanceInstallation,
        ProceedInstallation,

        DetectedNewer,

        /// <summary>
        /// Installation in progress.
        /// </summary>
        Applying,
        /// <summary>
        /// Installation Finished
        /// </summary>
        Applied,

        /// <summary>
        /// Checking license state
        /// </summary>
        Checking,

        Failed,

        Closed
    };

  

    /// <summary>
    /// Registration Screen state
    /// </summary>
    public enum RegistrationState
    {
        None = 0x0,
        Summary = 0x1,
        SignIn = 0x2,
        NewUser = 0x4,
        SerialNumber = 0x8,
        FireWalled = 0x10,
        All = 0x1F,
    };

   

}
