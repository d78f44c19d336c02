using System;
using System.Threading;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.Canvas.AES;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tests
{
    // A headless host application: it registers the packages as the desktop program (004) and the
    // service (023) do, and its environments have a hidden window.
    [ApplicationInstanceHostType(HostApplicationType.Desktop)]
    public class SharingApp : ApplicationInstance
    {
        static SharingApp _app;

        SharingApp() : base(new SynchronizationContext(), Thread.CurrentThread)
        {
            SettingsManager.Enabled = false;
        }

        // Starts the application once for all tests.
        public static SharingApp Start()
        {
            if (_app != null)
                return _app;
            Assemblies.Register(typeof(VisualizationPackage).Assembly);
            Assemblies.Register(typeof(RepositoryServicesPackage).Assembly);
            Assemblies.Register(typeof(InformationSourceManagerPackage).Assembly);
            Assemblies.Register(typeof(InformationSharingPackage).Assembly);
            Assemblies.Register(typeof(IntelliAppServicesPackage).Assembly);
            Assemblies.Register(typeof(ApplicationInstance).Assembly);
            _app = new SharingApp();
            _app.Init();
            return _app;
        }

        protected override Environment CreateEnvironmentCore(PrismEnvironmentType envType)
        {
            return new Environment(SynchronizationContext, Thread, envType, typeof(EmptyEnvWindow), WindowLoadBehavior.None, true);
        }

        public override PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
        {
            documentRight = PrismDocumentStorage.GetUserRights(document, out documentOwner);
            return PrismEnvironmentType.Authoring;
        }

        public override bool CanCreateEnvironment(PrismEnvironmentType envType) { return true; }

        protected override Type DetermineEnvWindowType(PrismEnvironmentType envType) { return typeof(EmptyEnvWindow); }
    }
}
