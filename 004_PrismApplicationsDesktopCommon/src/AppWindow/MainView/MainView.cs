/*
 * Shows a PrismDocument as a row of page tabs above a canvas, with an optional hosted WPF scope
 * bar between them, and turns user gestures on those controls into document commands.
 * SetPrismDocument rebuilds the tabs behind a hidden margin tab that sits at tab index 0, and
 * ActivatePage loads one page onto the canvas. Tab selection, moves, middle and right clicks and
 * double clicks, plus canvas drops and file drops, are routed to AddElement, MovePage, Remove and
 * Rename style commands. The shared _freezed flag makes the tab handlers ignore selection changes
 * that the view makes itself while rebuilding or activating. UpdateContent lays out the tab strip,
 * scope host, canvas and frame, and runs after size, visibility, color and scope changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Win32;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Win32;
using Prism.Runtime.Common.Drawing.Window;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Commands.Application;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Views;
using LanveRel.InformationSharing.Views.WidgetDataEditor;
using LanveRel.InformationSharing.Dialogs;
using LanveRel.InformationSharing.Dialogs.QuestionComposition;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.Visualization.Canvas.AES;
using LanveRel.Visualization.Canvas.Printing;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using System.Collections.Generic;
using LanveRel.InformationSourceManager.Resources;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.ComponentModel;
using System.Xml.Linq;
using System.Windows.Threading;


using Win32GDI = Prism.Runtime.Common.Win32.Win32GDI;
using Message = System.Windows.Forms.Message;
using View = Prism.Runtime.AES.Views.View;

namespace Prism.Applications.Desktop.Common.AppWindow.MainView
{
    [CommandListener(typeof(SetEnvironmentLockStateCommand))]
    public partial class MainView : View
    {
        #region Fields

        /// <summary>
        /// The document currently shown; SetPrismDocument compares against it to decide whether the
        /// tabs must be rebuilt, and Dispose clears it.
        /// </summary>
        PrismDocument _prismdocument;
        /// <summary>
        /// Canvas that draws the active page; Dispose sets it to null, which is why ShowScrollbars,
        /// ShowTabs and UpdateContent check it before use.
        /// </summary>
        protected ISCanvas oCanvas;
        protected TabStrip _tabStrip; 
        /// <summary>
        /// Borderless text box placed over the selected tab while a page is renamed; hidden the
        /// rest of the time.
        /// </summary>
        private TextBox oRenameTextBox;
        /// <summary>
        /// Message filter for the rename box; it is added to the application in ShowRenamePageBox
        /// and removed in HideRenamePageBox, and is built once and reused for every rename.
        /// </summary>
        private RenameSheetMessageFilter _textboxMsgFilter;
        /// <summary>
        /// Draws the frame around the canvas (OnPaint) and its highlight (canvas AfterPaint); its
        /// geometry is recalculated from the canvas bounds in UpdateContent and RefreshColorScheme.
        /// </summary>
        private CanvasFrame _frame;
        /// <summary>
        /// Placeholder tab kept at index 0 whenever a loaded document is shown, so page index N
        /// lives at tab index N + 1; it is never drawn (PreRenderTabItem) and cannot be selected
        /// (SelectedTabChanging).
        /// </summary>
        private TabItem _marginTab;

        /// <summary>
        /// WinForms host for the WPF scope view; its height is recomputed in UpdateContent and it
        /// is hidden unless the first context document is a sheet.
        /// </summary>
        System.Windows.Forms.Integration.ElementHost _scopeHost;
        /// <summary>
        /// Created lazily through _ScopeContainerView; code that must not create it reads this
        /// field directly and checks for null.
        /// </summary>
        ScopeContainerView _scopeContainerView;

        #endregion

        #region Constructors

        /// <summary>
        /// Children are created in a fixed order: frame, tab strip, canvas, scope host, rename box.
        /// A read-only environment turns off tab reordering, tab dropping and canvas editing from
        /// the start.
        /// </summary>
        public MainView(Prism.Runtime.AES.Host.Environment environment) : base(environment)
        {
            // Layout stays suspended while the children are configured and added;
            // ResumeLayout(true) below performs a single layout pass.
            SuspendLayout();

            BackColor = Color.Gray;
            Name = _title = "MainView";
            // With AllPaintingInWmPaint, UserPaint and Opaque set, the view paints itself in
            // OnPaint only; OnPaintBackground is empty and WndProc swallows the erase message, so
            // nothing else fills the background.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);

            _frame = new CanvasFrame();
            _tabStrip = new TabStrip();
            // Virtual hook, empty in this class, called before any tab strip property is set so a
            // subclass sees the control in its default state.
            RecalcTabStrip();

            _tabStrip.Name = "TabStrip";
            _tabStrip.Visible = true;
            _tabStrip.TabStop = false;
            // Tab reordering follows the environment here; UpdateReadOnly later switches it to
            // follow the loaded document instead.
            _tabStrip.CanReorderTabs = !_env.ReadOnly;
            _tabStrip.CloseButtonOnTabsVisible = true;
            _tabStrip.CloseButtonVisible = true;
            _tabStrip.AutoHideSystemBox = true;
            _tabStrip.TabLayoutType = eTabLayoutType.SingleLine;

            _tabStrip.MdiAutoHide = false;
            _tabStrip.ShowFocusRectangle = false;
            _tabStrip.Style = eTabStripStyle.Office2007Document;
            _tabStrip.TabAlignment = eTabStripAlignment.Top;

            _tabStrip.Location = Point.Empty;
            _tabStrip.Width = Width;

            _tabStrip.CloseButtonOnTabsAlwaysDisplayed = true;
            _tabStrip.AllowDrop = !_env.ReadOnly; 
            // The tab and selected-tab fonts share one Font instance, and the rename box reuses it
            // too so its text lines up with the tab caption.
            _tabStrip.Font = _tabStrip.SelectedTabFont = new Font("Microsoft Sans Serif", 9.25f);
            // Tab height comes from the font: if the font Height were 15 pixels the tabs would be
            // 21 high and the strip 25, and UpdateContent places the canvas just below that strip.
            _tabStrip.FixedTabSize = new Size(0, _tabStrip.Font.Height + 6);
            _tabStrip.Height = _tabStrip.FixedTabSize.Height + 4;

            _tabStrip.ColorScheme = new TabColorScheme();

            _tabStrip.SelectedTabChanging += new TabStrip.SelectedTabChangingEventHandler(_tabStrip_SelectedTabChanging);
            _tabStrip.TabMoved += new TabStrip.TabMovedEventHandler(_tabStrip_TabMoved);
            _tabStrip.MouseDown += new MouseEventHandler(_tabStrip_MouseDown);
            _tabStrip.MouseDoubleClick += new MouseEventHandler(_tabStrip_MouseDoubleClick);
            _tabStrip.MouseClick += new MouseEventHandler(_tabStrip_MouseClick);
            _tabStrip.PreRenderTabItem += new RenderTabItemEventHandler(_tabStrip_PreRenderTabItem);
            _tabStrip.SelectedTabChanged += new TabStrip.SelectedTabChangedEventHandler(_tabStrip_SelectedTabChanged);
            _tabStrip.DragOver += new DragEventHandler(_tabStrip_DragOver);
            _tabStrip.DragDrop += new DragEventHandler(_tabStrip_DragDrop);

            // The margin tab has blank text and no close button; it is not added to Tabs here but
            // at the start of each rebuild in SetPrismDocument.
            _marginTab = new TabItem();
            _marginTab.Text = "  ";
            _marginTab.CloseButtonVisible = false;
            _marginTab.Name = "##MARGIN##TAB##";
            
            Controls.Add(_tabStrip); 

            oCanvas = new ISCanvas(environment);
            // Initial placement with a 9 pixel margin under the tab strip; UpdateContent
            // recomputes location and size on every layout.
            oCanvas.Location = new Point(9, _tabStrip.Height + 9); 
            oCanvas.HorizontalScrollbar.Visible = false; 
            oCanvas.VerticalScrollbar.Visible = false; 
            
            Controls.Add(oCanvas);
            // Child index 0 is the top of the z-order, so the canvas is drawn over the tab strip
            // where they overlap.
            Controls.SetChildIndex(oCanvas, 0); 

            oCanvas.ReadOnly = _env.ReadOnly; 
            oCanvas.DragDropFromControlBox += new ControlBoxDropHandler(CanvasDropFromControlBox) ;
            oCanvas.DragDropped += new ControlBoxDropHandler(oCanvas_DragDropped);
            oCanvas.BeforeDrop += new CancelableEventHandler(oCanvas_BeforeDrop); 
            oCanvas.FilesDragEnter += new CancelableStringArrayEventHandler(oCanvas_FilesDragEnter);
            oCanvas.FilesDropped += new StringArrayEventHandler(oCanvas_FilesDropped);
            oCanvas.AfterPaint += new PaintEventHandler(oCanvas_AfterPaint);

            _scopeHost = new System.Windows.Forms.Integration.ElementHost();
            _scopeHost.AutoSize = false;
            _scopeHost.BackColor = System.Drawing.Color.White;
            _scopeHost.Location = System.Drawing.Point.Empty;
            _scopeHost.Dock = System.Windows.Forms.DockStyle.None;
            _scopeHost.BackColorTransparent = false;
            // The scope host starts with zero height and is sized in UpdateContent once a sheet
            // with a scope model is active.
            _scopeHost.Height = 0;
            Controls.Add(_scopeHost);
            // Puts the scope host above the canvas in the z-order.
            Controls.SetChildIndex(_scopeHost, 0);

            oRenameTextBox = new TextBox();
            oRenameTextBox.Font = _tabStrip.Font;
            oRenameTextBox.BorderStyle = BorderStyle.None;
            oRenameTextBox.Visible = false;
            oRenameTextBox.BackColor = Color.White;
            // Losing focus ends the rename the same way Enter does, so clicking elsewhere commits
            // the typed name.
            oRenameTextBox.LostFocus += new EventHandler(RenameTextBox_FocusLost); 
            oRenameTextBox.KeyDown += new KeyEventHandler(RenameTextBox_KeyDown);
            Controls.Add(oRenameTextBox);

            // The filter is given both the view and the text box; it only takes effect while
            // registered with the application.
            _textboxMsgFilter = new RenameSheetMessageFilter(this,oRenameTextBox);
          
            ResumeLayout(true);

            // No sheet is passed, so nothing is unsubscribed; with hide set this just clears any
            // scope model and runs the first UpdateContent to lay out the children.
            DettachScopeContainer(null, true, false);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Unsubscribes every handler before disposing and nulling the child controls; new delegate
        /// instances work for removal because delegates compare equal by target and method. Later
        /// calls to members that check for null (ShowScrollbars, ShowTabs, UpdateContent, OnPaint)
        /// then do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                _prismdocument = null;
                oCanvas.DragDropFromControlBox -= new ControlBoxDropHandler(CanvasDropFromControlBox);
                oCanvas.DragDropped -= new ControlBoxDropHandler(oCanvas_DragDropped);
                oCanvas.BeforeDrop -= new CancelableEventHandler(oCanvas_BeforeDrop); 
                oCanvas.FilesDragEnter -= new CancelableStringArrayEventHandler(oCanvas_FilesDragEnter);
                oCanvas.FilesDropped -= new StringArrayEventHandler(oCanvas_FilesDropped);
                oCanvas.AfterPaint -= new PaintEventHandler(oCanvas_AfterPaint);
                oCanvas = null;
                _tabStrip.MouseDoubleClick -= new System.Windows.Forms.MouseEventHandler(_tabStrip_MouseDoubleClick);
                _tabStrip.MouseClick -= new System.Windows.Forms.MouseEventHandler(_tabStrip_MouseClick);
                _tabStrip.SelectedTabChanging -= new TabStrip.SelectedTabChangingEventHandler(_tabStrip_SelectedTabChanging);
                _tabStrip.TabMoved -= new TabStrip.TabMovedEventHandler(_tabStrip_TabMoved);
                _tabStrip.MouseDown -= new System.Windows.Forms.MouseEventHandler(_tabStrip_MouseDown);
                _tabStrip.PreRenderTabItem -= new RenderTabItemEventHandler(_tabStrip_PreRenderTabItem);
                _tabStrip.SelectedTabChanged -= new TabStrip.SelectedTabChangedEventHandler(_tabStrip_SelectedTabChanged);
                _tabStrip.DragOver -= new DragEventHandler(_tabStrip_DragOver);
                _tabStrip.DragDrop -= new DragEventHandler(_tabStrip_DragDrop);
                _tabStrip.Dispose();
                _tabStrip = null;
                
                oRenameTextBox.LostFocus -= new EventHandler(RenameTextBox_FocusLost);
                oRenameTextBox.KeyDown -= new KeyEventHandler(RenameTextBox_KeyDown);
                oRenameTextBox.Dispose();
                oRenameTextBox = null;

                _marginTab.Dispose();
                _marginTab = null;

                _textboxMsgFilter.Dispose();
                _textboxMsgFilter = null;

                // The scope view and host are checked for null because the view is only created
                // once a sheet has been attached.
                if (_scopeContainerView != null)
                {
                    _scopeContainerView.Dispose();
                    _scopeContainerView = null;
                }

                if (_scopeHost != null)
                {
                    _scopeHost.Dispose();
                    _scopeHost = null;
                }

                if (_frame!=null)
                {
                    _frame.Dispose();
                    _frame = null;
                }

                // The environment reference is dropped last, after every child that might use it
                // has been disposed, and before the base class disposes.
                _env = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// First access creates the scope view and makes it the host's child; AttachScopeContainer
        /// goes through here, while DettachScopeContainer and UpdateContent read the field so they
        /// never create the view.
        /// </summary>
        private ScopeContainerView _ScopeContainerView
        {
            get
            {
                if (_scopeContainerView == null)
                {
                    _scopeContainerView = new ScopeContainerView(_env);
                    _scopeHost.Child = _scopeContainerView;
                }

                return _scopeContainerView;
            }
        }

        public bool ShowScrollbars
        {
            // Returns false once the canvas is gone after disposal.
            get { return (oCanvas != null && oCanvas.ShowScrollbars); }
            set{
                // Ignored after disposal, when the tab strip and canvas fields are null.
                if (_tabStrip==null || oCanvas==null) return;
                oCanvas.ShowScrollbars=value;
            }
        }

        public bool ShowTabs
        {
            get { return (_tabStrip != null && _tabStrip.Visible); }
            set {
                if (_tabStrip == null || oCanvas == null) return;
                _tabStrip.Visible = value;
                // Hiding the tabs forces the canvas margin to 0, and showing them restores -1; the
                // relayout and full invalidate then move the canvas into the freed or reclaimed
                // space.
                if (value) oCanvas.ForcedMargin = -1; else oCanvas.ForcedMargin = 0;
                UpdateContent();
                Invalidate(true);
            }
        }

        /// <summary>
        /// Graphic canvas
        /// </summary>
        public ISCanvas Canvas
        {
            get { return oCanvas; }
        }

        /// <summary>
        /// Document associated with main frame
        /// </summary>
        public PrismDocument PrismDocument
        {
            get { return _prismdocument; }
            // Goes through SetPrismDocument, so assignment from a worker thread is marshalled to
            // the UI thread.
            set { SetPrismDocument(value); }
        }
        #endregion

        #region ChildForms

        /// <summary>
        /// Overlays the rename box on the selected page tab and puts the view in a modal rename
        /// state: the tab strip is disabled, the message filter is installed and every command
        /// handler is disabled until HideRenamePageBox runs. It does nothing if a rename is already
        /// open, no document is loaded, or only the margin tab is selected.
        /// </summary>
        internal void ShowRenamePageBox(string text)
        {
            if (this.oRenameTextBox.Visible) return;
            if (this.PrismDocument == null) return;
            if (_tabStrip.SelectedTab == null || _tabStrip.SelectedTab == _marginTab) return;
            // The tab rectangle is inset and shifted into view coordinates; for a tab at X 100, Y
            // 0 with width 80 on a strip at the origin, the box lands at (104, 3) with width 70.
            Rectangle pageRect = _tabStrip.SelectedTab.DisplayRectangle;
            pageRect.X += 4;
            pageRect.Width -= 10;
            pageRect.X += this._tabStrip.Location.X;
            pageRect.Y += this._tabStrip.Location.Y+3;
            this.oRenameTextBox.Location = pageRect.Location;
            this.oRenameTextBox.Text = text;
            this.oRenameTextBox.Size = pageRect.Size;
            // Text is selected before showing so the first keystroke replaces the old title.
            this.oRenameTextBox.SelectAll(); 
            this.oRenameTextBox.Visible = true;
            this._tabStrip.Enabled = false;
            //Containing popup pannel if shown when box is opened
            this.oRenameTextBox.BringToFront();
            this.oRenameTextBox.Focus();
            Application.AddMessageFilter(this._textboxMsgFilter);
            _env.CommandManager.AllHandlersDisabled=true;
        }

        /// <summary>
        /// Undoes everything ShowRenamePageBox set up, in reverse order, and renames the active
        /// canvas page when the box holds text. Escape empties the box first, so a cancelled rename
        /// runs no command.
        /// </summary>
        internal void HideRenamePageBox()
        {
            if (!this.oRenameTextBox.Visible) return;
            Application.RemoveMessageFilter(this._textboxMsgFilter);
            this._tabStrip.Enabled = true;
            this.oRenameTextBox.Visible = false;
            if (this.oRenameTextBox.Text != String.Empty)
            {
                // The rename command is created on the canvas's current page document, not looked
                // up from the tab; this relies on that page being a ContextDocument and on the
                // command being a RenameDocumentCommand.
                RenameDocumentCommand command=(((ContextDocument)oCanvas.PageDocument).CreateContextCommand("Document_Rename") as RenameDocumentCommand);
                command.Execute(this.oRenameTextBox.Text);
            }
            // Command handlers are re-enabled only after the rename command has run.
            _env.CommandManager.AllHandlersDisabled=false;
        }

        
        /// <summary>
        /// Virtual hook for subclasses; it has no body in this class.
        /// </summary>
        internal virtual void RecalcTabStrip()
        {
          
        }
        #endregion

        #region Events and Handlers

        #region Tabs

        /// <summary>
        /// Removes the first tab whose Name equals the page DID and repaints the strip; a null or
        /// empty DID, or no matching tab, leaves the strip untouched.
        /// </summary>
        internal virtual void RemoveTab(string did)
        {
            if (did == null || did.Length < 1) return;
            for (int i = 0; i < _tabStrip.Tabs.Count; i++)
            {
                if (did.Equals(_tabStrip.Tabs[i].Name))
                {
                    _tabStrip.Tabs.RemoveAt(i);
                    _tabStrip.Invalidate(); 
                    return;
                }
            }
        }

        /// <summary>
        /// insersionIndex is a position among page tabs; it is incremented to step past the margin
        /// tab, so page position 0 goes to Tabs[1]. The DID becomes the tab Name, which GetTab,
        /// RemoveTab and the tab handlers use to find the page again.
        /// </summary>
        internal virtual TabItem AddTab(PageDocument pDoc, int insersionIndex)
        {
            insersionIndex++;
            TabItem  tbp = new TabItem ();
            tbp.Name = pDoc.DID;
            // Each '&' is doubled so it is shown literally instead of being taken as a mnemonic
            // marker, e.g. "R&D" is stored as "R&&D".
            tbp.Text = pDoc.Title.Replace("&","&&");
            tbp.TextColor = Colors.MainTabFore;
            tbp.BackColor = Colors.TopBackgroundDark;
            tbp.BackColor2= Colors.TopBackgroundLight;
            tbp.CloseButtonVisible = false;
            _tabStrip.Tabs.Insert(insersionIndex, tbp);
            return tbp;
        }

        /// <summary>
        /// Linear search by tab Name; a null key throws, and an unknown key returns null, which
        /// ActivatePage uses to decide whether a tab must be created.
        /// </summary>
        internal TabItem GetTab(string key)
        {
            if (key == null) throw new NullReferenceException(/*NONLS*/"Non null key");
            for (int i = 0; i < _tabStrip.Tabs.Count; i++)
            {
                if (key.Equals(_tabStrip.Tabs[i].Name))
                {
                    return _tabStrip.Tabs[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the earlier siblings that are pages and already have a tab, giving the position
        /// among page tabs for AddTab. For children [sheet A with tab, question Q without tab,
        /// pDoc] it returns 1, and AddTab puts pDoc at Tabs[2]. The parent is cast to
        /// EnvironmentDocument, so another parent type throws.
        /// </summary>
        private int GetTabInsertionIndex(PageDocument pDoc)
        {
            EnvironmentDocument parent = (EnvironmentDocument)pDoc.Parent;
            int index = 0;
            for (int i = 0; i < parent.Children.Count; i++)
            {
                if (parent.Children[i] == pDoc) break;
                PageDocument sibling = parent.Children[i] as PageDocument;
                if (sibling != null && GetTab(sibling.DID) != null) index++;
            }
            return index;
        }

        #endregion

        #region Document

        /// <summary>
        /// Rebuilds the tab strip for a document and activates one page. It runs on the UI thread,
        /// is skipped while _freezed is set, and is skipped again when the same document already
        /// has one tab per page child in the same order.
        /// </summary>
        public void SetPrismDocument(PrismDocument value)
        {
            if (InvokeRequired)
            {
                Invoke(new PrismDocumentDelegate(SetPrismDocument), value);
                return;
            }

            if (_freezed) return;

            int count = 0;
            // Example of the no-change check: children [Sheet1, DataSource, Sheet2] give 2 pages;
            // tabs [margin, Sheet1, Sheet2] give offset 1 and 3 - 1 = 2, and the names match in
            // order, so the method returns without touching anything.
            if (_prismdocument!=null && _prismdocument.Equals(value))
            {
                int offset = 0;
                if (_tabStrip.Tabs.Count > 0 && _tabStrip.Tabs[0] == _marginTab) offset = 1;
                for (int i = 0; i < _prismdocument.Children.Count; i++)
                {
                    if (_prismdocument.Children[i] is PageDocument) count++;
                }
                if (count == _tabStrip.Tabs.Count - offset)
                {
                    int index = 0;
                    bool isEqual = true;
                    for (int i = 0; i < _prismdocument.Children.Count; i++)
                    {
                        if (!(_prismdocument.Children[i] is PageDocument)) continue;
                        if (!_tabStrip.Tabs[index + offset].Name.Equals(_prismdocument.Children[i].DID))
                        {
                            isEqual = false;
                            break;
                        }
                        index++;
                    }
                    if (isEqual) return;
                }
            }
            
         
       
            //Start Update -- Suspend layout
            _freezed = true;
            this.SuspendLayout();
            this._tabStrip.SuspendLayout();

            try
            {
                // Redraw of the whole form is suspended for the rebuild and resumed in the finally
                // block, so it is restored on the early returns as well.
                Hwnds.SuspendRedraw(this.FindForm(), false);

                // Clearing the canvas ID makes ActivatePage treat the page as new, since it
                // returns early when the DID already equals Canvas.ID.
                _prismdocument = value;
                (Canvas as EnvCanvas).ID = null;
           
                //Default true for some reason need to be set to false 
                oCanvas.ShowPageMargins = false;

                // Clear also removes the margin tab; it is added back only for a loaded document,
                // so a null or loading document leaves the strip empty.
                _tabStrip.Tabs.Clear();

                // No document: margins are zeroed and the canvas emptied. DeactivatePage resets
                // _freezed to false on its way out, which is what releases the flag set above on
                // this path.
                if (value==null)
                {
                    this.UpdatePrintingSettings(null);
                    this.DeactivatePage();
                    this._tabStrip.ResumeLayout(false);
                    this.ResumeLayout(false);
                    this.Refresh();
                    return;
                }

                // A document still loading gets an empty canvas and no tabs; as on the null path,
                // DeactivatePage clears _freezed.
                if (value.Loading)
                {
                    this.DeactivatePage();
                    this._tabStrip.ResumeLayout(false);
                    this.ResumeLayout(false);
                    return;
                }

                //Margins
                _tabStrip.Tabs.Add(_marginTab);

                // Command execution on the canvas stays frozen while tabs are built and is
                // released before the page is activated.
                Canvas.FreezeCommandExecution = true;
                
                // From here on, tab reordering and canvas editing follow the document's read-only
                // flag rather than the environment's.
                this.UpdateReadOnly(value.ReadOnly);

                Canvas.BeginUpdate();

                Canvas.EndUpdate();


                // Canvas drawing is suspended only for the tab-building loop.
                Canvas.SuspendDrawing = true;

                count = 0;
                PageDocument curPage=null;
                // Adds one tab per page child in child order, skipping question pages when the
                // document is read-only. curPage starts as the first page reached and moves to the
                // latest page that is in context and got a new tab; for read-only children [Q1, S1
                // in context, S2], Q1 is skipped, S1 and S2 get tabs 1 and 2, and S1 is activated.
                for (int i = 0; i < _prismdocument.Children.Count; i++)
                {
                    if (_prismdocument.Children[i] is PageDocument)
                    {
                        PageDocument pDoc = _prismdocument.Children[i] as PageDocument;
                        if (pDoc is QuestionDocument && value.ReadOnly)  continue;

                        if (curPage == null) curPage = pDoc;
                        if (GetTab(pDoc.DID) == null)
                        {
                            // count only advances when a tab is actually added, so the positions
                            // stay consecutive.
                            AddTab(pDoc, count++);
                            if (pDoc.IsInContext) curPage = pDoc;
                        }
                    }
                }

                Canvas.SuspendDrawing = false;

                Canvas.FreezeCommandExecution = false;
                // Layouts are resumed before activation so ActivatePage works on settled tab
                // geometry.
                this.ResumeLayout(false);
                this._tabStrip.ResumeLayout(false);

                if (curPage != null)
                {
                    // _freezed is still true here, so the tab selection made inside ActivatePage
                    // does not reach the SelectedTabChanged logic and issue a second context
                    // command.
                    ActivatePage(curPage); 
                }
            
                // ActivatePage restores _freezed to the value it found, so the flag is released
                // here.
                _freezed = false;

                //Update Canvas settings
                Canvas.ShowPageMargins = value.Attributes.ShowPageMargins;
                Canvas.ShowPageBreaks = value.Attributes.ShowPageBreaks;

                this.UpdatePrintingSettings(value.PrintManager); 
                this.UpdateContent();
            }
            finally
            {
                // Runs on every path, including the early returns for null and loading documents.
                Hwnds.ResumeRedraw(this.FindForm(), true);
            }
        }

        /// <summary>
        /// With no printing system all four canvas margins are zeroed; otherwise each margin and
        /// the printable size are converted with PageSizeSettings.PixelsInHundInchRound at the
        /// screen DPI. IsLandscape and NetPrintPageSize are only written in that second branch, so
        /// a null argument leaves their previous values.
        /// </summary>
        internal void UpdatePrintingSettings(IPrintingSystem ps)
        {
            if (ps == null)
            {
                Canvas.TopMargin = 0;
                Canvas.BottomMargin = 0;
                Canvas.LeftMargin = 0;
                Canvas.RightMargin = 0;
            }
            else
            {
                Canvas.TopMargin = PageSizeSettings.PixelsInHundInchRound(ps.TopMargin, Win32GDI.GetScreenDPI());
                Canvas.BottomMargin = PageSizeSettings.PixelsInHundInchRound(ps.BottomMargin, Win32GDI.GetScreenDPI());
                Canvas.RightMargin = PageSizeSettings.PixelsInHundInchRound(ps.RightMargin, Win32GDI.GetScreenDPI());
                Canvas.LeftMargin = PageSizeSettings.PixelsInHundInchRound(ps.LeftMargin, Win32GDI.GetScreenDPI());
                Canvas.IsLandscape = ps.IsLandscape;
                Canvas.NetPrintPageSize = PageSizeSettings.PixelsInHundInchRound(ps.PrintableSize, Win32GDI.GetScreenDPI());
            }
        }

        /// <summary>
        /// Keeps tab reordering and canvas editing in step with one read-only flag;
        /// SetPrismDocument passes the document's flag.
        /// </summary>
        internal void UpdateReadOnly(bool readOnly)
        {
            _tabStrip.CanReorderTabs = !readOnly;
            oCanvas.ReadOnly = readOnly;
        }

        /// <summary>
        /// True only for PrismDocument, SheetDocument and EdgeDocument instances; any other
        /// document type, or null, gives false.
        /// </summary>
        protected bool ShouldExecute(IDocument doc)
        {
            if (doc is PrismDocument) return true;
            if (doc is SheetDocument) return true;
            if (doc is EdgeDocument) return true;
            return false;
        }

        /// <summary>
        /// With unregister set, removes this view's handlers from the previous sheet's scope
        /// container and visual. With hide set, also unbinds the scope view model and relays out;
        /// with hide clear it only unsubscribes, leaving the scope bar as it is.
        /// </summary>
        private void DettachScopeContainer(SheetDocument prevSheet, bool hide, bool unregister)
        {
            if (prevSheet != null)
            {
                if (unregister)
                {
                    prevSheet.ScopeContainer.PropertyChanged -= new PropertyChangedEventHandler(HandleScopeContainerPropertyChanged);
                    ((SheetDocumentWinformsVisual)prevSheet.Visual).PropertyChanged -= new PropertyChangedEventHandler(HandleSheetDocumentVisualChanged);
                }
            }

            if (!hide) return;

            // Uses the field, not the lazy property, so hiding never creates a scope view.
            if (_scopeContainerView != null) _scopeContainerView.Model = null;

            UpdateContent();
        }

        /// <summary>
        /// A null sheet, which is what a question page becomes through the as cast, hides the scope
        /// bar. A sheet gets this view's handlers on its scope container and visual and its scope
        /// view model bound to the scope view, creating that view on first use.
        /// </summary>
        private void AttachScopeContainer(SheetDocument sheet)
        {
            if (sheet == null)
            {
                DettachScopeContainer(null, true, false);
                return;
            }
            
            sheet.ScopeContainer.PropertyChanged += new PropertyChangedEventHandler(HandleScopeContainerPropertyChanged);
            ((SheetDocumentWinformsVisual)sheet.Visual).PropertyChanged += new PropertyChangedEventHandler(HandleSheetDocumentVisualChanged);
            _ScopeContainerView.Model = ((SheetDocumentWinformsVisual)sheet.Visual).ScopeViewModel;
            // Layout is skipped while frozen; SetPrismDocument calls UpdateContent itself after
            // activation.
            if (!_freezed) UpdateContent();
        }

        private void RegisterScopeContainer(PageDocument prevPage, PageDocument currentPage)
        {
        }

        private void UpdateScopeContainer()
        {
        }

        /// <summary>
        /// Must be called on most changes liable to modify visual characteristics of the scope view
        /// </summary>
        private void UpdateScopeContainerSizeDelayed(int delayms)
        {
            // Each call cancels any pending run registered for this view before scheduling a new
            // one after 200 ms on the environment thread's dispatcher, so a burst of property
            // changes ends in one relayout and repaint.
            TimerService.Kill(this);
            TimerService.Run(TimeSpan.FromMilliseconds(200), (object o) =>
            {
                UpdateContent();
                Invalidate();
                return false;
            }, Dispatcher.FromThread(_env.Thread), this);
        }

        private void HandleSheetDocumentVisualChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three visual properties change how tall the scope bar measures, so other
            // property changes do not trigger a relayout.
            if(e.PropertyName== "IsShowingDimensionNames" || e.PropertyName=="IsMultiLine" || e.PropertyName=="IsShowingAllDimensionItems")
            {
                UpdateScopeContainerSizeDelayed(200);
            }
        }

        private void HandleScopeContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of the scope container's Values can change the measured height of the scope
            // bar.
            if(e.PropertyName=="Values")
            {
                UpdateScopeContainerSizeDelayed(200);
            }
        }

        /// <summary>
        /// Moves a page's tab to page position index, which is tab position index + 1 because of
        /// the margin tab. When the tab moves forward by more than one slot, the target is reduced
        /// by one because removing the tab shifted later tabs left. Moving D from tabs [margin, A,
        /// B, C, D] to index 0 gives target 1 and [margin, D, A, B, C]; a target past the end is
        /// clamped to append.
        /// </summary>
        public void MovePage(int index, PageDocument pdoc)
        {
            this._tabStrip.SuspendLayout();
            TabItem tb = GetTab(pdoc.DID);
            int indexTab = this._tabStrip.Tabs.IndexOf(tb);
            int ntab = index+1;
            this._tabStrip.Tabs.RemoveAt(indexTab);
            if (indexTab < ntab && ntab - indexTab > 1)
            {
                ntab--;
            }
            if (ntab > this._tabStrip.Tabs.Count) ntab = this._tabStrip.Tabs.Count;
            this._tabStrip.Tabs.Insert(ntab, tb);
            this._tabStrip.ResumeLayout();
        }

        /// <summary>
        /// Empties the canvas: the scope handlers of the current sheet are removed, scrollbars
        /// hidden, selection and elements cleared, and the canvas ID and size settings reset. It
        /// runs on the UI thread and ends with _freezed false whatever it was before, unlike
        /// ActivatePage, which restores the previous value.
        /// </summary>
        public void DeactivatePage()
        {
            if (InvokeRequired)
            {
                Invoke(new NullHandler(DeactivatePage));
                return;
            }
             
            _freezed = true;
            Canvas.FreezeCommandExecution = true;

            // The scope bar is hidden only when there is no document or the document is not in the
            // middle of updating its context; during a context update it stays visible and is
            // rebound by the following AttachScopeContainer.
            DettachScopeContainer(Canvas.PageDocument as SheetDocument,_prismdocument==null || !_prismdocument.IsUpdatingContext, true);

            if (Canvas.HorizontalScrollbar != null)
            {
                Canvas.HorizontalScrollbar.Visible = false;
            }
            if (Canvas.VerticalScrollbar != null)
            {
                Canvas.VerticalScrollbar.Visible = false;
            }
            
            
            Canvas.Selections.ResetPoints(true);
            Canvas.Elements.Clear();
           
            (Canvas as EnvCanvas).ID = null;
            Canvas.SizeSettings = null as PageSizeSettings;
           
            Canvas.FreezeCommandExecution = false;
            _freezed = false;

        }

        /// <summary>
        /// Loads a page onto the canvas and selects its tab. It returns early when the page is
        /// already on the canvas, its parent is still loading, or the parent is not the document
        /// currently shown; a null page throws.
        /// </summary>
        public void ActivatePage(PageDocument pDoc)
        {
            if (pDoc == null) throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("pDoc");
            if (pDoc.DID.Equals(Canvas.ID)) return;

            if (((EnvironmentDocument)pDoc.Parent).Loading)
            {
                return;
            }

            if (_prismdocument == null || !(_prismdocument.DID.Equals(((EnvironmentDocument)pDoc.Parent).DID))) return;

            // The scope bar is bound before the canvas is updated; for a question page the as cast
            // gives null, which hides the bar.
            AttachScopeContainer(pDoc as SheetDocument);

            TabItem tp = GetTab(pDoc.DID);
            // A page without a tab, for example a question page in a read-only document, gets one
            // at the position worked out from its siblings.
            if (tp == null) tp = AddTab(pDoc, GetTabInsertionIndex(pDoc));
         
            // Selecting the tab raises SelectedTabChanged; freezing around it stops that handler
            // from issuing a context command for a page that is already being activated. The
            // previous value is kept because SetPrismDocument calls in while already frozen.
            bool lastValue = _freezed;
            _freezed = true;
            _tabStrip.SelectedTab=tp;
            Canvas.UpdateCanvas(pDoc);
            Canvas.UpdateEmptyPageControlHost();

            _freezed=lastValue;

            // Question pages need two extra steps after the canvas is filled: reload elements that
            // have no editors yet, then rebuild the edges from the question's EdgeDocument
            // children.
            if (pDoc is QuestionDocument)
            {
                MovableGraphicElements elements = Canvas.Elements;
                for (int i = 0; i < elements.Count; i++)
                {
                    ParameterizedElementBase elementPBase =elements[i] as ParameterizedElementBase;
                    if (elementPBase != null && elementPBase.Editors.IsEmpty)
                    {
                        elementPBase.LoadDocument(elementPBase.ParentDocument);
                    }
                }

                QuestionDocument qDoc = pDoc as QuestionDocument;
                List<EdgeDocument> edoccollection = qDoc.Children.GetDocumentsCollection<EdgeDocument>();
                // Existing edge selection is cleared so only edges found in the question's context
                // documents end up selected below.
                oCanvas.Edges.ClearSelection(true);
                for (int k = 0; k < edoccollection.Count; k++)
                {
                    EdgeDocument edoc = edoccollection[k];
                    MovableGraphicElement start = oCanvas.Elements[edoc.StartPointDID];
                    MovableGraphicElement end = oCanvas.Elements[edoc.EndPointDID];
                    IConnectable iStart = start as IConnectable;
                    IConnectable iEnd = end as IConnectable;
                    // An edge whose start or end element is not an IConnectable (the as cast gives
                    // null, including when the element lookup gives null) is removed from the
                    // question instead of being drawn.
                    if (iStart == null || iEnd == null)
                    {
                        qDoc.Children.Remove(edoc);
                       
                    }
                    
                    else
                    {
                        //Add EndPoints  Order is signicicant, It determinse how the line is drowen and how the arrow ending 
                        EndPoint startPoint = new EndPoint(EndPointTypes.Begin, iStart.ConnectionsManager.GetHotSpot(edoc.StartPointLocation));
                        EndPoint endPoint = new EndPoint(EndPointTypes.End, iEnd.ConnectionsManager.GetHotSpot(edoc.EndPointLocation));


                        //Create Edge
                        Edge edge = new Edge(oCanvas, startPoint, endPoint, edoc.EdgeData.Type, edoc.DID);
                        // EID is set to the document DID, which is what the ContextDocuments
                        // lookup below keys on.
                        edge.EID = edoc.DID;
                        
                        //Add edge
                        
                        oCanvas.Edges.Add(edge, false);


                        // Edges that are in the question's context are selected again, so the
                        // selection survives switching pages.
                        if (qDoc.ContextDocuments.ContainsKey(edge.EID))
                        {
                            oCanvas.Edges.SetSelection(edge,true);
                        }
                    }
                }

                // Canvas events are only passed on when the question is enabled.
                oCanvas.PropagateEvents = (pDoc as QuestionDocument).Enabled;
            }
        }

        /// <summary>
        /// Updates the caption of a page tab with '&amp;' doubled as in AddTab. A null ID throws, a
        /// null title is ignored, and an ID without a tab changes nothing.
        /// </summary>
        public void UpdatePageTitle(string pdocID, string title)
        {
            if (pdocID == null) throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("pdocID");
            if (title == null) return;
            
            TabItem tp = GetTab(pdocID);
            if (tp != null)
            {
                tp.Text = title.Replace("&", "&&");
            }
        }
        #endregion

        #region Drag

        /// <summary>
        /// Dropping a Set on a question edits the question with a Clone of the set. Dropping a
        /// slicer adds a SlicerDocument snapped to the grid and picks its data source in this
        /// order: a string in AdditionalInformation, the question's DataSourceDID, then, if the
        /// dragged slicer has no data source, a data source dialog. If the slicer has a data source
        /// but neither earlier source applies, DataSourceDID is left unset.
        /// </summary>
        private void HandleDropOnQuesion(QuestionDocument qdoc, DragData ddata, Point location)
        {
            if (ddata.Data is Set)
            {
                qdoc.EditSet((ddata.Data as Set).Clone(), location);
            }
            else if (ddata.Data is ISlicer)
            {
                ISlicer widget = ddata.Data as ISlicer;
                if (widget == null) return;

                AddElementCommand command = qdoc.CreateContextCommand("AddElement") as AddElementCommand;
                command.InitLocation = LanveRel.Visualization.Canvas.Canvas.FitToGridSize(location, Canvas.GridSize);
                // The new slicer takes the context right after it is added, so it is selected on
                // the canvas.
                command.GiveContextAfterAddition = true;
                command.Execute(typeof(SlicerDocument));


                SlicerDocument slicer = (command.NewDocument as SlicerDocument);
                if (ddata.AdditionalInformation != null && ddata.AdditionalInformation is string)
                {
                    slicer.DataSourceDID = (ddata.AdditionalInformation as string);
                }
                else
                {
                    if (!string.IsNullOrEmpty(qdoc.DataSourceDID))
                    {
                        slicer.DataSourceDID = qdoc.DataSourceDID;
                    }
                    else if (widget.DataSource == null)
                    {
                        PrismDialogResultArgs res = _env.FrameManager.ShowFloatingModal(typeof(DefineDatasourceView));
                        // The dialog counts as cancelled on No, on missing return values, or when
                        // the first value is not a DataSourceDocument; the slicer just added is
                        // then removed from the question, the canvas and the page visual, in that
                        // order.
                        if (res.DialogResult == DialogResult.No || res.ReturnValues == null || !(res.ReturnValues[0] is DataSourceDocument))
                        {
                            qdoc.RemoveDocumentChildren(new[] { slicer.DID });
                            this.oCanvas.Remove(slicer.DID, false);
                            (oCanvas.PageDocument.Visual as PageDocumentWinformsVisual).RemoveChild_Internal(slicer.DID);
                            return;
                        }
                        else
                        {
                            // The chosen source is also stored on the question, so later slicer
                            // drops take it from qdoc.DataSourceDID without another dialog.
                            slicer.DataSourceDID = qdoc.DataSourceDID = (res.ReturnValues[0] as DataSourceDocument).DID;
                        }
                    }
                }
                (slicer as ElementDocument).SetElementData(widget);
            }
        }

        /// <summary>
        /// The element added for a dropped set (members combo or indicator) takes the set as its data.
        /// </summary>
        private void SetDataForDroppedDocument(ElementDocument edoc, Set set)
        {
            // The as cast at the call site gives null when the command produced no
            // ElementDocument, and then no data is set.
            if (edoc != null)
                edoc.SetElementData(set);
        }

        /// <summary>
        /// Handles a drop on a sheet page by the type of the dragged data: a Set becomes a members
        /// combo or an indicator, an ActionBase becomes a text button carrying that action, and a
        /// WidgetRepositoryWrap is added and then refreshed. Other data types add nothing.
        /// </summary>
        private void HandleDropOnSheet(PageDocument pdoc, ControlBoxDropEventArgs e)
        {

            DragData ddata = e.Data as DragData;
            if (ddata.Data is Set)
            {
                // Sets dragged from a DLESetsTree do not take the context after being added, and
                // may also be attached to the tree's host widget further down.
                bool fromTree = ddata.DragSource is DLESetsTree;
                Set set = ddata.Data as Set;
                Type documentType = typeof(MembersComboBoxDocument);
                ParameterValue value = null;
                if (set.Members != null)
                {
                    value = set.Members.Parameters["Members Of The Same Dimension"].Value;
                }
                // A set whose "Members Of The Same Dimension" parameter holds exactly one value
                // and whose dimensionality is a time dimension becomes an IndicatorDocument with
                // appearance type 6; anything else becomes a MembersComboBoxDocument with
                // appearance type 0.
                bool sameDim =value!=null && value.Count == 1 && set.Dimensionality.DimensionType == DimensionTypes.Time;
                int appearanceType = 0;
                if (sameDim)
                {
                    documentType = typeof (IndicatorDocument);
                    appearanceType = 6;
                }
                AddElementCommand command = pdoc.CreateContextCommand("AddElement") as AddElementCommand;
                command.AppearanceType = appearanceType;
                command.InitLocation = LanveRel.Visualization.Canvas.Canvas.FitToGridSize(e.Location, Canvas.GridSize);
                command.GiveContextAfterAddition = !fromTree;
                command.AfterCreationHandler = (ElementDocument edoc) =>
                {
                    if (edoc is MembersComboBoxDocument)
                    {
                        bool singleMember = set.IsGroup && set.Members.IsSingleMember;
                        // A custom range is treated as a single value when the first value of
                        // parameter 0 and the first value of parameter 1 have the same Name, so a
                        // range from X to X is handled like a single member.
                        bool singleRange = set.IsCustomRange && ((IParameterized)set.Slicer).Parameters[0].Value[0].Name == ((IParameterized)set.Slicer).Parameters[1].Value[0].Name;
                        // For a single member or single-value range the combo's total entry is
                        // turned off by running Combo_ShowTotal with State false as part of
                        // element creation.
                        if (singleMember || singleRange)
                        {
                            ShowTotalCommand showTotal = (ShowTotalCommand)edoc.CreateContextCommand("Combo_ShowTotal");
                            showTotal.State = false;
                            showTotal.Execute();
                        }
                    }
                };
                command.Execute(documentType);
                // The set is applied after Execute returns, so the AfterCreationHandler above runs
                // before the element has its set data.
                SetDataForDroppedDocument(command.NewDocument as ElementDocument, set);

                if (fromTree &&  command.NewDocument is ISelectionWidget) 
                {
                    DLESetsTree esTree = ddata.DragSource as DLESetsTree;
                    ISelectionWidget indicator = command.NewDocument as ISelectionWidget;

                    IWidget instance = esTree.Host.Widget;
                    DimensionDictionary dims = indicator.GetDimensions(PanelType.Column);

                    // Only an indicator whose column dimensions are exactly one non-time dimension
                    // is linked to the host widget's header panel.
                    if (dims != null && dims.Count == 1 && dims[0].DimensionType != DimensionTypes.Time)
                    {

                        WidgetCollection widgets = (instance.Root as IIntelliApp).IntelliApp.GetInputWidgetRelations(instance, set.Dimensionality.UniqueID);
                        // If exactly one widget is already related as input for this dimension it
                        // is detached from the header first; with none, or with more than one, the
                        // new indicator is attached without removing anything.
                        if (widgets.Count == 1)
                        {
                            RemoveWidgetFromWidgetCommand remove = ((instance.Root as IIntelliApp).IntelliApp as ContextDocument).CreateContextCommand("IntelliApp.RemoveWidgetFromWidget") as RemoveWidgetFromWidgetCommand;
                            // Both the remove and the attach run with undo disabled, and the
                            // remove also skips its automatic refresh.
                            remove.SupportUndo = false;
                            remove.AutoRefresh = false;
                            remove.Execute(widgets[0].DID, instance.DID, PanelType.Header);
                        }

                        AttachWidgetToWidgetCommand attach = ((instance.Root as IIntelliApp).IntelliApp as ContextDocument).CreateContextCommand("IntelliApp.AttachWidgetToWidget") as AttachWidgetToWidgetCommand;
                        attach.SupportUndo = false;
                        attach.Execute(indicator.DID, instance.DID, PanelType.Header, false);
                        
                    }


                  
                }
            }
            else if (ddata.Data is ActionBase)
            {
                AddElementCommand command = pdoc.CreateContextCommand("AddElement") as AddElementCommand;
                command.InitLocation = LanveRel.Visualization.Canvas.Canvas.FitToGridSize(e.Location, Canvas.GridSize);
                command.InitElementData = ddata.Data;
                command.Execute(typeof(TextButtonDocument));
            }
            else if (ddata.Data is WidgetRepositoryWrap)
            {
                AddElementCommand command = pdoc.CreateContextCommand("AddElement") as AddElementCommand;
                command.InitLocation = LanveRel.Visualization.Canvas.Canvas.FitToGridSize(e.Location, Canvas.GridSize);
                command.Execute(ddata.Data as WidgetRepositoryWrap);
                // The new element is refreshed through its own IntelliApp_RefreshElement command
                // right after creation.
                command.NewDocument.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            }
        }

        private void oCanvas_AfterPaint(object sender, PaintEventArgs e)
        {
            // Draws the frame highlight over the canvas after the canvas has painted itself.
            _frame.DrawHighlight(e.Graphics);
        }

        private void oCanvas_FilesDropped(object sender, StringArrayEventArgs e)
        {
            // Opening as a document takes precedence; only files that cannot be opened are tried
            // as elements, placed at the current cursor position converted to canvas coordinates.
            if (OpenPrismDocumentCommand.CanOpen(e.Array, PrismEnvironmentType.Desktop))
            {
                OpenPrismDocumentCommand.Open(_env, e.Array);
            }
            else if (AddElementCommand.CanAdd(e.Array, PrismEnvironmentType.Desktop))
            {
                AddElementCommand.Add(_env,e.Array, 
                    oCanvas.ConvertAbsoluteToCanvas(oCanvas.PointToClient(Cursor.Position)), oCanvas,Canvas.PageDocument);
            }
        }

        private void oCanvas_FilesDragEnter(object sender, CancelableStringArrayEventArgs e)
        {
            // The drag is refused unless the files can be opened as a document or added as
            // elements in this environment.
            e.Cancel = !OpenPrismDocumentCommand.CanOpen(e.Array, _env.Type) &&
                      !AddElementCommand.CanAdd(e.Array, _env.Type);
        }

        /// <summary>
        /// Drops are ignored with no document or a read-only one. Size recalculation and drawing
        /// are suspended while the page-specific handler adds elements, then both are released.
        /// </summary>
        private void oCanvas_DragDropped(object sender, ControlBoxDropEventArgs e)
        {
            if (PrismDocument == null || PrismDocument.ReadOnly) return;
            Canvas.SuspendCanvasSizeRecalculation = true;
            Canvas.SuspendDrawing = true;
            if (Canvas.PageDocument is QuestionDocument)
            {
                HandleDropOnQuesion(Canvas.PageDocument as QuestionDocument, e.Data as DragData, e.Location);
            }
            else if (Canvas.PageDocument is SheetDocument)
            {
                HandleDropOnSheet(Canvas.PageDocument, e);
            }
            
            Canvas.SuspendCanvasSizeRecalculation = false;
            Canvas.SuspendDrawing = false;
          
        }

        /// <summary>
        /// Sets e.Cancel false for data the current page accepts. On a sheet, Set, ActionBase and
        /// WidgetRepositoryWrap are accepted and other data leaves e.Cancel unchanged. On a
        /// question, the early returns for range and time data also leave it unchanged, and
        /// accepted widget data whose data source differs from the question's ends with e.Cancel
        /// true.
        /// </summary>
        private void oCanvas_BeforeDrop(object sender, CancelableEventArgs e)
        {
            PageDocument pdoc = oCanvas.PageDocument;
            if (pdoc == null) return;
            if (PrismDocument == null || PrismDocument.ReadOnly) return;

            object data = (oCanvas.DragManager.CurrentDragData as DragData).Data;
            if (pdoc is SheetDocument)
            {
                if (data is Set)
                {
                    e.Cancel = false;
                    return;
                }
                if (data is ActionBase)
                {
                    e.Cancel = false;
                    return;
                }
                if (data is WidgetRepositoryWrap)
                {
                    e.Cancel = false;
                    return;
                }
            }
            else if (pdoc is QuestionDocument)
            {
                bool widget = false;
                DataSource ds = null;
                QuestionDocument qdoc = pdoc as QuestionDocument;

                if (data is Set)
                {
                    widget = true;
                    // Range slicers and time dimensions cannot be dropped on a question; the
                    // method returns without accepting the drop.
                    if ((data as Set).Slicer is RangeSlicer || ((data as Set).Dimensionality != null && (data as Set).Dimensionality.DimensionType == DimensionTypes.Time))
                    {
                        return;
                    }
                    ds = (data as Set).Slicer.DataSource;

                }
                else if (data is ISlicer)
                {
                    widget = true;
                    ISlicer slicer = data as ISlicer;
                    // check for the number of selected members
                    if (slicer.IsValid && slicer.GetLevels().Count != 1)
                    {
                        return;
                    }

                    if (slicer is RangeSlicer || (slicer.Dimensionality != null && slicer.Dimensionality.DimensionType == DimensionTypes.Time))
                    {
                        return;
                    }

                    // The slicer is provisionally accepted here; the data source check below can
                    // still set Cancel back to true.
                    e.Cancel = false;
                    if (slicer.DataSource != null)
                        ds = slicer.DataSource;
                }

                if (widget)
                {
                    // Accepted when the question has no data source yet, the item has none, or
                    // they match (DataSourceDID against the data source Tag); a question bound to
                    // source A refuses a set from source B.
                    if (qdoc.DataSourceDID == null || ds == null || qdoc.DataSourceDID.Equals(ds.Tag))
                    {
                        e.Cancel = false;
                        return;
                    }

                }

                // Reached for a mismatched data source and for data that is neither a Set nor an
                // ISlicer.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Adds an element dragged from the control box, using the manifest and appearance carried
        /// in ElementDragData, at the drop location without grid snapping, and gives it the
        /// context. Ignored with no page, no document, or a read-only document.
        /// </summary>
        private void CanvasDropFromControlBox(object sender, ControlBoxDropEventArgs e)
        {
            PageDocument pdoc = oCanvas.PageDocument;
            if (pdoc == null) return;
            if (PrismDocument == null || PrismDocument.ReadOnly) return;

            ElementDragData ddata = e.Data as ElementDragData;
            LmntManifest lman = ddata.AdditionalInfo as LmntManifest;
            AddElementCommand command = pdoc.CreateContextCommand("AddElement") as AddElementCommand;
            command.GiveContextAfterAddition = true;
            command.Execute(lman, ddata.Appearance, e.Location);

        }
        /// <summary>
        /// Clicking away from the rename box commits whatever text it holds.
        /// </summary>
        private void RenameTextBox_FocusLost(object sender, EventArgs e)
        {
            this.HideRenamePageBox();

        }

        private void RenameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape empties the text so HideRenamePageBox skips the rename; Enter commits the
            // typed name.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                this.oRenameTextBox.Text = String.Empty;
                this.HideRenamePageBox();
            }
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                this.HideRenamePageBox();
            }
        }
        #endregion

        #region TabStrip

        /// <summary>
        /// Creates a question from a set dropped on the tab strip. It expects DragData carrying a
        /// Set, which is the only case where DragOver offers the Copy effect.
        /// </summary>
        private void _tabStrip_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            //get dropped items
            Set set = (Set)((DragData)e.Data.GetData(typeof(DragData))).Data;
            //Add questions
            AddQuestionFromSetCommand aqc = (AddQuestionFromSetCommand)PrismDocument.CreateContextCommand("AddQuestionFromSetCommand");
            aqc.Execute(set);
        }

        /// <summary>
        /// Offers Copy only for DragData carrying a Set while an editable document is loaded;
        /// anything else shows no drop effect.
        /// </summary>
        private void _tabStrip_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            DragData ddata = (DragData)e.Data.GetData(typeof(DragData));
            if (ddata != null && ddata.Data is Set)
            {
                if (this.PrismDocument == null||this.PrismDocument.ReadOnly)
                {
                    e.Effect = System.Windows.Forms.DragDropEffects.None;
                    return;
                }
                e.Effect = System.Windows.Forms.DragDropEffects.Copy;
            }
            else
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
            }
        }

        private void _tabStrip_PreRenderTabItem(object sender, RenderTabItemEventArgs e)
        {
            // The margin tab occupies its slot but is never drawn.
            e.Cancel = e.TabItem == _marginTab;
        }

        private void _tabStrip_SelectedTabChanging(object sender, TabStripTabChangingEventArgs e)
        {
            // Selecting the margin tab is refused, so clicks and keyboard navigation cannot land
            // on it.
            e.Cancel = e.NewTab == _marginTab;
        }

        /// <summary>
        /// Turns a tab selection made by the user into a context change for the page; selections
        /// made while the view is frozen, a null new tab and the margin tab are ignored. Pages are
        /// found in the environment's RDT by tab Name.
        /// </summary>
        private void _tabStrip_SelectedTabChanged(object sender, TabStripTabChangedEventArgs e)
        {
            if (PrismDocument == null) return;
            if (_freezed) return;
            if (e.NewTab == null) return;
            if (e.NewTab == _marginTab) return;

            _freezed = true;
     
            PageDocument curPage = _env.RDT.FindDocument<PageDocument>(e.NewTab.Name);

            PageDocument prevPage = _env.RDT.FindDocument<PageDocument>(e.OldTab.Name);
            // When both the old and new pages are sheets and the document shares one scope across
            // sheets, the switch goes through the previous sheet's scope view model so the scope
            // carries over; otherwise the new page is simply put in context.
            if (curPage is SheetDocument && prevPage is SheetDocument && PrismDocument.Settings.IsSheetScopeShared)
            {
                SheetDocumentWinformsVisual vis = (SheetDocumentWinformsVisual)prevPage.Visual;
                vis.ScopeViewModel.SwitchToCommand.Execute(curPage);
            }
            else
            {
                SetChildrenInContextCommand.Execute(curPage);
            }

            _freezed = false;
        }

        /// <summary>
        /// A move to index 0 is cancelled so the margin tab keeps the first slot. Other moves are
        /// sent to the parent's MovePage command as a page index, NewIndex - 1, with the view
        /// frozen meanwhile.
        /// </summary>
        private void _tabStrip_TabMoved(object sender, TabStripTabMovedEventArgs e)
        {
            if (_freezed) return;
            if(e.NewIndex==0)
            {
                e.Cancel = true;
                return;
            }

            _freezed=true;

            PageDocument pdoc = _env.RDT.FindDocument(e.Tab.Name) as PageDocument;
            MovePageCommand command = (((EnvironmentDocument)pdoc.Parent).CreateContextCommand("PrismDocument.MovePage") as MovePageCommand);
            command.Execute(pdoc.DID, e.NewIndex-1);

            _freezed = false;
        }

        private void _tabStrip_MouseDown(object sender, MouseEventArgs e)
        {
            // The tab under the pointer is selected as soon as the button goes down, so right and
            // middle clicks act on that tab rather than the previously selected one.
            TabItem tabPage = _tabStrip.HitTest(e.X, e.Y);
            if (tabPage == null) return;
            if (tabPage == _marginTab) return;
            if (_tabStrip.SelectedTab != tabPage) _tabStrip.SelectedTab = tabPage;
        }

        private void _tabStrip_MouseClick(object sender, MouseEventArgs e)
        {
            if (PrismDocument == null) return;
            TabItem tabPage = _tabStrip.HitTest(e.X, e.Y);
            // Middle click removes the clicked page when the environment is editable, with
            // RemoveSheets or RemoveQuestions chosen by the type of the page now on the canvas; it
            // only runs if that command is enabled on the parent.
            if( e.Button == MouseButtons.Middle && !_env.ReadOnly)
            {
                //Remove
                
                if(tabPage != null)
                {
                    if (_tabStrip.SelectedTab != tabPage)
                    {
                        _tabStrip.SelectedTab = tabPage;
                    }
                    Prism.Runtime.AES.Commands.RemoveDocumentsCommand command = null;
                    if (Canvas.PageDocument is SheetDocument) command = (Canvas.PageDocument.Parent.CreateContextCommand("RemoveSheets") as Prism.Runtime.AES.Commands.RemoveDocumentsCommand);
                    if (Canvas.PageDocument is QuestionDocument) command = (Canvas.PageDocument.Parent.CreateContextCommand("RemoveQuestions") as Prism.Runtime.AES.Commands.RemoveDocumentsCommand);
                    
                    if (command != null && Canvas.PageDocument.Parent.ContextCommands[command.Name].Enabled)
                    {
                        command.Execute(new string[] { tabPage.Name });
                    }
                }
            }
            else if( e.Button == MouseButtons.Right)
            {
                //popup menu
                string menu = "DesktopTab_ContextMenu";
                if (tabPage != null && tabPage != _marginTab)
                {
                    if (_tabStrip.SelectedTab != tabPage)
                    {
                        _tabStrip.SelectedTab = tabPage;
                    }
                    PageDocument pg = oCanvas.PageDocument;
                    if (pg is SheetDocument)
                    {
                        menu = "DesktopTab_SheetContextMenu";
                    }
                    if (pg is QuestionDocument)
                    {
                        menu = "DesktopTab_QuestionContextMenu";
                    }
                }
                Canvas.ShowPopupMenu(menu);
            }
        }

        /// <summary>
        /// Double-clicking a page tab of an editable document opens the rename box through the
        /// parent's ShowRenamePageBoxCommand. Tabs whose right edge lies in the last 16 pixels of
        /// the strip are ignored; with an 800 pixel strip, a tab ending past 784 does not open it.
        /// </summary>
        private void _tabStrip_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (PrismDocument == null) return;
            TabItem tabPage = _tabStrip.HitTest(e.X, e.Y);
            if (tabPage == null) return;
            if(tabPage != _marginTab)
            {
                if (PrismDocument.ReadOnly) return;
                Rectangle rect = tabPage.DisplayRectangle;
                if (rect.Right > _tabStrip.Width - 16) return;
                if (_tabStrip.SelectedTab != tabPage) _tabStrip.SelectedTab = tabPage;
                Canvas.PageDocument.Parent.CreateContextCommand("ShowRenamePageBoxCommand").Execute();
            }
        }

        #endregion

        #endregion

        #region Coloring

        /// <summary>
        /// Reapplies theme colors: the frame geometry and canvas colors first, then the tab strip
        /// scheme with transparent item borders, every tab (the margin tab included), the scope
        /// host and scope view, and finally a relayout.
        /// </summary>
        public override void RefreshColorScheme()
        {

            _frame.Recalculate(oCanvas.Bounds);

            oCanvas.RefreshColorScheme();

            _tabStrip.SuspendLayout();

            _tabStrip.ColorScheme.TabItemBorderDark = Color.Transparent;
            _tabStrip.ColorScheme.TabItemBorderLight = Color.Transparent;
            _tabStrip.ColorScheme.TabItemSelectedBorderDark = Color.Transparent;
            _tabStrip.ColorScheme.TabItemSelectedBorderLight = Color.Transparent;
            _tabStrip.ColorScheme.TabItemHotBorderDark = Color.Transparent;
            _tabStrip.ColorScheme.TabItemHotBorderLight = Color.Transparent;

            _tabStrip.ColorScheme.TabItemHotText = Colors.MainTabHotFore;
            _tabStrip.ColorScheme.TabItemHotBorder = Colors.ToolbarDarkBorder;
            _tabStrip.ColorScheme.TabItemHotBackground = Colors.MainTabHot1;
            _tabStrip.ColorScheme.TabItemHotBackground2 = Colors.MainTabHot2;

            _tabStrip.ColorScheme.TabItemBorder = Colors.ToolbarDarkBorder;
            _tabStrip.ColorScheme.TabItemSelectedText = Colors.MainTabSelectedFore;
            _tabStrip.ColorScheme.TabItemSelectedBorder = Colors.ToolbarDarkBorder;
            _tabStrip.ColorScheme.TabItemSelectedBackground = Colors.MainTabSelected1;
            _tabStrip.ColorScheme.TabItemSelectedBackground2 = Colors.MainTabSelected2;

            _tabStrip.ColorScheme.TabBorder = Colors.ToolbarDarkBorder;
            _tabStrip.ColorScheme.TabBackground = Colors.TopBackgroundDark;
            _tabStrip.ColorScheme.TabBackground2 = Colors.TopBackgroundLight;
            _tabStrip.ColorScheme.TabPanelBorder = Colors.ToolbarDarkBorder;

            // Tabs store their own colors from AddTab, so each one is updated here as well as the
            // strip's scheme.
            for (int i = 0; i < _tabStrip.Tabs.Count; i++)
            {
                _tabStrip.Tabs[i].TextColor = Colors.MainTabFore;
                _tabStrip.Tabs[i].BackColor = Colors.TopBackgroundDark;
                _tabStrip.Tabs[i].BackColor2 = Colors.TopBackgroundLight;
            }

            _scopeHost.BackColor = Colors.MainTabSelected2;

            if (_scopeContainerView != null)
            {
                _scopeContainerView.RefreshColorScheme();
            }

            _tabStrip.ResumeLayout(false);

            UpdateContent();
          
        }

        #endregion

        #region Commands

        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);
            if( source is SetEnvironmentLockStateCommand)
            {
                // The canvas takes focus-less mode for every lock state except Unlocked.
                oCanvas.FocusLessState = ((source as SetEnvironmentLockStateCommand).LockState == EnvironmentLockState.Unlocked) ? false : true;
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// Draws only the frame, and only while the tab strip is visible; the base paint is not
        /// called and the background is never erased, so the uncovered area shows what the frame
        /// and children draw.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_tabStrip == null || !_tabStrip.Visible) return;
            _frame.DrawFrame(e.Graphics);
        }

        /// <summary>
        /// Empty on purpose for the Opaque style: painting the background here would draw over the
        /// area that OnPaint and the children cover.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
           
        }
        /// <summary>
        /// Stacks the children top to bottom: tab strip, scope bar, then the canvas inset by a 9
        /// pixel margin when tabs are visible (0 otherwise); the frame is then fitted to the
        /// canvas. For a 1000 x 700 view with a 25 pixel strip and a 60 pixel scope bar, the canvas
        /// gets size 983 x 598 at (9, 94).
        /// </summary>
        internal void UpdateContent()
        {
            SuspendLayout();

            try
            {
                int tabHeight = 0;
                int canvasTop = 0;
                int scopeMargin = 0;
                if (_tabStrip != null && _tabStrip.Visible)
                {
                    _tabStrip.SuspendLayout();
                    _tabStrip.Location = Point.Empty;
                    _tabStrip.Size = new Size(Width, _tabStrip.Height);
                    // The tab strip is stretched to the view width at the origin, keeping its own
                    // height.
                    _tabStrip.Visible = true;
                    _tabStrip.ResumeLayout(false);
                    scopeMargin = 9;
                    tabHeight = _tabStrip.Height;
                    canvasTop = _tabStrip.Bottom;
                }

                int scopeTop = canvasTop; // scope margin is set later

                int scopeHeight = 0;
                if (_scopeHost != null && _scopeContainerView != null)
                {
                    // The scope bar is shown only when a scope view exists and the first context
                    // document is a SheetDocument.
                    bool showScope = _prismdocument != null && !_prismdocument.ContextDocuments.IsEmpty && _prismdocument.ContextDocuments[0] is SheetDocument;
                    if (showScope)
                    {
                        _scopeHost.Location = new System.Drawing.Point(0, scopeTop);
                        _scopeHost.Width = Width;
                        //Measure control to prevent window filling out as we have no bottom anchoring
                        var control = new ScopeContainerView(GetEnvironment());
                        control.Model = _scopeContainerView.Model;
                        control.Width = _scopeHost.Width;
                        control.Measure(new System.Windows.Size(_scopeHost.Width, 500));
                        // DesiredSize is in 96 DPI units and is scaled to pixels and rounded up; a
                        // desired height of 40 at 144 DPI gives 60 pixels.
                        scopeHeight = (int)System.Math.Ceiling(control.DesiredSize.Height * (Prism.Runtime.Common.Win32.Win32GDI.GetVerticalDpi() / 96.0));
                        control.Model = null;
                        _scopeHost.Height = scopeHeight;
                        scopeTop += scopeHeight;
                        // The hosted view is invalidated and laid out after the host height
                        // changes; an exception thrown by UpdateLayout is caught and discarded.
                        _scopeContainerView.InvalidateVisual();
                        try
                        {
                            _scopeContainerView.UpdateLayout();
                        }
                        catch
                        {
                        }
                    }
                    _scopeHost.Visible = showScope;
                }

                scopeTop += scopeMargin;

                if (oCanvas != null)
                {
                    // Width is the view width minus both margins plus one; height also subtracts
                    // the tab strip and scope bar. The location and size are written only when
                    // this size differs from the current one.
                    var size = new Size(Width - scopeMargin * 2 + 1, Height - scopeMargin * 2 - tabHeight - scopeHeight + 1);
                    if (oCanvas.Size != size)
                    {
                        oCanvas.SuspendLayout();
                        oCanvas.Location = new Point(scopeMargin, scopeTop);
                        oCanvas.Size = size;
                        oCanvas.ResumeLayout(false);
                    }
                }
                if (_frame != null && _tabStrip!=null && _tabStrip.Visible)
                {
                    // The frame is recalculated only while tabs are visible, matching OnPaint,
                    // which draws it only then.
                    _frame.Recalculate(oCanvas.Bounds);
                }
            }
            finally
            {
                // Layout is resumed with a pending layout performed even if measuring the scope
                // bar throws.
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// Returns at once when position and size are unchanged. Otherwise form redraw is suspended
        /// while the bounds are applied and the children relaid out, then everything is invalidated
        /// and redraw resumed in the finally block.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (x == Left && y == Top && Width == width && height == Height) return ;
            Form f = null;
            try
            {
                f = FindForm();
                if (f != null)
                {
                    Hwnds.SuspendRedraw(f, false);
                }
                base.SetBoundsCore(x, y, width, height, specified);
                UpdateContent();
            }
            finally
            {
                Invalidate(true);
                if (f != null)
                {
                    Hwnds.ResumeRedraw(f, true);
                }
            }
        }


        protected override void WndProc(ref Message m)
        {
            // The erase message is answered with zero and not passed to the base window procedure,
            // so Windows does no default erase; OnPaint and the children paint the whole area.
            if (m.Msg == 0x0014) // WM_ERASEBKGND
            {
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
        #endregion
    }
}
