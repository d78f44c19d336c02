/*
 * Builds and themes the author window's bottom status bar and handles the window's load, disposal,
 * full-screen and welcome-view changes. InitializeStatusBar creates the bar and its two labels
 * (WidgetLabel and QueryLabel), and SetWidgetStatus and SetQueryStatus later write to those
 * labels. LoadWindow subscribes to the environment's data-object context change, whose handler
 * keeps the query label in step with the current document. LoadWindow then docks the task pane and
 * main view, shows the window, and starts WPF, font and assembly warm-up. Several PreRender
 * handlers cancel the default bar painting and draw with the shared window colors. Dispose
 * detaches the event handlers and releases the status bar objects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Prism.Applications.Desktop.Common.Execution;
using LanveRel.IntelliAppServices;
using LanveRel.UALFormulaEditor;
using LanveRel.Visualization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Window;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceWizard;
using LanveRel.InformationSharing;

namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
    /// <summary>
    /// WYSIWYG Client. Interactive WPF controls.
    /// </summary>
	public partial class AuthorWindow : AppWindowBase, Prism.Runtime.AES.Windows.IStatusBarHost
	{
        #region StatusBar

        /// <summary>
        /// Creates _statusBar, WidgetLabel and QueryLabel. Run this before LoadWindow,
        /// RefreshColorScheme or either Set...Status method, because all of them dereference these
        /// fields without a null check.
        /// </summary>
        private void InitializeStatusBar()
        {
            _statusBar = new Bar();
            WidgetLabel = new LabelItem();
            QueryLabel = new LabelItem();
            ((System.ComponentModel.ISupportInitialize)(_statusBar)).BeginInit();
            this.SuspendLayout();
            // 
            // StatusBar
            // 
            _statusBar.AccessibleDescription = "STATUSBAR";
            _statusBar.AccessibleName = "";
            _statusBar.AccessibleRole = System.Windows.Forms.AccessibleRole.StatusBar;
            _statusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            // WidgetLabel is added before QueryLabel, which fixes their order inside the bar.
            _statusBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.WidgetLabel,
            this.QueryLabel});
            _statusBar.ItemSpacing = 4;
            _statusBar.Location = new System.Drawing.Point(0, 244);
            _statusBar.Name = "STATUSBAR";
            _statusBar.PaddingBottom = 2;
            _statusBar.PaddingLeft = 2;
            _statusBar.PaddingRight = 2;
            _statusBar.PaddingTop = 2;
            _statusBar.RoundCorners = false;
            _statusBar.Size = new System.Drawing.Size(294, 23);
            _statusBar.Stretch = true;
            _statusBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            _statusBar.TabIndex = 8;
            _statusBar.TabStop = false;
            _statusBar.AlwaysDisplayDockTab = false;
            _statusBar.AlwaysDisplayKeyAccelerators = false;
            _statusBar.BarType = DevComponents.DotNetBar.eBarType.StatusBar;
            _statusBar.WrapItemsDock = false;
            _statusBar.WrapItemsFloat = false;
            _statusBar.RenderMode = eRenderMode.Office2007;
            _statusBar.CustomBar = true;
            _statusBar.CanAutoHide = false;
            _statusBar.CanCustomize = false;
            // Every CanDock flag and CanUndock are off, so the bar stays docked at the bottom and
            // cannot be moved; only hiding it is allowed.
            _statusBar.CanDockBottom = false;
            _statusBar.CanDockLeft = false;
            _statusBar.CanDockRight = false;
            _statusBar.CanDockTab = false;
            _statusBar.CanHide = true;
            _statusBar.CanReorderTabs = false;
            _statusBar.CanUndock = false;
            _statusBar.DockedBorderStyle = DevComponents.DotNetBar.eBorderType.Etched;
            _statusBar.DockLine = 1;
            _statusBar.DockSide = eDockSide.Bottom;
            _statusBar.DockTabAlignment = eTabStripAlignment.Near;
            _statusBar.FadeEffect = true;
            // StatusBar_PreRender cancels the default rendering, so every pixel of the bar is
            // drawn by WindowRenderer.RenderStatusbar.
            _statusBar.PreRender += new DevComponents.DotNetBar.RenderBarEventHandler(StatusBar_PreRender);
            // 
            // QueryLabel
            // 
            QueryLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            QueryLabel.GlobalItem = false;
            QueryLabel.Name = "QueryLabel";
            QueryLabel.PaddingBottom = 1;
            QueryLabel.PaddingLeft = 2;
            QueryLabel.PaddingRight = 2;
            QueryLabel.PaddingTop = 1;
            // QueryLabel is the stretching item, while WidgetLabel below keeps Stretch false at a
            // width of 180.
            QueryLabel.Width = 242;
            QueryLabel.Stretch = true;
            QueryLabel.BorderType = DevComponents.DotNetBar.eBorderType.None;
            // 
            // WidgetLabel
            // 
            this.WidgetLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.WidgetLabel.BorderType = DevComponents.DotNetBar.eBorderType.None;
            this.WidgetLabel.GlobalItem = false;
            this.WidgetLabel.Stretch = false;
            this.WidgetLabel.Name = "WidgetLabel";
            this.WidgetLabel.PaddingBottom = 1;
            this.WidgetLabel.PaddingLeft = 2;
            this.WidgetLabel.PaddingRight = 2;
            this.WidgetLabel.PaddingTop = 1;
            this.WidgetLabel.Width = 180;
            // 
            // AuthorWindow
            // 

            this.Controls.Add(this._statusBar);
            ((System.ComponentModel.ISupportInitialize)(_statusBar)).EndInit();
            // false resumes layout without forcing an immediate layout pass, so the layout runs on
            // the next normal pass.
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Refresh repaints the bar at once, so the new text shows even while the UI thread is
        /// still busy. The method fails after Dispose because Dispose sets the labels to null.
        /// </summary>
        public void SetWidgetStatus(string status)
        {
            WidgetLabel.Text = status;
            _statusBar.Refresh();

        }

        /// <summary>
        /// Environment_DataObjectContextChanged calls this with string.Empty to clear the query
        /// text, and with the query description when one exists.
        /// </summary>
        public void SetQueryStatus(string status)
        {
            QueryLabel.Text = status;
            _statusBar.Refresh();
        }

        #endregion


		/// <summary>
		/// Lets _menuTranslator attach command handlers to the main menu, the standard toolbar and
		/// the context menu bars.
		/// </summary>
		protected override void CreateCommandsAndMenus()
		{

            _menuTranslator.CreateHandlers(_menuBar);
            _menuTranslator.CreateHandlers(_standartBar);
			_menuTranslator.CreateHandlers(_contextMenuBars);
		}


        /// <summary>
        /// refreshes the colors
        /// </summary>
        public override void RefreshColorScheme()
        {

            // Both gradient ends get the same color, so the top dock site paints flat.
            _topDockSite.BackColor = Colors.TopBackgroundDark;
            _topDockSite.BackColor2 = Colors.TopBackgroundDark;

            _menuBar.BackColor = Colors.TopBackgroundDark;


            // _mainview is created in LoadWindow and is not null-checked here, so a theme refresh
            // must come after LoadWindow.
            _mainview.RefreshColorScheme();
            QueryLabel.BackColor = Colors.StatusBarLabelBackground;
            QueryLabel.ForeColor = Colors.StatusBarLabelFore;
            WidgetLabel.BackColor = Colors.StatusBarLabelBackground;
            WidgetLabel.ForeColor = Colors.StatusBarLabelFore;
            _taskpanesplitter.BackColor = ThemedColors.ControlBorder;

            // The formula pane is the only child checked for null here.
            if (_formulaPane != null)
            {
                _formulaPane.RefreshColorScheme();
            }
            // The base refresh runs after this window's own colors are set, and the final Refresh
            // repaints everything with the new scheme.
            base.RefreshColorScheme();
            this.Refresh();

        }

        /// <summary>
        /// Throws when environment is null. The steps run in order: subscribe to the context
        /// change, suspend layout, dock the panes and main view, call base.LoadWindow, resume
        /// layout, show the window, then run the warm-up steps.
        /// </summary>
        public override void LoadWindow(Prism.Runtime.AES.Host.Environment environment, Prism.Runtime.AES.Windows.WindowLoadBehavior loadBehavior)
        {
            if (environment == null) { throw new NullReferenceException("environment parameter must not be null"); }
            //Insert code required on object creation below this point.
            _environment = environment;
            // Dispose removes this subscription again.
            _environment.IntelliContext.DataObjectContextChanged += new EventHandler(Environment_DataObjectContextChanged);

            this.SuspendLayout();

            this._statusBar.Visible = true;
            // In WinForms, controls at the back of the z-order dock first. The BringToFront calls
            // below therefore decide docking order, and the main panel, brought forward last,
            // receives the space left over by the status bar, task pane and splitter.
            _statusBar.BringToFront();

            Controls.Add(_taskpane.Pane);
            _taskpane.Pane.BringToFront();


            CreateFormulaPane();

            _mainview = new Prism.Applications.Desktop.Common.AppWindow.MainView.MainView(GetEnvironment());
            this._mainview.Dock = DockStyle.Fill;

            // The view is registered through _environment.RVT before it is placed in _mainPanel.
            _environment.RVT.AddView(_mainview);
            _mainPanel.Controls.Add(_mainview);

            _mainview.BringToFront();
            _mainPanel.BringToFront();

            _taskpanesplitter.BackColor = ThemedColors.ControlBorder;
            _taskpanesplitter.BringToFront();

            base.LoadWindow(environment, loadBehavior);
            this.ResumeLayout(false);

            //do this only after everything is loaded, so there is no unnecessary fiddling with geometries while we are still constructing things
            ShowWindow(loadBehavior);


            // WPF setup runs only after ShowWindow, so the window is already on screen while it
            // runs.
            AppRoot.InitWpfApplication();

            // this causes a lot of initialization in the beginning, but avoids lagging in the first use of fonts later
            Prism.Dravovex.FontService.CacheAllFonts();


            // Background assembly loading is the final step of the load.
            DesktopApp.DesktopAppInstance.RunBackgroundAssembliesLoad();
       }



        /// <summary>
        /// Anchors the license text 8 px in from the bar's right edge and 4 px from the top; a bar
        /// 800 px wide gives the point (792, 4).
        /// </summary>
        void MenuBar_PostRender(object sender, RenderBarEventArgs e)
        {
            DrawLicenseText(e.Graphics, new System.Drawing.Point(e.Bar.Bounds.Width - 8, 4));
        }

		#region Disposer i.e. overriden Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only when disposing is true; base.Dispose runs in
            // either case.
            if (disposing)
            {
                // A second managed dispose returns here, before it reaches the unsubscribe and
                // base calls.
                if (this.IsDisposed) return;

                if (_environment != null && _environment.IntelliContext != null)
                {
                    // A new delegate removes the earlier subscription because delegates compare
                    // equal when they have the same target and method.
                    _environment.IntelliContext.DataObjectContextChanged -=
                        new EventHandler(Environment_DataObjectContextChanged);
                }
                if (_taskpane != null)
                    _taskpane.Pane.ExpandedChanged -= new ExpandChangeEventHandler(Pane_ExpandedChanged);

                // Each field is set to null after disposal so that the null checks in this method
                // skip it on any later pass.
                if (_statusBar != null)
                {
                    _statusBar.Dispose();
                    _statusBar = null;
                }
                if (QueryLabel != null)
                {
                    QueryLabel.Dispose();
                    QueryLabel = null;
                }
                if (WidgetLabel != null)
                {
                    WidgetLabel.Dispose();
                    WidgetLabel = null;

                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

		#endregion

        #region Overriden bar clicking events

        
        /// <summary>
        /// The splitter accepts dragging only while the task pane is expanded.
        /// </summary>
        void Pane_ExpandedChanged(object sender, ExpandedChangeEventArgs e)
        {
            _taskpanesplitter.Enabled = _taskpane.Pane.Expanded;
        }



        /// <summary>
        /// Replaces the menu bar's default background with a flat fill. Bounds of (0,0,400,24)
        /// inflated by 2 become (-2,-2,404,28), which also covers the border. Antialiasing is off
        /// for the fill and is set back to AntiAlias afterwards.
        /// </summary>
        void _menuBar_PreRender(object sender, RenderBarEventArgs e)
        {
            e.Cancel = true;

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            Rectangle r = e.Bounds;
            r.Inflate(2, 2);
            e.Graphics.FillRectangle(CBrushes.GetSolidBrush(Prism.Runtime.Common.Drawing.Window.Colors.TopBackgroundDark), r);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        }

        public override DotNetBarManager DNBManager
		{
			get { return _manager; }
		}

        public override ContextMenuBar DNBContextMenus
		{
			get { return _contextMenuBars; }
		}

		#endregion

        #region Handling Fullscreen Cases
        
		/// <summary>
		/// The three dock sites are removed before the base class enters full screen.
		/// </summary>
		protected override void OnEnterFullScreen()
		{
			this.Controls.Remove(this._topDockSite);
			this.Controls.Remove(this.dockSite2);
			this.Controls.Remove(this.dockSite4);
			base.OnEnterFullScreen();
		}
		/// <summary>
		/// The base class restores the window first. Each dock site is added back only if it is
		/// missing, which prevents adding it twice, and stays hidden while the welcome view shows.
		/// SendToBack makes the dock sites dock before the other controls.
		/// </summary>
		protected override void OnExitFullScreen()
		{
			base.OnExitFullScreen();
			if (!this.Controls.Contains(this._topDockSite))
			{
				this.Controls.Add(this._topDockSite);
				this._topDockSite.Visible = !IsWelcomeViewVisible;
				this._topDockSite.SendToBack();
			}
			if (!this.Controls.Contains(this.dockSite4))
			{
				this.Controls.Add(this.dockSite4);
				this.dockSite4.Visible = !IsWelcomeViewVisible;
				this.dockSite4.SendToBack();

			}
			if (!this.Controls.Contains(this.dockSite2))
			{
				this.Controls.Add(this.dockSite2);
				this.dockSite2.Visible = !IsWelcomeViewVisible;
				this.dockSite2.SendToBack();
			}
		}

		/// <summary>
		/// While the welcome view shows, only the top dock site stays visible.
		/// </summary>
		protected override void  OnWelcomeViewShown()
		{
 			base.OnWelcomeViewShown();

			if (this._topDockSite != null)
				this._topDockSite.Visible = true;
			if (this.dockSite2 != null)
				this.dockSite2.Visible = false;
			if (this.dockSite4 != null)
				this.dockSite4.Visible = false;
 		}
		/// <summary>
		/// Hiding the welcome view makes all three dock sites visible again.
		/// </summary>
		protected override void OnWelcomeViewHidden()
		{
 			base.OnWelcomeViewHidden();

			if (this._topDockSite != null)
				this._topDockSite.Visible = true;
			if (this.dockSite2 != null)
				this.dockSite2.Visible = true;
			if (this.dockSite4 != null)
				this.dockSite4.Visible = true;
 		}


        #endregion

        #region Render code
        /// <summary>
        /// Cancels the default painting and lets WindowRenderer draw the status bar.
        /// </summary>
        private void StatusBar_PreRender(object sender, RenderBarEventArgs e)
        {
            e.Cancel = true;
            Prism.Runtime.Common.Drawing.Window.WindowRenderer.RenderStatusbar(e);
        }

        /// <summary>
        /// Same pattern as StatusBar_PreRender, using the toolbar renderer.
        /// </summary>
        private void StandartBar_PreRender(object sender, RenderBarEventArgs e)
        {
            e.Cancel = true;
            Prism.Runtime.Common.Drawing.Window.WindowRenderer.RenderToolbar(e);
        }

        /// <summary>
        /// The sender is the new context object. The query label is cleared when the sender is not
        /// IQueriable, when the document's Root is not an IIntelliApp, or when GetQueryInfo returns
        /// null; otherwise it shows the QueryInfo text.
        /// </summary>
        void Environment_DataObjectContextChanged(object sender, EventArgs e)
        {
            if (! (sender is LanveRel.IntelliAppServices.Query.IQueriable))
            {
                SetQueryStatus(string.Empty);
                return;
            }
            LanveRel.IntelliAppServices.Query.IQueriable q = sender as LanveRel.IntelliAppServices.Query.IQueriable;
            Prism.Runtime.AES.Documents.IDocument doc = sender as Prism.Runtime.AES.Documents.IDocument;
            if (q is LanveRel.InformationSharing.Documents.ChartDocument)
                q = ((q as LanveRel.InformationSharing.Documents.ChartDocument)).LinkedGridDocument;

            IIntelliApp ia = doc.Root as IIntelliApp;
            if (ia == null)
            {
                SetQueryStatus(string.Empty);
                return;
            }

            // The query info is looked up from the sender cast to IDocument.
            LanveRel.IntelliAppServices.Query.QueryInfo qi = LanveRel.IntelliAppServices.Tools.QueryTools.GetQueryInfo(doc, false);
            if (qi == null)
            {
                SetQueryStatus(string.Empty);
                return;
            }

            SetQueryStatus(qi.ToString());

        }
        #endregion



	
        void CopyWidgetVisualToClipboard_Click(object sender, EventArgs e)
        {

        }

        #region Open dataroot

        void DataRoot_Click(object sender, EventArgs e)
        {

        }
        #endregion

		

	    private void ISW_CreateInfosource_Click(object sender, EventArgs e)
        {

        }
	}
}
