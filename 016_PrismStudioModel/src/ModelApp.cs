/*
 * Hosts the model application as a Studio application instance and sets up its process-wide state.
 * The constructor runs a fixed sequence: static setup, assembly registration, Init(), service
 * flags, WPF application and theme setup, thread binding, and hierarchy and database registration.
 * InitApp creates the instance only when none exists. The overrides answer every environment
 * request the same way. They report the App environment type with read-write rights, and create a
 * ModelEnv shown in a hidden ModelWindow.
 */
using System;
using System.Reflection;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.AES;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices;
using Prism.Applications.Desktop.Common;
using Prism.Applications.Desktop.Common.Execution;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using LanveRel.RepositoryServices;
using LanveRel.GridServices;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Abacus.UI;
using Prism.Applications.Desktop.Common.AppWindow.Viewer;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases.Abacus;


namespace Prism.StudioModel
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [ApplicationInstanceHostType(HostApplicationType.Studio)]
    public class ModelApp : ApplicationInstance
    {
        /// <summary>
        /// Yields null when Instance is null or holds some other ApplicationInstance type, because
        /// `as` returns null on a type mismatch.
        /// </summary>
        public static ModelApp ModelAppInstance { get { return Instance as ModelApp; } }

        internal ModelApp()
        {
            AppStatics.Setup(AppType.Studio);

            // Each typeof(...).Assembly only locates the assembly that contains that type, so
            // Assemblies receives twelve assemblies here.
            Assemblies.Register(typeof(VisualizationPackage).Assembly);
            Assemblies.Register(typeof(RepositoryServicesPackage).Assembly);
            Assemblies.Register(typeof(InformationSourceManagerPackage).Assembly);
            Assemblies.Register(typeof(InformationSharingPackage).Assembly);
            Assemblies.Register(typeof(IntelliAppServicesPackage).Assembly);
            Assemblies.Register(typeof(DesktopPackage).Assembly);
            Assemblies.Register(typeof(LanveRel.Abacus.UI.Package).Assembly);
            Assemblies.Register(typeof(CommonConstants).Assembly);
            Assemblies.Register(typeof(IModifiable).Assembly);
            Assemblies.Register(typeof(Report).Assembly);
            Assemblies.Register(typeof(ApplicationInstance).Assembly);
            Assemblies.Register(typeof(UalConnection).Assembly);

            // Both flags are cleared before Init() runs, so exception handling and the internal
            // exception form are already off during initialisation.
            ExceptionHandler.IsHandlingExceptions = false;
            InternalExceptionForm.IsEnabled = false;

            Init();

            // These settings are applied only after Init(), so they take effect on top of whatever
            // Init() configured.
            RefreshCommand.ForceSyncRefresh = true;

            LocalManagerService.IsReadonly = true;
            LocalManagerService.Storage = null;
            InformationSourceManagerDocument.IsLoadingOnStartup = false;

            // With no current WPF Application, a PrismWpfApplication is constructed. Otherwise the
            // existing application gets the theme dictionaries, and this thread gets a dispatcher
            // synchronization context.
            if (System.Windows.Application.Current == null)
            {
                new Prism.Applications.Desktop.Common.PrismWpfApplication();
            }
            else
            {
                // The Aero theme is merged first and the Silver dictionaries after it. WPF
                // searches merged dictionaries from last to first, so a Silver key overrides the
                // same Aero key.
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary() { Source = new Uri("/PresentationFramework.Aero, Version=3.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35, ProcessorArchitecture=MSIL;component/themes/aero.normalcolor.xaml", UriKind.Relative) });
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary() { Source = new Uri("/Prism.Dravovex;component/Themes/Silver/Basics.xaml", UriKind.Relative) });
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary() { Source = new Uri("/Prism.Dravovex;component/Themes/Silver/Window.xaml", UriKind.Relative) });
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary() { Source = new Uri("/Prism.Dravovex;component/Themes/Silver/Toolbar.xaml", UriKind.Relative) });
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary() { Source = new Uri("/Prism.Dravovex;component/Themes/Silver/Tooltul.xaml", UriKind.Relative) });
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary() { Source = new Uri("/Prism.Dravovex;component/Themes/Silver/Controls.xaml", UriKind.Relative) });
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary() { Source = new Uri("/Prism.Dravovex;component/Themes/Silver/Scrollbars.xaml", UriKind.Relative) });
                // Posts through SynchronizationContext.Current on this thread then go to this
                // thread's dispatcher. Dispatcher.CurrentDispatcher creates a dispatcher for the
                // thread if it has none.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Threading.Dispatcher.CurrentDispatcher));
            }

            // Called on the constructing thread, after the WPF and synchronization setup above.
            SetOwningThread(ThreadContextType.Client);
            HierarchyManifest.RegisterHierarchy();

            DatabaseManager.Register("Abacus", typeof(AbacusDatabase));
        }

        /// <summary>
        /// The null check makes repeated calls, such as those through ModelRoot.PostInit, return
        /// without building a second instance.
        /// </summary>
        internal static void InitApp()
        {
            if (Instance != null)
            {
                return;
            }

            new ModelApp();
        }

        /// <summary>
        /// envType is ignored: every request gets a new ModelEnv.
        /// </summary>
        protected override Prism.Runtime.AES.Host.Environment CreateEnvironmentCore(PrismEnvironmentType envType)
        {
            return new ModelEnv();
        }
        
        /// <summary>
        /// Returns App whatever args and handleErrors hold.
        /// </summary>
        internal static PrismEnvironmentType DetermineEnvironmentType(ApplicationInstanceCmdArgs args, bool handleErrors)
        {
            return PrismEnvironmentType.App;
        }

        /// <summary>
        /// The document string is not inspected: every document gets read-write rights, an empty
        /// owner and the App type.
        /// </summary>
        public override PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
        {
            documentRight = DocumentRight.ReadWrite;
            documentOwner = String.Empty;

            return PrismEnvironmentType.App;
        }

        /// <summary>
        /// Every environment type is shown in the hidden ModelWindow.
        /// </summary>
        protected override Type DetermineEnvWindowType(PrismEnvironmentType envType)
        {
            return typeof(ModelWindow);
        }

        /// <summary>
        /// Returns true for every environment type.
        /// </summary>
        public override bool CanCreateEnvironment(PrismEnvironmentType envType)
        {
            return true;
        }
    }
}
