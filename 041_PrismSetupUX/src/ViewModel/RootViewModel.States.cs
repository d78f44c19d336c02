namespace Prism.Setup.UX.ViewModel
{
    using System.Windows;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Prism.Setup.UX.Helper;
    using Branding;
    using Prism.Setup.UX.Model;
    using Prism.Setup.UX.View;
    using System.Diagnostics.CodeAnalysis;
#if !DEBUG
    using System.Windows.Threading;
#else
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
        Trial = 0x20,
        NotActivated = 0x40,
        ExpiredActivation = 0x80,
        All = 0x1F,
    };

   

}
