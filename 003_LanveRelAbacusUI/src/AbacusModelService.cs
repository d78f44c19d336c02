/*
 * Holds one application instance for the process and creates environments for it. The static
 * constructor runs on first use of Application or CreateEnvironment, so the startup settings are
 * in place before the application is built and initialized.
 */
namespace LanveRel.Abacus.UI
{
    using System.Collections.Generic;
    using LanveRel.InformationSourceManager;
    using LanveRel.InformationSourceManager.Documents;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Resources;
    using Prism.Runtime.AES.Managers.EnvSettings;

    /// <summary>
    /// General point of accessing the ModalVisu.
    /// </summary>
    public static class AbacusModelService
    {
        private static RenneTiaManagerModalApplication _app;

        /// <summary>
        /// Weak references record each created environment without keeping it alive after callers
        /// drop it.
        /// </summary>
        private static List<WeakReference<RenneTiaManagerModalEnvironment>> _runningEnvironements;

        /// <summary>
        /// Initialize the model static instance.
        /// </summary>
        static AbacusModelService()
        {
            _runningEnvironements = new List<WeakReference<RenneTiaManagerModalEnvironment>>();
            LocalManagerService.Storage = null;
            
            // Do not open any files on startup.
            InformationSourceManagerDocument.IsLoadingOnStartup = false;

            // Created after the storage and startup-loading settings above, so Init runs with them
            // already applied.
            _app = new RenneTiaManagerModalApplication();
            _app.Init();
        }

        /// <summary>
        /// Gets the running application instance.
        /// </summary>
        public static AbacusApplication Application
        {
            get
            {
                return _app;
            }
        }

        public static AbacusEnvironment CreateEnvironment()
        {
            RenneTiaManagerModalEnvironment env = new RenneTiaManagerModalEnvironment();
            // Each call yields a new environment and adds one entry to this list.
            _runningEnvironements.Add(new WeakReference<RenneTiaManagerModalEnvironment>(env));
            return env;
        }
    }

}
