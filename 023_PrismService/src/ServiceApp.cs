using LanveRel.Abacus.UI;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.DimensionColorMapper;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.RepositoryServices;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common;
using System;
using System.Windows;
using LanveRel.Visualization.Canvas.AES;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Service
{
    /// <summary>
    /// Represents the Application instance used by the service.
    /// This appication instance exposes information sharing without any need for the IntelliApp to be open.
    /// </summary>
    [RepositoryTypeAttribute(IsEnabled = false)]
    [Runtime.AES.ApplicationInstanceHostType(HostApplicationType.Service)]
    public class ServiceApp : ApplicationInstance
    {
        /// <summary>
        /// A WPF Application object is created so that WPF-dependent code can run without any
        /// window being shown.
        /// </summary>
        private Application wpfApplication;
        public ServiceApp() : base(null, null)
        {
            wpfApplication = new Application();
        }

        public override void RefreshCommandHandlers(Environment env)
        {
        }

        public override void Init()
        {
            // Register the Visualization assembly into the CT-Veloper control assembly mapper
            Assemblies.Register(
                typeof(VisualizationPackage).Assembly);

            // Register the RepositoryServices assembly into the CT-Veloper control assembly mapper
            Assemblies.Register(
                typeof(RepositoryServicesPackage).Assembly);

            // Register the Intelli Assembly (implement ISM interface) into the CT-Veloper control assembly mapper
            Assemblies.Register(
                typeof(InformationSourceManagerPackage).Assembly);

            // Register the Information Sharing assembly into the CT-Veloper control assembly mapper
            Assemblies.Register(
                typeof(InformationSharingPackage).Assembly);

            // Registers the IntelliApp services, Abacus and this service assembly into the same
            // mapper.
            Assemblies.Register(
                typeof(IntelliAppServicesPackage).Assembly);

            Assemblies.Register(
                typeof(AbacusApplication).Assembly);

            Assemblies.Register(
                typeof(ServiceApp).Assembly);

            Logger.Instance.Append("init ok: AES Assemblies Registered");

            // Local managers stay writable in the service.
            LocalManagerService.IsReadonly = false;
            ProvidersService.RegisterProviders();

            /* This should be true in the Service
             * App because on shutdown the documents
             * are disposed. This State will prevent
             * disposing documents when another IAPP gets
             * loaded.
             */
            InformationSourceManagerDocument.IsLoadingOnStartup = true;
            Logger.Instance.Append("init ok: ISM static configuration");

            // Register the document hierarchies
            HierarchyManifest.RegisterHierarchy();
            Logger.Instance.Append("init ok: Document Hierarchy registration");

            // Disable load of image resources. This operation is not needed in the Service App.
            ImageFromResourceAttribute.IsEnabled = false;

            // Disables the Message Filter. This operation is not needed in the Service App.
            WaitingStateMessageFilter.IsEnabled = false;
            Logger.Instance.Append("init ok: application static settings");

            // Disable the Setting Manager and Clipboard Managers.
            this.SettingsManager.Enabled = false;
            this.Clipboard.Enabled = false;
            Logger.Instance.Append("init ok: AES managers disabled");

            // Allow each one of packages to initialize itself
            LoadPackages();
            Logger.Instance.Append("init ok: AES packages");

            // Called after packages load, so initialization handlers can see every package.
            OnApplicationInitializationDone();

            // Force load each ISM document with empty settings
            InformationSourceManagerDocument.GetManager().ForceDatasourceLoad();
            Logger.Instance.Append("init ok: Datasources loaded");
        }

        /// <summary>
        /// Every environment of the service is a headless <see cref="ServiceEnvironment"/>.
        /// </summary>
        protected override Environment CreateEnvironmentCore(PrismEnvironmentType envType)
        {
            return new ServiceEnvironment();
        }

        /// <summary>
        /// The service opens dashboards from their xml, never from files: every document counts as a
        /// service document the caller may read.
        /// </summary>
        public override PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
        {
            documentRight = DocumentRight.Read;
            documentOwner = String.Empty;
            return PrismEnvironmentType.Service;
        }

        public override bool CanCreateEnvironment(PrismEnvironmentType envType)
        {
            return true;
        }

        protected override Type DetermineEnvWindowType(PrismEnvironmentType envType)
        {
            return typeof(Internals.EnvironmentWindow);
        }

        /// <summary>
        /// Returns null if the current application instance is not a ServiceApp.
        /// </summary>
        public static ServiceApp Instance { get { return ApplicationInstance.Instance as ServiceApp; } }

        /// <summary>
        /// proper name used in implementation
        /// </summary>
        public static ServiceApp ServiceAppInstance { get { return Instance; } }


        /// <summary>
        /// The dimension color mapper document is not supported here; all other types are.
        /// </summary>
        protected override bool IsSupportedApplicationDocument(Type appDocumentType)
        {
            if (appDocumentType == typeof(DimensionColorMapperDocument))
                return false;

            return true;
        }

        /// <summary>
        /// Closing is idempotent: null, already closed and closing environments are ignored.
        /// </summary>
        public override void CloseEnvironment(Runtime.AES.Host.Environment environment)
        {
            if (environment == null)
                return;

            //If this environment already closing, avoid it than once closing
            if (environment.Closed || environment.Closing)
                return;

            // The environment is removed from the list before Close runs.
            this.RemoveEnvironemnt(environment);
            environment.Close();
        }
    }
}
