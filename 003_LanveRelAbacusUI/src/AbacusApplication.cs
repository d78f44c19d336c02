namespace LanveRel.Abacus.UI
{
    using System;

    //internal
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Common;

    /// <summary>
    /// Base application of the RenneTia manager applications.
    /// Applies the configured UI culture and registers the assemblies the application needs.
    /// </summary>
    public abstract class AbacusApplication : ApplicationInstance
    {
        /// <summary>
        /// Default ctor.
        /// </summary>
        public AbacusApplication() : base()
        {
            try
            {
                // The UI culture must be set before any localized resources are loaded. An invalid
                // culture name is swallowed, leaving the thread's default culture.
                if (!String.IsNullOrWhiteSpace(AbacusSettings.Instance.UICulture))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(AbacusSettings.Instance.UICulture);
                }
            }
            catch
            {
            }
            
            // Environment settings management is disabled for these applications.
            Prism.Runtime.AES.Managers.EnvSettings.EnvSettingsManager.Instance.Enabled = false;
            // The assemblies are registered in the constructor so their packages are known before
            // Init runs on the derived application.
            Prism.Runtime.Base.Assemblies.Register(typeof(LanveRel.Visualization.Canvas.AES.VisualizationPackage).Assembly);
            Prism.Runtime.Base.Assemblies.Register(typeof(LanveRel.RepositoryServices.RepositoryServicesPackage).Assembly);
            Prism.Runtime.Base.Assemblies.Register(typeof(LanveRel.InformationSourceManager.InformationSourceManagerPackage).Assembly);
            Prism.Runtime.Base.Assemblies.Register(typeof(LanveRel.InformationSourceWizard.InformationSourceWizardPackage).Assembly);
            Prism.Runtime.Base.Assemblies.Register(typeof(Prism.Dravovex.VisuPackage).Assembly);
            Prism.Runtime.Base.Assemblies.Register(typeof(AbacusApplication).Assembly);
            Prism.Runtime.Base.Assemblies.Register(typeof(ApplicationInstance).Assembly);
            Prism.Runtime.Base.Assemblies.Register(typeof(Prism.Libraries.QuestionComposition.Data.DataSource).Assembly);
        }
        #region ApplicationInstance overrides

        /// <summary>
        /// Determines the type of the environment that should be created for the given document.
        /// </summary>
        /// <param name="document">The full path of the document. This path can contain parameters formatted in the following way: "path;param1=val1;param2=val2 ...".</param>
        /// <param name="handleErrors">If true, any exceptions which occur in this method should be handled and ignored.</param>
        /// <param name="documentRight">The rights which the user has over the document.</param>
        /// <param name="documentOwner">The owner of the document.</param>
        /// <returns>The type of the document.</returns>
        public override Prism.Runtime.AES.PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner)
        {
            // Every document is treated as a DBF environment owned by nobody and editable,
            // whatever the path or handleErrors value.
            documentOwner = string.Empty;
            documentRight = DocumentRight.Edit;
            return Prism.Runtime.AES.PrismEnvironmentType.DBF;
        }

        /// <summary>
        /// Determines whether the desired environment type can be created.
        /// </summary>
        /// <param name="envType">The environment type.</param>
        /// <returns>True if an evnironment of the given type can be created. Otherwise false.</returns>
        public override bool CanCreateEnvironment(PrismEnvironmentType envType)
        {
            return true;
        }

        #endregion

        #region Abstract Method overrides
        /// <summary>
        /// Gets whether the specified type of the document is supported by the application.
        /// </summary>
        /// <param name="appDocumentType">The type of the document.</param>
        /// <returns>True if the document is supported. Otherwise, false.</returns>
        protected override bool IsSupportedApplicationDocument(Type appDocumentType)
        {
            // No document types are accepted, so this application never opens application
            // documents.
            return false;
        }
        #endregion
    }
}
