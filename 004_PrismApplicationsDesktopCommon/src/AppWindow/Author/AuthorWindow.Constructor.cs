/*
 * Builds the author main window. The constructor prepares the status bar, lets InitializeComponent
 * set up the designer controls, then applies brand-specific labels and creates the task pane and
 * window icon. InitializeBranding fills menu texts and tooltips through BrandStringFormatter and
 * turns off the Help and SyncLicense commands depending on AppStatics flags. The status bar and
 * task pane steps are skipped when DesignMode is true.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Threading;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Commands.Framework;




using LanveRel.Abacus.UI;



using Prism.Runtime.Common.Controls;
using Prism.Runtime.AES.Windows;

using Prism.Service.Migration;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

using WinFormsKeys = System.Windows.Forms.Keys;

namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
    /// <summary>
    /// Prism Author Window
    /// </summary>
    public partial class AuthorWindow : AppWindowBase, IStatusBarHost
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorWindow"/> class.
        /// </summary>
        public AuthorWindow()
        {
            if (!this.DesignMode)
                InitializeStatusBar();

            InitializeComponent();

            // Runs after InitializeComponent because it writes to menu and toolbar items that must
            // already exist.
            InitializeBranding();

            if (!this.DesignMode)
            {
                // The task pane receives this window, and its pane's ExpandedChanged event is
                // hooked so the window can react when the pane opens or closes.
                _taskpane = new Taskpane(this);
                _taskpane.Pane.ExpandedChanged += Pane_ExpandedChanged;
                _standartBar.Stretch = true;
            }

            // GetType() returns the runtime type, so a derived window in another assembly would
            // look up this resource name in that assembly.
            Icon = Prism.Runtime.Common.Resources.ResourceExtractor.GetIcon(this.GetType().Assembly, "Prism.Applications.Desktop.Common.Resources.Prism.ico");
        }

        private void InitializeBranding()
        {
            Prism_ExitPrism.Text = "E&xit";
            // The "{0}" placeholder is filled with the name for the given brand key, e.g. "{0}
            // Learning Center" with Brand_prism.
            OpenSupportPage.Text = BrandStringFormatter.Convert("{0} Learning Center", Brand.Brand_prism);
            ENV_OpenViewerEnv.Text = BrandStringFormatter.Convert("Launch {0} Viewer", Brand.Brand_prism);
            labelItem139.Text = BrandStringFormatter.Convert("Help us Improve {0}", Brand.Brand_prism);
            PDOC_Publish_Menu.Tooltip = BrandStringFormatter.Convert("Publish the document to {0} Web Server.", Brand.Brand_prism);
            PDOC_Publish_Toolbar.Tooltip = BrandStringFormatter.Convert("Publish the document to {0} Web Server.", Brand.Brand_prism);
            WelcomeView_Show.Tooltip = BrandStringFormatter.Convert("Shows {0} Welcome Screen.", Brand.Brand_prism);
            purchaseOnline.Tooltip = BrandStringFormatter.Convert("Click to purchase/update {0}", Brand.Brand_prism);
            ShowAboutPrismForm.Tooltip = BrandStringFormatter.Convert("About {0}", Brand.Brand_prism);
            // The Viewer and Reader tooltips use Brand_bistudio and the support tooltip uses
            // Brand_fenbeno, so they can show a different name than the texts above.
            ENV_OpenInViewer.Tooltip = BrandStringFormatter.Convert("Open an existing document in <b>{0} Viewer</b>.", Brand.Brand_bistudio);
            ENV_OpenViewerEnv.Tooltip = BrandStringFormatter.Convert("Open new <b>{0} Viewer</b> window", Brand.Brand_bistudio);
            SwitchToReader_Toolbar.Tooltip = BrandStringFormatter.Convert("Preview the active document in {0} Reader.", Brand.Brand_bistudio);
            PrismDocument_SwitchToReader_Menu.Tooltip = BrandStringFormatter.Convert("Preview document in {0} Viewer", Brand.Brand_bistudio);
            OpenSupportPage.Tooltip = BrandStringFormatter.Convert("Browse to {0} Learning Center", Brand.Brand_fenbeno);

            if (AppStatics.IsRebranded)
            {
                // Hides the 'Help' overview shortcuts:
                Help.GlobalName = string.Empty;
                // The chained assignment sets Enabled to false and then gives Visible the same
                // value.
                Help.Visible = Help.Enabled = false;
            }
            if (!AppStatics.IsLicenseRequired)
            {
                // Hides the 'SyncLicense' shortcuts:
                SyncLicense.GlobalName = string.Empty;
                // When no license is required, the license sync command is likewise hidden and
                // disabled.
                SyncLicense.Visible = SyncLicense.Enabled = false;
            }
        }
    }
}
