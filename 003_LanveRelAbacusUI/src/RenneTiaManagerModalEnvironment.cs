/*
 * A modal variant of the manager environment that keeps no active cloud and never finds a cloud by
 * file, so every open loads the file again. Its window is an EmptyEnvWindow, created and disposed
 * here, and it loads no auto-created document and no document templates.
 */
using System.Windows;

using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.Base.Online;

// ReSharper disable CheckNamespace
namespace LanveRel.Abacus.UI
// ReSharper restore CheckNamespace
{
    public class RenneTiaManagerModalEnvironment : RenneTiaManagerEnvironment
    {
        public RenneTiaManagerModalEnvironment()
            : base()
        {
        }

        /// <summary>
        /// Reads always return null and sets are ignored, so nothing is ever activated, and the
        /// base removal and close never see an active cloud.
        /// </summary>
        public override AvailableCloud ActiveCloud
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        public override AvailableCloud GetCloudByFile(string filename)
        {
            return null;
        }


        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void DisposeWindow()
        {
            // After the first call the field is null, so later calls return at once.
            if (_envWindow == null)
                return;

            _envWindow.Close();
            ((EmptyEnvWindow)_envWindow).Dispose();
            _envWindow = null;
        }

        protected override void CreateWindow()
        {
            _envWindow = new EmptyEnvWindow();
        }

        protected override void LoadAutoCreatedDocument(Manifest manifest)
        {
            //no auto created document for BUI
        }

        protected override void LoadDocumentTemplates(Manifest manifest)
        {
            //no document templates for BUI
        }
    }
}
