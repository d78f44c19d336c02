/*
 * Builds the document viewer window on the DotNetBar library. InitializeComponent creates the menu
 * bar, its drop-down menus and a context menu bar. The constructor then rewrites menu texts and
 * tooltips from Brand values and hides items that AppStatics flags turn off. LoadWindow needs a
 * non-null environment: it creates the main view, docks it to fill the client area, registers it
 * with the environment, runs the base load and then shows the window. Entering full screen removes
 * the top dock site, and leaving it puts the dock site back behind the main view. The toolbar's
 * own painting is replaced by WindowRenderer, and license text is drawn over the bar afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro.ColorTables;
using Prism.Applications.Desktop.Common.Execution;
using Prism.Applications.Desktop.Common.Properties;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing.Window;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;


namespace Prism.Applications.Desktop.Common.AppWindow.Viewer {
	/// <summary>
	/// Application window for viewing documents.
	/// </summary>
	public class ViewerWindow : Prism.Applications.Desktop.Common.AppWindow.AppWindowBase{
		/// <summary>
		/// Bar manager created with the designer container; it owns shortcut dispatch for the form,
		/// and DNBManager exposes it to the base class.
		/// </summary>
		private DevComponents.DotNetBar.DotNetBarManager _manager;
		/// <summary>
		/// Designer container that the bar manager is created into.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Second bar, docked under _toolbar in the top dock site; its only item is EmptyButton,
		/// and it is exposed through DNBContextMenus.
		/// </summary>
		private DevComponents.DotNetBar.ContextMenuBar _contextMenuBars;

		/// <summary>
		/// Constructor for the viewer window class.
		/// </summary>
		public ViewerWindow() {
			// required for windows designer
			InitializeComponent();
            // Must run after InitializeComponent, because it writes to menu items that only exist
            // once the designer code has created them.
            this.InitializeBranding();

            // Loads the window icon from a resource embedded in this assembly, so no icon file is
            // needed on disk.
            this.Icon = Prism.Runtime.Common.Resources.ResourceExtractor.GetIcon(
                typeof(ViewerWindow).Assembly,
                "Prism.Applications.Desktop.Common.Resources.Prism.ico");
		}

        /// <summary>
        /// Overwrites designer-time captions and tooltips with strings built from Brand values,
        /// then hides the menu items that the current AppStatics settings disallow.
        /// </summary>
        private void InitializeBranding()
        {
            // Plain exit caption for the Help-menu exit item, with no brand name in it.
            this.Prism_ExitPrism.Text = "E&xit";
            // The doubled ampersand shows a literal '&' in the menu; a single one would mark the
            // next character as the access key instead.
            this.SignOut.Text = "Sign Out && Exit";

            // In these branded strings, {0} and {1} take the Brand values passed after the format,
            // in order.
            this._lbl_help_ImporvePrism.Text = BrandStringFormatter.Convert("Help us Improve {0}", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
            this.buttonItem116.Text = BrandStringFormatter.Convert("{0} Learning Center", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
            // Branded exit caption for the item in the toolbar's Help drop-down, built from two
            // brand values.
            this.buttonItem120.Text = BrandStringFormatter.Convert("E&xit {0} {1}", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism, Prism.Runtime.Common.Resources.Branding.Brand.Brand_bistudio);
            // This label is nested inside _lbl_help_ImporvePrism and gets the same branded text.
            this.labelItem139.Text = BrandStringFormatter.Convert("Help us Improve {0}", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
            this.OpenSupportPage.Text = BrandStringFormatter.Convert("{0} Learning Center", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);

            this.WelcomeView_Show.Tooltip = BrandStringFormatter.Convert("Shows {0} Welcome Screen.", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
            this.OpenSupportPage.Tooltip = BrandStringFormatter.Convert("Browse to {0} Learning Center", Prism.Runtime.Common.Resources.Branding.Brand.Brand_fenbeno);
            this.SignOut.Tooltip = BrandStringFormatter.Convert("Sign out and restart {0} {1}", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism, Prism.Runtime.Common.Resources.Branding.Brand.Brand_bistudio);

            this._btn_help_reportBug.Tooltip = BrandStringFormatter.Convert("Report a bug you've found in {0}.", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
            this._btn_help_requestFeature.Tooltip = BrandStringFormatter.Convert("Request a feature you wish to have in {0}.", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);

            this.WelcomeView_Show.Tooltip = BrandStringFormatter.Convert("Shows {0} Welcome Screen.", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);

            this.buttonItem2.Tooltip = BrandStringFormatter.Convert("About {0} {1}", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism, Prism.Runtime.Common.Resources.Branding.Brand.Brand_bistudio);
            this.buttonItem116.Tooltip = BrandStringFormatter.Convert("Browse to {0} Learning Center", Prism.Runtime.Common.Resources.Branding.Brand.Brand_fenbeno);
            this.buttonItem117.Tooltip = BrandStringFormatter.Convert("Shows {0} Welcome Screen.", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
            this.buttonItem118.Tooltip = BrandStringFormatter.Convert("About {0}", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
            this.buttonItem119.Tooltip = BrandStringFormatter.Convert("Sign out and restart {0}", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
            // UpdateApplication keeps its designer Description and is only retitled here.
            this.UpdateApplication.Tooltip = BrandStringFormatter.Convert("Check for the latest updates for {0}.", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);

            // In a rebranded build, the About entry in the toolbar's Help drop-down is hidden,
            // disabled and stripped of its GlobalName. buttonItem2 carries the same name and is
            // left as it is.
            if (AppStatics.IsRebranded)
            {
                // Clearing GlobalName goes with hiding: the item no longer carries the name that
                // the other About entry shares.
                this.buttonItem118.GlobalName = string.Empty;
                this.buttonItem118.Enabled = this.buttonItem118.Visible = false;//hide the About Prism BI Studio
            }

            // When the support website is off limits, the F1 learning-center item in the toolbar
            // menu is hidden. OpenSupportPage shares its GlobalName and shortcut and is not
            // touched here.
            if (!AppStatics.IsSupportWebsiteAccessAllowed)
            {
                this.buttonItem116.GlobalName = string.Empty;
                this.buttonItem116.Visible = this.buttonItem116.Enabled = false;//hide the Community forum menu item
            }

            // SyncLicense is only offered when a license is required; otherwise it is hidden,
            // disabled and unnamed, just like the two blocks above.
            if (AppStatics.IsLicenseRequired == false)
            {
                this.SyncLicense.GlobalName = string.Empty;
                this.SyncLicense.Visible = this.SyncLicense.Enabled = false;//hide the Sync With License item
            }


        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._manager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
            this._topDocksite = new DevComponents.DotNetBar.DockSite();
            this._toolbar = new DevComponents.DotNetBar.Bar();
            this.buttonItem114 = new DevComponents.DotNetBar.ButtonItem();
            this._currDocLabel = new DevComponents.DotNetBar.LabelItem();
            this.PrintMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem129 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem133 = new DevComponents.DotNetBar.ButtonItem();
            this.PrintPreviewMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem130 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem136 = new DevComponents.DotNetBar.ButtonItem();
            this._btnExportToPDF = new DevComponents.DotNetBar.ButtonItem();
            this._btnExportToExcelMenu = new DevComponents.DotNetBar.ButtonItem();
            this.ENV_ToggleFullScreen = new DevComponents.DotNetBar.ButtonItem();
            this.ClosePrismDocument = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem15 = new DevComponents.DotNetBar.LabelItem();
            this.SyncLicense = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem115 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem16 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem116 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem117 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem118 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem17 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem119 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem120 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem121 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem122 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem124 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem125 = new DevComponents.DotNetBar.ButtonItem();
            this.comboBoxItem1 = new DevComponents.DotNetBar.ComboBoxItem();
            this.buttonItem126 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem127 = new DevComponents.DotNetBar.ButtonItem();
            this.Widget_CopyVisualToClipboard = new DevComponents.DotNetBar.ButtonItem();
            this.Widget_CopyDataToClipboard = new DevComponents.DotNetBar.ButtonItem();
            this._btnExportActiveToPDF = new DevComponents.DotNetBar.ButtonItem();
            this._btnExportToExcelToolbar = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem128 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem35 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem9 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem36 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem37 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem78 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem10 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem92 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem93 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem94 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem95 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem96 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem97 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem98 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem99 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem100 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem101 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem102 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem103 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem11 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem104 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem105 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem106 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem12 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem107 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem13 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem108 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem109 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem110 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem14 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem111 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem112 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem113 = new DevComponents.DotNetBar.ButtonItem();
            this._contextMenuBars = new DevComponents.DotNetBar.ContextMenuBar();
            this.EmptyButton = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem372 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem163 = new DevComponents.DotNetBar.ButtonItem();
            this.Filter = new DevComponents.DotNetBar.ButtonItem();
            this.ClearSetFilter = new DevComponents.DotNetBar.ButtonItem();
            this.ApplySetFilter = new DevComponents.DotNetBar.ButtonItem();
            this.Formulas = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem233 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem165 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem164 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem167 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem166 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem7 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem42 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem46 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem47 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem48 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem49 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem50 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem51 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem8 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem77 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem4 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem5 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem6 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem7 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem8 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem9 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem10 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem11 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem12 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem13 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem15 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem17 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem18 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem19 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem20 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem21 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem23 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem28 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem29 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem30 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem32 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem44 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem45 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem53 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem54 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem55 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem56 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem57 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem58 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem59 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem60 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem61 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem62 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem63 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem79 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem80 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem81 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem82 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem83 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem84 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem85 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem86 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem87 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem88 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem89 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem65 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem66 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem67 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem68 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem69 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem70 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem71 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem72 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem73 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem74 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem75 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem410 = new DevComponents.DotNetBar.ButtonItem();
            this.IntelliApp_RefreshElement = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem24 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem25 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem26 = new DevComponents.DotNetBar.ButtonItem();
            this.OpenChartCustomizeWindow = new DevComponents.DotNetBar.ButtonItem();
            this.OpenChartCustomizeAxisWindow = new DevComponents.DotNetBar.ButtonItem();
            this.EditIndicatorData = new DevComponents.DotNetBar.ButtonItem();
            this._lbl_help_quickShortcuts = new DevComponents.DotNetBar.LabelItem();
            this.ShowPrismErrorLogs = new DevComponents.DotNetBar.ButtonItem();
            this.UpdateApplication = new DevComponents.DotNetBar.ButtonItem();
            this._lbl_help_ImporvePrism = new DevComponents.DotNetBar.LabelItem();
            this.labelItem139 = new DevComponents.DotNetBar.LabelItem();
            this._btn_help_reportBug = new DevComponents.DotNetBar.ButtonItem();
            this._btn_help_requestFeature = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem90 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem91 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem22 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem27 = new DevComponents.DotNetBar.ButtonItem();
            this.ExcelExportWidgets = new DevComponents.DotNetBar.ButtonItem();
            this.ShowWidgetQuery = new DevComponents.DotNetBar.ButtonItem();
            this.LblRangesItems = new DevComponents.DotNetBar.LabelItem();
            this.GridElement_ExpandCollapse = new DevComponents.DotNetBar.ButtonItem();
            this.ExpandMember = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem331 = new DevComponents.DotNetBar.ButtonItem();
            this.GridElement_Filter = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem14 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem33 = new DevComponents.DotNetBar.ButtonItem();
            this.GridElement_SubTotals = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem41 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem43 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem52 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem64 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem76 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem2 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem31 = new DevComponents.DotNetBar.ButtonItem();
            this.Page_MoveToNextPage = new DevComponents.DotNetBar.ButtonItem();
            this.Page_MoveToPreviousPage = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem3 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem34 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem4 = new DevComponents.DotNetBar.LabelItem();
            this.RefreshSelection = new DevComponents.DotNetBar.ButtonItem();
            this.RefreshSheet = new DevComponents.DotNetBar.ButtonItem();
            this.RefreshAllDocument = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem5 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem38 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem39 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem40 = new DevComponents.DotNetBar.ButtonItem();
            this.InfoItem = new DevComponents.DotNetBar.ButtonItem();
            this._lblLookAndFeel = new DevComponents.DotNetBar.LabelItem();
            this.WindowSchemeColor = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem6 = new DevComponents.DotNetBar.LabelItem();
            this.OpenSupportPage = new DevComponents.DotNetBar.ButtonItem();
            this.WelcomeView_Show = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem107 = new DevComponents.DotNetBar.LabelItem();
            this.SignOut = new DevComponents.DotNetBar.ButtonItem();
            this.Prism_ExitPrism = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem16 = new DevComponents.DotNetBar.ButtonItem();
            this.PrintAll = new DevComponents.DotNetBar.ButtonItem();
            this.ZoomIn = new DevComponents.DotNetBar.ButtonItem();
            this.ZoomOut = new DevComponents.DotNetBar.ButtonItem();
            this.Page_SetZoom = new DevComponents.DotNetBar.ComboBoxItem();
            this.Page_AutoFitWidth = new DevComponents.DotNetBar.ButtonItem();
            this.Page_AutoFitPage = new DevComponents.DotNetBar.ButtonItem();
            this.Sheet_RefreshItem = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem132 = new DevComponents.DotNetBar.ButtonItem();
            this.PrintCurrentPage = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem134 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem135 = new DevComponents.DotNetBar.ButtonItem();
            this._topDocksite.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._toolbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._contextMenuBars)).BeginInit();
            this.SuspendLayout();
            // 
            // _manager
            // 
            this._manager.AllowUserBarCustomize = false;
            this._manager.AlwaysShowFullMenus = true;
            this._manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
            this._manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            this._manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
            this._manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this._manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            this._manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
            this._manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlY);
            this._manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
            this._manager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
            this._manager.BottomDockSite = null;
            this._manager.DefinitionName = "";
            this._manager.DispatchShortcuts = true;
            this._manager.EnableFullSizeDock = false;
            this._manager.LeftDockSite = null;
            this._manager.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this._manager.MdiSystemItemVisible = false;
            this._manager.ParentForm = this;
            this._manager.RightDockSite = null;
            this._manager.ShowCustomizeContextMenu = false;
            this._manager.ShowShortcutKeysInToolTips = true;
            this._manager.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._manager.ToolbarTopDockSite = this._topDocksite;
            this._manager.TopDockSite = null;
            this._manager.UseGlobalColorScheme = true;
            // 
            // _topDocksite
            // 
            this._topDocksite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this._topDocksite.Controls.Add(this._toolbar);
            this._topDocksite.Controls.Add(this._contextMenuBars);
            this._topDocksite.Dock = System.Windows.Forms.DockStyle.Top;
            this._topDocksite.Location = new System.Drawing.Point(0, 0);
            this._topDocksite.Name = "_topDocksite";
            this._topDocksite.Size = new System.Drawing.Size(521, 52);
            this._topDocksite.TabIndex = 11;
            this._topDocksite.TabStop = false;
            // 
            // _toolbar
            // 
            this._toolbar.AccessibleDescription = "DotNetBar Bar (_toolbar)";
            this._toolbar.AccessibleName = "DotNetBar Bar";
            this._toolbar.AccessibleRole = System.Windows.Forms.AccessibleRole.MenuBar;
            this._toolbar.AntiAlias = true;
            this._toolbar.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this._toolbar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._toolbar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem114,
            this.buttonItem121,
            this.buttonItem122,
            this.buttonItem124,
            this.buttonItem125,
            this.comboBoxItem1,
            this.buttonItem126,
            this.buttonItem127,
            this.Widget_CopyVisualToClipboard,
            this.Widget_CopyDataToClipboard,
            this._btnExportActiveToPDF,
            this._btnExportToExcelToolbar,
            this.buttonItem128,
            this.buttonItem35});
            this._toolbar.Location = new System.Drawing.Point(0, 0);
            this._toolbar.MenuBar = true;
            this._toolbar.Name = "_toolbar";
            this._toolbar.PaddingBottom = 2;
            this._toolbar.PaddingTop = 2;
            this._toolbar.Size = new System.Drawing.Size(521, 26);
            this._toolbar.Stretch = true;
            this._toolbar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._toolbar.TabIndex = 18;
            this._toolbar.TabStop = false;
            this._toolbar.Text = "bar1";
            // Make transparent areas not clickable
            this._toolbar.PreRender += new RenderBarEventHandler(Bar_PreRender);
            this._toolbar.PostRender += new RenderBarEventHandler(Bar_PostRender);
            // 
            // buttonItem114
            // 
            this.buttonItem114.BeginGroup = true;
            this.buttonItem114.AutoExpandOnClick = true;
            this.buttonItem114.GlobalName = "InfoItem";
            this.buttonItem114.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.home_16x16;
            this.buttonItem114.ImagePaddingHorizontal = 8;
            this.buttonItem114.Name = "buttonItem114";
            this.buttonItem114.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this._currDocLabel,
            this.PrintMenu,
            this.PrintPreviewMenu,
            this._btnExportToPDF,
            this._btnExportToExcelMenu,
            this.ENV_ToggleFullScreen,
            this.ClosePrismDocument,
            this.labelItem15,
            this.SyncLicense,
            this.buttonItem115,
            this.labelItem16,
            this.buttonItem116,
            this.buttonItem117,
            this.buttonItem118,
            this.labelItem17,
            this.buttonItem119,
            this.buttonItem120});
            this.buttonItem114.Text = "Help";
            this.buttonItem114.Tooltip = "Help & Information";
            this.buttonItem114.Click += new System.EventHandler(this.buttonItem114_Click);
            // 
            // _currDocLabel
            // 
            this._currDocLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this._currDocLabel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this._currDocLabel.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._currDocLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this._currDocLabel.GlobalName = "CurrentDocumentLabel";
            this._currDocLabel.Name = "_currDocLabel";
            this._currDocLabel.PaddingBottom = 1;
            this._currDocLabel.PaddingLeft = 10;
            this._currDocLabel.PaddingTop = 1;
            this._currDocLabel.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this._currDocLabel.Text = "Current Document";
            // 
            // PrintMenu
            // 
            this.PrintMenu.GlobalName = "menu:Print";
            this.PrintMenu.ImagePaddingHorizontal = 8;
            this.PrintMenu.Name = "PrintMenu";
            this.PrintMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem129,
            this.buttonItem133});
            this.PrintMenu.Text = "&Print";
            this.PrintMenu.Tooltip = "Print.";
            // 
            // buttonItem129
            // 
            this.buttonItem129.GlobalItem = false;
            this.buttonItem129.GlobalName = "PrintAll";
            this.buttonItem129.ImagePaddingHorizontal = 8;
            this.buttonItem129.Name = "buttonItem129";
            this.buttonItem129.Tag = "1";
            this.buttonItem129.Text = "Print &All";
            this.buttonItem129.Tooltip = "Print the entire document.";
            // 
            // buttonItem133
            // 
            this.buttonItem133.GlobalItem = false;
            this.buttonItem133.GlobalName = "PrintCurrentPage";
            this.buttonItem133.ImagePaddingHorizontal = 8;
            this.buttonItem133.Name = "buttonItem133";
            this.buttonItem133.Tag = "1";
            this.buttonItem133.Text = "Print &Page";
            this.buttonItem133.Tooltip = "Print the active page.";
            // 
            // PrintPreviewMenu
            // 
            this.PrintPreviewMenu.GlobalName = "menu:PrintPreview";
            this.PrintPreviewMenu.ImagePaddingHorizontal = 8;
            this.PrintPreviewMenu.Name = "PrintPreviewMenu";
            this.PrintPreviewMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem130,
            this.buttonItem136});
            this.PrintPreviewMenu.Text = "Print Pre&view";
            this.PrintPreviewMenu.Tooltip = "Preview before printing.";
            // 
            // buttonItem130
            // 
            this.buttonItem130.GlobalItem = false;
            this.buttonItem130.GlobalName = "PrintAll";
            this.buttonItem130.ImagePaddingHorizontal = 8;
            this.buttonItem130.Name = "buttonItem130";
            this.buttonItem130.Tag = "0";
            this.buttonItem130.Text = "Preview &All";
            this.buttonItem130.Tooltip = "Preview the entire document.";
            // 
            // buttonItem136
            // 
            this.buttonItem136.GlobalItem = false;
            this.buttonItem136.GlobalName = "PrintCurrentPage";
            this.buttonItem136.ImagePaddingHorizontal = 8;
            this.buttonItem136.Name = "buttonItem136";
            this.buttonItem136.Tag = "0";
            this.buttonItem136.Text = "Preview &Page";
            this.buttonItem136.Tooltip = "Preview the active page.";
            // 
            // _btnExportToPDF
            // 
            this._btnExportToPDF.GlobalName = "PDOC_ExportToPDF";
            this._btnExportToPDF.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.blue_document_pdf;
            this._btnExportToPDF.ImagePaddingHorizontal = 8;
            this._btnExportToPDF.Name = "_btnExportToPDF";
            this._btnExportToPDF.Text = "&Export to PDF";
            this._btnExportToPDF.Tooltip = "Export your document to PDF format.";
            // 
            // _btnExportToExcelMenu
            // 
            this._btnExportToExcelMenu.GlobalName = "ExportWidgetsToExcel";
            this._btnExportToExcelMenu.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.blue_document_excel;
            this._btnExportToExcelMenu.ImagePaddingHorizontal = 8;
            this._btnExportToExcelMenu.Name = "_btnExportToExcelMenu";
            this._btnExportToExcelMenu.Text = "Export To Excel";
            this._btnExportToExcelMenu.Tooltip = "<b>Export</b> to Excel.";
            // 
            // ENV_ToggleFullScreen
            // 
            this.ENV_ToggleFullScreen.GlobalName = "ENV_ToggleFullScreen";
            this.ENV_ToggleFullScreen.ImagePaddingHorizontal = 8;
            this.ENV_ToggleFullScreen.Name = "ENV_ToggleFullScreen";
            this.ENV_ToggleFullScreen.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F11);
            this.ENV_ToggleFullScreen.Text = "Full Screen";
            this.ENV_ToggleFullScreen.Tooltip = "Switch to <b>Full Screen</b> Mode.";
            // 
            // ClosePrismDocument
            // 
            this.ClosePrismDocument.BeginGroup = true;
            this.ClosePrismDocument.GlobalItem = false;
            this.ClosePrismDocument.GlobalName = "ClosePrismDocument";
            this.ClosePrismDocument.ImagePaddingHorizontal = 8;
            this.ClosePrismDocument.Name = "ClosePrismDocument";
            this.ClosePrismDocument.Text = "&Close Document";
            this.ClosePrismDocument.Tooltip = "Close current document.";
            // 
            // labelItem15
            // 
            this.labelItem15.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem15.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem15.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem15.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem15.Name = "labelItem15";
            this.labelItem15.PaddingBottom = 1;
            this.labelItem15.PaddingLeft = 10;
            this.labelItem15.PaddingTop = 1;
            this.labelItem15.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem15.Text = "Tools";
            // 
            // SyncLicense
            // 
            this.SyncLicense.GlobalName = "SyncLicense";
            this.SyncLicense.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.SyncLicense.ImagePaddingHorizontal = 8;
            this.SyncLicense.Name = "SyncLicense";
            this.SyncLicense.Text = "My Account";
            this.SyncLicense.Tooltip = "Open the account settings window and view your account summary.";
            // 
            // buttonItem115
            // 
            this.buttonItem115.BeginGroup = true;
            this.buttonItem115.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.ColorSchemeMenuItem";
            this.buttonItem115.ImagePaddingHorizontal = 8;
            this.buttonItem115.Name = "buttonItem115";
            this.buttonItem115.Text = "Color Scheme";
            // 
            // labelItem16
            // 
            this.labelItem16.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem16.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem16.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem16.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem16.Name = "labelItem16";
            this.labelItem16.PaddingBottom = 1;
            this.labelItem16.PaddingLeft = 10;
            this.labelItem16.PaddingTop = 1;
            this.labelItem16.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem16.Text = "Help & Information";
            // 
            // buttonItem116
            // 
            this.buttonItem116.GlobalName = "OpenSupportPage";
            this.buttonItem116.ImagePaddingHorizontal = 8;
            this.buttonItem116.Name = "buttonItem116";
            this.buttonItem116.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
            this.buttonItem116.Text = "Prism Learning Center";
            this.buttonItem116.Tooltip = "Browse to FenbeNo Learning Center";
            // 
            // buttonItem117
            // 
            this.buttonItem117.GlobalName = "WelcomeView_Show";
            this.buttonItem117.ImagePaddingHorizontal = 8;
            this.buttonItem117.Name = "buttonItem117";
            this.buttonItem117.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlF1);
            this.buttonItem117.Text = "Welcome Screen";
            this.buttonItem117.Tooltip = "Shows Prism Welcome Screen.";
            // 
            // buttonItem118
            // 
            this.buttonItem118.BeginGroup = true;
            this.buttonItem118.GlobalItem = false;
            this.buttonItem118.GlobalName = "ShowAboutPrismForm";
            this.buttonItem118.ImagePaddingHorizontal = 8;
            this.buttonItem118.Name = "buttonItem118";
            this.buttonItem118.Text = "About";
            this.buttonItem118.Tooltip = "About Prism";
            // 
            // labelItem17
            // 
            this.labelItem17.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem17.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem17.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem17.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem17.Name = "labelItem17";
            this.labelItem17.PaddingBottom = 1;
            this.labelItem17.PaddingLeft = 10;
            this.labelItem17.PaddingTop = 1;
            this.labelItem17.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem17.Text = "Exit";
            // 
            // buttonItem119
            // 
            this.buttonItem119.GlobalName = "SignOut";
            this.buttonItem119.ImagePaddingHorizontal = 8;
            this.buttonItem119.Name = "buttonItem119";
            this.buttonItem119.Text = "Sign Out";
            this.buttonItem119.Tooltip = "Sign out and restart Prism";
            // 
            // buttonItem120
            // 
            this.buttonItem120.GlobalName = "Prism_ExitPrism";
            this.buttonItem120.ImagePaddingHorizontal = 8;
            this.buttonItem120.Name = "buttonItem120";
            this.buttonItem120.Text = "E&xit Prism BI Studio";
            this.buttonItem120.Tooltip = "Close the active application window.";
            // 
            // buttonItem121
            // 
            this.buttonItem121.BeginGroup = true;
            this.buttonItem121.GlobalItem = false;
            this.buttonItem121.GlobalName = "OpenPrismDocument";
            this.buttonItem121.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.eject_12x12;
            this.buttonItem121.ImagePaddingHorizontal = 8;
            this.buttonItem121.Name = "buttonItem121";
            this.buttonItem121.Text = "&Open...";
            this.buttonItem121.Tooltip = "Open";
            // 
            // buttonItem122
            // 
            this.buttonItem122.GlobalItem = false;
            this.buttonItem122.GlobalName = "PrintAll";
            this.buttonItem122.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.print_;
            this.buttonItem122.ImagePaddingHorizontal = 8;
            this.buttonItem122.Name = "buttonItem122";
            this.buttonItem122.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlP);
            this.buttonItem122.Tag = "1";
            this.buttonItem122.Text = "Print";
            this.buttonItem122.Tooltip = "Print Document.";
            this.buttonItem122.Click += new System.EventHandler(this.buttonItem122_Click);
            // 
            // buttonItem124
            // 
            this.buttonItem124.BeginGroup = true;
            this.buttonItem124.GlobalName = "ZoomIn";
            this.buttonItem124.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.magnifier_zoom_in;
            this.buttonItem124.ImagePaddingHorizontal = 8;
            this.buttonItem124.Name = "buttonItem124";
            this.buttonItem124.Text = "Zoom In";
            this.buttonItem124.Tooltip = "Zoom In";
            // 
            // buttonItem125
            // 
            this.buttonItem125.GlobalName = "ZoomOut";
            this.buttonItem125.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.magifier_zoom_out;
            this.buttonItem125.ImagePaddingHorizontal = 8;
            this.buttonItem125.Name = "buttonItem125";
            this.buttonItem125.Text = "Zoom Out";
            this.buttonItem125.Tooltip = "Zoom Out";
            // 
            // comboBoxItem1
            // 
            this.comboBoxItem1.Caption = "SetZoom";
            this.comboBoxItem1.ComboWidth = 56;
            this.comboBoxItem1.DropDownHeight = 106;
            this.comboBoxItem1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.comboBoxItem1.DropDownWidth = 130;
            this.comboBoxItem1.GlobalItem = false;
            this.comboBoxItem1.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.ZoomCombo";
            this.comboBoxItem1.ItemHeight = 14;
            this.comboBoxItem1.Name = "comboBoxItem1";
            this.comboBoxItem1.Tooltip = "Change the <b>Zoom</b> factor";
            // 
            // buttonItem126
            // 
            this.buttonItem126.GlobalName = "Page_AutoFitWidth";
            this.buttonItem126.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.fitToWidth;
            this.buttonItem126.ImagePaddingHorizontal = 8;
            this.buttonItem126.Name = "buttonItem126";
            this.buttonItem126.Text = "Page &Width";
            this.buttonItem126.Tooltip = "Zoom to see the entire width of the page.";
            // 
            // buttonItem127
            // 
            this.buttonItem127.GlobalName = "Page_AutoFitPage";
            this.buttonItem127.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.fitToPage;
            this.buttonItem127.ImagePaddingHorizontal = 8;
            this.buttonItem127.Name = "buttonItem127";
            this.buttonItem127.Text = "Whole P&age";
            this.buttonItem127.Tooltip = "Zoom to see entire page.";
            // 
            // Widget_CopyVisualToClipboard
            // 
            this.Widget_CopyVisualToClipboard.BeginGroup = true;
            this.Widget_CopyVisualToClipboard.GlobalName = "Widget_CopyVisualToClipboard";
            this.Widget_CopyVisualToClipboard.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.copy_as_image;
            this.Widget_CopyVisualToClipboard.ImagePaddingHorizontal = 8;
            this.Widget_CopyVisualToClipboard.Name = "Widget_CopyVisualToClipboard";
            this.Widget_CopyVisualToClipboard.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlShiftC);
            this.Widget_CopyVisualToClipboard.Text = "Copy as Image ";
            this.Widget_CopyVisualToClipboard.Tooltip = "<b>Copy</b> as image.";
            // 
            // Widget_CopyDataToClipboard
            // 
            this.Widget_CopyDataToClipboard.GlobalName = "Widget_CopyDataToClipboard";
            this.Widget_CopyDataToClipboard.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.copy_data;
            this.Widget_CopyDataToClipboard.ImagePaddingHorizontal = 8;
            this.Widget_CopyDataToClipboard.Name = "Widget_CopyDataToClipboard";
            this.Widget_CopyDataToClipboard.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlShiftD);
            this.Widget_CopyDataToClipboard.Text = "Copy Data-Behind";
            this.Widget_CopyDataToClipboard.Tooltip = "<b>Copy</b> values.";
            // 
            // _btnExportActiveToPDF
            // 
            this._btnExportActiveToPDF.BeginGroup = true;
            this._btnExportActiveToPDF.GlobalName = "PDOC_ExportActiveToPDF";
            this._btnExportActiveToPDF.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.blue_document_pdf;
            this._btnExportActiveToPDF.ImagePaddingHorizontal = 8;
            this._btnExportActiveToPDF.Name = "_btnExportActiveToPDF";
            this._btnExportActiveToPDF.Text = "&Export to PDF";
            this._btnExportActiveToPDF.Tooltip = "<b>Export</b> page to PDF file.";
            this._btnExportActiveToPDF.Click += new System.EventHandler(this.buttonItem137_Click);
            // 
            // _btnExportToExcelToolbar
            // 
            this._btnExportToExcelToolbar.GlobalName = "ExportWidgetsToExcel";
            this._btnExportToExcelToolbar.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.blue_document_excel;
            this._btnExportToExcelToolbar.ImagePaddingHorizontal = 8;
            this._btnExportToExcelToolbar.Name = "_btnExportToExcelToolbar";
            this._btnExportToExcelToolbar.Text = "Export To Excel";
            this._btnExportToExcelToolbar.Tooltip = "<b>Export</b> to Excel.";
            // 
            // buttonItem128
            // 
            this.buttonItem128.BeginGroup = true;
            this.buttonItem128.GlobalItem = false;
            this.buttonItem128.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.RefreshMenuItem";
            this.buttonItem128.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.arrow_refresh;
            this.buttonItem128.ImagePaddingHorizontal = 8;
            this.buttonItem128.Name = "buttonItem128";
            this.buttonItem128.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F5);
            this.buttonItem128.Text = "Refresh Data";
            this.buttonItem128.Tooltip = "Click to <b>Refresh</b> selection or <b>Expand</b> to  select <b>custom refresh</b" +
                ">";
            // 
            // buttonItem35
            // 
            this.buttonItem35.AutoExpandOnClick = true;
            this.buttonItem35.ImagePaddingHorizontal = 8;
            this.buttonItem35.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem35.Name = "buttonItem35";
            this.buttonItem35.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem9,
            this.buttonItem36,
            this.labelItem11,
            this.buttonItem104,
            this.labelItem12,
            this.buttonItem107,
            this.buttonItem111});
            this.buttonItem35.Text = "Invisible Commands";
            this.buttonItem35.Visible = false;
            // 
            // labelItem9
            // 
            this.labelItem9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem9.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem9.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem9.Name = "labelItem9";
            this.labelItem9.PaddingBottom = 1;
            this.labelItem9.PaddingLeft = 10;
            this.labelItem9.PaddingTop = 1;
            this.labelItem9.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem9.Text = "Widgets";
            // 
            // buttonItem36
            // 
            this.buttonItem36.ImagePaddingHorizontal = 8;
            this.buttonItem36.Name = "buttonItem36";
            this.buttonItem36.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem37,
            this.buttonItem78,
            this.labelItem10,
            this.buttonItem92,
            this.buttonItem95,
            this.buttonItem98});
            this.buttonItem36.Text = "<b><font color=\"#456287\">Grid</font></b> Widget Commands";
            // 
            // buttonItem37
            // 
            this.buttonItem37.GlobalName = "ExcelExportWidgets";
            this.buttonItem37.ImagePaddingHorizontal = 8;
            this.buttonItem37.Name = "buttonItem37";
            this.buttonItem37.Text = "Export To Excel";
            // 
            // buttonItem78
            // 
            this.buttonItem78.GlobalName = "ShowWidgetQuery";
            this.buttonItem78.ImagePaddingHorizontal = 8;
            this.buttonItem78.Name = "buttonItem78";
            this.buttonItem78.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlQ);
            this.buttonItem78.Text = "ShowWidgetQuery";
            // 
            // labelItem10
            // 
            this.labelItem10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem10.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem10.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem10.Name = "labelItem10";
            this.labelItem10.PaddingBottom = 1;
            this.labelItem10.PaddingLeft = 10;
            this.labelItem10.PaddingTop = 1;
            this.labelItem10.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem10.Text = "Ranges Items";
            // 
            // buttonItem92
            // 
            this.buttonItem92.GlobalName = "GridElement_ExpandCollapse";
            this.buttonItem92.ImagePaddingHorizontal = 8;
            this.buttonItem92.Name = "buttonItem92";
            this.buttonItem92.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem93,
            this.buttonItem94});
            this.buttonItem92.Text = "E&xpand/Collapse";
            // 
            // buttonItem93
            // 
            this.buttonItem93.GlobalName = "ExpandMember";
            this.buttonItem93.ImagePaddingHorizontal = 8;
            this.buttonItem93.Name = "buttonItem93";
            this.buttonItem93.Text = "E&xpand";
            // 
            // buttonItem94
            // 
            this.buttonItem94.GlobalName = "CollapseMember";
            this.buttonItem94.ImagePaddingHorizontal = 8;
            this.buttonItem94.Name = "buttonItem94";
            this.buttonItem94.Text = "&Collapse";
            // 
            // buttonItem95
            // 
            this.buttonItem95.GlobalName = "GridElement_Filter";
            this.buttonItem95.ImagePaddingHorizontal = 8;
            this.buttonItem95.Name = "buttonItem95";
            this.buttonItem95.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem96,
            this.buttonItem97});
            this.buttonItem95.Text = "&Filter";
            // 
            // buttonItem96
            // 
            this.buttonItem96.GlobalName = "ClearSetFilter";
            this.buttonItem96.ImagePaddingHorizontal = 8;
            this.buttonItem96.Name = "buttonItem96";
            this.buttonItem96.Text = "&Clear Filter";
            // 
            // buttonItem97
            // 
            this.buttonItem97.BeginGroup = true;
            this.buttonItem97.GlobalName = "ApplySetFilter";
            this.buttonItem97.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.set_small;
            this.buttonItem97.ImagePaddingHorizontal = 8;
            this.buttonItem97.Name = "buttonItem97";
            this.buttonItem97.Text = "Apply &New Filter...";
            // 
            // buttonItem98
            // 
            this.buttonItem98.GlobalName = "GridElement_SubTotals";
            this.buttonItem98.ImagePaddingHorizontal = 8;
            this.buttonItem98.Name = "buttonItem98";
            this.buttonItem98.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem99,
            this.buttonItem100,
            this.buttonItem101,
            this.buttonItem102,
            this.buttonItem103});
            this.buttonItem98.Text = "Sub &Totals";
            // 
            // buttonItem99
            // 
            this.buttonItem99.GlobalItem = false;
            this.buttonItem99.GlobalName = "TotalSum";
            this.buttonItem99.ImagePaddingHorizontal = 8;
            this.buttonItem99.Name = "buttonItem99";
            this.buttonItem99.Text = "&Sum";
            // 
            // buttonItem100
            // 
            this.buttonItem100.GlobalItem = false;
            this.buttonItem100.GlobalName = "TotalAverage";
            this.buttonItem100.ImagePaddingHorizontal = 8;
            this.buttonItem100.Name = "buttonItem100";
            this.buttonItem100.Text = "&Average";
            // 
            // buttonItem101
            // 
            this.buttonItem101.GlobalItem = false;
            this.buttonItem101.GlobalName = "TotalCount";
            this.buttonItem101.ImagePaddingHorizontal = 8;
            this.buttonItem101.Name = "buttonItem101";
            this.buttonItem101.Text = "&Count";
            // 
            // buttonItem102
            // 
            this.buttonItem102.GlobalItem = false;
            this.buttonItem102.GlobalName = "TotalMax";
            this.buttonItem102.ImagePaddingHorizontal = 8;
            this.buttonItem102.Name = "buttonItem102";
            this.buttonItem102.Text = "&Max";
            // 
            // buttonItem103
            // 
            this.buttonItem103.GlobalItem = false;
            this.buttonItem103.GlobalName = "TotalMin";
            this.buttonItem103.ImagePaddingHorizontal = 8;
            this.buttonItem103.Name = "buttonItem103";
            this.buttonItem103.Text = "M&in";
            // 
            // labelItem11
            // 
            this.labelItem11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem11.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem11.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem11.Name = "labelItem11";
            this.labelItem11.PaddingBottom = 1;
            this.labelItem11.PaddingLeft = 10;
            this.labelItem11.PaddingTop = 1;
            this.labelItem11.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem11.Text = "Desktop";
            // 
            // buttonItem104
            // 
            this.buttonItem104.BeginGroup = true;
            this.buttonItem104.ImagePaddingHorizontal = 8;
            this.buttonItem104.Name = "buttonItem104";
            this.buttonItem104.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem105,
            this.buttonItem106});
            this.buttonItem104.Text = "<b>Environment View</b> Commands";
            // 
            // buttonItem105
            // 
            this.buttonItem105.GlobalName = "Page_MoveToNextPage";
            this.buttonItem105.ImagePaddingHorizontal = 8;
            this.buttonItem105.Name = "buttonItem105";
            this.buttonItem105.Text = "(HIDDEN) move to next page";
            // 
            // buttonItem106
            // 
            this.buttonItem106.GlobalName = "Page_MoveToPreviousPage";
            this.buttonItem106.ImagePaddingHorizontal = 8;
            this.buttonItem106.Name = "buttonItem106";
            this.buttonItem106.Text = "(HIDDEN) move to previous page";
            // 
            // labelItem12
            // 
            this.labelItem12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem12.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem12.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem12.Name = "labelItem12";
            this.labelItem12.PaddingBottom = 1;
            this.labelItem12.PaddingLeft = 10;
            this.labelItem12.PaddingTop = 1;
            this.labelItem12.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem12.Text = "Misc";
            // 
            // buttonItem107
            // 
            this.buttonItem107.GlobalItem = false;
            this.buttonItem107.GlobalName = "Data";
            this.buttonItem107.ImagePaddingHorizontal = 8;
            this.buttonItem107.Name = "buttonItem107";
            this.buttonItem107.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem13,
            this.buttonItem108,
            this.buttonItem109,
            this.buttonItem110,
            this.labelItem14});
            this.buttonItem107.Text = "<b>Data</b> - MainMenu (HIDDEN)";
            this.buttonItem107.Visible = false;
            // 
            // labelItem13
            // 
            this.labelItem13.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem13.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem13.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem13.Name = "labelItem13";
            this.labelItem13.PaddingBottom = 1;
            this.labelItem13.PaddingLeft = 10;
            this.labelItem13.PaddingTop = 1;
            this.labelItem13.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem13.Text = "Refresh";
            // 
            // buttonItem108
            // 
            this.buttonItem108.Enabled = false;
            this.buttonItem108.GlobalName = "Sheet_RefreshWidgets";
            this.buttonItem108.ImagePaddingHorizontal = 8;
            this.buttonItem108.Name = "buttonItem108";
            this.buttonItem108.Text = "Refresh Selected Widgets";
            this.buttonItem108.Tooltip = "<b>Refresh</b> data.";
            this.buttonItem108.Visible = false;
            // 
            // buttonItem109
            // 
            this.buttonItem109.GlobalName = "Sheet_Refresh";
            this.buttonItem109.ImagePaddingHorizontal = 8;
            this.buttonItem109.Name = "buttonItem109";
            this.buttonItem109.Text = "Refresh <b>&Sheet</b>";
            this.buttonItem109.Tooltip = "Refresh active sheet.";
            // 
            // buttonItem110
            // 
            this.buttonItem110.Enabled = false;
            this.buttonItem110.ImagePaddingHorizontal = 8;
            this.buttonItem110.Name = "buttonItem110";
            this.buttonItem110.Text = "Refresh <b>&All Sheets</b>";
            this.buttonItem110.Tooltip = "Refresh entire document.";
            this.buttonItem110.Visible = false;
            // 
            // labelItem14
            // 
            this.labelItem14.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem14.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem14.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem14.Name = "labelItem14";
            this.labelItem14.PaddingBottom = 1;
            this.labelItem14.PaddingLeft = 10;
            this.labelItem14.PaddingTop = 1;
            this.labelItem14.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem14.Text = "Data Sources";
            // 
            // buttonItem111
            // 
            this.buttonItem111.ImagePaddingHorizontal = 8;
            this.buttonItem111.Name = "buttonItem111";
            this.buttonItem111.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem112,
            this.buttonItem113});
            this.buttonItem111.Text = "<b>Data</b> Commands";
            // 
            // buttonItem112
            // 
            this.buttonItem112.Enabled = false;
            this.buttonItem112.GlobalName = "Sheet_RefreshWidgets";
            this.buttonItem112.ImagePaddingHorizontal = 8;
            this.buttonItem112.Name = "buttonItem112";
            this.buttonItem112.Text = "Refresh Selected Widgets";
            this.buttonItem112.Tooltip = "<b>Refresh</b> data.";
            // 
            // buttonItem113
            // 
            this.buttonItem113.GlobalName = "WGT_RSELECTION";
            this.buttonItem113.ImagePaddingHorizontal = 8;
            this.buttonItem113.Name = "buttonItem113";
            this.buttonItem113.Text = "Reset Selection";
            this.buttonItem113.Tooltip = "<b>Reset</b> the current Widget selection.";
            // 
            // _contextMenuBars
            // 
            this._contextMenuBars.AntiAlias = true;
            this._contextMenuBars.DockLine = 1;
            this._contextMenuBars.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this._contextMenuBars.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._contextMenuBars.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.EmptyButton});
            this._contextMenuBars.Location = new System.Drawing.Point(0, 27);
            this._contextMenuBars.Name = "_contextMenuBars";
            this._contextMenuBars.Size = new System.Drawing.Size(79, 25);
            this._contextMenuBars.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._contextMenuBars.TabIndex = 17;
            this._contextMenuBars.TabStop = false;
            // 
            // EmptyButton
            // 
            this.EmptyButton.AutoExpandOnClick = true;
            this.EmptyButton.ImagePaddingHorizontal = 8;
            this.EmptyButton.Name = "EmptyButton";
            this.EmptyButton.Text = "buttonItem78";
            // 
            // labelItem372
            // 
            this.labelItem372.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem372.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem372.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem372.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem372.Name = "labelItem372";
            this.labelItem372.PaddingBottom = 1;
            this.labelItem372.PaddingLeft = 10;
            this.labelItem372.PaddingTop = 1;
            this.labelItem372.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem372.Text = "Dimension";
            // 
            // buttonItem163
            // 
            this.buttonItem163.GlobalItem = false;
            this.buttonItem163.GlobalName = "SortMenu";
            this.buttonItem163.ImagePaddingHorizontal = 8;
            this.buttonItem163.Name = "buttonItem163";
            this.buttonItem163.Text = "&Sort";
            // 
            // Filter
            // 
            this.Filter.GlobalItem = false;
            this.Filter.GlobalName = "Filter";
            this.Filter.ImagePaddingHorizontal = 8;
            this.Filter.Name = "Filter";
            this.Filter.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ClearSetFilter,
            this.ApplySetFilter});
            this.Filter.Text = "&Filter";
            // 
            // ClearSetFilter
            // 
            this.ClearSetFilter.GlobalItem = false;
            this.ClearSetFilter.GlobalName = "ClearSetFilter";
            this.ClearSetFilter.ImagePaddingHorizontal = 8;
            this.ClearSetFilter.Name = "ClearSetFilter";
            this.ClearSetFilter.Text = "&Clear Filter";
            // 
            // ApplySetFilter
            // 
            this.ApplySetFilter.BeginGroup = true;
            this.ApplySetFilter.GlobalItem = false;
            this.ApplySetFilter.GlobalName = "ApplySetFilter";
            this.ApplySetFilter.ImagePaddingHorizontal = 8;
            this.ApplySetFilter.Name = "ApplySetFilter";
            this.ApplySetFilter.Text = "Apply &New Filter...";
            // 
            // Formulas
            // 
            this.Formulas.GlobalItem = false;
            this.Formulas.GlobalName = "Summarize By";
            this.Formulas.ImagePaddingHorizontal = 8;
            this.Formulas.Name = "Formulas";
            this.Formulas.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem233,
            this.buttonItem165,
            this.buttonItem164,
            this.buttonItem167,
            this.buttonItem166});
            this.Formulas.Text = "Sub &Totals";
            // 
            // buttonItem233
            // 
            this.buttonItem233.GlobalItem = false;
            this.buttonItem233.GlobalName = "TotalSum";
            this.buttonItem233.ImagePaddingHorizontal = 8;
            this.buttonItem233.Name = "buttonItem233";
            this.buttonItem233.Text = "&Sum";
            // 
            // buttonItem165
            // 
            this.buttonItem165.GlobalItem = false;
            this.buttonItem165.GlobalName = "TotalAverage";
            this.buttonItem165.ImagePaddingHorizontal = 8;
            this.buttonItem165.Name = "buttonItem165";
            this.buttonItem165.Text = "&Average";
            // 
            // buttonItem164
            // 
            this.buttonItem164.GlobalItem = false;
            this.buttonItem164.GlobalName = "TotalCount";
            this.buttonItem164.ImagePaddingHorizontal = 8;
            this.buttonItem164.Name = "buttonItem164";
            this.buttonItem164.Text = "&Count";
            // 
            // buttonItem167
            // 
            this.buttonItem167.GlobalItem = false;
            this.buttonItem167.GlobalName = "TotalMax";
            this.buttonItem167.ImagePaddingHorizontal = 8;
            this.buttonItem167.Name = "buttonItem167";
            this.buttonItem167.Text = "&Max";
            // 
            // buttonItem166
            // 
            this.buttonItem166.GlobalItem = false;
            this.buttonItem166.GlobalName = "TotalMin";
            this.buttonItem166.ImagePaddingHorizontal = 8;
            this.buttonItem166.Name = "buttonItem166";
            this.buttonItem166.Text = "M&in";
            // 
            // labelItem7
            // 
            this.labelItem7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem7.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem7.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem7.Name = "labelItem7";
            this.labelItem7.PaddingBottom = 1;
            this.labelItem7.PaddingLeft = 10;
            this.labelItem7.PaddingTop = 1;
            this.labelItem7.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem7.Text = "Dimension";
            // 
            // buttonItem42
            // 
            this.buttonItem42.GlobalItem = false;
            this.buttonItem42.GlobalName = "SortMenu";
            this.buttonItem42.ImagePaddingHorizontal = 8;
            this.buttonItem42.Name = "buttonItem42";
            this.buttonItem42.Text = "&Sort";
            // 
            // buttonItem46
            // 
            this.buttonItem46.GlobalItem = false;
            this.buttonItem46.GlobalName = "Summarize By";
            this.buttonItem46.ImagePaddingHorizontal = 8;
            this.buttonItem46.Name = "buttonItem46";
            this.buttonItem46.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem47,
            this.buttonItem48,
            this.buttonItem49,
            this.buttonItem50,
            this.buttonItem51});
            this.buttonItem46.Text = "Sub &Totals";
            // 
            // buttonItem47
            // 
            this.buttonItem47.GlobalItem = false;
            this.buttonItem47.GlobalName = "TotalSum";
            this.buttonItem47.ImagePaddingHorizontal = 8;
            this.buttonItem47.Name = "buttonItem47";
            this.buttonItem47.Text = "&Sum";
            // 
            // buttonItem48
            // 
            this.buttonItem48.GlobalItem = false;
            this.buttonItem48.GlobalName = "TotalAverage";
            this.buttonItem48.ImagePaddingHorizontal = 8;
            this.buttonItem48.Name = "buttonItem48";
            this.buttonItem48.Text = "&Average";
            // 
            // buttonItem49
            // 
            this.buttonItem49.GlobalItem = false;
            this.buttonItem49.GlobalName = "TotalCount";
            this.buttonItem49.ImagePaddingHorizontal = 8;
            this.buttonItem49.Name = "buttonItem49";
            this.buttonItem49.Text = "&Count";
            // 
            // buttonItem50
            // 
            this.buttonItem50.GlobalItem = false;
            this.buttonItem50.GlobalName = "TotalMax";
            this.buttonItem50.ImagePaddingHorizontal = 8;
            this.buttonItem50.Name = "buttonItem50";
            this.buttonItem50.Text = "&Max";
            // 
            // buttonItem51
            // 
            this.buttonItem51.GlobalItem = false;
            this.buttonItem51.GlobalName = "TotalMin";
            this.buttonItem51.ImagePaddingHorizontal = 8;
            this.buttonItem51.Name = "buttonItem51";
            this.buttonItem51.Text = "M&in";
            // 
            // labelItem8
            // 
            this.labelItem8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem8.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem8.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem8.Name = "labelItem8";
            this.labelItem8.PaddingBottom = 1;
            this.labelItem8.PaddingLeft = 10;
            this.labelItem8.PaddingTop = 1;
            this.labelItem8.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem8.Text = "Data";
            // 
            // buttonItem77
            // 
            this.buttonItem77.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem77.ImagePaddingHorizontal = 8;
            this.buttonItem77.Name = "buttonItem77";
            this.buttonItem77.Text = "&Refresh Data";
            this.buttonItem77.Tooltip = "<b>Refresh</b> data.";
            // 
            // buttonItem3
            // 
            this.buttonItem3.BeginGroup = true;
            this.buttonItem3.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem3.ImagePaddingHorizontal = 8;
            this.buttonItem3.Name = "buttonItem3";
            this.buttonItem3.Text = "&Refresh Data";
            this.buttonItem3.Tooltip = "<b>Refresh</b> data.";
            // 
            // buttonItem4
            // 
            this.buttonItem4.BeginGroup = true;
            this.buttonItem4.GlobalItem = false;
            this.buttonItem4.GlobalName = "SortMenu";
            this.buttonItem4.ImagePaddingHorizontal = 8;
            this.buttonItem4.Name = "buttonItem4";
            this.buttonItem4.Text = "&Sort";
            // 
            // buttonItem5
            // 
            this.buttonItem5.GlobalItem = false;
            this.buttonItem5.GlobalName = "Filter";
            this.buttonItem5.ImagePaddingHorizontal = 8;
            this.buttonItem5.Name = "buttonItem5";
            this.buttonItem5.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem6,
            this.buttonItem7});
            this.buttonItem5.Text = "&Filter";
            // 
            // buttonItem6
            // 
            this.buttonItem6.GlobalItem = false;
            this.buttonItem6.GlobalName = "ClearSetFilter";
            this.buttonItem6.ImagePaddingHorizontal = 8;
            this.buttonItem6.Name = "buttonItem6";
            this.buttonItem6.Text = "&Clear Filter";
            // 
            // buttonItem7
            // 
            this.buttonItem7.BeginGroup = true;
            this.buttonItem7.GlobalItem = false;
            this.buttonItem7.GlobalName = "ApplySetFilter";
            this.buttonItem7.ImagePaddingHorizontal = 8;
            this.buttonItem7.Name = "buttonItem7";
            this.buttonItem7.Text = "Apply &New Filter...";
            // 
            // buttonItem8
            // 
            this.buttonItem8.GlobalItem = false;
            this.buttonItem8.GlobalName = "Summarize By";
            this.buttonItem8.ImagePaddingHorizontal = 8;
            this.buttonItem8.Name = "buttonItem8";
            this.buttonItem8.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem9,
            this.buttonItem10,
            this.buttonItem11,
            this.buttonItem12,
            this.buttonItem13});
            this.buttonItem8.Text = "Sub &Totals";
            // 
            // buttonItem9
            // 
            this.buttonItem9.GlobalItem = false;
            this.buttonItem9.GlobalName = "TotalSum";
            this.buttonItem9.ImagePaddingHorizontal = 8;
            this.buttonItem9.Name = "buttonItem9";
            this.buttonItem9.Text = "&Sum";
            // 
            // buttonItem10
            // 
            this.buttonItem10.GlobalItem = false;
            this.buttonItem10.GlobalName = "TotalAverage";
            this.buttonItem10.ImagePaddingHorizontal = 8;
            this.buttonItem10.Name = "buttonItem10";
            this.buttonItem10.Text = "&Average";
            // 
            // buttonItem11
            // 
            this.buttonItem11.GlobalItem = false;
            this.buttonItem11.GlobalName = "TotalCount";
            this.buttonItem11.ImagePaddingHorizontal = 8;
            this.buttonItem11.Name = "buttonItem11";
            this.buttonItem11.Text = "&Count";
            // 
            // buttonItem12
            // 
            this.buttonItem12.GlobalItem = false;
            this.buttonItem12.GlobalName = "TotalMax";
            this.buttonItem12.ImagePaddingHorizontal = 8;
            this.buttonItem12.Name = "buttonItem12";
            this.buttonItem12.Text = "&Max";
            // 
            // buttonItem13
            // 
            this.buttonItem13.GlobalItem = false;
            this.buttonItem13.GlobalName = "TotalMin";
            this.buttonItem13.ImagePaddingHorizontal = 8;
            this.buttonItem13.Name = "buttonItem13";
            this.buttonItem13.Text = "M&in";
            // 
            // buttonItem15
            // 
            this.buttonItem15.BeginGroup = true;
            this.buttonItem15.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem15.ImagePaddingHorizontal = 8;
            this.buttonItem15.Name = "buttonItem15";
            this.buttonItem15.Text = "&Refresh Data";
            this.buttonItem15.Tooltip = "<b>Refresh</b> data.";
            // 
            // buttonItem17
            // 
            this.buttonItem17.BeginGroup = true;
            this.buttonItem17.GlobalItem = false;
            this.buttonItem17.GlobalName = "SortMenu";
            this.buttonItem17.ImagePaddingHorizontal = 8;
            this.buttonItem17.Name = "buttonItem17";
            this.buttonItem17.Text = "&Sort";
            // 
            // buttonItem18
            // 
            this.buttonItem18.GlobalItem = false;
            this.buttonItem18.GlobalName = "Filter";
            this.buttonItem18.ImagePaddingHorizontal = 8;
            this.buttonItem18.Name = "buttonItem18";
            this.buttonItem18.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem19,
            this.buttonItem20});
            this.buttonItem18.Text = "&Filter";
            // 
            // buttonItem19
            // 
            this.buttonItem19.GlobalItem = false;
            this.buttonItem19.GlobalName = "ClearSetFilter";
            this.buttonItem19.ImagePaddingHorizontal = 8;
            this.buttonItem19.Name = "buttonItem19";
            this.buttonItem19.Text = "&Clear Filter";
            // 
            // buttonItem20
            // 
            this.buttonItem20.BeginGroup = true;
            this.buttonItem20.GlobalItem = false;
            this.buttonItem20.GlobalName = "ApplySetFilter";
            this.buttonItem20.ImagePaddingHorizontal = 8;
            this.buttonItem20.Name = "buttonItem20";
            this.buttonItem20.Text = "Apply &New Filter...";
            // 
            // buttonItem21
            // 
            this.buttonItem21.GlobalItem = false;
            this.buttonItem21.GlobalName = "Summarize By";
            this.buttonItem21.ImagePaddingHorizontal = 8;
            this.buttonItem21.Name = "buttonItem21";
            this.buttonItem21.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem23,
            this.buttonItem28,
            this.buttonItem29,
            this.buttonItem30,
            this.buttonItem32});
            this.buttonItem21.Text = "Sub &Totals";
            // 
            // buttonItem23
            // 
            this.buttonItem23.GlobalItem = false;
            this.buttonItem23.GlobalName = "TotalSum";
            this.buttonItem23.ImagePaddingHorizontal = 8;
            this.buttonItem23.Name = "buttonItem23";
            this.buttonItem23.Text = "&Sum";
            // 
            // buttonItem28
            // 
            this.buttonItem28.GlobalItem = false;
            this.buttonItem28.GlobalName = "TotalAverage";
            this.buttonItem28.ImagePaddingHorizontal = 8;
            this.buttonItem28.Name = "buttonItem28";
            this.buttonItem28.Text = "&Average";
            // 
            // buttonItem29
            // 
            this.buttonItem29.GlobalItem = false;
            this.buttonItem29.GlobalName = "TotalCount";
            this.buttonItem29.ImagePaddingHorizontal = 8;
            this.buttonItem29.Name = "buttonItem29";
            this.buttonItem29.Text = "&Count";
            // 
            // buttonItem30
            // 
            this.buttonItem30.GlobalItem = false;
            this.buttonItem30.GlobalName = "TotalMax";
            this.buttonItem30.ImagePaddingHorizontal = 8;
            this.buttonItem30.Name = "buttonItem30";
            this.buttonItem30.Text = "&Max";
            // 
            // buttonItem32
            // 
            this.buttonItem32.GlobalItem = false;
            this.buttonItem32.GlobalName = "TotalMin";
            this.buttonItem32.ImagePaddingHorizontal = 8;
            this.buttonItem32.Name = "buttonItem32";
            this.buttonItem32.Text = "M&in";
            // 
            // buttonItem44
            // 
            this.buttonItem44.GlobalItem = false;
            this.buttonItem44.GlobalName = "ClearSetFilter";
            this.buttonItem44.ImagePaddingHorizontal = 8;
            this.buttonItem44.Name = "buttonItem44";
            this.buttonItem44.Text = "&Clear Filter";
            // 
            // buttonItem45
            // 
            this.buttonItem45.BeginGroup = true;
            this.buttonItem45.GlobalItem = false;
            this.buttonItem45.GlobalName = "ApplySetFilter";
            this.buttonItem45.ImagePaddingHorizontal = 8;
            this.buttonItem45.Name = "buttonItem45";
            this.buttonItem45.Text = "Apply &New Filter...";
            // 
            // buttonItem53
            // 
            this.buttonItem53.BeginGroup = true;
            this.buttonItem53.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem53.ImagePaddingHorizontal = 8;
            this.buttonItem53.Name = "buttonItem53";
            this.buttonItem53.Text = "&Refresh Data";
            this.buttonItem53.Tooltip = "<b>Refresh</b> data.";
            // 
            // buttonItem54
            // 
            this.buttonItem54.BeginGroup = true;
            this.buttonItem54.GlobalItem = false;
            this.buttonItem54.GlobalName = "SortMenu";
            this.buttonItem54.ImagePaddingHorizontal = 8;
            this.buttonItem54.Name = "buttonItem54";
            this.buttonItem54.Text = "&Sort";
            // 
            // buttonItem55
            // 
            this.buttonItem55.GlobalItem = false;
            this.buttonItem55.GlobalName = "Filter";
            this.buttonItem55.ImagePaddingHorizontal = 8;
            this.buttonItem55.Name = "buttonItem55";
            this.buttonItem55.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem56,
            this.buttonItem57});
            this.buttonItem55.Text = "&Filter";
            // 
            // buttonItem56
            // 
            this.buttonItem56.GlobalItem = false;
            this.buttonItem56.GlobalName = "ClearSetFilter";
            this.buttonItem56.ImagePaddingHorizontal = 8;
            this.buttonItem56.Name = "buttonItem56";
            this.buttonItem56.Text = "&Clear Filter";
            // 
            // buttonItem57
            // 
            this.buttonItem57.BeginGroup = true;
            this.buttonItem57.GlobalItem = false;
            this.buttonItem57.GlobalName = "ApplySetFilter";
            this.buttonItem57.ImagePaddingHorizontal = 8;
            this.buttonItem57.Name = "buttonItem57";
            this.buttonItem57.Text = "Apply &New Filter...";
            // 
            // buttonItem58
            // 
            this.buttonItem58.GlobalItem = false;
            this.buttonItem58.GlobalName = "Summarize By";
            this.buttonItem58.ImagePaddingHorizontal = 8;
            this.buttonItem58.Name = "buttonItem58";
            this.buttonItem58.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem59,
            this.buttonItem60,
            this.buttonItem61,
            this.buttonItem62,
            this.buttonItem63});
            this.buttonItem58.Text = "Sub &Totals";
            // 
            // buttonItem59
            // 
            this.buttonItem59.GlobalItem = false;
            this.buttonItem59.GlobalName = "TotalSum";
            this.buttonItem59.ImagePaddingHorizontal = 8;
            this.buttonItem59.Name = "buttonItem59";
            this.buttonItem59.Text = "&Sum";
            // 
            // buttonItem60
            // 
            this.buttonItem60.GlobalItem = false;
            this.buttonItem60.GlobalName = "TotalAverage";
            this.buttonItem60.ImagePaddingHorizontal = 8;
            this.buttonItem60.Name = "buttonItem60";
            this.buttonItem60.Text = "&Average";
            // 
            // buttonItem61
            // 
            this.buttonItem61.GlobalItem = false;
            this.buttonItem61.GlobalName = "TotalCount";
            this.buttonItem61.ImagePaddingHorizontal = 8;
            this.buttonItem61.Name = "buttonItem61";
            this.buttonItem61.Text = "&Count";
            // 
            // buttonItem62
            // 
            this.buttonItem62.GlobalItem = false;
            this.buttonItem62.GlobalName = "TotalMax";
            this.buttonItem62.ImagePaddingHorizontal = 8;
            this.buttonItem62.Name = "buttonItem62";
            this.buttonItem62.Text = "&Max";
            // 
            // buttonItem63
            // 
            this.buttonItem63.GlobalItem = false;
            this.buttonItem63.GlobalName = "TotalMin";
            this.buttonItem63.ImagePaddingHorizontal = 8;
            this.buttonItem63.Name = "buttonItem63";
            this.buttonItem63.Text = "M&in";
            // 
            // buttonItem79
            // 
            this.buttonItem79.BeginGroup = true;
            this.buttonItem79.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem79.ImagePaddingHorizontal = 8;
            this.buttonItem79.Name = "buttonItem79";
            this.buttonItem79.Text = "&Refresh Data";
            this.buttonItem79.Tooltip = "<b>Refresh</b> data.";
            // 
            // buttonItem80
            // 
            this.buttonItem80.BeginGroup = true;
            this.buttonItem80.GlobalItem = false;
            this.buttonItem80.GlobalName = "SortMenu";
            this.buttonItem80.ImagePaddingHorizontal = 8;
            this.buttonItem80.Name = "buttonItem80";
            this.buttonItem80.Text = "&Sort";
            // 
            // buttonItem81
            // 
            this.buttonItem81.GlobalItem = false;
            this.buttonItem81.GlobalName = "Filter";
            this.buttonItem81.ImagePaddingHorizontal = 8;
            this.buttonItem81.Name = "buttonItem81";
            this.buttonItem81.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem82,
            this.buttonItem83});
            this.buttonItem81.Text = "&Filter";
            // 
            // buttonItem82
            // 
            this.buttonItem82.GlobalItem = false;
            this.buttonItem82.GlobalName = "ClearSetFilter";
            this.buttonItem82.ImagePaddingHorizontal = 8;
            this.buttonItem82.Name = "buttonItem82";
            this.buttonItem82.Text = "&Clear Filter";
            // 
            // buttonItem83
            // 
            this.buttonItem83.BeginGroup = true;
            this.buttonItem83.GlobalItem = false;
            this.buttonItem83.GlobalName = "ApplySetFilter";
            this.buttonItem83.ImagePaddingHorizontal = 8;
            this.buttonItem83.Name = "buttonItem83";
            this.buttonItem83.Text = "Apply &New Filter...";
            // 
            // buttonItem84
            // 
            this.buttonItem84.GlobalItem = false;
            this.buttonItem84.GlobalName = "Summarize By";
            this.buttonItem84.ImagePaddingHorizontal = 8;
            this.buttonItem84.Name = "buttonItem84";
            this.buttonItem84.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem85,
            this.buttonItem86,
            this.buttonItem87,
            this.buttonItem88,
            this.buttonItem89});
            this.buttonItem84.Text = "Sub &Totals";
            // 
            // buttonItem85
            // 
            this.buttonItem85.GlobalItem = false;
            this.buttonItem85.GlobalName = "TotalSum";
            this.buttonItem85.ImagePaddingHorizontal = 8;
            this.buttonItem85.Name = "buttonItem85";
            this.buttonItem85.Text = "&Sum";
            // 
            // buttonItem86
            // 
            this.buttonItem86.GlobalItem = false;
            this.buttonItem86.GlobalName = "TotalAverage";
            this.buttonItem86.ImagePaddingHorizontal = 8;
            this.buttonItem86.Name = "buttonItem86";
            this.buttonItem86.Text = "&Average";
            // 
            // buttonItem87
            // 
            this.buttonItem87.GlobalItem = false;
            this.buttonItem87.GlobalName = "TotalCount";
            this.buttonItem87.ImagePaddingHorizontal = 8;
            this.buttonItem87.Name = "buttonItem87";
            this.buttonItem87.Text = "&Count";
            // 
            // buttonItem88
            // 
            this.buttonItem88.GlobalItem = false;
            this.buttonItem88.GlobalName = "TotalMax";
            this.buttonItem88.ImagePaddingHorizontal = 8;
            this.buttonItem88.Name = "buttonItem88";
            this.buttonItem88.Text = "&Max";
            // 
            // buttonItem89
            // 
            this.buttonItem89.GlobalItem = false;
            this.buttonItem89.GlobalName = "TotalMin";
            this.buttonItem89.ImagePaddingHorizontal = 8;
            this.buttonItem89.Name = "buttonItem89";
            this.buttonItem89.Text = "M&in";
            // 
            // buttonItem65
            // 
            this.buttonItem65.BeginGroup = true;
            this.buttonItem65.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem65.ImagePaddingHorizontal = 8;
            this.buttonItem65.Name = "buttonItem65";
            this.buttonItem65.Text = "&Refresh Data";
            this.buttonItem65.Tooltip = "<b>Refresh</b> data.";
            // 
            // buttonItem66
            // 
            this.buttonItem66.BeginGroup = true;
            this.buttonItem66.GlobalItem = false;
            this.buttonItem66.GlobalName = "SortMenu";
            this.buttonItem66.ImagePaddingHorizontal = 8;
            this.buttonItem66.Name = "buttonItem66";
            this.buttonItem66.Text = "&Sort";
            // 
            // buttonItem67
            // 
            this.buttonItem67.GlobalItem = false;
            this.buttonItem67.GlobalName = "Filter";
            this.buttonItem67.ImagePaddingHorizontal = 8;
            this.buttonItem67.Name = "buttonItem67";
            this.buttonItem67.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem68,
            this.buttonItem69});
            this.buttonItem67.Text = "&Filter";
            // 
            // buttonItem68
            // 
            this.buttonItem68.GlobalItem = false;
            this.buttonItem68.GlobalName = "ClearSetFilter";
            this.buttonItem68.ImagePaddingHorizontal = 8;
            this.buttonItem68.Name = "buttonItem68";
            this.buttonItem68.Text = "&Clear Filter";
            // 
            // buttonItem69
            // 
            this.buttonItem69.BeginGroup = true;
            this.buttonItem69.GlobalItem = false;
            this.buttonItem69.GlobalName = "ApplySetFilter";
            this.buttonItem69.ImagePaddingHorizontal = 8;
            this.buttonItem69.Name = "buttonItem69";
            this.buttonItem69.Text = "Apply &New Filter...";
            // 
            // buttonItem70
            // 
            this.buttonItem70.GlobalItem = false;
            this.buttonItem70.GlobalName = "Summarize By";
            this.buttonItem70.ImagePaddingHorizontal = 8;
            this.buttonItem70.Name = "buttonItem70";
            this.buttonItem70.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem71,
            this.buttonItem72,
            this.buttonItem73,
            this.buttonItem74,
            this.buttonItem75});
            this.buttonItem70.Text = "Sub &Totals";
            // 
            // buttonItem71
            // 
            this.buttonItem71.GlobalItem = false;
            this.buttonItem71.GlobalName = "TotalSum";
            this.buttonItem71.ImagePaddingHorizontal = 8;
            this.buttonItem71.Name = "buttonItem71";
            this.buttonItem71.Text = "&Sum";
            // 
            // buttonItem72
            // 
            this.buttonItem72.GlobalItem = false;
            this.buttonItem72.GlobalName = "TotalAverage";
            this.buttonItem72.ImagePaddingHorizontal = 8;
            this.buttonItem72.Name = "buttonItem72";
            this.buttonItem72.Text = "&Average";
            // 
            // buttonItem73
            // 
            this.buttonItem73.GlobalItem = false;
            this.buttonItem73.GlobalName = "TotalCount";
            this.buttonItem73.ImagePaddingHorizontal = 8;
            this.buttonItem73.Name = "buttonItem73";
            this.buttonItem73.Text = "&Count";
            // 
            // buttonItem74
            // 
            this.buttonItem74.GlobalItem = false;
            this.buttonItem74.GlobalName = "TotalMax";
            this.buttonItem74.ImagePaddingHorizontal = 8;
            this.buttonItem74.Name = "buttonItem74";
            this.buttonItem74.Text = "&Max";
            // 
            // buttonItem75
            // 
            this.buttonItem75.GlobalItem = false;
            this.buttonItem75.GlobalName = "TotalMin";
            this.buttonItem75.ImagePaddingHorizontal = 8;
            this.buttonItem75.Name = "buttonItem75";
            this.buttonItem75.Text = "M&in";
            // 
            // buttonItem410
            // 
            this.buttonItem410.BeginGroup = true;
            this.buttonItem410.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem410.ImagePaddingHorizontal = 8;
            this.buttonItem410.Name = "buttonItem410";
            this.buttonItem410.Text = "&Refresh Data";
            this.buttonItem410.Tooltip = "<b>Refresh</b> data.";
            // 
            // IntelliApp_RefreshElement
            // 
            this.IntelliApp_RefreshElement.BeginGroup = true;
            this.IntelliApp_RefreshElement.GlobalName = "IntelliApp_RefreshElement";
            this.IntelliApp_RefreshElement.ImagePaddingHorizontal = 8;
            this.IntelliApp_RefreshElement.Name = "IntelliApp_RefreshElement";
            this.IntelliApp_RefreshElement.Text = "&Refresh Data";
            this.IntelliApp_RefreshElement.Tooltip = "<b>Refresh</b> data.";
            // 
            // buttonItem24
            // 
            this.buttonItem24.GlobalItem = false;
            this.buttonItem24.GlobalName = "FlipRowsAndColumns";
            this.buttonItem24.ImagePaddingHorizontal = 8;
            this.buttonItem24.Name = "buttonItem24";
            this.buttonItem24.Text = "Switch A&xes";
            this.buttonItem24.Tooltip = "Switch Rows and Columns.";
            // 
            // buttonItem25
            // 
            this.buttonItem25.GlobalName = "ChangeSeriesOrdering";
            this.buttonItem25.ImagePaddingHorizontal = 8;
            this.buttonItem25.Name = "buttonItem25";
            this.buttonItem25.Text = "Change Series Ordering...";
            // 
            // buttonItem26
            // 
            this.buttonItem26.BeginGroup = true;
            this.buttonItem26.GlobalName = "ShowLegend";
            this.buttonItem26.ImagePaddingHorizontal = 8;
            this.buttonItem26.Name = "buttonItem26";
            this.buttonItem26.Text = "Show Chart Legend";
            // 
            // OpenChartCustomizeWindow
            // 
            this.OpenChartCustomizeWindow.BeginGroup = true;
            this.OpenChartCustomizeWindow.GlobalName = "OpenChartCustomizeWindow";
            this.OpenChartCustomizeWindow.ImagePaddingHorizontal = 8;
            this.OpenChartCustomizeWindow.Name = "OpenChartCustomizeWindow";
            this.OpenChartCustomizeWindow.Text = "Customize...";
            // 
            // OpenChartCustomizeAxisWindow
            // 
            this.OpenChartCustomizeAxisWindow.GlobalName = "OpenChartCustomizeAxisWindow";
            this.OpenChartCustomizeAxisWindow.ImagePaddingHorizontal = 8;
            this.OpenChartCustomizeAxisWindow.Name = "OpenChartCustomizeAxisWindow";
            this.OpenChartCustomizeAxisWindow.Text = "Customize Axis...";
            // 
            // EditIndicatorData
            // 
            this.EditIndicatorData.GlobalName = "EditIndicatorData";
            this.EditIndicatorData.ImagePaddingHorizontal = 8;
            this.EditIndicatorData.Name = "EditIndicatorData";
            this.EditIndicatorData.Text = "Customize...";
            // 
            // _lbl_help_quickShortcuts
            // 
            this._lbl_help_quickShortcuts.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this._lbl_help_quickShortcuts.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this._lbl_help_quickShortcuts.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._lbl_help_quickShortcuts.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this._lbl_help_quickShortcuts.Name = "_lbl_help_quickShortcuts";
            this._lbl_help_quickShortcuts.PaddingBottom = 1;
            this._lbl_help_quickShortcuts.PaddingLeft = 10;
            this._lbl_help_quickShortcuts.PaddingTop = 1;
            this._lbl_help_quickShortcuts.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this._lbl_help_quickShortcuts.Text = "Quick Shortcuts";
            // 
            // ShowPrismErrorLogs
            // 
            this.ShowPrismErrorLogs.GlobalItem = false;
            this.ShowPrismErrorLogs.GlobalName = "ShowPrismErrorLogs";
            this.ShowPrismErrorLogs.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.cross;
            this.ShowPrismErrorLogs.ImagePaddingHorizontal = 8;
            this.ShowPrismErrorLogs.Name = "ShowPrismErrorLogs";
            this.ShowPrismErrorLogs.Text = "Error Console";
            this.ShowPrismErrorLogs.Tooltip = "Open the error view";
            // 
            // UpdateApplication
            // 
            this.UpdateApplication.BeginGroup = true;
            this.UpdateApplication.Description = "this element is disabled for now";
            this.UpdateApplication.GlobalName = "UpdateApplication";
            this.UpdateApplication.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.UpdateApplication.ImagePaddingHorizontal = 8;
            this.UpdateApplication.Name = "UpdateApplication";
            this.UpdateApplication.Text = "Check For Updates";
            this.UpdateApplication.Tooltip = "Check for the latest updates for Prism.";
            // 
            // _lbl_help_ImporvePrism
            // 
            this._lbl_help_ImporvePrism.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this._lbl_help_ImporvePrism.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this._lbl_help_ImporvePrism.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._lbl_help_ImporvePrism.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this._lbl_help_ImporvePrism.Name = "_lbl_help_ImporvePrism";
            this._lbl_help_ImporvePrism.PaddingBottom = 1;
            this._lbl_help_ImporvePrism.PaddingLeft = 10;
            this._lbl_help_ImporvePrism.PaddingTop = 1;
            this._lbl_help_ImporvePrism.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this._lbl_help_ImporvePrism.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem139});
            this._lbl_help_ImporvePrism.Text = "Help us Improve Prism";
            // 
            // labelItem139
            // 
            this.labelItem139.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem139.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem139.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem139.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem139.Name = "labelItem139";
            this.labelItem139.PaddingBottom = 1;
            this.labelItem139.PaddingLeft = 10;
            this.labelItem139.PaddingTop = 1;
            this.labelItem139.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem139.Text = "Help us Improve Prism";
            // 
            // _btn_help_reportBug
            // 
            this._btn_help_reportBug.GlobalName = "modal:Prism.Applications.Desktop.Common.Controls.Feedbacks.ReportBugView";
            this._btn_help_reportBug.ImagePaddingHorizontal = 8;
            this._btn_help_reportBug.Name = "_btn_help_reportBug";
            this._btn_help_reportBug.Text = "<b><font color=\"#3F3F3F\">Report</font></b> A Bug";
            this._btn_help_reportBug.Tooltip = "Report a bug you\'ve found in Prism.";
            // 
            // _btn_help_requestFeature
            // 
            this._btn_help_requestFeature.GlobalName = "modal:Prism.Applications.Desktop.Common.Controls.Feedbacks.RequestFeatureView";
            this._btn_help_requestFeature.ImagePaddingHorizontal = 8;
            this._btn_help_requestFeature.Name = "_btn_help_requestFeature";
            this._btn_help_requestFeature.Text = "<b><font color=\"#3F3F3F\">Request</font></b> A Feature";
            this._btn_help_requestFeature.Tooltip = "Request a feature you wish to have in Prism.";
            // 
            // buttonItem90
            // 
            this.buttonItem90.GlobalName = "ExpandMember";
            this.buttonItem90.ImagePaddingHorizontal = 8;
            this.buttonItem90.Name = "buttonItem90";
            this.buttonItem90.Text = "E&xpand";
            // 
            // buttonItem91
            // 
            this.buttonItem91.GlobalName = "CollapseMember";
            this.buttonItem91.ImagePaddingHorizontal = 8;
            this.buttonItem91.Name = "buttonItem91";
            this.buttonItem91.Text = "&Collapse";
            // 
            // buttonItem22
            // 
            this.buttonItem22.AutoExpandOnClick = true;
            this.buttonItem22.ImagePaddingHorizontal = 8;
            this.buttonItem22.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem22.Name = "buttonItem22";
            this.buttonItem22.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem1,
            this.buttonItem27,
            this.labelItem2,
            this.buttonItem31,
            this.labelItem3,
            this.buttonItem34,
            this.buttonItem38});
            this.buttonItem22.Text = "Invisible Commands";
            this.buttonItem22.Visible = false;
            // 
            // labelItem1
            // 
            this.labelItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem1.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingBottom = 1;
            this.labelItem1.PaddingLeft = 10;
            this.labelItem1.PaddingTop = 1;
            this.labelItem1.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem1.Text = "Widgets";
            // 
            // buttonItem27
            // 
            this.buttonItem27.ImagePaddingHorizontal = 8;
            this.buttonItem27.Name = "buttonItem27";
            this.buttonItem27.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ExcelExportWidgets,
            this.ShowWidgetQuery,
            this.LblRangesItems,
            this.GridElement_ExpandCollapse,
            this.GridElement_Filter,
            this.GridElement_SubTotals});
            this.buttonItem27.Text = "<b><font color=\"#456287\">Grid</font></b> Widget Commands";
            // 
            // ExcelExportWidgets
            // 
            this.ExcelExportWidgets.GlobalName = "ExcelExportWidgets";
            this.ExcelExportWidgets.ImagePaddingHorizontal = 8;
            this.ExcelExportWidgets.Name = "ExcelExportWidgets";
            this.ExcelExportWidgets.Text = "Export To Excel";
            // 
            // ShowWidgetQuery
            // 
            this.ShowWidgetQuery.GlobalName = "ShowWidgetQuery";
            this.ShowWidgetQuery.ImagePaddingHorizontal = 8;
            this.ShowWidgetQuery.Name = "ShowWidgetQuery";
            this.ShowWidgetQuery.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlQ);
            this.ShowWidgetQuery.Text = "ShowWidgetQuery";
            // 
            // LblRangesItems
            // 
            this.LblRangesItems.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.LblRangesItems.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.LblRangesItems.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.LblRangesItems.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.LblRangesItems.Name = "LblRangesItems";
            this.LblRangesItems.PaddingBottom = 1;
            this.LblRangesItems.PaddingLeft = 10;
            this.LblRangesItems.PaddingTop = 1;
            this.LblRangesItems.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.LblRangesItems.Text = "Ranges Items";
            // 
            // GridElement_ExpandCollapse
            // 
            this.GridElement_ExpandCollapse.GlobalName = "GridElement_ExpandCollapse";
            this.GridElement_ExpandCollapse.ImagePaddingHorizontal = 8;
            this.GridElement_ExpandCollapse.Name = "GridElement_ExpandCollapse";
            this.GridElement_ExpandCollapse.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ExpandMember,
            this.buttonItem331});
            this.GridElement_ExpandCollapse.Text = "E&xpand/Collapse";
            // 
            // ExpandMember
            // 
            this.ExpandMember.GlobalName = "ExpandMember";
            this.ExpandMember.ImagePaddingHorizontal = 8;
            this.ExpandMember.Name = "ExpandMember";
            this.ExpandMember.Text = "E&xpand";
            // 
            // buttonItem331
            // 
            this.buttonItem331.GlobalName = "CollapseMember";
            this.buttonItem331.ImagePaddingHorizontal = 8;
            this.buttonItem331.Name = "buttonItem331";
            this.buttonItem331.Text = "&Collapse";
            // 
            // GridElement_Filter
            // 
            this.GridElement_Filter.GlobalName = "GridElement_Filter";
            this.GridElement_Filter.ImagePaddingHorizontal = 8;
            this.GridElement_Filter.Name = "GridElement_Filter";
            this.GridElement_Filter.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem14,
            this.buttonItem33});
            this.GridElement_Filter.Text = "&Filter";
            // 
            // buttonItem14
            // 
            this.buttonItem14.GlobalName = "ClearSetFilter";
            this.buttonItem14.ImagePaddingHorizontal = 8;
            this.buttonItem14.Name = "buttonItem14";
            this.buttonItem14.Text = "&Clear Filter";
            // 
            // buttonItem33
            // 
            this.buttonItem33.BeginGroup = true;
            this.buttonItem33.GlobalName = "ApplySetFilter";
            this.buttonItem33.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.set_small;
            this.buttonItem33.ImagePaddingHorizontal = 8;
            this.buttonItem33.Name = "buttonItem33";
            this.buttonItem33.Text = "Apply &New Filter...";
            // 
            // GridElement_SubTotals
            // 
            this.GridElement_SubTotals.GlobalName = "GridElement_SubTotals";
            this.GridElement_SubTotals.ImagePaddingHorizontal = 8;
            this.GridElement_SubTotals.Name = "GridElement_SubTotals";
            this.GridElement_SubTotals.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem41,
            this.buttonItem43,
            this.buttonItem52,
            this.buttonItem64,
            this.buttonItem76});
            this.GridElement_SubTotals.Text = "Sub &Totals";
            // 
            // buttonItem41
            // 
            this.buttonItem41.GlobalItem = false;
            this.buttonItem41.GlobalName = "TotalSum";
            this.buttonItem41.ImagePaddingHorizontal = 8;
            this.buttonItem41.Name = "buttonItem41";
            this.buttonItem41.Text = "&Sum";
            // 
            // buttonItem43
            // 
            this.buttonItem43.GlobalItem = false;
            this.buttonItem43.GlobalName = "TotalAverage";
            this.buttonItem43.ImagePaddingHorizontal = 8;
            this.buttonItem43.Name = "buttonItem43";
            this.buttonItem43.Text = "&Average";
            // 
            // buttonItem52
            // 
            this.buttonItem52.GlobalItem = false;
            this.buttonItem52.GlobalName = "TotalCount";
            this.buttonItem52.ImagePaddingHorizontal = 8;
            this.buttonItem52.Name = "buttonItem52";
            this.buttonItem52.Text = "&Count";
            // 
            // buttonItem64
            // 
            this.buttonItem64.GlobalItem = false;
            this.buttonItem64.GlobalName = "TotalMax";
            this.buttonItem64.ImagePaddingHorizontal = 8;
            this.buttonItem64.Name = "buttonItem64";
            this.buttonItem64.Text = "&Max";
            // 
            // buttonItem76
            // 
            this.buttonItem76.GlobalItem = false;
            this.buttonItem76.GlobalName = "TotalMin";
            this.buttonItem76.ImagePaddingHorizontal = 8;
            this.buttonItem76.Name = "buttonItem76";
            this.buttonItem76.Text = "M&in";
            // 
            // labelItem2
            // 
            this.labelItem2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem2.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem2.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.PaddingBottom = 1;
            this.labelItem2.PaddingLeft = 10;
            this.labelItem2.PaddingTop = 1;
            this.labelItem2.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem2.Text = "Desktop";
            // 
            // buttonItem31
            // 
            this.buttonItem31.BeginGroup = true;
            this.buttonItem31.ImagePaddingHorizontal = 8;
            this.buttonItem31.Name = "buttonItem31";
            this.buttonItem31.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.Page_MoveToNextPage,
            this.Page_MoveToPreviousPage});
            this.buttonItem31.Text = "<b>Environment View</b> Commands";
            // 
            // Page_MoveToNextPage
            // 
            this.Page_MoveToNextPage.GlobalName = "Page_MoveToNextPage";
            this.Page_MoveToNextPage.ImagePaddingHorizontal = 8;
            this.Page_MoveToNextPage.Name = "Page_MoveToNextPage";
            this.Page_MoveToNextPage.Text = "(HIDDEN) move to next page";
            // 
            // Page_MoveToPreviousPage
            // 
            this.Page_MoveToPreviousPage.GlobalName = "Page_MoveToPreviousPage";
            this.Page_MoveToPreviousPage.ImagePaddingHorizontal = 8;
            this.Page_MoveToPreviousPage.Name = "Page_MoveToPreviousPage";
            this.Page_MoveToPreviousPage.Text = "(HIDDEN) move to previous page";
            // 
            // labelItem3
            // 
            this.labelItem3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem3.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem3.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem3.Name = "labelItem3";
            this.labelItem3.PaddingBottom = 1;
            this.labelItem3.PaddingLeft = 10;
            this.labelItem3.PaddingTop = 1;
            this.labelItem3.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem3.Text = "Misc";
            // 
            // buttonItem34
            // 
            this.buttonItem34.GlobalItem = false;
            this.buttonItem34.GlobalName = "Data";
            this.buttonItem34.ImagePaddingHorizontal = 8;
            this.buttonItem34.Name = "buttonItem34";
            this.buttonItem34.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem4,
            this.RefreshSelection,
            this.RefreshSheet,
            this.RefreshAllDocument,
            this.labelItem5});
            this.buttonItem34.Text = "<b>Data</b> - MainMenu (HIDDEN)";
            this.buttonItem34.Visible = false;
            // 
            // labelItem4
            // 
            this.labelItem4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem4.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem4.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem4.Name = "labelItem4";
            this.labelItem4.PaddingBottom = 1;
            this.labelItem4.PaddingLeft = 10;
            this.labelItem4.PaddingTop = 1;
            this.labelItem4.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem4.Text = "Refresh";
            // 
            // RefreshSelection
            // 
            this.RefreshSelection.Enabled = false;
            this.RefreshSelection.GlobalName = "Sheet_RefreshWidgets";
            this.RefreshSelection.ImagePaddingHorizontal = 8;
            this.RefreshSelection.Name = "RefreshSelection";
            this.RefreshSelection.Text = "Refresh Selected Widgets";
            this.RefreshSelection.Tooltip = "<b>Refresh</b> data.";
            this.RefreshSelection.Visible = false;
            // 
            // RefreshSheet
            // 
            this.RefreshSheet.GlobalName = "Sheet_Refresh";
            this.RefreshSheet.ImagePaddingHorizontal = 8;
            this.RefreshSheet.Name = "RefreshSheet";
            this.RefreshSheet.Text = "Refresh <b>&Sheet</b>";
            this.RefreshSheet.Tooltip = "Refresh active sheet.";
            // 
            // RefreshAllDocument
            // 
            this.RefreshAllDocument.Enabled = false;
            this.RefreshAllDocument.ImagePaddingHorizontal = 8;
            this.RefreshAllDocument.Name = "RefreshAllDocument";
            this.RefreshAllDocument.Text = "Refresh <b>&All Sheets</b>";
            this.RefreshAllDocument.Tooltip = "Refresh entire document.";
            this.RefreshAllDocument.Visible = false;
            // 
            // labelItem5
            // 
            this.labelItem5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem5.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem5.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem5.Name = "labelItem5";
            this.labelItem5.PaddingBottom = 1;
            this.labelItem5.PaddingLeft = 10;
            this.labelItem5.PaddingTop = 1;
            this.labelItem5.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem5.Text = "Data Sources";
            // 
            // buttonItem38
            // 
            this.buttonItem38.ImagePaddingHorizontal = 8;
            this.buttonItem38.Name = "buttonItem38";
            this.buttonItem38.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem39,
            this.buttonItem40});
            this.buttonItem38.Text = "<b>Data</b> Commands";
            // 
            // buttonItem39
            // 
            this.buttonItem39.Enabled = false;
            this.buttonItem39.GlobalName = "Sheet_RefreshWidgets";
            this.buttonItem39.ImagePaddingHorizontal = 8;
            this.buttonItem39.Name = "buttonItem39";
            this.buttonItem39.Text = "Refresh Selected Widgets";
            this.buttonItem39.Tooltip = "<b>Refresh</b> data.";
            // 
            // buttonItem40
            // 
            this.buttonItem40.GlobalName = "WGT_RSELECTION";
            this.buttonItem40.ImagePaddingHorizontal = 8;
            this.buttonItem40.Name = "buttonItem40";
            this.buttonItem40.Text = "Reset Selection";
            this.buttonItem40.Tooltip = "<b>Reset</b> the current Widget selection.";
            // 
            // InfoItem
            // 
            this.InfoItem.AutoExpandOnClick = true;
            this.InfoItem.BeginGroup = true;
            this.InfoItem.GlobalName = "InfoItem";
            this.InfoItem.ImagePaddingHorizontal = 8;
            this.InfoItem.Name = "InfoItem";
            this.InfoItem.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this._lblLookAndFeel,
            this.WindowSchemeColor,
            this.labelItem6,
            this.OpenSupportPage,
            this.WelcomeView_Show,
            this.buttonItem2,
            this.labelItem107,
            this.SignOut,
            this.Prism_ExitPrism});
            this.InfoItem.Text = "Help";
            this.InfoItem.Tooltip = "Help & Information";
            // 
            // _lblLookAndFeel
            // 
            this._lblLookAndFeel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this._lblLookAndFeel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this._lblLookAndFeel.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._lblLookAndFeel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this._lblLookAndFeel.Name = "_lblLookAndFeel";
            this._lblLookAndFeel.PaddingBottom = 1;
            this._lblLookAndFeel.PaddingLeft = 10;
            this._lblLookAndFeel.PaddingTop = 1;
            this._lblLookAndFeel.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this._lblLookAndFeel.Text = "Look and Feel";
            // 
            // WindowSchemeColor
            // 
            this.WindowSchemeColor.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.ColorSchemeMenuItem";
            this.WindowSchemeColor.ImagePaddingHorizontal = 8;
            this.WindowSchemeColor.Name = "WindowSchemeColor";
            this.WindowSchemeColor.Text = "Color Scheme";
            // 
            // labelItem6
            // 
            this.labelItem6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem6.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem6.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem6.Name = "labelItem6";
            this.labelItem6.PaddingBottom = 1;
            this.labelItem6.PaddingLeft = 10;
            this.labelItem6.PaddingTop = 1;
            this.labelItem6.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem6.Text = "Help & Information";
            // 
            // OpenSupportPage
            // 
            this.OpenSupportPage.GlobalName = "OpenSupportPage";
            this.OpenSupportPage.ImagePaddingHorizontal = 8;
            this.OpenSupportPage.Name = "OpenSupportPage";
            this.OpenSupportPage.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
            this.OpenSupportPage.Text = "Prism Learning Center";
            this.OpenSupportPage.Tooltip = "Browse to FenbeNo Learning Center";
            // 
            // WelcomeView_Show
            // 
            this.WelcomeView_Show.GlobalName = "WelcomeView_Show";
            this.WelcomeView_Show.ImagePaddingHorizontal = 8;
            this.WelcomeView_Show.Name = "WelcomeView_Show";
            this.WelcomeView_Show.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlF1);
            this.WelcomeView_Show.Text = "Welcome Screen";
            this.WelcomeView_Show.Tooltip = "Shows Prism Welcome Screen.";
            // 
            // buttonItem2
            // 
            this.buttonItem2.BeginGroup = true;
            this.buttonItem2.GlobalItem = false;
            this.buttonItem2.GlobalName = "ShowAboutPrismForm";
            this.buttonItem2.ImagePaddingHorizontal = 8;
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.Text = "About";
            this.buttonItem2.Tooltip = "About Prism BI Studio";
            // 
            // labelItem107
            // 
            this.labelItem107.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem107.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem107.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem107.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem107.Name = "labelItem107";
            this.labelItem107.PaddingBottom = 1;
            this.labelItem107.PaddingLeft = 10;
            this.labelItem107.PaddingTop = 1;
            this.labelItem107.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem107.Text = "Exit";
            // 
            // SignOut
            // 
            this.SignOut.GlobalName = "SignOut";
            this.SignOut.ImagePaddingHorizontal = 8;
            this.SignOut.Name = "SignOut";
            this.SignOut.Text = "Sign Out";
            this.SignOut.Tooltip = "Sign out and restart Prism BI Studio";
            // 
            // Prism_ExitPrism
            // 
            this.Prism_ExitPrism.GlobalName = "Prism_ExitPrism";
            this.Prism_ExitPrism.ImagePaddingHorizontal = 8;
            this.Prism_ExitPrism.Name = "Prism_ExitPrism";
            this.Prism_ExitPrism.Text = "E&xit Prism BI Studio";
            this.Prism_ExitPrism.Tooltip = "Close the active application window.";
            // 
            // buttonItem1
            // 
            this.buttonItem1.BeginGroup = true;
            this.buttonItem1.GlobalItem = false;
            this.buttonItem1.GlobalName = "OpenPrismDocument";
            this.buttonItem1.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.open_document;
            this.buttonItem1.ImagePaddingHorizontal = 8;
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "&Open...";
            this.buttonItem1.Tooltip = "Open";
            // 
            // buttonItem16
            // 
            this.buttonItem16.BeginGroup = true;
            this.buttonItem16.GlobalItem = false;
            this.buttonItem16.GlobalName = "PrintAll";
            this.buttonItem16.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.printer;
            this.buttonItem16.ImagePaddingHorizontal = 8;
            this.buttonItem16.Name = "buttonItem16";
            this.buttonItem16.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlP);
            this.buttonItem16.Tag = "1";
            this.buttonItem16.Text = "&Print";
            this.buttonItem16.Tooltip = "Print";
            // 
            // PrintAll
            // 
            this.PrintAll.GlobalName = "PrintAll";
            this.PrintAll.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.print_preview2;
            this.PrintAll.ImagePaddingHorizontal = 8;
            this.PrintAll.Name = "PrintAll";
            this.PrintAll.Tag = "0";
            this.PrintAll.Text = "Prin&t Pr&eview";
            this.PrintAll.Tooltip = "Print Preview";
            // 
            // ZoomIn
            // 
            this.ZoomIn.BeginGroup = true;
            this.ZoomIn.GlobalName = "ZoomIn";
            this.ZoomIn.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.magnifier_zoom_in;
            this.ZoomIn.ImagePaddingHorizontal = 8;
            this.ZoomIn.Name = "ZoomIn";
            this.ZoomIn.Text = "Zoom In";
            this.ZoomIn.Tooltip = "Zoom In";
            // 
            // ZoomOut
            // 
            this.ZoomOut.GlobalName = "ZoomOut";
            this.ZoomOut.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.magifier_zoom_out;
            this.ZoomOut.ImagePaddingHorizontal = 8;
            this.ZoomOut.Name = "ZoomOut";
            this.ZoomOut.Text = "Zoom Out";
            this.ZoomOut.Tooltip = "Zoom Out";
            // 
            // Page_SetZoom
            // 
            this.Page_SetZoom.Caption = "SetZoom";
            this.Page_SetZoom.ComboWidth = 56;
            this.Page_SetZoom.DropDownHeight = 106;
            this.Page_SetZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.Page_SetZoom.DropDownWidth = 130;
            this.Page_SetZoom.GlobalItem = false;
            this.Page_SetZoom.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.ZoomCombo";
            this.Page_SetZoom.ItemHeight = 14;
            this.Page_SetZoom.Name = "Page_SetZoom";
            this.Page_SetZoom.Tooltip = "Change the <b>Zoom</b> factor";
            // 
            // Page_AutoFitWidth
            // 
            this.Page_AutoFitWidth.GlobalName = "Page_AutoFitWidth";
            this.Page_AutoFitWidth.ImagePaddingHorizontal = 8;
            this.Page_AutoFitWidth.Name = "Page_AutoFitWidth";
            this.Page_AutoFitWidth.Text = "Page &Width";
            this.Page_AutoFitWidth.Tooltip = "Zoom to see the entire width of the page.";
            // 
            // Page_AutoFitPage
            // 
            this.Page_AutoFitPage.GlobalName = "Page_AutoFitPage";
            this.Page_AutoFitPage.ImagePaddingHorizontal = 8;
            this.Page_AutoFitPage.Name = "Page_AutoFitPage";
            this.Page_AutoFitPage.Text = "Whole P&age";
            this.Page_AutoFitPage.Tooltip = "Zoom to see entire page.";
            // 
            // Sheet_RefreshItem
            // 
            this.Sheet_RefreshItem.BeginGroup = true;
            this.Sheet_RefreshItem.GlobalItem = false;
            this.Sheet_RefreshItem.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.RefreshMenuItem";
            this.Sheet_RefreshItem.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.arrow_refresh;
            this.Sheet_RefreshItem.ImagePaddingHorizontal = 8;
            this.Sheet_RefreshItem.Name = "Sheet_RefreshItem";
            this.Sheet_RefreshItem.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F5);
            this.Sheet_RefreshItem.Text = "Refresh Data";
            this.Sheet_RefreshItem.Tooltip = "Click to <b>Refresh</b> selection or <b>Expand</b> to  select <b>custom refresh</" +
                "b>";
            // 
            // buttonItem132
            // 
            this.buttonItem132.GlobalItem = false;
            this.buttonItem132.GlobalName = "PrintAll";
            this.buttonItem132.ImagePaddingHorizontal = 8;
            this.buttonItem132.Name = "buttonItem132";
            this.buttonItem132.Tag = "1";
            this.buttonItem132.Text = "Print &All";
            this.buttonItem132.Tooltip = "Print the entire document.";
            // 
            // PrintCurrentPage
            // 
            this.PrintCurrentPage.GlobalItem = false;
            this.PrintCurrentPage.GlobalName = "PrintCurrentPage";
            this.PrintCurrentPage.ImagePaddingHorizontal = 8;
            this.PrintCurrentPage.Name = "PrintCurrentPage";
            this.PrintCurrentPage.Tag = "1";
            this.PrintCurrentPage.Text = "Print &Page";
            this.PrintCurrentPage.Tooltip = "Print the active page.";
            // 
            // buttonItem134
            // 
            this.buttonItem134.GlobalItem = false;
            this.buttonItem134.GlobalName = "PrintAll";
            this.buttonItem134.ImagePaddingHorizontal = 8;
            this.buttonItem134.Name = "buttonItem134";
            this.buttonItem134.Tag = "0";
            this.buttonItem134.Text = "Preview &All";
            this.buttonItem134.Tooltip = "Preview the entire document.";
            // 
            // buttonItem135
            // 
            this.buttonItem135.GlobalItem = false;
            this.buttonItem135.GlobalName = "PrintCurrentPage";
            this.buttonItem135.ImagePaddingHorizontal = 8;
            this.buttonItem135.Name = "buttonItem135";
            this.buttonItem135.Tag = "0";
            this.buttonItem135.Text = "Preview &Page";
            this.buttonItem135.Tooltip = "Preview the active page.";
            // 
            // ViewerWindow
            // 
            this.ClientSize = new System.Drawing.Size(521, 262);
            this.Controls.Add(this._topDocksite);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Name = "ViewerWindow";
            this.Load += new System.EventHandler(this.ViewerWindow_Load);
            this._topDocksite.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._toolbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._contextMenuBars)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Gives both bars to _menuTranslator. The _toolbar tree includes the hidden "Invisible
		/// Commands" submenu, whose items carry names and shortcuts but are never shown.
		/// </summary>
		protected override void CreateCommandsAndMenus() {
			_menuTranslator.CreateHandlers(this._toolbar);
			// The context bar is passed separately because it is a different Bar from _toolbar.
			_menuTranslator.CreateHandlers(this._contextMenuBars);
        }

        #region Color scheme
        /// <summary>
		/// Refresh the color scheme for the window
		/// </summary>
		public override void RefreshColorScheme() {
			// Setting both gradient colors to the same value paints the top dock site as a flat
			// fill.
			_topDocksite.BackColor = Runtime.Common.Drawing.Window.Colors.TopBackgroundDark;
			_topDocksite.BackColor2 = Runtime.Common.Drawing.Window.Colors.TopBackgroundDark;

			// _mainview is the view that LoadWindow creates, so this expects LoadWindow to have
			// run first.
			_mainview.RefreshColorScheme();

			// The base refresh runs after the window-specific colors are set. The Refresh call
			// that follows repaints every child control with the new scheme.
			base.RefreshColorScheme();

			// refresh all the controls
			Refresh();
		}
		#endregion

		#region Load window
		/// <summary>
		/// Load the window with environment data, main view and menu commands
		/// </summary>
		/// <param name="environment">The environment for the window</param>
		public override void LoadWindow(Runtime.AES.Host.Environment environment, WindowLoadBehavior loadBehavior) {
			// Stops before any state is stored or any view is built, so a failed call leaves the
			// window unchanged.
			if (environment == null) {
				throw new NullReferenceException("environment parameter must not be null");
			}

			// Stored first because the MainView constructor and the RVT registration below both
			// read _environment.
			_environment = environment;

            // Layout is suspended while the main view is added and the base load runs, so the
            // window is not laid out again at each step.
            this.SuspendLayout();

			// create and place the main view
            this._mainview = new MainView.MainView(_environment);
            // WinForms docks controls from the back of the z-order to the front. BringToFront
            // therefore makes the Fill view dock last, taking the space below the top-docked
            // _topDocksite.
            this._mainview.Dock = DockStyle.Fill;
			// Registers the new view with the environment's RVT before the base load runs.
			_environment.RVT.AddView(this._mainview);
            this.Controls.Add(this._mainview);
            this._mainview.BringToFront();

			// load the window
			base.LoadWindow(environment, loadBehavior);

            // ResumeLayout(false) re-enables layout without forcing an immediate pass; ShowWindow
            // then displays the window according to loadBehavior.
            this.ResumeLayout(false);
            ShowWindow(loadBehavior);

            // Runs only after the window has been shown.
            AppRoot.InitWpfApplication();
        }
		#endregion

		#region Properties
		/// <summary>
		/// The dotnetbar menu manager 
		/// </summary>
		public override DevComponents.DotNetBar.DotNetBarManager DNBManager {
			// Returns the manager created in InitializeComponent; it stays the same instance for
			// the life of the window.
			get {
				return this._manager;
			}
		}

		/// <summary>
		/// The context menus menu bar
		/// </summary>
		public override DevComponents.DotNetBar.ContextMenuBar DNBContextMenus {
			// Returns the context bar, the one that holds EmptyButton.
			get {
				return this._contextMenuBars;
			}
		}
        #endregion


        #region Overrides
        /// <summary>
        /// Adds nothing to the base behaviour; the toolbar width is handled in SetBoundsCore.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Keeps the toolbar as wide as the form. For example, resizing the window to 800 pixels
		/// wide sets _toolbar.Width to 800, while a call that only moves the window leaves the
		/// width alone.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			base.SetBoundsCore(x, y, width, height, specified);

			// Allow bar to resize to fit window
			if ((specified & BoundsSpecified.Size) != 0) {
				this._toolbar.Width = width;
			}
		}


        #region Toolbar
        // prevent clicking through transparent areas
        private void Bar_PreRender(object sender, RenderBarEventArgs e) {
            // Cancelling stops DotNetBar from drawing the bar itself; WindowRenderer then draws it
            // in its place.
            e.Cancel = true;
            WindowRenderer.RenderToolbar(e);
        }
        private void Bar_PostRender(object sender, RenderBarEventArgs e) {
            // Runs after the bar is drawn, so the license text sits on top of it. The anchor is 8
            // pixels in from the bar's right edge and 5 from its top; on a 521-pixel-wide bar that
            // point is (513, 5).
            this.DrawLicenseText(e.Graphics, new Point(e.Bar.Bounds.Width - 8, 5));
        }
        #endregion

        /// <summary>
        /// enter full screen
        /// </summary>
        protected override void OnEnterFullScreen() {
			// remove top container
			this.Controls.Remove(_topDocksite);

			// The dock site is removed before the base call, so the base full-screen handling runs
			// without the top bars in the form.
			base.OnEnterFullScreen();
		}

		/// <summary>
		/// exit full screen
		/// </summary>
		protected override void OnExitFullScreen() {
			// restore top container
			if (!this.Controls.Contains(_topDocksite)) {
				// The Contains check avoids adding the dock site twice if exit is called without a
				// prior enter.
				this.Controls.Add(_topDocksite);
				// Sending it to the back makes it dock before the Fill main view, so it goes back
				// to the top edge instead of being covered.
				_topDocksite.SendToBack();
			}

			// The base exit runs only after the top container is back in place.
			base.OnExitFullScreen();
		}
		#endregion

        private void buttonItem114_Click(object sender, EventArgs e) {
        }

        private void buttonItem137_Click(object sender, EventArgs e) {
        }

        private void ViewerWindow_Load(object sender, EventArgs e) {
        }

        private void buttonItem122_Click(object sender, EventArgs e) {
        }

		private DevComponents.DotNetBar.ButtonItem OpenChartCustomizeWindow;
		private DevComponents.DotNetBar.ButtonItem OpenChartCustomizeAxisWindow;

		private DevComponents.DotNetBar.ButtonItem EditIndicatorData;
        /// <summary>
        /// Top-docked host for _toolbar and _contextMenuBars; the full-screen overrides remove it
        /// and add it back.
        /// </summary>
        private DevComponents.DotNetBar.DockSite _topDocksite;
        private DevComponents.DotNetBar.ButtonItem buttonItem24;
        private DevComponents.DotNetBar.ButtonItem buttonItem25;
        private DevComponents.DotNetBar.ButtonItem buttonItem26;
        

        /// <summary>
        /// Refresh item whose GlobalName has the "dynamic:" prefix. Its F5 shortcut matches
        /// buttonItem128 in the toolbar.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem Sheet_RefreshItem;
        private DevComponents.DotNetBar.ButtonItem _btnExportToPDF;
        private DevComponents.DotNetBar.ButtonItem buttonItem163;
        private DevComponents.DotNetBar.ButtonItem Filter;
        private DevComponents.DotNetBar.ButtonItem ClearSetFilter;
        private DevComponents.DotNetBar.ButtonItem ApplySetFilter;
        private DevComponents.DotNetBar.ButtonItem Formulas;
        private DevComponents.DotNetBar.ButtonItem buttonItem233;
        private DevComponents.DotNetBar.ButtonItem buttonItem165;
        private DevComponents.DotNetBar.ButtonItem buttonItem164;
        private DevComponents.DotNetBar.ButtonItem buttonItem167;
        private DevComponents.DotNetBar.ButtonItem buttonItem166;
        private DevComponents.DotNetBar.ButtonItem buttonItem4;
        private DevComponents.DotNetBar.ButtonItem buttonItem5;
        private DevComponents.DotNetBar.ButtonItem buttonItem6;
        private DevComponents.DotNetBar.ButtonItem buttonItem7;
        private DevComponents.DotNetBar.ButtonItem buttonItem8;
        private DevComponents.DotNetBar.ButtonItem buttonItem9;
        private DevComponents.DotNetBar.ButtonItem buttonItem10;
        private DevComponents.DotNetBar.ButtonItem buttonItem11;
        private DevComponents.DotNetBar.ButtonItem buttonItem12;
        private DevComponents.DotNetBar.ButtonItem buttonItem13;
        private DevComponents.DotNetBar.ButtonItem buttonItem15;
        private DevComponents.DotNetBar.ButtonItem buttonItem17;
        private DevComponents.DotNetBar.ButtonItem buttonItem18;
        private DevComponents.DotNetBar.ButtonItem buttonItem19;
        private DevComponents.DotNetBar.ButtonItem buttonItem20;
        private DevComponents.DotNetBar.ButtonItem buttonItem21;
        private DevComponents.DotNetBar.ButtonItem buttonItem23;
        private DevComponents.DotNetBar.ButtonItem buttonItem28;
        private DevComponents.DotNetBar.ButtonItem buttonItem29;
        private DevComponents.DotNetBar.ButtonItem buttonItem30;
        private DevComponents.DotNetBar.ButtonItem buttonItem32;
        private DevComponents.DotNetBar.ButtonItem buttonItem42;
        private DevComponents.DotNetBar.ButtonItem buttonItem44;
        private DevComponents.DotNetBar.ButtonItem buttonItem45;
        private DevComponents.DotNetBar.ButtonItem buttonItem46;
        private DevComponents.DotNetBar.ButtonItem buttonItem47;
        private DevComponents.DotNetBar.ButtonItem buttonItem48;
        private DevComponents.DotNetBar.ButtonItem buttonItem49;
        private DevComponents.DotNetBar.ButtonItem buttonItem50;
        private DevComponents.DotNetBar.ButtonItem buttonItem51;
        private DevComponents.DotNetBar.ButtonItem buttonItem410;
        private DevComponents.DotNetBar.ButtonItem buttonItem53;
        private DevComponents.DotNetBar.ButtonItem buttonItem54;
        private DevComponents.DotNetBar.ButtonItem buttonItem55;
        private DevComponents.DotNetBar.ButtonItem buttonItem56;
        private DevComponents.DotNetBar.ButtonItem buttonItem57;
        private DevComponents.DotNetBar.ButtonItem buttonItem58;
        private DevComponents.DotNetBar.ButtonItem buttonItem59;
        private DevComponents.DotNetBar.ButtonItem buttonItem60;
        private DevComponents.DotNetBar.ButtonItem buttonItem61;
        private DevComponents.DotNetBar.ButtonItem buttonItem62;
        private DevComponents.DotNetBar.ButtonItem buttonItem63;
        private DevComponents.DotNetBar.ButtonItem buttonItem65;
        private DevComponents.DotNetBar.ButtonItem buttonItem66;
        private DevComponents.DotNetBar.ButtonItem buttonItem67;
        private DevComponents.DotNetBar.ButtonItem buttonItem68;
        private DevComponents.DotNetBar.ButtonItem buttonItem69;
        private DevComponents.DotNetBar.ButtonItem buttonItem70;
        private DevComponents.DotNetBar.ButtonItem buttonItem71;
        private DevComponents.DotNetBar.ButtonItem buttonItem72;
        private DevComponents.DotNetBar.ButtonItem buttonItem73;
        private DevComponents.DotNetBar.ButtonItem buttonItem74;
        private DevComponents.DotNetBar.ButtonItem buttonItem75;
        private DevComponents.DotNetBar.ButtonItem buttonItem77;
        private DevComponents.DotNetBar.ButtonItem buttonItem79;
        private DevComponents.DotNetBar.ButtonItem buttonItem80;
        private DevComponents.DotNetBar.ButtonItem buttonItem81;
        private DevComponents.DotNetBar.ButtonItem buttonItem82;
        private DevComponents.DotNetBar.ButtonItem buttonItem83;
        private DevComponents.DotNetBar.ButtonItem buttonItem84;
        private DevComponents.DotNetBar.ButtonItem buttonItem85;
        private DevComponents.DotNetBar.ButtonItem buttonItem86;
        private DevComponents.DotNetBar.ButtonItem buttonItem87;
        private DevComponents.DotNetBar.ButtonItem buttonItem88;
        private DevComponents.DotNetBar.ButtonItem buttonItem89;
        private DevComponents.DotNetBar.ButtonItem IntelliApp_RefreshElement;
        private DevComponents.DotNetBar.ButtonItem buttonItem3;

        private DevComponents.DotNetBar.LabelItem _lbl_help_quickShortcuts;
        private DevComponents.DotNetBar.ButtonItem ShowPrismErrorLogs;
        private DevComponents.DotNetBar.ButtonItem UpdateApplication;
        private DevComponents.DotNetBar.LabelItem _lbl_help_ImporvePrism;
        private DevComponents.DotNetBar.LabelItem labelItem139;
        private DevComponents.DotNetBar.ButtonItem _btn_help_reportBug;
        private DevComponents.DotNetBar.ButtonItem _btn_help_requestFeature;
        private DevComponents.DotNetBar.LabelItem labelItem372;
        private DevComponents.DotNetBar.LabelItem labelItem7;
        private DevComponents.DotNetBar.LabelItem labelItem8;
        private DevComponents.DotNetBar.ButtonItem buttonItem90;
        private DevComponents.DotNetBar.ButtonItem buttonItem91;
        /// <summary>
        /// The visible menu bar. SetBoundsCore keeps its width equal to the form's width, and its
        /// render events go to Bar_PreRender and Bar_PostRender.
        /// </summary>
        private DevComponents.DotNetBar.Bar _toolbar;
        private DevComponents.DotNetBar.ButtonItem SyncLicense;
        /// <summary>
        /// "Help" drop-down on the toolbar. InitializeBranding rewrites and hides several of its
        /// sub-items.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem buttonItem114;
        private DevComponents.DotNetBar.LabelItem labelItem15;
        private DevComponents.DotNetBar.ButtonItem buttonItem115;
        private DevComponents.DotNetBar.LabelItem labelItem16;
        private DevComponents.DotNetBar.ButtonItem buttonItem116;
        private DevComponents.DotNetBar.ButtonItem buttonItem117;
        private DevComponents.DotNetBar.ButtonItem buttonItem118;
        private DevComponents.DotNetBar.LabelItem labelItem17;
        private DevComponents.DotNetBar.ButtonItem buttonItem119;
        private DevComponents.DotNetBar.ButtonItem buttonItem120;
        private DevComponents.DotNetBar.ButtonItem buttonItem121;
        private DevComponents.DotNetBar.ButtonItem buttonItem122;
        private DevComponents.DotNetBar.ButtonItem PrintMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem124;
        private DevComponents.DotNetBar.ButtonItem buttonItem125;
        /// <summary>
        /// Zoom box on the toolbar. Its GlobalName has the "dynamic:" prefix, and it has no items
        /// of its own.
        /// </summary>
        private DevComponents.DotNetBar.ComboBoxItem comboBoxItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem126;
        private DevComponents.DotNetBar.ButtonItem buttonItem127;
        private DevComponents.DotNetBar.ButtonItem buttonItem129;
        private DevComponents.DotNetBar.ButtonItem buttonItem133;
        private DevComponents.DotNetBar.ButtonItem buttonItem132;
        private DevComponents.DotNetBar.ButtonItem PrintCurrentPage;
        private DevComponents.DotNetBar.ButtonItem PrintPreviewMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem130;
        private DevComponents.DotNetBar.ButtonItem buttonItem136;
        private DevComponents.DotNetBar.ButtonItem buttonItem134;
        private DevComponents.DotNetBar.ButtonItem buttonItem135;
        private DevComponents.DotNetBar.ButtonItem _btnExportActiveToPDF;
        private DevComponents.DotNetBar.ButtonItem ENV_ToggleFullScreen;
        private DevComponents.DotNetBar.ButtonItem Widget_CopyVisualToClipboard;
        private DevComponents.DotNetBar.ButtonItem buttonItem128;
        private DevComponents.DotNetBar.ButtonItem Widget_CopyDataToClipboard;
        /// <summary>
        /// Hidden submenu on _toolbar that holds command items, some with shortcuts such as Ctrl+Q,
        /// without showing them in the menu.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem buttonItem35;
        private DevComponents.DotNetBar.LabelItem labelItem9;
        private DevComponents.DotNetBar.ButtonItem buttonItem36;
        private DevComponents.DotNetBar.ButtonItem buttonItem37;
        private DevComponents.DotNetBar.ButtonItem buttonItem78;
        private DevComponents.DotNetBar.LabelItem labelItem10;
        private DevComponents.DotNetBar.ButtonItem buttonItem92;
        private DevComponents.DotNetBar.ButtonItem buttonItem93;
        private DevComponents.DotNetBar.ButtonItem buttonItem94;
        private DevComponents.DotNetBar.ButtonItem buttonItem95;
        private DevComponents.DotNetBar.ButtonItem buttonItem96;
        private DevComponents.DotNetBar.ButtonItem buttonItem97;
        private DevComponents.DotNetBar.ButtonItem buttonItem98;
        private DevComponents.DotNetBar.ButtonItem buttonItem99;
        private DevComponents.DotNetBar.ButtonItem buttonItem100;
        private DevComponents.DotNetBar.ButtonItem buttonItem101;
        private DevComponents.DotNetBar.ButtonItem buttonItem102;
        private DevComponents.DotNetBar.ButtonItem buttonItem103;
        private DevComponents.DotNetBar.LabelItem labelItem11;
        private DevComponents.DotNetBar.ButtonItem buttonItem104;
        private DevComponents.DotNetBar.ButtonItem buttonItem105;
        private DevComponents.DotNetBar.ButtonItem buttonItem106;
        private DevComponents.DotNetBar.LabelItem labelItem12;
        private DevComponents.DotNetBar.ButtonItem buttonItem107;
        private DevComponents.DotNetBar.LabelItem labelItem13;
        private DevComponents.DotNetBar.ButtonItem buttonItem108;
        private DevComponents.DotNetBar.ButtonItem buttonItem109;
        private DevComponents.DotNetBar.ButtonItem buttonItem110;
        private DevComponents.DotNetBar.LabelItem labelItem14;
        private DevComponents.DotNetBar.ButtonItem buttonItem111;
        private DevComponents.DotNetBar.ButtonItem buttonItem112;
        private DevComponents.DotNetBar.ButtonItem buttonItem113;
        private DevComponents.DotNetBar.ButtonItem _btnExportToExcelMenu;
        private DevComponents.DotNetBar.ButtonItem _btnExportToExcelToolbar;
        private DevComponents.DotNetBar.ButtonItem buttonItem22;
        private DevComponents.DotNetBar.LabelItem labelItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem27;
        private DevComponents.DotNetBar.ButtonItem ExcelExportWidgets;
        private DevComponents.DotNetBar.ButtonItem ShowWidgetQuery;
        private DevComponents.DotNetBar.LabelItem LblRangesItems;
        private DevComponents.DotNetBar.ButtonItem GridElement_ExpandCollapse;
        private DevComponents.DotNetBar.ButtonItem ExpandMember;
        private DevComponents.DotNetBar.ButtonItem buttonItem331;
        private DevComponents.DotNetBar.ButtonItem GridElement_Filter;
        private DevComponents.DotNetBar.ButtonItem buttonItem14;
        private DevComponents.DotNetBar.ButtonItem buttonItem33;
        private DevComponents.DotNetBar.ButtonItem GridElement_SubTotals;
        private DevComponents.DotNetBar.ButtonItem buttonItem41;
        private DevComponents.DotNetBar.ButtonItem buttonItem43;
        private DevComponents.DotNetBar.ButtonItem buttonItem52;
        private DevComponents.DotNetBar.ButtonItem buttonItem64;
        private DevComponents.DotNetBar.ButtonItem buttonItem76;
        private DevComponents.DotNetBar.LabelItem labelItem2;
        private DevComponents.DotNetBar.ButtonItem buttonItem31;
        private DevComponents.DotNetBar.ButtonItem Page_MoveToNextPage;
        private DevComponents.DotNetBar.ButtonItem Page_MoveToPreviousPage;
        private DevComponents.DotNetBar.LabelItem labelItem3;
        private DevComponents.DotNetBar.ButtonItem buttonItem34;
        private DevComponents.DotNetBar.LabelItem labelItem4;
        private DevComponents.DotNetBar.ButtonItem RefreshSelection;
        private DevComponents.DotNetBar.ButtonItem RefreshSheet;
        private DevComponents.DotNetBar.ButtonItem RefreshAllDocument;
        private DevComponents.DotNetBar.LabelItem labelItem5;
        private DevComponents.DotNetBar.ButtonItem buttonItem38;
        private DevComponents.DotNetBar.ButtonItem buttonItem39;
        private DevComponents.DotNetBar.ButtonItem buttonItem40;
        private DevComponents.DotNetBar.ButtonItem InfoItem;
        private DevComponents.DotNetBar.ButtonItem ZoomIn;
        private DevComponents.DotNetBar.ButtonItem ZoomOut;
        private DevComponents.DotNetBar.LabelItem _lblLookAndFeel;
        private DevComponents.DotNetBar.ButtonItem WindowSchemeColor;
        private DevComponents.DotNetBar.LabelItem labelItem6;
        private DevComponents.DotNetBar.ButtonItem OpenSupportPage;
        private DevComponents.DotNetBar.ButtonItem WelcomeView_Show;
        private DevComponents.DotNetBar.ButtonItem buttonItem2;
        private DevComponents.DotNetBar.LabelItem labelItem107;
        private DevComponents.DotNetBar.ButtonItem SignOut;
        private DevComponents.DotNetBar.ButtonItem Prism_ExitPrism;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem16;
        private DevComponents.DotNetBar.ButtonItem PrintAll;
        private DevComponents.DotNetBar.ButtonItem ClosePrismDocument;
        private DevComponents.DotNetBar.LabelItem _currDocLabel;
        private DevComponents.DotNetBar.ComboBoxItem Page_SetZoom;
        private DevComponents.DotNetBar.ButtonItem Page_AutoFitWidth;
        private DevComponents.DotNetBar.ButtonItem Page_AutoFitPage;
        /// <summary>
        /// Sole item on _contextMenuBars. It expands on click and has no sub-items of its own.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem EmptyButton;
    }
}
