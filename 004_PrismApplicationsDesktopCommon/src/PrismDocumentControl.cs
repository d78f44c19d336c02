/*
 * Hosts a single document view inside a Windows Forms control. The view sits under a DotNetBar
 * toolbar and context menu bar, and a MainView fills the rest of the area. The constructor builds
 * the bars. LoadWindow must then be called with a host Environment; it creates the MainView,
 * ViewHandler and MenuTranslator and wires the menu items to commands, and until then opening,
 * closing and the view-related properties do nothing. OpenPrismDocument runs an asynchronous open
 * command whose completion records the URI, and ClosePrismDocument runs a close command without
 * saving. WndProc swallows input while the environment's waiting handler is installed, and ignores
 * deactivation while popups are registered as sub-windows.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using Prism.Applications.Desktop.Common.AppWindow;
using Prism.Applications.Desktop.Common.AppWindow.MainView;
using Prism.Applications.Desktop.Common.AppWindow.Menus;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.Hints;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Drawing.Window;
using Prism.Runtime.Common.Resources.Branding;
using Environment = Prism.Runtime.AES.Host.Environment;

#endregion Using Directives

namespace Prism.Applications.Desktop.Common
{
    #region PrismDocumentControl
    /// <summary>
    /// This class represents the Window which holds a complete Information Sharing PrismDocumentControl.
    /// </summary>
    public class PrismDocumentControl : Control,
                                        IDNBHostEnvironmentWindow
    {
        #region Constructor

        /// <summary>
        /// Creates a new <see cref="PrismDocumentControl"/> instance.
        /// </summary>
        public PrismDocumentControl()
        {
            // Repaints the whole control on every resize, so drawing that depends on the width is
            // not left stale after resizing.
            SetStyle( ControlStyles.ResizeRedraw, true );
            SetStyle( ControlStyles.ContainerControl, true );
            SetStyle( ControlStyles.SupportsTransparentBackColor, false );
            // OptimizedDoubleBuffer together with DoubleBuffered below draws through an off-screen
            // buffer to avoid flicker when the toolbar and view repaint.
            SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
            // The control itself is not selectable; focus is meant to land on the docked children
            // rather than on this container.
            SetStyle( ControlStyles.Selectable, false );
            DoubleBuffered = true;
            // Runs last so the bars and items are built only after the control styles above are in
            // place.
            InitializeComponent();
        }

        #endregion Constructor

        #region Fields

        /// <summary>
        /// Holds the URI of the last open that completed without abort or error. ClosePrismDocument
        /// clears it, so it stays null while a new open is still running.
        /// </summary>
        private string _psmUri;
        /// <summary>
        /// The open command currently in flight, or null when none is pending. The completion
        /// handler in OpenPrismDocument clears it, and the disposal timer reads it to decide
        /// whether to cancel or to close the environment.
        /// </summary>
        private OpenPrismDocumentCommand _openCommand;

        /// <summary>
        /// The Host Environment for this Window.
        /// </summary>
        private Environment _env = null;

        #region Registered SubWindows
        /// <summary>
        /// Indicates whether a sub-window is currently being registered.
        /// </summary>
        private bool _isRegisteringSubWindow;
        /// <summary>
        /// Sub-windows registered with this window, keyed by their hash code.
        /// </summary>
        private Dictionary<int, object> _registeredSubWindows 
            = new Dictionary<int, object>();
        #endregion Registered SubWindows

        /// <summary>
        /// Created in LoadWindow and released in Dispose(true); null before loading, so the
        /// interface properties that expose it return null until then.
        /// </summary>
        private ViewHandler _viewHandler;
        private Taskpane _taskpane;
        private MainView _mainview;
        /// <summary>
        /// Built in LoadWindow from this window. It turns toolbar and context-menu items into
        /// command handlers and also serves as the context menu host.
        /// </summary>
        private MenuTranslator _menuTranslator;
        /// <summary>
        /// Created in InitializeComponent with the components container; it docks the toolbar on
        /// _topDocksite and dispatches the shortcut keys listed there.
        /// </summary>
        private DotNetBarManager _manager;
        private System.ComponentModel.IContainer components;

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised by Close after the control has been hidden and disposed.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Raised by Activate after the control has been made visible and focused.
        /// </summary>
        public event EventHandler Activated;

        #endregion Events

        #region Overrides

        /// <summary>
        /// Overridden. Disposes contents and closes the window.
        /// </summary>
        /// <param name="disposing">Determines whether internal resources should be disposed.</param>
        protected override void Dispose(Boolean disposing)
        {
            // Release resources if disposing
            if (disposing)
            {
                // A second dispose call returns here, so the deferred close below is not scheduled
                // twice by repeated calls.
                if (IsDisposed)
                {
                    return;
                }

                // While the host environment is still open, disposal is replaced by a polling
                // close: the environment is shut down through the application and this call
                // returns early.
                if (_env != null
                    && !_env.Closed
                    && !_env.Closing)
                {
                    // Polls every 500 ms. The callback returns true only after cancelling a
                    // pending open, and false once the environment is already closed or closing,
                    // or once it has asked the application to close it.
                    TimerService.Run(
                        TimeSpan.FromMilliseconds(500),
                        delegate(object o)
                        {
                            // Re-checks the environment on each tick, because it may have been
                            // closed by other code since the timer was scheduled.
                            if (_env == null
                                || _env.Closed
                                || _env.Closing)
                            {
                                return false;
                            }
                            else
                            {
                                // A pending asynchronous open is cancelled first, so the
                                // environment is closed only after that open has been cleared out
                                // of _openCommand by its completion handler.
                                if (_openCommand != null)
                                {
                                    _openCommand.Cancel();
                                    return true;
                                }
                                else
                                {
                                    // With no open pending, the application instance closes the
                                    // environment, which is expected to lead back into this
                                    // control's teardown.
                                    ApplicationInstance.Instance.CloseEnvironment(
                                        _env);
                                    return false;
                                }
                            }
                        }
                        );
                    // Leaves without releasing the task pane, menu translator and view handler or
                    // calling base.Dispose; those steps run only when Dispose is reached with the
                    // environment already closed or closing.
                    return;
                }
                

                // Dispose other stuff
                if (_taskpane != null)
                {
                    // Each child is released and its field nulled, so a later call finds nothing
                    // left to release.
                    _taskpane.Dispose();
                    _taskpane = null;
                }

                if (_menuTranslator != null)
                {
                    // this Dispose removes all MenuItems from the system's Menu, so it must be called
                    // prior to base.Dispose (which disposes the window and its Menu).
                    _menuTranslator.Dispose();
                    _menuTranslator = null;
                }

                // Released after the menu translator; the view handler was built from this window
                // in LoadWindow.
                if (_viewHandler != null)
                {
                    _viewHandler.Dispose();
                    _viewHandler = null;
                }
            }
            // Runs for both disposing and finalizing calls, but not on the deferred path above,
            // which returned earlier.
            base.Dispose(disposing);
        }

        #endregion Overrides

        #region Exshared Variables
        /// <summary>
        /// These menu and toolbar items are created and configured in InitializeComponent. Only the
        /// items added to _toolbar or _contextMenuBars, directly or as sub-items, appear in a bar;
        /// items take part in command wiring through their GlobalName.
        /// </summary>
        ContextMenuBar _contextMenuBars;
        DevComponents.DotNetBar.ButtonItem OpenChartCustomizeWindow;
        DevComponents.DotNetBar.ButtonItem OpenChartCustomizeAxisWindow;
        DevComponents.DotNetBar.ButtonItem EditIndicatorData;
        DevComponents.DotNetBar.DockSite _topDocksite;
        DevComponents.DotNetBar.ButtonItem buttonItem24;
        DevComponents.DotNetBar.ButtonItem buttonItem25;
        DevComponents.DotNetBar.ButtonItem buttonItem26;
        DevComponents.DotNetBar.ButtonItem buttonItem163;
        ButtonItem Filter;
        ButtonItem ClearSetFilter;
        ButtonItem ApplySetFilter;
        ButtonItem Formulas;
        ButtonItem buttonItem233;
        ButtonItem buttonItem165;
        ButtonItem buttonItem164;
        ButtonItem buttonItem167;
        ButtonItem buttonItem166;
        DevComponents.DotNetBar.ButtonItem buttonItem4;
        DevComponents.DotNetBar.ButtonItem buttonItem5;
        DevComponents.DotNetBar.ButtonItem buttonItem6;
        DevComponents.DotNetBar.ButtonItem buttonItem7;
        ButtonItem buttonItem8;
        ButtonItem buttonItem9;
        ButtonItem buttonItem10;
        ButtonItem buttonItem11;
        ButtonItem buttonItem12;
        ButtonItem buttonItem13;
        DevComponents.DotNetBar.ButtonItem buttonItem15;
        DevComponents.DotNetBar.ButtonItem buttonItem17;
        DevComponents.DotNetBar.ButtonItem buttonItem18;
        DevComponents.DotNetBar.ButtonItem buttonItem19;
        DevComponents.DotNetBar.ButtonItem buttonItem20;
        DevComponents.DotNetBar.ButtonItem buttonItem21;
        DevComponents.DotNetBar.ButtonItem buttonItem23;
        DevComponents.DotNetBar.ButtonItem buttonItem28;
        DevComponents.DotNetBar.ButtonItem buttonItem29;
        DevComponents.DotNetBar.ButtonItem buttonItem30;
        DevComponents.DotNetBar.ButtonItem buttonItem32;
        DevComponents.DotNetBar.ButtonItem buttonItem42;
        DevComponents.DotNetBar.ButtonItem buttonItem44;
        DevComponents.DotNetBar.ButtonItem buttonItem45;
        ButtonItem buttonItem46;
        ButtonItem buttonItem47;
        ButtonItem buttonItem48;
        ButtonItem buttonItem49;
        ButtonItem buttonItem50;
        ButtonItem buttonItem51;
        ButtonItem buttonItem410;
        DevComponents.DotNetBar.ButtonItem buttonItem53;
        DevComponents.DotNetBar.ButtonItem buttonItem54;
        DevComponents.DotNetBar.ButtonItem buttonItem55;
        ButtonItem buttonItem56;
        ButtonItem buttonItem57;
        ButtonItem buttonItem58;
        ButtonItem buttonItem59;
        ButtonItem buttonItem60;
        ButtonItem buttonItem61;
        ButtonItem buttonItem62;
        ButtonItem buttonItem63;
        DevComponents.DotNetBar.ButtonItem buttonItem65;
        DevComponents.DotNetBar.ButtonItem buttonItem66;
        DevComponents.DotNetBar.ButtonItem buttonItem67;
        DevComponents.DotNetBar.ButtonItem buttonItem68;
        DevComponents.DotNetBar.ButtonItem buttonItem69;
        DevComponents.DotNetBar.ButtonItem buttonItem70;
        DevComponents.DotNetBar.ButtonItem buttonItem71;
        ButtonItem buttonItem72;
        ButtonItem buttonItem73;
        ButtonItem buttonItem74;
        ButtonItem buttonItem75;
        ButtonItem buttonItem77;
        ButtonItem buttonItem79;
        ButtonItem buttonItem80;
        ButtonItem buttonItem81;
        ButtonItem buttonItem82;
        ButtonItem buttonItem83;
        ButtonItem buttonItem84;
        ButtonItem buttonItem85;
        ButtonItem buttonItem86;
        ButtonItem buttonItem87;
        ButtonItem buttonItem88;
        ButtonItem buttonItem89;
        ButtonItem IntelliApp_RefreshElement;
        DevComponents.DotNetBar.ButtonItem buttonItem3;
        DevComponents.DotNetBar.LabelItem _lbl_help_quickShortcuts;
        DevComponents.DotNetBar.ButtonItem ShowPrismErrorLogs;
        DevComponents.DotNetBar.ButtonItem UpdateApplication;
        DevComponents.DotNetBar.LabelItem _lbl_help_ImporvePrism;
        DevComponents.DotNetBar.LabelItem labelItem139;
        private DevComponents.DotNetBar.ButtonItem _btn_help_reportBug;
        private DevComponents.DotNetBar.ButtonItem _btn_help_requestFeature;
        DevComponents.DotNetBar.LabelItem labelItem372;
        DevComponents.DotNetBar.LabelItem labelItem7;
        DevComponents.DotNetBar.LabelItem labelItem8;
        private DevComponents.DotNetBar.ButtonItem buttonItem90;
        private DevComponents.DotNetBar.ButtonItem buttonItem91;
        DevComponents.DotNetBar.Bar _toolbar;
        DevComponents.DotNetBar.ButtonItem buttonItem118;
        DevComponents.DotNetBar.ButtonItem buttonItem122;
        DevComponents.DotNetBar.ButtonItem buttonItem123;
        DevComponents.DotNetBar.ButtonItem buttonItem124;
        DevComponents.DotNetBar.ButtonItem buttonItem125;
        DevComponents.DotNetBar.ComboBoxItem comboBoxItem1;
        DevComponents.DotNetBar.ButtonItem buttonItem126;
        DevComponents.DotNetBar.ButtonItem buttonItem127;
        DevComponents.DotNetBar.ButtonItem buttonItem128;
        DevComponents.DotNetBar.ButtonItem buttonItem35;
        DevComponents.DotNetBar.LabelItem labelItem9;
        DevComponents.DotNetBar.ButtonItem buttonItem36;
        DevComponents.DotNetBar.ButtonItem buttonItem37;
        DevComponents.DotNetBar.ButtonItem buttonItem78;
        DevComponents.DotNetBar.LabelItem labelItem10;
        DevComponents.DotNetBar.ButtonItem buttonItem92;
        DevComponents.DotNetBar.ButtonItem buttonItem93;
        DevComponents.DotNetBar.ButtonItem buttonItem94;
        DevComponents.DotNetBar.ButtonItem buttonItem95;
        DevComponents.DotNetBar.ButtonItem buttonItem96;
        DevComponents.DotNetBar.ButtonItem buttonItem97;
        DevComponents.DotNetBar.ButtonItem buttonItem98;
        DevComponents.DotNetBar.ButtonItem buttonItem99;
        DevComponents.DotNetBar.ButtonItem buttonItem100;
        DevComponents.DotNetBar.ButtonItem buttonItem101;
        DevComponents.DotNetBar.ButtonItem buttonItem102;
        DevComponents.DotNetBar.ButtonItem buttonItem103;
        DevComponents.DotNetBar.LabelItem labelItem11;
        DevComponents.DotNetBar.ButtonItem buttonItem104;
        DevComponents.DotNetBar.ButtonItem buttonItem105;
        DevComponents.DotNetBar.ButtonItem buttonItem106;
        DevComponents.DotNetBar.LabelItem labelItem12;
        DevComponents.DotNetBar.ButtonItem buttonItem107;
        DevComponents.DotNetBar.LabelItem labelItem13;
        DevComponents.DotNetBar.ButtonItem buttonItem108;
        DevComponents.DotNetBar.ButtonItem buttonItem109;
        DevComponents.DotNetBar.ButtonItem buttonItem110;
        DevComponents.DotNetBar.LabelItem labelItem14;
        DevComponents.DotNetBar.ButtonItem buttonItem111;
        DevComponents.DotNetBar.ButtonItem buttonItem112;
        DevComponents.DotNetBar.ButtonItem buttonItem113;
        DevComponents.DotNetBar.ButtonItem buttonItem22;
        DevComponents.DotNetBar.LabelItem labelItem1;
        DevComponents.DotNetBar.ButtonItem buttonItem27;
        DevComponents.DotNetBar.ButtonItem ExcelExportWidgets;
        DevComponents.DotNetBar.ButtonItem ShowWidgetQuery;
        DevComponents.DotNetBar.LabelItem LblRangesItems;
        DevComponents.DotNetBar.ButtonItem GridElement_ExpandCollapse;
        DevComponents.DotNetBar.ButtonItem ExpandMember;
        DevComponents.DotNetBar.ButtonItem buttonItem331;
        DevComponents.DotNetBar.ButtonItem GridElement_Filter;
        DevComponents.DotNetBar.ButtonItem buttonItem14;
        DevComponents.DotNetBar.ButtonItem buttonItem33;
        DevComponents.DotNetBar.ButtonItem GridElement_SubTotals;
        DevComponents.DotNetBar.ButtonItem buttonItem41;
        DevComponents.DotNetBar.ButtonItem buttonItem43;
        DevComponents.DotNetBar.ButtonItem buttonItem52;
        DevComponents.DotNetBar.ButtonItem buttonItem64;
        DevComponents.DotNetBar.ButtonItem buttonItem76;
        DevComponents.DotNetBar.LabelItem labelItem2;
        DevComponents.DotNetBar.ButtonItem buttonItem31;
        DevComponents.DotNetBar.ButtonItem Page_MoveToNextPage;
        DevComponents.DotNetBar.ButtonItem Page_MoveToPreviousPage;
        DevComponents.DotNetBar.LabelItem labelItem3;
        DevComponents.DotNetBar.ButtonItem buttonItem34;
        DevComponents.DotNetBar.LabelItem labelItem4;
        DevComponents.DotNetBar.ButtonItem RefreshSelection;
        DevComponents.DotNetBar.ButtonItem RefreshSheet;
        DevComponents.DotNetBar.ButtonItem RefreshAllDocument;
        DevComponents.DotNetBar.LabelItem labelItem5;
        DevComponents.DotNetBar.ButtonItem buttonItem38;
        DevComponents.DotNetBar.ButtonItem buttonItem39;
        DevComponents.DotNetBar.ButtonItem buttonItem40;
        DevComponents.DotNetBar.ButtonItem InfoItem;
        DevComponents.DotNetBar.LabelItem _lblLookAndFeel;
        DevComponents.DotNetBar.LabelItem labelItem6;
        DevComponents.DotNetBar.ButtonItem buttonItem2;
        DevComponents.DotNetBar.LabelItem labelItem107;
        DevComponents.DotNetBar.ButtonItem buttonItem16;
        DevComponents.DotNetBar.ButtonItem PrintAll;
        DevComponents.DotNetBar.ButtonItem ZoomIn;
        DevComponents.DotNetBar.ButtonItem ZoomOut;
        DevComponents.DotNetBar.ComboBoxItem Page_SetZoom;
        DevComponents.DotNetBar.ButtonItem Page_AutoFitWidth;
        DevComponents.DotNetBar.ButtonItem Page_AutoFitPage;
        DevComponents.DotNetBar.ButtonItem Sheet_RefreshItem;
        DevComponents.DotNetBar.ButtonItem _btnExportToPDF;
        DevComponents.DotNetBar.ButtonItem buttonItem130;
        DevComponents.DotNetBar.ButtonItem EmptyButton;
        #endregion Exshared Variables

        #region Editor-visible Properties

        /// <summary>
        ///     Gets or sets the Toolbar visibility.
        /// </summary>
        /// <value>
        ///     Pass <see langword="true"/> to show the Toolbar; otherwise, <see langword="false"/>.
        /// </value>
        public bool ShowToolbar
        {
            get
            {
                // Reports false when the toolbar is missing as well as when it is hidden, so
                // callers cannot tell the two apart.
                return _toolbar != null && _toolbar.Visible;
            }
            set
            {
                // Setting the value with no toolbar is silently ignored rather than throwing.
                if (_toolbar == null) return;
                _toolbar.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the Canvas Scrollbars view.
        /// </summary>
        /// <value>
        /// Pass <see langword="true"/> to show the Canvas Scrollbars; otherwise, <see langword="false"/>.
        /// </value>
        public bool ShowCanvasScollbars
        {
            get
            {
                // MainView exists only after LoadWindow, so this reads false before loading
                // whatever the view would show.
                return _mainview != null && _mainview.ShowScrollbars;
            }
            set
            {
                // A value set before LoadWindow is dropped, because there is no MainView yet to
                // receive it; set it again after loading.
                if (_mainview == null) return;
                _mainview.ShowScrollbars = value;
            }
        }
        

        /// <summary>
        ///     Gets or sets the Tabs view.
        /// </summary>
        /// <value>
        ///     Pass <see langword="true"/> to show the Tabs; otherwise, <see langword="false"/>.
        /// </value>
        public bool ShowTabs
        {
            get
            {
                // Like ShowCanvasScollbars, this returns false and ignores writes until LoadWindow
                // has created the MainView.
                return _mainview != null && _mainview.ShowTabs;
            }
            set
            {
                // Writes before LoadWindow are discarded, so apply this setting only after the
                // window has loaded.
                if (_mainview == null) return;
                _mainview.ShowTabs = value;
            }
        }

        #endregion Editor-visible Properties

        #region Properties

        /// <summary>
        /// Gets the DotNetBar Manager.
        /// </summary>
        public DotNetBarManager DNBManager
        {
            // Available from construction, because InitializeComponent creates the manager in the
            // constructor.
            get { return _manager; }
        }

        /// <summary>
        /// Gets the ContextMenu's DotNetBarManager 
        /// </summary>
        public ContextMenuBar DNBContextMenus
        {
            // The context menu bar passed to MenuTranslator.CreateHandlers along with the toolbar
            // in CreateCommandsAndMenus.
            get { return _contextMenuBars; }
        }

        /// <summary>
        /// Gets the MainView window.
        /// </summary>
        public MainView View
        {
            // Null until LoadWindow; OpenPrismDocument and ClosePrismDocument read
            // View.PrismDocument only after checking that the environment exists, which LoadWindow
            // sets first.
            get { return _mainview; }
        }

        /// <summary>
        /// Indicates whether the document is loaded or not.
        /// </summary>
        public bool IsPrismDocumentLoaded
        {
            // True only when a MainView exists and holds a document; an open still running
            // asynchronously reads as false.
            get { return _mainview != null && _mainview.PrismDocument != null; }
        }

        /// <summary>
        /// The Uri of the currently loaded document.
        /// </summary>
        public string PsmUri
        {
            // Returns the URI of the last completed open, not the one being opened; during an
            // asynchronous open it is null because the open first closes the previous document.
            get { return _psmUri; }
            set
            {
                // Closes explicitly and then opens without refresh or UI handler. Assigning null
                // or an empty string therefore just closes the current document.
                ClosePrismDocument();
                OpenPrismDocument(value, false, null);
            }
        }

        /// <summary>
        /// Opens a document within this <see cref="PrismDocumentControl"/>.
        /// </summary>
        /// <param name="uri">URI to the PSM file.</param>
        /// <param name="refresh">If <see langword="true"/>, the document is refreshed.</param>
        /// <param name="uiHandler">Optional UI handler used while opening.</param>
        public void OpenPrismDocument(string uri, bool refresh, OpenPrismDocumentCommand.UIHandlerBase uiHandler)
        {
            // Every call is a no-op before LoadWindow, after disposal, or while the environment is
            // closed or closing.
            if (IsDisposed
                || _env == null
                || _env.Closed
                || _env.Closing) return;

            // close old document
            if (View.PrismDocument != null)
            {
                // An existing document is always closed first, which also clears _psmUri before
                // the new open starts.
                ClosePrismDocument();
            }

            // An empty URI stops after the close above, so passing null or "" unloads the document
            // without opening anything.
            if (String.IsNullOrEmpty(uri)) return;


            // The command comes from the environment's document template; the cast and the
            // as-conversion assume the template returns an OpenPrismDocumentCommand for this name.
            _openCommand = ((PrismDocumentTemplate)
                _env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate))).CreateCommand(
                "OpenPrismDocument") as OpenPrismDocumentCommand;
            // Runs asynchronously without syncing with the application instance, so the method
            // returns before the document is loaded and completion is observed only through
            // OnExecutionFinished.
            _openCommand.SyncWithApplicationInstance = false;
            _openCommand.Asynch = true;
            _openCommand.Uri = OpenPrismDocumentCommand.TryGetUri(uri);
            // Duplicates are allowed, so the same URI can be opened here even if it is already
            // open elsewhere in the application.
            _openCommand.AllowDuplicates = true;
            _openCommand.RefreshDocument = refresh;
            // this is important to prevent a new window being created
            _openCommand.RequestedEnvironmentType = PrismEnvironmentType.VisualizationChild;
            if (uiHandler != null)
            {
                // Without a caller-supplied handler the command keeps whatever UI handler it was
                // created with.
                _openCommand.UIHandler = uiHandler;
            }
            // Captures this command in a local so the completion handler can tell whether a newer
            // open has replaced _openCommand. For example, if open A is superseded by open B, A
            // finishing late neither sets _psmUri nor clears B from the field.
            OpenPrismDocumentCommand openCommand = _openCommand;
            _openCommand.OnExecutionFinished += delegate(ICommand source, CommandEventArgs e)
            {
                try
                {
                    // PsmUri is kept only when the open neither aborted nor failed. The finally
                    // block clears _openCommand on every outcome while it still refers to this
                    // open. This lets the disposal timer tell whether an open is still pending.
                    if (openCommand != _openCommand
                        || openCommand.ExecutionAborted
                        || openCommand.ExecutionException)
                    {
                        return;
                    }

                    // Stores the argument as given, not the Uri object produced by TryGetUri, so
                    // PsmUri returns the caller's string.
                    _psmUri = uri;
                }
                finally
                {
                    // Clears the field only if it still refers to this command, so a newer pending
                    // open stays visible to the disposal timer.
                    if (_openCommand == openCommand)
                    {
                        _openCommand = null;
                    }
                }
            };

            // Starts the open; with Asynch set this returns before completion, and the handler
            // above runs when the command finishes.
            _openCommand.Execute();
        }

        /// <summary>
        /// Closes the currently loaded document.
        /// </summary>
        public void ClosePrismDocument()
        {
            // Uses the same guards as OpenPrismDocument, so nothing is closed before LoadWindow or
            // while the environment is shutting down.
            if (IsDisposed
                || _env == null
                || _env.Closed
                || _env.Closing) return;

            // Cleared before the document check, so calling this with no document loaded still
            // resets PsmUri to null.
            _psmUri = null;

            // With no loaded document there is nothing to close, and this returns without creating
            // a command.
            if (View.PrismDocument == null) return;

            // The close command is created in the context of the loaded document itself, so it
            // acts on exactly the document shown in this control.
            ClosePrismDocumentCommand cmd = View.PrismDocument.CreateContextCommand(
                "ClosePrismDocument") as ClosePrismDocumentCommand;
            // Saving is switched off, so any unsaved changes are discarded when the document
            // closes and no save prompt is involved.
            cmd.TrySaveDocument = false;
            cmd.Execute();
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// Handles the resizing of the toolbar on the docksite.
        /// </summary>
        /// <param name="x">New x.</param>
        /// <param name="y">New y.</param>
        /// <param name="width">New width.</param>
        /// <param name="height">New height.</param>
        /// <param name="specified">Determines which aspect was specified.</param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Base bounds are applied first; the toolbar is then stretched to the new width only
            // when the size is part of the change, not on a pure move.
            base.SetBoundsCore(x, y, width, height, specified);

            if (_toolbar != null && ((specified & BoundsSpecified.Size) != 0))
            {
                // Keeps the toolbar as wide as the control; for example, a resize to 600 wide sets
                // the toolbar width to 600 while its height is unchanged.
                _toolbar.Width = width;
            }
        }

        /// <summary>
        /// Overridden. Deals with activation issues while sub-windows are open and blocks input while waiting.
        /// </summary>
        /// <param name="m">Indicates the Window message to decode.</param>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                // When this message's WParam is zero and any sub-window is registered or being
                // registered, it is answered with 1 and not passed to base, so popups do not cause
                // this control to process the deactivation.
                case 0x86:
                    // The application is being deactivated; ignore this while
                    // sub-windows are registered
                    if ((int)m.WParam == 0)
                    {
                        if (_registeredSubWindows.Count > 0 || _isRegisteringSubWindow)
                        {
                            m.Result = new IntPtr(1);
                            return;
                        }
                    }
                    break;

                // Applies the same rule as above; the WParam is compared as an IntPtr here instead
                // of being cast to int.
                case 0x06:
                    // same as above (for the Keyboard this time)
                    if ((m.WParam) == (IntPtr)0)
                    {
                        if (_registeredSubWindows.Count > 0 || _isRegisteringSubWindow)
                        {
                            m.Result = new IntPtr(1);
                            return;
                        }
                    }
                    break;

                case 0x84: // NCHITTEST
                    // While the environment's waiting handler is installed, every hit test is
                    // answered as client area and kept from base processing.
                    if (_env != null && _env.WaitingHandler.Installed)
                    {
                        m.Result = (IntPtr)1; // HTCLIENT
                        return;
                    }
                    break;

                // disable all messages that are not useful during waiting state
                case 0x0200:
                case 0x00A0:
                case 0x0209:
                case 0x0207:
                case 0x0208:
                case 0x0203:
                case 0x0201:
                case 0x0202:
                case 0x0206:
                case 0x0204:
                case 0x0205:
                case 0x00A6:
                case 0x00A4:
                case 0x00A5:
                case 0x02a0:
                case 0x00A8:
                case 0x00A7:
                case 0x00A9:
                case 0x00A2:
                case 0x00A1:
                case 0x00A3:
                case 0x020A:
                case 0x0100:
                case 0x0101:
                    // process these case messages
                    if (_env != null && _env.WaitingHandler.Installed)
                    {
                        // Returning without calling base drops the message, so while waiting none
                        // of the listed mouse and keyboard messages addressed to this control are
                        // handled; when no waiting handler is installed they fall through to base.
                        return;
                    }
                    break;

                // Only the close command is blocked while waiting; other system commands and every
                // system command outside the waiting state go to base as usual.
                case 0x0112:
                    // SC_CLOSE
                    if (_env != null && _env.WaitingHandler.Installed
                        && (int)m.WParam == 0xF060)
                    {
                        m.Result = new IntPtr(1);
                        return;
                    }
                    break;
            }

            // Every message not consumed by one of the cases above reaches the default Control
            // handling.
            base.WndProc(ref m);
        }

        #endregion


        #region Initialization

        /// <summary>
        /// Attached to the toolbar's PreRender in InitializeComponent; cancelling the event skips
        /// DotNetBar's own drawing, so the toolbar's look comes entirely from WindowRenderer.
        /// </summary>
        private void Bar_PreRender(object sender, RenderBarEventArgs e)
        {
            e.Cancel = true;
            WindowRenderer.RenderToolbar(e);
        }

        private void CreateCommandsAndMenus()
        {
            // Requires _menuTranslator, so this may run only after LoadWindow has created it; both
            // the toolbar and the context menu bar get handlers from it.
            _menuTranslator.CreateHandlers(_toolbar);
            _menuTranslator.CreateHandlers(_contextMenuBars);
		}

        /// <summary>
        /// Uses _mainview directly before the null checks further down, so it may be called only
        /// after LoadWindow has created the MainView.
        /// </summary>
        private void RefreshColorScheme()
        {
            _topDocksite.BackColor = Colors.TopBackgroundDark;
            _topDocksite.BackColor2 = Colors.TopBackgroundDark;
            _mainview.RefreshColorScheme();
            BackColor = Colors.TopBackgroundDark;
            // propagate to MainView
            if (_mainview != null)
                _mainview.RefreshColorScheme();
            if (_taskpane != null)
                _taskpane.RefreshColorScheme();

            // Forces an immediate repaint so the new colours show without waiting for the next
            // invalidation.
            Refresh();
        }

        /// <summary>
        /// Builds the DotNetBar manager, the top dock site, the toolbar and the context menu bar,
        /// then configures every menu item. Layout is suspended and the bars are held in
        /// BeginInit/EndInit while properties are set. The two print buttons on the toolbar share
        /// the PrintAll name and differ only in Tag, "1" on Print and "0" on Print Preview. The
        /// manager is given a fixed list of shortcut keys to dispatch, and the toolbar's PreRender
        /// is routed to Bar_PreRender. The control's Name is set to "ViewerWindow", not the class
        /// name.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrismDocumentControl));
            this._manager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
            this._topDocksite = new DevComponents.DotNetBar.DockSite();
            this._toolbar = new DevComponents.DotNetBar.Bar();
            this._btnExportToPDF = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem118 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem122 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem123 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem124 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem125 = new DevComponents.DotNetBar.ButtonItem();
            this.comboBoxItem1 = new DevComponents.DotNetBar.ComboBoxItem();
            this.buttonItem126 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem127 = new DevComponents.DotNetBar.ButtonItem();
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
            this.labelItem6 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem107 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem16 = new DevComponents.DotNetBar.ButtonItem();
            this.PrintAll = new DevComponents.DotNetBar.ButtonItem();
            this.ZoomIn = new DevComponents.DotNetBar.ButtonItem();
            this.ZoomOut = new DevComponents.DotNetBar.ButtonItem();
            this.Page_SetZoom = new DevComponents.DotNetBar.ComboBoxItem();
            this.Page_AutoFitWidth = new DevComponents.DotNetBar.ButtonItem();
            this.Page_AutoFitPage = new DevComponents.DotNetBar.ButtonItem();
            this.Sheet_RefreshItem = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem130 = new DevComponents.DotNetBar.ButtonItem();
            this._topDocksite.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._toolbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._contextMenuBars)).BeginInit();
            this.SuspendLayout();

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
            this._manager.ParentUserControl = this;
            this._manager.RightDockSite = null;
            this._manager.ShowCustomizeContextMenu = false;
            this._manager.ShowShortcutKeysInToolTips = true;
            this._manager.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._manager.ToolbarTopDockSite = this._topDocksite;
            this._manager.TopDockSite = null;
            this._manager.UseGlobalColorScheme = true;

            this._topDocksite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this._topDocksite.Controls.Add(this._toolbar);
            this._topDocksite.Controls.Add(this._contextMenuBars);
            this._topDocksite.Dock = System.Windows.Forms.DockStyle.Top;
            this._topDocksite.Location = new System.Drawing.Point(0, 0);
            this._topDocksite.Name = "_topDocksite";
            this._topDocksite.Size = new System.Drawing.Size(787, 52);
            this._topDocksite.TabIndex = 11;
            this._topDocksite.TabStop = false;

            this._toolbar.AccessibleDescription = "DotNetBar Bar (_toolbar)";
            this._toolbar.AccessibleName = "DotNetBar Bar";
            this._toolbar.AccessibleRole = System.Windows.Forms.AccessibleRole.MenuBar;
            this._toolbar.DockOffset = 77;
            this._toolbar.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this._toolbar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem122,
                this.buttonItem123,
                this._btnExportToPDF,
                this.buttonItem124,
                this.buttonItem125,
                this.comboBoxItem1,
                this.buttonItem126,
                this.buttonItem127,
                this.buttonItem128,
                this.buttonItem35,
                this.buttonItem118});
            this._toolbar.Location = new System.Drawing.Point(0, 0);
            this._toolbar.MenuBar = true;
            this._toolbar.Name = "_toolbar";
            this._toolbar.PaddingBottom = 6;
            this._toolbar.PaddingTop = 6;
            this._toolbar.PaddingLeft = 8;
            this._toolbar.Size = new System.Drawing.Size(787, 26);
            this._toolbar.Stretch = true;
            this._toolbar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._toolbar.TabIndex = 18;
            this._toolbar.TabStop = false;
            this._toolbar.Text = "bar1";
            this._toolbar.PreRender += new DevComponents.DotNetBar.RenderBarEventHandler(this.Bar_PreRender);

            this._btnExportToPDF.GlobalName = "PDOC_ExportToPDF";
            this._btnExportToPDF.ImagePaddingHorizontal = 8;
            this._btnExportToPDF.Name = "_btnExportToPDF";
            this._btnExportToPDF.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.pdf;
            this._btnExportToPDF.Text = "&Export to PDF";
            this._btnExportToPDF.Tooltip = "Export your document to PDF format.";

            this.buttonItem118.BeginGroup = true;
            this.buttonItem118.GlobalItem = false;
            this.buttonItem118.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.information;
            this.buttonItem118.GlobalName = "ShowAboutPrismForm";
            this.buttonItem118.ImagePaddingHorizontal = 8;
            this.buttonItem118.Name = "buttonItem118";
            this.buttonItem118.Text = "About";
            this.buttonItem118.Tooltip = BrandStringFormatter.Convert(new string[] { "About {0}", Brand.Brand_prism });

            this.buttonItem122.GlobalItem = false;
            this.buttonItem122.GlobalName = "PrintAll";
            this.buttonItem122.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.printer;
            this.buttonItem122.ImagePaddingHorizontal = 8;
            this.buttonItem122.Name = "buttonItem122";
            this.buttonItem122.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlP);
            this.buttonItem122.Tag = "1";
            this.buttonItem122.Text = "Print";
            this.buttonItem122.Tooltip = "Print Document.";

            this.buttonItem123.GlobalItem = false;
            this.buttonItem123.GlobalName = "PrintAll";
            this.buttonItem123.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.print_preview2;
            this.buttonItem123.ImagePaddingHorizontal = 8;
            this.buttonItem123.Name = "buttonItem123";
            this.buttonItem123.Tag = "0";
            this.buttonItem123.Text = "Print Pr&eview";
            this.buttonItem123.Tooltip = "Print Preview.";

            this.buttonItem124.BeginGroup = true;
            this.buttonItem124.GlobalName = "ZoomIn";
            this.buttonItem124.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.magnifier_zoom_in;
            this.buttonItem124.ImagePaddingHorizontal = 8;
            this.buttonItem124.Name = "buttonItem124";
            this.buttonItem124.Text = "Zoom In";
            this.buttonItem124.Tooltip = "Zoom In";

            this.buttonItem125.GlobalName = "ZoomOut";
            this.buttonItem125.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.magifier_zoom_out;
            this.buttonItem125.ImagePaddingHorizontal = 8;
            this.buttonItem125.Name = "buttonItem125";
            this.buttonItem125.Text = "Zoom Out";
            this.buttonItem125.Tooltip = "Zoom Out";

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

            this.buttonItem126.GlobalName = "Page_AutoFitWidth";
            this.buttonItem126.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem126.Image")));
            this.buttonItem126.ImagePaddingHorizontal = 8;
            this.buttonItem126.Name = "buttonItem126";
            this.buttonItem126.Text = "Page &Width";
            this.buttonItem126.Tooltip = "Zoom to see the entire width of the page.";

            this.buttonItem127.GlobalName = "Page_AutoFitPage";
            this.buttonItem127.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem127.Image")));
            this.buttonItem127.ImagePaddingHorizontal = 8;
            this.buttonItem127.Name = "buttonItem127";
            this.buttonItem127.Text = "Whole P&age";
            this.buttonItem127.Tooltip = "Zoom to see entire page.";

            this.buttonItem128.BeginGroup = true;
            this.buttonItem128.GlobalItem = false;
            this.buttonItem128.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.RefreshMenuItem";
            this.buttonItem128.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.arrow_refresh;
            this.buttonItem128.ImagePaddingHorizontal = 8;
            this.buttonItem128.Name = "buttonItem128";
            this.buttonItem128.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F5);
            this.buttonItem128.Text = "Refresh Data";
            this.buttonItem128.Tooltip = "Click to <b>Refresh</b> selection or <b>Expand</b> to  select <b>custom refresh</b>";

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

            this.labelItem9.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem9.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem9.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem9.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem9.Name = "labelItem9";
            this.labelItem9.PaddingBottom = 1;
            this.labelItem9.PaddingLeft = 10;
            this.labelItem9.PaddingTop = 1;
            this.labelItem9.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem9.Text = "Widgets";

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

            this.buttonItem37.GlobalName = "ExcelExportWidgets";
            this.buttonItem37.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem37.Image")));
            this.buttonItem37.ImagePaddingHorizontal = 8;
            this.buttonItem37.Name = "buttonItem37";
            this.buttonItem37.Text = "Export To Excel";

            this.buttonItem78.GlobalName = "ShowWidgetQuery";
            this.buttonItem78.ImagePaddingHorizontal = 8;
            this.buttonItem78.Name = "buttonItem78";
            this.buttonItem78.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlQ);
            this.buttonItem78.Text = "ShowWidgetQuery";

            this.labelItem10.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem10.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem10.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem10.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem10.Name = "labelItem10";
            this.labelItem10.PaddingBottom = 1;
            this.labelItem10.PaddingLeft = 10;
            this.labelItem10.PaddingTop = 1;
            this.labelItem10.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem10.Text = "Ranges Items";

            this.buttonItem92.GlobalName = "GridElement_ExpandCollapse";
            this.buttonItem92.ImagePaddingHorizontal = 8;
            this.buttonItem92.Name = "buttonItem92";
            this.buttonItem92.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem93,
                this.buttonItem94});
            this.buttonItem92.Text = "E&xpand/Collapse";

            this.buttonItem93.GlobalName = "ExpandMember";
            this.buttonItem93.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem93.Image")));
            this.buttonItem93.ImagePaddingHorizontal = 8;
            this.buttonItem93.Name = "buttonItem93";
            this.buttonItem93.Text = "E&xpand";

            this.buttonItem94.GlobalName = "CollapseMember";
            this.buttonItem94.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem94.Image")));
            this.buttonItem94.ImagePaddingHorizontal = 8;
            this.buttonItem94.Name = "buttonItem94";
            this.buttonItem94.Text = "&Collapse";

            this.buttonItem95.GlobalName = "GridElement_Filter";
            this.buttonItem95.ImagePaddingHorizontal = 8;
            this.buttonItem95.Name = "buttonItem95";
            this.buttonItem95.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem96,
                this.buttonItem97});
            this.buttonItem95.Text = "&Filter";

            this.buttonItem96.GlobalName = "ClearSetFilter";
            this.buttonItem96.ImagePaddingHorizontal = 8;
            this.buttonItem96.Name = "buttonItem96";
            this.buttonItem96.Text = "&Clear Filter";

            this.buttonItem97.BeginGroup = true;
            this.buttonItem97.GlobalName = "ApplySetFilter";
            this.buttonItem97.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.set_small;
            this.buttonItem97.ImagePaddingHorizontal = 8;
            this.buttonItem97.Name = "buttonItem97";
            this.buttonItem97.Text = "Apply &New Filter...";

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

            this.buttonItem99.GlobalItem = false;
            this.buttonItem99.GlobalName = "TotalSum";
            this.buttonItem99.ImagePaddingHorizontal = 8;
            this.buttonItem99.Name = "buttonItem99";
            this.buttonItem99.Text = "&Sum";

            this.buttonItem100.GlobalItem = false;
            this.buttonItem100.GlobalName = "TotalAverage";
            this.buttonItem100.ImagePaddingHorizontal = 8;
            this.buttonItem100.Name = "buttonItem100";
            this.buttonItem100.Text = "&Average";

            this.buttonItem101.GlobalItem = false;
            this.buttonItem101.GlobalName = "TotalCount";
            this.buttonItem101.ImagePaddingHorizontal = 8;
            this.buttonItem101.Name = "buttonItem101";
            this.buttonItem101.Text = "&Count";

            this.buttonItem102.GlobalItem = false;
            this.buttonItem102.GlobalName = "TotalMax";
            this.buttonItem102.ImagePaddingHorizontal = 8;
            this.buttonItem102.Name = "buttonItem102";
            this.buttonItem102.Text = "&Max";

            this.buttonItem103.GlobalItem = false;
            this.buttonItem103.GlobalName = "TotalMin";
            this.buttonItem103.ImagePaddingHorizontal = 8;
            this.buttonItem103.Name = "buttonItem103";
            this.buttonItem103.Text = "M&in";

            this.labelItem11.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem11.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem11.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem11.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem11.Name = "labelItem11";
            this.labelItem11.PaddingBottom = 1;
            this.labelItem11.PaddingLeft = 10;
            this.labelItem11.PaddingTop = 1;
            this.labelItem11.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem11.Text = "Desktop";

            this.buttonItem104.BeginGroup = true;
            this.buttonItem104.ImagePaddingHorizontal = 8;
            this.buttonItem104.Name = "buttonItem104";
            this.buttonItem104.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem105,
                this.buttonItem106});
            this.buttonItem104.Text = "<b>Environment View</b> Commands";

            this.buttonItem105.GlobalName = "Page_MoveToNextPage";
            this.buttonItem105.ImagePaddingHorizontal = 8;
            this.buttonItem105.Name = "buttonItem105";
            this.buttonItem105.Text = "(HIDDEN) move to next page";

            this.buttonItem106.GlobalName = "Page_MoveToPreviousPage";
            this.buttonItem106.ImagePaddingHorizontal = 8;
            this.buttonItem106.Name = "buttonItem106";
            this.buttonItem106.Text = "(HIDDEN) move to previous page";

            this.labelItem12.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem12.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem12.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem12.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem12.Name = "labelItem12";
            this.labelItem12.PaddingBottom = 1;
            this.labelItem12.PaddingLeft = 10;
            this.labelItem12.PaddingTop = 1;
            this.labelItem12.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem12.Text = "Misc";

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

            this.labelItem13.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem13.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem13.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem13.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem13.Name = "labelItem13";
            this.labelItem13.PaddingBottom = 1;
            this.labelItem13.PaddingLeft = 10;
            this.labelItem13.PaddingTop = 1;
            this.labelItem13.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem13.Text = "Refresh";

            this.buttonItem108.Enabled = false;
            this.buttonItem108.GlobalName = "Sheet_RefreshWidgets";
            this.buttonItem108.ImagePaddingHorizontal = 8;
            this.buttonItem108.Name = "buttonItem108";
            this.buttonItem108.Text = "Refresh Selected Widgets";
            this.buttonItem108.Tooltip = "<b>Refresh</b> data.";
            this.buttonItem108.Visible = false;

            this.buttonItem109.GlobalName = "Sheet_Refresh";
            this.buttonItem109.ImagePaddingHorizontal = 8;
            this.buttonItem109.Name = "buttonItem109";
            this.buttonItem109.Text = "Refresh <b>&Sheet</b>";
            this.buttonItem109.Tooltip = "Refresh active sheet.";

            this.buttonItem110.Enabled = false;
            this.buttonItem110.ImagePaddingHorizontal = 8;
            this.buttonItem110.Name = "buttonItem110";
            this.buttonItem110.Text = "Refresh <b>&All Sheets</b>";
            this.buttonItem110.Tooltip = "Refresh entire document.";
            this.buttonItem110.Visible = false;

            this.labelItem14.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem14.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem14.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem14.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem14.Name = "labelItem14";
            this.labelItem14.PaddingBottom = 1;
            this.labelItem14.PaddingLeft = 10;
            this.labelItem14.PaddingTop = 1;
            this.labelItem14.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem14.Text = "Data Sources";

            this.buttonItem111.ImagePaddingHorizontal = 8;
            this.buttonItem111.Name = "buttonItem111";
            this.buttonItem111.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem112,
                this.buttonItem113});
            this.buttonItem111.Text = "<b>Data</b> Commands";

            this.buttonItem112.Enabled = false;
            this.buttonItem112.GlobalName = "Sheet_RefreshWidgets";
            this.buttonItem112.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem112.Image")));
            this.buttonItem112.ImagePaddingHorizontal = 8;
            this.buttonItem112.Name = "buttonItem112";
            this.buttonItem112.Text = "Refresh Selected Widgets";
            this.buttonItem112.Tooltip = "<b>Refresh</b> data.";

            this.buttonItem113.GlobalName = "WGT_RSELECTION";
            this.buttonItem113.ImagePaddingHorizontal = 8;
            this.buttonItem113.Name = "buttonItem113";
            this.buttonItem113.Text = "Reset Selection";
            this.buttonItem113.Tooltip = "<b>Reset</b> the current Widget selection.";

            this._contextMenuBars.DockLine = 1;
            this._contextMenuBars.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this._contextMenuBars.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.EmptyButton});
            this._contextMenuBars.Location = new System.Drawing.Point(0, 27);
            this._contextMenuBars.Name = "_contextMenuBars";
            this._contextMenuBars.Size = new System.Drawing.Size(75, 25);
            this._contextMenuBars.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._contextMenuBars.TabIndex = 17;
            this._contextMenuBars.TabStop = false;

            this.EmptyButton.AutoExpandOnClick = true;
            this.EmptyButton.ImagePaddingHorizontal = 8;
            this.EmptyButton.Name = "EmptyButton";
            this.EmptyButton.Text = "buttonItem78";

            this.labelItem372.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem372.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem372.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem372.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem372.Name = "labelItem372";
            this.labelItem372.PaddingBottom = 1;
            this.labelItem372.PaddingLeft = 10;
            this.labelItem372.PaddingTop = 1;
            this.labelItem372.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem372.Text = "Dimension";

            this.buttonItem163.GlobalItem = false;
            this.buttonItem163.GlobalName = "SortMenu";
            this.buttonItem163.ImagePaddingHorizontal = 8;
            this.buttonItem163.Name = "buttonItem163";
            this.buttonItem163.Text = "&Sort";

            this.Filter.GlobalItem = false;
            this.Filter.GlobalName = "Filter";
            this.Filter.ImagePaddingHorizontal = 8;
            this.Filter.Name = "Filter";
            this.Filter.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.ClearSetFilter,
                this.ApplySetFilter});
            this.Filter.Text = "&Filter";

            this.ClearSetFilter.GlobalItem = false;
            this.ClearSetFilter.GlobalName = "ClearSetFilter";
            this.ClearSetFilter.ImagePaddingHorizontal = 8;
            this.ClearSetFilter.Name = "ClearSetFilter";
            this.ClearSetFilter.Text = "&Clear Filter";

            this.ApplySetFilter.BeginGroup = true;
            this.ApplySetFilter.GlobalItem = false;
            this.ApplySetFilter.GlobalName = "ApplySetFilter";
            this.ApplySetFilter.Image = ((System.Drawing.Image)(resources.GetObject("ApplySetFilter.Image")));
            this.ApplySetFilter.ImagePaddingHorizontal = 8;
            this.ApplySetFilter.Name = "ApplySetFilter";
            this.ApplySetFilter.Text = "Apply &New Filter...";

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

            this.buttonItem233.GlobalItem = false;
            this.buttonItem233.GlobalName = "TotalSum";
            this.buttonItem233.ImagePaddingHorizontal = 8;
            this.buttonItem233.Name = "buttonItem233";
            this.buttonItem233.Text = "&Sum";

            this.buttonItem165.GlobalItem = false;
            this.buttonItem165.GlobalName = "TotalAverage";
            this.buttonItem165.ImagePaddingHorizontal = 8;
            this.buttonItem165.Name = "buttonItem165";
            this.buttonItem165.Text = "&Average";

            this.buttonItem164.GlobalItem = false;
            this.buttonItem164.GlobalName = "TotalCount";
            this.buttonItem164.ImagePaddingHorizontal = 8;
            this.buttonItem164.Name = "buttonItem164";
            this.buttonItem164.Text = "&Count";

            this.buttonItem167.GlobalItem = false;
            this.buttonItem167.GlobalName = "TotalMax";
            this.buttonItem167.ImagePaddingHorizontal = 8;
            this.buttonItem167.Name = "buttonItem167";
            this.buttonItem167.Text = "&Max";

            this.buttonItem166.GlobalItem = false;
            this.buttonItem166.GlobalName = "TotalMin";
            this.buttonItem166.ImagePaddingHorizontal = 8;
            this.buttonItem166.Name = "buttonItem166";
            this.buttonItem166.Text = "M&in";

            this.labelItem7.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem7.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem7.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem7.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem7.Name = "labelItem7";
            this.labelItem7.PaddingBottom = 1;
            this.labelItem7.PaddingLeft = 10;
            this.labelItem7.PaddingTop = 1;
            this.labelItem7.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem7.Text = "Dimension";

            this.buttonItem42.GlobalItem = false;
            this.buttonItem42.GlobalName = "SortMenu";
            this.buttonItem42.ImagePaddingHorizontal = 8;
            this.buttonItem42.Name = "buttonItem42";
            this.buttonItem42.Text = "&Sort";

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

            this.buttonItem47.GlobalItem = false;
            this.buttonItem47.GlobalName = "TotalSum";
            this.buttonItem47.ImagePaddingHorizontal = 8;
            this.buttonItem47.Name = "buttonItem47";
            this.buttonItem47.Text = "&Sum";

            this.buttonItem48.GlobalItem = false;
            this.buttonItem48.GlobalName = "TotalAverage";
            this.buttonItem48.ImagePaddingHorizontal = 8;
            this.buttonItem48.Name = "buttonItem48";
            this.buttonItem48.Text = "&Average";

            this.buttonItem49.GlobalItem = false;
            this.buttonItem49.GlobalName = "TotalCount";
            this.buttonItem49.ImagePaddingHorizontal = 8;
            this.buttonItem49.Name = "buttonItem49";
            this.buttonItem49.Text = "&Count";

            this.buttonItem50.GlobalItem = false;
            this.buttonItem50.GlobalName = "TotalMax";
            this.buttonItem50.ImagePaddingHorizontal = 8;
            this.buttonItem50.Name = "buttonItem50";
            this.buttonItem50.Text = "&Max";

            this.buttonItem51.GlobalItem = false;
            this.buttonItem51.GlobalName = "TotalMin";
            this.buttonItem51.ImagePaddingHorizontal = 8;
            this.buttonItem51.Name = "buttonItem51";
            this.buttonItem51.Text = "M&in";

            this.labelItem8.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem8.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem8.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem8.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem8.Name = "labelItem8";
            this.labelItem8.PaddingBottom = 1;
            this.labelItem8.PaddingLeft = 10;
            this.labelItem8.PaddingTop = 1;
            this.labelItem8.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem8.Text = "Data";

            this.buttonItem77.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem77.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem77.Image")));
            this.buttonItem77.ImagePaddingHorizontal = 8;
            this.buttonItem77.Name = "buttonItem77";
            this.buttonItem77.Text = "&Refresh Data";
            this.buttonItem77.Tooltip = "<b>Refresh</b> data.";

            this.buttonItem3.BeginGroup = true;
            this.buttonItem3.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem3.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem3.Image")));
            this.buttonItem3.ImagePaddingHorizontal = 8;
            this.buttonItem3.Name = "buttonItem3";
            this.buttonItem3.Text = "&Refresh Data";
            this.buttonItem3.Tooltip = "<b>Refresh</b> data.";

            this.buttonItem4.BeginGroup = true;
            this.buttonItem4.GlobalItem = false;
            this.buttonItem4.GlobalName = "SortMenu";
            this.buttonItem4.ImagePaddingHorizontal = 8;
            this.buttonItem4.Name = "buttonItem4";
            this.buttonItem4.Text = "&Sort";

            this.buttonItem5.GlobalItem = false;
            this.buttonItem5.GlobalName = "Filter";
            this.buttonItem5.ImagePaddingHorizontal = 8;
            this.buttonItem5.Name = "buttonItem5";
            this.buttonItem5.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem6,
                this.buttonItem7});
            this.buttonItem5.Text = "&Filter";

            this.buttonItem6.GlobalItem = false;
            this.buttonItem6.GlobalName = "ClearSetFilter";
            this.buttonItem6.ImagePaddingHorizontal = 8;
            this.buttonItem6.Name = "buttonItem6";
            this.buttonItem6.Text = "&Clear Filter";

            this.buttonItem7.BeginGroup = true;
            this.buttonItem7.GlobalItem = false;
            this.buttonItem7.GlobalName = "ApplySetFilter";
            this.buttonItem7.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem7.Image")));
            this.buttonItem7.ImagePaddingHorizontal = 8;
            this.buttonItem7.Name = "buttonItem7";
            this.buttonItem7.Text = "Apply &New Filter...";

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

            this.buttonItem9.GlobalItem = false;
            this.buttonItem9.GlobalName = "TotalSum";
            this.buttonItem9.ImagePaddingHorizontal = 8;
            this.buttonItem9.Name = "buttonItem9";
            this.buttonItem9.Text = "&Sum";

            this.buttonItem10.GlobalItem = false;
            this.buttonItem10.GlobalName = "TotalAverage";
            this.buttonItem10.ImagePaddingHorizontal = 8;
            this.buttonItem10.Name = "buttonItem10";
            this.buttonItem10.Text = "&Average";

            this.buttonItem11.GlobalItem = false;
            this.buttonItem11.GlobalName = "TotalCount";
            this.buttonItem11.ImagePaddingHorizontal = 8;
            this.buttonItem11.Name = "buttonItem11";
            this.buttonItem11.Text = "&Count";

            this.buttonItem12.GlobalItem = false;
            this.buttonItem12.GlobalName = "TotalMax";
            this.buttonItem12.ImagePaddingHorizontal = 8;
            this.buttonItem12.Name = "buttonItem12";
            this.buttonItem12.Text = "&Max";

            this.buttonItem13.GlobalItem = false;
            this.buttonItem13.GlobalName = "TotalMin";
            this.buttonItem13.ImagePaddingHorizontal = 8;
            this.buttonItem13.Name = "buttonItem13";
            this.buttonItem13.Text = "M&in";

            this.buttonItem15.BeginGroup = true;
            this.buttonItem15.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem15.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem15.Image")));
            this.buttonItem15.ImagePaddingHorizontal = 8;
            this.buttonItem15.Name = "buttonItem15";
            this.buttonItem15.Text = "&Refresh Data";
            this.buttonItem15.Tooltip = "<b>Refresh</b> data.";

            this.buttonItem17.BeginGroup = true;
            this.buttonItem17.GlobalItem = false;
            this.buttonItem17.GlobalName = "SortMenu";
            this.buttonItem17.ImagePaddingHorizontal = 8;
            this.buttonItem17.Name = "buttonItem17";
            this.buttonItem17.Text = "&Sort";

            this.buttonItem18.GlobalItem = false;
            this.buttonItem18.GlobalName = "Filter";
            this.buttonItem18.ImagePaddingHorizontal = 8;
            this.buttonItem18.Name = "buttonItem18";
            this.buttonItem18.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem19,
                this.buttonItem20});
            this.buttonItem18.Text = "&Filter";

            this.buttonItem19.GlobalItem = false;
            this.buttonItem19.GlobalName = "ClearSetFilter";
            this.buttonItem19.ImagePaddingHorizontal = 8;
            this.buttonItem19.Name = "buttonItem19";
            this.buttonItem19.Text = "&Clear Filter";

            this.buttonItem20.BeginGroup = true;
            this.buttonItem20.GlobalItem = false;
            this.buttonItem20.GlobalName = "ApplySetFilter";
            this.buttonItem20.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem20.Image")));
            this.buttonItem20.ImagePaddingHorizontal = 8;
            this.buttonItem20.Name = "buttonItem20";
            this.buttonItem20.Text = "Apply &New Filter...";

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

            this.buttonItem23.GlobalItem = false;
            this.buttonItem23.GlobalName = "TotalSum";
            this.buttonItem23.ImagePaddingHorizontal = 8;
            this.buttonItem23.Name = "buttonItem23";
            this.buttonItem23.Text = "&Sum";

            this.buttonItem28.GlobalItem = false;
            this.buttonItem28.GlobalName = "TotalAverage";
            this.buttonItem28.ImagePaddingHorizontal = 8;
            this.buttonItem28.Name = "buttonItem28";
            this.buttonItem28.Text = "&Average";

            this.buttonItem29.GlobalItem = false;
            this.buttonItem29.GlobalName = "TotalCount";
            this.buttonItem29.ImagePaddingHorizontal = 8;
            this.buttonItem29.Name = "buttonItem29";
            this.buttonItem29.Text = "&Count";

            this.buttonItem30.GlobalItem = false;
            this.buttonItem30.GlobalName = "TotalMax";
            this.buttonItem30.ImagePaddingHorizontal = 8;
            this.buttonItem30.Name = "buttonItem30";
            this.buttonItem30.Text = "&Max";

            this.buttonItem32.GlobalItem = false;
            this.buttonItem32.GlobalName = "TotalMin";
            this.buttonItem32.ImagePaddingHorizontal = 8;
            this.buttonItem32.Name = "buttonItem32";
            this.buttonItem32.Text = "M&in";

            this.buttonItem44.GlobalItem = false;
            this.buttonItem44.GlobalName = "ClearSetFilter";
            this.buttonItem44.ImagePaddingHorizontal = 8;
            this.buttonItem44.Name = "buttonItem44";
            this.buttonItem44.Text = "&Clear Filter";

            this.buttonItem45.BeginGroup = true;
            this.buttonItem45.GlobalItem = false;
            this.buttonItem45.GlobalName = "ApplySetFilter";
            this.buttonItem45.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem45.Image")));
            this.buttonItem45.ImagePaddingHorizontal = 8;
            this.buttonItem45.Name = "buttonItem45";
            this.buttonItem45.Text = "Apply &New Filter...";

            this.buttonItem53.BeginGroup = true;
            this.buttonItem53.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem53.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem53.Image")));
            this.buttonItem53.ImagePaddingHorizontal = 8;
            this.buttonItem53.Name = "buttonItem53";
            this.buttonItem53.Text = "&Refresh Data";
            this.buttonItem53.Tooltip = "<b>Refresh</b> data.";

            this.buttonItem54.BeginGroup = true;
            this.buttonItem54.GlobalItem = false;
            this.buttonItem54.GlobalName = "SortMenu";
            this.buttonItem54.ImagePaddingHorizontal = 8;
            this.buttonItem54.Name = "buttonItem54";
            this.buttonItem54.Text = "&Sort";

            this.buttonItem55.GlobalItem = false;
            this.buttonItem55.GlobalName = "Filter";
            this.buttonItem55.ImagePaddingHorizontal = 8;
            this.buttonItem55.Name = "buttonItem55";
            this.buttonItem55.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem56,
                this.buttonItem57});
            this.buttonItem55.Text = "&Filter";

            this.buttonItem56.GlobalItem = false;
            this.buttonItem56.GlobalName = "ClearSetFilter";
            this.buttonItem56.ImagePaddingHorizontal = 8;
            this.buttonItem56.Name = "buttonItem56";
            this.buttonItem56.Text = "&Clear Filter";

            this.buttonItem57.BeginGroup = true;
            this.buttonItem57.GlobalItem = false;
            this.buttonItem57.GlobalName = "ApplySetFilter";
            this.buttonItem57.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem57.Image")));
            this.buttonItem57.ImagePaddingHorizontal = 8;
            this.buttonItem57.Name = "buttonItem57";
            this.buttonItem57.Text = "Apply &New Filter...";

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

            this.buttonItem59.GlobalItem = false;
            this.buttonItem59.GlobalName = "TotalSum";
            this.buttonItem59.ImagePaddingHorizontal = 8;
            this.buttonItem59.Name = "buttonItem59";
            this.buttonItem59.Text = "&Sum";

            this.buttonItem60.GlobalItem = false;
            this.buttonItem60.GlobalName = "TotalAverage";
            this.buttonItem60.ImagePaddingHorizontal = 8;
            this.buttonItem60.Name = "buttonItem60";
            this.buttonItem60.Text = "&Average";

            this.buttonItem61.GlobalItem = false;
            this.buttonItem61.GlobalName = "TotalCount";
            this.buttonItem61.ImagePaddingHorizontal = 8;
            this.buttonItem61.Name = "buttonItem61";
            this.buttonItem61.Text = "&Count";

            this.buttonItem62.GlobalItem = false;
            this.buttonItem62.GlobalName = "TotalMax";
            this.buttonItem62.ImagePaddingHorizontal = 8;
            this.buttonItem62.Name = "buttonItem62";
            this.buttonItem62.Text = "&Max";

            this.buttonItem63.GlobalItem = false;
            this.buttonItem63.GlobalName = "TotalMin";
            this.buttonItem63.ImagePaddingHorizontal = 8;
            this.buttonItem63.Name = "buttonItem63";
            this.buttonItem63.Text = "M&in";

            this.buttonItem79.BeginGroup = true;
            this.buttonItem79.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem79.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem79.Image")));
            this.buttonItem79.ImagePaddingHorizontal = 8;
            this.buttonItem79.Name = "buttonItem79";
            this.buttonItem79.Text = "&Refresh Data";
            this.buttonItem79.Tooltip = "<b>Refresh</b> data.";

            this.buttonItem80.BeginGroup = true;
            this.buttonItem80.GlobalItem = false;
            this.buttonItem80.GlobalName = "SortMenu";
            this.buttonItem80.ImagePaddingHorizontal = 8;
            this.buttonItem80.Name = "buttonItem80";
            this.buttonItem80.Text = "&Sort";

            this.buttonItem81.GlobalItem = false;
            this.buttonItem81.GlobalName = "Filter";
            this.buttonItem81.ImagePaddingHorizontal = 8;
            this.buttonItem81.Name = "buttonItem81";
            this.buttonItem81.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem82,
                this.buttonItem83});
            this.buttonItem81.Text = "&Filter";

            this.buttonItem82.GlobalItem = false;
            this.buttonItem82.GlobalName = "ClearSetFilter";
            this.buttonItem82.ImagePaddingHorizontal = 8;
            this.buttonItem82.Name = "buttonItem82";
            this.buttonItem82.Text = "&Clear Filter";

            this.buttonItem83.BeginGroup = true;
            this.buttonItem83.GlobalItem = false;
            this.buttonItem83.GlobalName = "ApplySetFilter";
            this.buttonItem83.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem83.Image")));
            this.buttonItem83.ImagePaddingHorizontal = 8;
            this.buttonItem83.Name = "buttonItem83";
            this.buttonItem83.Text = "Apply &New Filter...";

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

            this.buttonItem85.GlobalItem = false;
            this.buttonItem85.GlobalName = "TotalSum";
            this.buttonItem85.ImagePaddingHorizontal = 8;
            this.buttonItem85.Name = "buttonItem85";
            this.buttonItem85.Text = "&Sum";

            this.buttonItem86.GlobalItem = false;
            this.buttonItem86.GlobalName = "TotalAverage";
            this.buttonItem86.ImagePaddingHorizontal = 8;
            this.buttonItem86.Name = "buttonItem86";
            this.buttonItem86.Text = "&Average";

            this.buttonItem87.GlobalItem = false;
            this.buttonItem87.GlobalName = "TotalCount";
            this.buttonItem87.ImagePaddingHorizontal = 8;
            this.buttonItem87.Name = "buttonItem87";
            this.buttonItem87.Text = "&Count";

            this.buttonItem88.GlobalItem = false;
            this.buttonItem88.GlobalName = "TotalMax";
            this.buttonItem88.ImagePaddingHorizontal = 8;
            this.buttonItem88.Name = "buttonItem88";
            this.buttonItem88.Text = "&Max";

            this.buttonItem89.GlobalItem = false;
            this.buttonItem89.GlobalName = "TotalMin";
            this.buttonItem89.ImagePaddingHorizontal = 8;
            this.buttonItem89.Name = "buttonItem89";
            this.buttonItem89.Text = "M&in";

            this.buttonItem65.BeginGroup = true;
            this.buttonItem65.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem65.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem65.Image")));
            this.buttonItem65.ImagePaddingHorizontal = 8;
            this.buttonItem65.Name = "buttonItem65";
            this.buttonItem65.Text = "&Refresh Data";
            this.buttonItem65.Tooltip = "<b>Refresh</b> data.";

            this.buttonItem66.BeginGroup = true;
            this.buttonItem66.GlobalItem = false;
            this.buttonItem66.GlobalName = "SortMenu";
            this.buttonItem66.ImagePaddingHorizontal = 8;
            this.buttonItem66.Name = "buttonItem66";
            this.buttonItem66.Text = "&Sort";

            this.buttonItem67.GlobalItem = false;
            this.buttonItem67.GlobalName = "Filter";
            this.buttonItem67.ImagePaddingHorizontal = 8;
            this.buttonItem67.Name = "buttonItem67";
            this.buttonItem67.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem68,
                this.buttonItem69});
            this.buttonItem67.Text = "&Filter";

            this.buttonItem68.GlobalItem = false;
            this.buttonItem68.GlobalName = "ClearSetFilter";
            this.buttonItem68.ImagePaddingHorizontal = 8;
            this.buttonItem68.Name = "buttonItem68";
            this.buttonItem68.Text = "&Clear Filter";

            this.buttonItem69.BeginGroup = true;
            this.buttonItem69.GlobalItem = false;
            this.buttonItem69.GlobalName = "ApplySetFilter";
            this.buttonItem69.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem69.Image")));
            this.buttonItem69.ImagePaddingHorizontal = 8;
            this.buttonItem69.Name = "buttonItem69";
            this.buttonItem69.Text = "Apply &New Filter...";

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

            this.buttonItem71.GlobalItem = false;
            this.buttonItem71.GlobalName = "TotalSum";
            this.buttonItem71.ImagePaddingHorizontal = 8;
            this.buttonItem71.Name = "buttonItem71";
            this.buttonItem71.Text = "&Sum";

            this.buttonItem72.GlobalItem = false;
            this.buttonItem72.GlobalName = "TotalAverage";
            this.buttonItem72.ImagePaddingHorizontal = 8;
            this.buttonItem72.Name = "buttonItem72";
            this.buttonItem72.Text = "&Average";

            this.buttonItem73.GlobalItem = false;
            this.buttonItem73.GlobalName = "TotalCount";
            this.buttonItem73.ImagePaddingHorizontal = 8;
            this.buttonItem73.Name = "buttonItem73";
            this.buttonItem73.Text = "&Count";

            this.buttonItem74.GlobalItem = false;
            this.buttonItem74.GlobalName = "TotalMax";
            this.buttonItem74.ImagePaddingHorizontal = 8;
            this.buttonItem74.Name = "buttonItem74";
            this.buttonItem74.Text = "&Max";

            this.buttonItem75.GlobalItem = false;
            this.buttonItem75.GlobalName = "TotalMin";
            this.buttonItem75.ImagePaddingHorizontal = 8;
            this.buttonItem75.Name = "buttonItem75";
            this.buttonItem75.Text = "M&in";

            this.buttonItem410.BeginGroup = true;
            this.buttonItem410.GlobalName = "IntelliApp_RefreshElement";
            this.buttonItem410.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem410.Image")));
            this.buttonItem410.ImagePaddingHorizontal = 8;
            this.buttonItem410.Name = "buttonItem410";
            this.buttonItem410.Text = "&Refresh Data";
            this.buttonItem410.Tooltip = "<b>Refresh</b> data.";

            this.IntelliApp_RefreshElement.BeginGroup = true;
            this.IntelliApp_RefreshElement.GlobalName = "IntelliApp_RefreshElement";
            this.IntelliApp_RefreshElement.Image = ((System.Drawing.Image)(resources.GetObject("IntelliApp_RefreshElement.Image")));
            this.IntelliApp_RefreshElement.ImagePaddingHorizontal = 8;
            this.IntelliApp_RefreshElement.Name = "IntelliApp_RefreshElement";
            this.IntelliApp_RefreshElement.Text = "&Refresh Data";
            this.IntelliApp_RefreshElement.Tooltip = "<b>Refresh</b> data.";

            this.buttonItem24.GlobalItem = false;
            this.buttonItem24.GlobalName = "FlipRowsAndColumns";
            this.buttonItem24.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem24.Image")));
            this.buttonItem24.ImagePaddingHorizontal = 8;
            this.buttonItem24.Name = "buttonItem24";
            this.buttonItem24.Text = "Switch A&xes";
            this.buttonItem24.Tooltip = "Switch Rows and Columns.";

            this.buttonItem25.GlobalName = "ChangeSeriesOrdering";
            this.buttonItem25.ImagePaddingHorizontal = 8;
            this.buttonItem25.Name = "buttonItem25";
            this.buttonItem25.Text = "Change Series Ordering...";

            this.buttonItem26.BeginGroup = true;
            this.buttonItem26.GlobalName = "ShowLegend";
            this.buttonItem26.ImagePaddingHorizontal = 8;
            this.buttonItem26.Name = "buttonItem26";
            this.buttonItem26.Text = "Show Chart Legend";

            this.OpenChartCustomizeWindow.BeginGroup = true;
            this.OpenChartCustomizeWindow.GlobalName = "OpenChartCustomizeWindow";
            this.OpenChartCustomizeWindow.ImagePaddingHorizontal = 8;
            this.OpenChartCustomizeWindow.Name = "OpenChartCustomizeWindow";
            this.OpenChartCustomizeWindow.Text = "Customize...";

            this.OpenChartCustomizeAxisWindow.GlobalName = "OpenChartCustomizeAxisWindow";
            this.OpenChartCustomizeAxisWindow.ImagePaddingHorizontal = 8;
            this.OpenChartCustomizeAxisWindow.Name = "OpenChartCustomizeAxisWindow";
            this.OpenChartCustomizeAxisWindow.Text = "Customize Axis...";

            this.EditIndicatorData.GlobalName = "EditIndicatorData";
            this.EditIndicatorData.ImagePaddingHorizontal = 8;
            this.EditIndicatorData.Name = "EditIndicatorData";
            this.EditIndicatorData.Text = "Customize...";

            this._lbl_help_quickShortcuts.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this._lbl_help_quickShortcuts.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this._lbl_help_quickShortcuts.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._lbl_help_quickShortcuts.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this._lbl_help_quickShortcuts.Name = "_lbl_help_quickShortcuts";
            this._lbl_help_quickShortcuts.PaddingBottom = 1;
            this._lbl_help_quickShortcuts.PaddingLeft = 10;
            this._lbl_help_quickShortcuts.PaddingTop = 1;
            this._lbl_help_quickShortcuts.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this._lbl_help_quickShortcuts.Text = "Quick Shortcuts";

            this.ShowPrismErrorLogs.GlobalItem = false;
            this.ShowPrismErrorLogs.GlobalName = "ShowPrismErrorLogs";
            this.ShowPrismErrorLogs.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.cross;
            this.ShowPrismErrorLogs.ImagePaddingHorizontal = 8;
            this.ShowPrismErrorLogs.Name = "ShowPrismErrorLogs";
            this.ShowPrismErrorLogs.Text = "Error Console";
            this.ShowPrismErrorLogs.Tooltip = "Open the error view";

            this.UpdateApplication.BeginGroup = true;
            this.UpdateApplication.Description = "this element is disabled for now";
            this.UpdateApplication.GlobalName = "UpdateApplication";
            this.UpdateApplication.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.UpdateApplication.ImagePaddingHorizontal = 8;
            this.UpdateApplication.Name = "UpdateApplication";
            this.UpdateApplication.Text = "Check For Updates";
            this.UpdateApplication.Tooltip = BrandStringFormatter.Convert(new string[] { "Check for the latest updates for {0}.", Brand.Brand_prism });

            this._lbl_help_ImporvePrism.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this._lbl_help_ImporvePrism.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this._lbl_help_ImporvePrism.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._lbl_help_ImporvePrism.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this._lbl_help_ImporvePrism.Name = "_lbl_help_ImporvePrism";
            this._lbl_help_ImporvePrism.PaddingBottom = 1;
            this._lbl_help_ImporvePrism.PaddingLeft = 10;
            this._lbl_help_ImporvePrism.PaddingTop = 1;
            this._lbl_help_ImporvePrism.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this._lbl_help_ImporvePrism.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.labelItem139});
            this._lbl_help_ImporvePrism.Text = BrandStringFormatter.Convert(new string[] { "Help us Improve {0}", Brand.Brand_prism });

            this.labelItem139.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem139.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem139.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem139.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem139.Name = "labelItem139";
            this.labelItem139.PaddingBottom = 1;
            this.labelItem139.PaddingLeft = 10;
            this.labelItem139.PaddingTop = 1;
            this.labelItem139.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem139.Text = BrandStringFormatter.Convert(new string[] { "Help us Improve {0}", Brand.Brand_prism });

            this._btn_help_reportBug.GlobalName = "modal:Prism.Applications.Desktop.Common.Controls.Feedbacks.ReportBugView";
            this._btn_help_reportBug.Image = ((System.Drawing.Image)(resources.GetObject("_btn_help_reportBug.Image")));
            this._btn_help_reportBug.ImagePaddingHorizontal = 8;
            this._btn_help_reportBug.Name = "_btn_help_reportBug";
            this._btn_help_reportBug.Text = "<b><font color=\"#3F3F3F\">Report</font></b> A Bug";
            this._btn_help_reportBug.Tooltip = BrandStringFormatter.Convert(new string[] { "Report a bug you've found in {0}.", Brand.Brand_prism });

            this._btn_help_requestFeature.GlobalName = "modal:Prism.Applications.Desktop.Common.Controls.Feedbacks.RequestFeatureView";
            this._btn_help_requestFeature.ImagePaddingHorizontal = 8;
            this._btn_help_requestFeature.Name = "_btn_help_requestFeature";
            this._btn_help_requestFeature.Text = "<b><font color=\"#3F3F3F\">Request</font></b> A Feature";
            this._btn_help_requestFeature.Tooltip = BrandStringFormatter.Convert(new string[] { "Request a feature you wish to have in {0}.", Brand.Brand_prism });

            this.buttonItem90.GlobalName = "ExpandMember";
            this.buttonItem90.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem90.Image")));
            this.buttonItem90.ImagePaddingHorizontal = 8;
            this.buttonItem90.Name = "buttonItem90";
            this.buttonItem90.Text = "E&xpand";

            this.buttonItem91.GlobalName = "CollapseMember";
            this.buttonItem91.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem91.Image")));
            this.buttonItem91.ImagePaddingHorizontal = 8;
            this.buttonItem91.Name = "buttonItem91";
            this.buttonItem91.Text = "&Collapse";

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

            this.labelItem1.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem1.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem1.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingBottom = 1;
            this.labelItem1.PaddingLeft = 10;
            this.labelItem1.PaddingTop = 1;
            this.labelItem1.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem1.Text = "Widgets";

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

            this.ExcelExportWidgets.GlobalName = "ExcelExportWidgets";
            this.ExcelExportWidgets.Image = ((System.Drawing.Image)(resources.GetObject("ExcelExportWidgets.Image")));
            this.ExcelExportWidgets.ImagePaddingHorizontal = 8;
            this.ExcelExportWidgets.Name = "ExcelExportWidgets";
            this.ExcelExportWidgets.Text = "Export To Excel";

            this.ShowWidgetQuery.GlobalName = "ShowWidgetQuery";
            this.ShowWidgetQuery.ImagePaddingHorizontal = 8;
            this.ShowWidgetQuery.Name = "ShowWidgetQuery";
            this.ShowWidgetQuery.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlQ);
            this.ShowWidgetQuery.Text = "ShowWidgetQuery";

            this.LblRangesItems.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.LblRangesItems.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.LblRangesItems.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.LblRangesItems.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.LblRangesItems.Name = "LblRangesItems";
            this.LblRangesItems.PaddingBottom = 1;
            this.LblRangesItems.PaddingLeft = 10;
            this.LblRangesItems.PaddingTop = 1;
            this.LblRangesItems.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.LblRangesItems.Text = "Ranges Items";

            this.GridElement_ExpandCollapse.GlobalName = "GridElement_ExpandCollapse";
            this.GridElement_ExpandCollapse.ImagePaddingHorizontal = 8;
            this.GridElement_ExpandCollapse.Name = "GridElement_ExpandCollapse";
            this.GridElement_ExpandCollapse.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.ExpandMember,
                this.buttonItem331});
            this.GridElement_ExpandCollapse.Text = "E&xpand/Collapse";

            this.ExpandMember.GlobalName = "ExpandMember";
            this.ExpandMember.Image = ((System.Drawing.Image)(resources.GetObject("ExpandMember.Image")));
            this.ExpandMember.ImagePaddingHorizontal = 8;
            this.ExpandMember.Name = "ExpandMember";
            this.ExpandMember.Text = "E&xpand";

            this.buttonItem331.GlobalName = "CollapseMember";
            this.buttonItem331.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem331.Image")));
            this.buttonItem331.ImagePaddingHorizontal = 8;
            this.buttonItem331.Name = "buttonItem331";
            this.buttonItem331.Text = "&Collapse";

            this.GridElement_Filter.GlobalName = "GridElement_Filter";
            this.GridElement_Filter.ImagePaddingHorizontal = 8;
            this.GridElement_Filter.Name = "GridElement_Filter";
            this.GridElement_Filter.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem14,
                this.buttonItem33});
            this.GridElement_Filter.Text = "&Filter";

            this.buttonItem14.GlobalName = "ClearSetFilter";
            this.buttonItem14.ImagePaddingHorizontal = 8;
            this.buttonItem14.Name = "buttonItem14";
            this.buttonItem14.Text = "&Clear Filter";

            this.buttonItem33.BeginGroup = true;
            this.buttonItem33.GlobalName = "ApplySetFilter";
            this.buttonItem33.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.set_small;
            this.buttonItem33.ImagePaddingHorizontal = 8;
            this.buttonItem33.Name = "buttonItem33";
            this.buttonItem33.Text = "Apply &New Filter...";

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

            this.buttonItem41.GlobalItem = false;
            this.buttonItem41.GlobalName = "TotalSum";
            this.buttonItem41.ImagePaddingHorizontal = 8;
            this.buttonItem41.Name = "buttonItem41";
            this.buttonItem41.Text = "&Sum";

            this.buttonItem43.GlobalItem = false;
            this.buttonItem43.GlobalName = "TotalAverage";
            this.buttonItem43.ImagePaddingHorizontal = 8;
            this.buttonItem43.Name = "buttonItem43";
            this.buttonItem43.Text = "&Average";

            this.buttonItem52.GlobalItem = false;
            this.buttonItem52.GlobalName = "TotalCount";
            this.buttonItem52.ImagePaddingHorizontal = 8;
            this.buttonItem52.Name = "buttonItem52";
            this.buttonItem52.Text = "&Count";

            this.buttonItem64.GlobalItem = false;
            this.buttonItem64.GlobalName = "TotalMax";
            this.buttonItem64.ImagePaddingHorizontal = 8;
            this.buttonItem64.Name = "buttonItem64";
            this.buttonItem64.Text = "&Max";

            this.buttonItem76.GlobalItem = false;
            this.buttonItem76.GlobalName = "TotalMin";
            this.buttonItem76.ImagePaddingHorizontal = 8;
            this.buttonItem76.Name = "buttonItem76";
            this.buttonItem76.Text = "M&in";

            this.labelItem2.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem2.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem2.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem2.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.PaddingBottom = 1;
            this.labelItem2.PaddingLeft = 10;
            this.labelItem2.PaddingTop = 1;
            this.labelItem2.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem2.Text = "Desktop";

            this.buttonItem31.BeginGroup = true;
            this.buttonItem31.ImagePaddingHorizontal = 8;
            this.buttonItem31.Name = "buttonItem31";
            this.buttonItem31.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.Page_MoveToNextPage,
                this.Page_MoveToPreviousPage});
            this.buttonItem31.Text = "<b>Environment View</b> Commands";

            this.Page_MoveToNextPage.GlobalName = "Page_MoveToNextPage";
            this.Page_MoveToNextPage.ImagePaddingHorizontal = 8;
            this.Page_MoveToNextPage.Name = "Page_MoveToNextPage";
            this.Page_MoveToNextPage.Text = "(HIDDEN) move to next page";

            this.Page_MoveToPreviousPage.GlobalName = "Page_MoveToPreviousPage";
            this.Page_MoveToPreviousPage.ImagePaddingHorizontal = 8;
            this.Page_MoveToPreviousPage.Name = "Page_MoveToPreviousPage";
            this.Page_MoveToPreviousPage.Text = "(HIDDEN) move to previous page";

            this.labelItem3.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem3.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem3.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem3.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem3.Name = "labelItem3";
            this.labelItem3.PaddingBottom = 1;
            this.labelItem3.PaddingLeft = 10;
            this.labelItem3.PaddingTop = 1;
            this.labelItem3.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem3.Text = "Misc";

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

            this.labelItem4.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem4.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem4.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem4.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem4.Name = "labelItem4";
            this.labelItem4.PaddingBottom = 1;
            this.labelItem4.PaddingLeft = 10;
            this.labelItem4.PaddingTop = 1;
            this.labelItem4.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem4.Text = "Refresh";

            this.RefreshSelection.Enabled = false;
            this.RefreshSelection.GlobalName = "Sheet_RefreshWidgets";
            this.RefreshSelection.ImagePaddingHorizontal = 8;
            this.RefreshSelection.Name = "RefreshSelection";
            this.RefreshSelection.Text = "Refresh Selected Widgets";
            this.RefreshSelection.Tooltip = "<b>Refresh</b> data.";
            this.RefreshSelection.Visible = false;

            this.RefreshSheet.GlobalName = "Sheet_Refresh";
            this.RefreshSheet.ImagePaddingHorizontal = 8;
            this.RefreshSheet.Name = "RefreshSheet";
            this.RefreshSheet.Text = "Refresh <b>&Sheet</b>";
            this.RefreshSheet.Tooltip = "Refresh active sheet.";

            this.RefreshAllDocument.Enabled = false;
            this.RefreshAllDocument.ImagePaddingHorizontal = 8;
            this.RefreshAllDocument.Name = "RefreshAllDocument";
            this.RefreshAllDocument.Text = "Refresh <b>&All Sheets</b>";
            this.RefreshAllDocument.Tooltip = "Refresh entire document.";
            this.RefreshAllDocument.Visible = false;

            this.labelItem5.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem5.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem5.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem5.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem5.Name = "labelItem5";
            this.labelItem5.PaddingBottom = 1;
            this.labelItem5.PaddingLeft = 10;
            this.labelItem5.PaddingTop = 1;
            this.labelItem5.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem5.Text = "Data Sources";

            this.buttonItem38.ImagePaddingHorizontal = 8;
            this.buttonItem38.Name = "buttonItem38";
            this.buttonItem38.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.buttonItem39,
                this.buttonItem40});
            this.buttonItem38.Text = "<b>Data</b> Commands";

            this.buttonItem39.Enabled = false;
            this.buttonItem39.GlobalName = "Sheet_RefreshWidgets";
            this.buttonItem39.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem39.Image")));
            this.buttonItem39.ImagePaddingHorizontal = 8;
            this.buttonItem39.Name = "buttonItem39";
            this.buttonItem39.Text = "Refresh Selected Widgets";
            this.buttonItem39.Tooltip = "<b>Refresh</b> data.";

            this.buttonItem40.GlobalName = "WGT_RSELECTION";
            this.buttonItem40.ImagePaddingHorizontal = 8;
            this.buttonItem40.Name = "buttonItem40";
            this.buttonItem40.Text = "Reset Selection";
            this.buttonItem40.Tooltip = "<b>Reset</b> the current Widget selection.";

            this.InfoItem.AutoExpandOnClick = true;
            this.InfoItem.BeginGroup = true;
            this.InfoItem.GlobalName = "InfoItem";
            this.InfoItem.Image = ((System.Drawing.Image)(resources.GetObject("InfoItem.Image")));
            this.InfoItem.ImagePaddingHorizontal = 8;
            this.InfoItem.Name = "InfoItem";
            this.InfoItem.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this._lblLookAndFeel,
                this.labelItem6,
                this.buttonItem2,
                this.labelItem107});
            this.InfoItem.Text = "Help";
            this.InfoItem.Tooltip = "Help & Information";

            this._lblLookAndFeel.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this._lblLookAndFeel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this._lblLookAndFeel.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._lblLookAndFeel.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this._lblLookAndFeel.Name = "_lblLookAndFeel";
            this._lblLookAndFeel.PaddingBottom = 1;
            this._lblLookAndFeel.PaddingLeft = 10;
            this._lblLookAndFeel.PaddingTop = 1;
            this._lblLookAndFeel.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this._lblLookAndFeel.Text = "Look and Feel";

            this.labelItem6.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem6.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem6.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem6.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem6.Name = "labelItem6";
            this.labelItem6.PaddingBottom = 1;
            this.labelItem6.PaddingLeft = 10;
            this.labelItem6.PaddingTop = 1;
            this.labelItem6.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem6.Text = "Help & Information";

            this.buttonItem2.BeginGroup = true;
            this.buttonItem2.GlobalItem = false;
            this.buttonItem2.GlobalName = "ShowAboutPrismForm";
            this.buttonItem2.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem2.Image")));
            this.buttonItem2.ImagePaddingHorizontal = 8;
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.Text = "About";
            this.buttonItem2.Tooltip = BrandStringFormatter.Convert(new string[] { "About {0}", Brand.Brand_prism });

            this.labelItem107.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem107.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem107.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem107.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem107.Name = "labelItem107";
            this.labelItem107.PaddingBottom = 1;
            this.labelItem107.PaddingLeft = 10;
            this.labelItem107.PaddingTop = 1;
            this.labelItem107.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem107.Text = "Exit";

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

            this.PrintAll.GlobalName = "PrintAll";
            this.PrintAll.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.print_preview2;
            this.PrintAll.ImagePaddingHorizontal = 8;
            this.PrintAll.Name = "PrintAll";
            this.PrintAll.Tag = "0";
            this.PrintAll.Text = "Prin&t Pr&eview";
            this.PrintAll.Tooltip = "Print Preview";

            this.ZoomIn.BeginGroup = true;
            this.ZoomIn.GlobalName = "ZoomIn";
            this.ZoomIn.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.magnifier_zoom_in;
            this.ZoomIn.ImagePaddingHorizontal = 8;
            this.ZoomIn.Name = "ZoomIn";
            this.ZoomIn.Text = "Zoom In";
            this.ZoomIn.Tooltip = "Zoom In";

            this.ZoomOut.GlobalName = "ZoomOut";
            this.ZoomOut.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.magifier_zoom_out;
            this.ZoomOut.ImagePaddingHorizontal = 8;
            this.ZoomOut.Name = "ZoomOut";
            this.ZoomOut.Text = "Zoom Out";
            this.ZoomOut.Tooltip = "Zoom Out";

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

            this.Page_AutoFitWidth.GlobalName = "Page_AutoFitWidth";
            this.Page_AutoFitWidth.Image = ((System.Drawing.Image)(resources.GetObject("Page_AutoFitWidth.Image")));
            this.Page_AutoFitWidth.ImagePaddingHorizontal = 8;
            this.Page_AutoFitWidth.Name = "Page_AutoFitWidth";
            this.Page_AutoFitWidth.Text = "Page &Width";
            this.Page_AutoFitWidth.Tooltip = "Zoom to see the entire width of the page.";

            this.Page_AutoFitPage.GlobalName = "Page_AutoFitPage";
            this.Page_AutoFitPage.Image = ((System.Drawing.Image)(resources.GetObject("Page_AutoFitPage.Image")));
            this.Page_AutoFitPage.ImagePaddingHorizontal = 8;
            this.Page_AutoFitPage.Name = "Page_AutoFitPage";
            this.Page_AutoFitPage.Text = "Whole P&age";
            this.Page_AutoFitPage.Tooltip = "Zoom to see entire page.";

            this.Sheet_RefreshItem.BeginGroup = true;
            this.Sheet_RefreshItem.GlobalItem = false;
            this.Sheet_RefreshItem.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.RefreshMenuItem";
            this.Sheet_RefreshItem.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.arrow_refresh;
            this.Sheet_RefreshItem.ImagePaddingHorizontal = 8;
            this.Sheet_RefreshItem.Name = "Sheet_RefreshItem";
            this.Sheet_RefreshItem.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F5);
            this.Sheet_RefreshItem.Text = "Refresh Data";
            this.Sheet_RefreshItem.Tooltip = "Click to <b>Refresh</b> selection or <b>Expand</b> to  select <b>custom refresh</b>";

            this.ClientSize = new System.Drawing.Size(787, 549);
            this.Controls.Add(this._topDocksite);
            this.Name = "ViewerWindow";
            this._topDocksite.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._toolbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._contextMenuBars)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion


        #region IEnvironmentWindow implementation

        // The following methods and properties are implemented in order to make
        // this class an IEnvironmentWindow exclusively for internal use

        /// <summary>
        /// Gets the the ContextMenu Host.
        /// </summary>
        public IContextMenuHost ContextMenuHost
        {
            // The menu translator acts as context menu host; null until LoadWindow and after
            // disposal.
            get { return _menuTranslator; }
        }

        /// <summary>
        /// Gets the ViewHandler.
        /// </summary>
        public IViewHandler ViewHandler
        {
            // Null until LoadWindow creates the handler and again after Dispose releases it.
            get { return _viewHandler; }
        }

        /// <summary>
        /// Gets the Taskpane.
        /// </summary>
        public Prism.Runtime.AES.Views.ITaskpane Taskpane
        {
            get { return _taskpane; }
        }

        /// <summary>
        /// Gets the Environment.
        /// </summary>
        public Environment GetEnvironment()
        {
            // Null until LoadWindow assigns it; the open, close and disposal logic all check for
            // this null.
            return _env;
        }

        /// <summary>
        /// Closes the Window and releases its resources.
        /// </summary>
        public void Close()
        {
            // Once the control is disposed, Close does nothing and raises no second Closed event.
            if (IsDisposed) return;

            Visible = false;
            // base.Dispose() still goes through the Dispose(bool) override; with the environment
            // open, that override only schedules the deferred environment close, and Closed is
            // raised right afterwards either way.
            base.Dispose();

            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Activates this Window.
        /// </summary>
        public void Activate()
        {
            // Activation is ignored after disposal, so Activated is never raised for a disposed
            // control.
            if (IsDisposed) return;

            Visible = true;
            // Focus is requested after making the control visible, since a hidden control cannot
            // take focus.
            Focus();

            if (Activated != null)
            {
                Activated(this, EventArgs.Empty);
            }
        }
        #endregion

        #region IDNBHostEnvironmentWindow implementation

        /// <summary>
        /// Loads the window. (IDNBHostEnvironmentWindow implementation)
        /// </summary>
        /// <param name="environment">Parent environment instance.</param>
        /// <param name="loadBehavior">Loading behavior.</param>
        public virtual void
            LoadWindow(Environment environment,
                WindowLoadBehavior loadBehavior)
        {
            // assign members
            _env = environment;

            // Layout is suspended while the MainView is added and the menus are built, and resumed
            // without an immediate layout pass at the end.
            this.SuspendLayout();

            _mainview = new MainView(environment);
            _mainview.Dock = DockStyle.Fill;
            // The view is registered with the environment's view table before being shown.
            _env.RVT.AddView(_mainview);
            this.Controls.Add(_mainview);
            // Bringing the MainView to the front makes it dock after the top dock site, so the
            // Fill view takes the area below the toolbar instead of covering it.
            _mainview.BringToFront();

            // The view handler and menu translator are both built from this window and need
            // _mainview and _env already set.
            _viewHandler = new ViewHandler(this);
            _menuTranslator = new MenuTranslator(this);

            // Must follow the construction of _menuTranslator, which CreateCommandsAndMenus uses
            // without a null check.
            CreateCommandsAndMenus();

            // Passing null sets an empty title until a document supplies one.
            UpdateTitle(null);
            // Refreshes command handlers after the menus exist, so the newly created items get
            // their initial state.
            _env.CommandManager.RefreshCommandHandlers();
            // Runs after _mainview is created, because RefreshColorScheme calls it directly.
            RefreshColorScheme();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Implementation of IDNBHostEnvironmentWindow
        /// </summary>
        /// <param name="window"></param>
        public void TriggerBeforePopupOpen(object window)
        {
            // Each popup opened from the bars is registered, which lets WndProc ignore
            // deactivation while it is shown.
            RegisterSubWindow(window);
        }

        /// <summary>
        /// Implementation of IDNBHostEnvironmentWindow
        /// </summary>
        /// <param name="window"></param>
        public void TriggerAfterPopupClose(object window)
        {
            // Unregisters by the window's hash code, so the object must report the same hash code
            // it had when registered.
            UnregisterSubWindow(window.GetHashCode());
        }

        /// <summary>
        /// Indicates whether a given sub-window is registered or not.
        /// </summary>
        /// <param name="hashcode"></param>
        /// <returns></returns>
        public virtual bool HasSubWindow(int hashcode)
        {
            // Looks up by hash code only; two distinct windows with equal hash codes share one
            // entry.
            return _registeredSubWindows.ContainsKey(hashcode);
        }

        /// <summary>
        /// Registers a sub-window with this <see cref="IDNBHostEnvironmentWindow"/>.
        /// </summary>
        /// <param name="window">Window which should be registered as a sub-window.</param>
        public virtual void
            RegisterSubWindow(object window)
        {
            // A null window is ignored, so TriggerBeforePopupOpen with null registers nothing.
            if (window == null)
            {
                return;
            }

            // The flag is raised only around the insertion, so WndProc treats a registration in
            // progress like a registered sub-window.
            _isRegisteringSubWindow = true;
            // Assigning through the indexer replaces an entry with the same hash code, so
            // registering the same window twice leaves one entry, removed by a single unregister.
            _registeredSubWindows[window.GetHashCode()] = window;
            _isRegisteringSubWindow = false;
        }

        /// <summary>
        /// Unregisters a sub-window with this <see cref="IDNBHostEnvironmentWindow"/>.
        /// </summary>
        /// <param name="hashcode">Window which should be unregistered as a sub-window.</param>
        public virtual void
            UnregisterSubWindow(int hashcode)
        {
            // Removing an unknown hash code is a no-op, so a repeated close notification does no
            // harm.
            _registeredSubWindows.Remove(
                hashcode);
        }

        /// <summary>
        /// Updates Window title using active <see cref="EnvironmentDocument"/>.
        /// </summary>
        /// <param name="doc">Document from which to obtain name.</param>
        public virtual void
            UpdateTitle(EnvironmentDocument doc)
        {
            // Builds the title from the document; for a document titled "Sales" from a read-only
            // file the text becomes "Sales (ReadOnly)".
            StringBuilder builder = new StringBuilder();

            if (doc != null)
            {
                builder.Append(doc.Title);
                if (doc.OriginatedFromReadonlyFile)
                {
                    builder.Append(" (ReadOnly)");
                }
            }

            // A null document yields an empty string, which clears the control's Text.
            this.Text = builder.ToString();
        }
        #endregion


        /// <summary>
        /// Explicit interface members forward to the inherited Control methods so the window can be
        /// driven through its interfaces.
        /// </summary>
        void Prism.Runtime.Common.Controls.IWindow.Show()
        {
            Show();
        }

        void Prism.Runtime.Common.Controls.IWindow.Hide()
        {
            Hide();
        }

        bool Prism.Runtime.AES.Windows.IEnvironmentWindow.Focus()
        {
            return Focus();
        }

        /// <summary>
        /// Intentionally empty: this window does nothing after a command executes.
        /// </summary>
        public void
            HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
        {
        }

        /// <summary>
        /// Handles only hide commands whose request is an environment hint; any other request is
        /// left alone.
        /// </summary>
        public virtual void
            CommandExecutionFinished_HideCommand(HideCommand command,
                CommandEventArgs e)
        { 
            // Needs a loaded MainView; before LoadWindow, or for other request types, nothing is
            // hidden.
            if (_mainview != null && command.Request is EnvHint)
            {
                _mainview.Canvas.HideEnvHint();
            }
        }
    }
    #endregion
}
