/*
 * Main desktop application window: a Windows Forms form tied to one environment, which hosts the
 * main view, the taskpane, the formula pane and the welcome view. LoadWindow wires up the view
 * handler, the menu translator and an observer on the environment's active document. It also
 * applies the saved taskpane settings and builds the title and the license subtitle; ShowWindow
 * then displays the form. While the environment's waiting handler is installed, WndProc swallows
 * input and close requests, and it keeps the caption active while popups are registered. Closing
 * first runs the close-document command, then saves window settings into the shared settings
 * singleton and closes the environment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using DevComponents.DotNetBar;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Views;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Oxygen;
using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.Common.Win32;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Window;
using Prism.Runtime.Common.Resources.Branding;

using Prism.Dravovex;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using LanveRel.InformationSourceManager.DataFormatting;

using Prism.Applications.Desktop.Common.AppWindow.MainView;
using Prism.Applications.Desktop.Common.AppWindow.Menus;
using Prism.Applications.Desktop.Common.AppWindow.Welcome;
using Prism.Applications.Desktop.Common.Commands;
using Prism.Applications.Desktop.Common.Controls.WelcomeView;
using Prism.Applications.Desktop.Common.Views.DataFormatting;
using Message = System.Windows.Forms.Message;

namespace Prism.Applications.Desktop.Common.AppWindow
{
	/// <summary>
	/// Summary description for AppWindowBase.
	/// </summary>
	public class AppWindowBase: Form, IDNBHostEnvironmentWindow, IEnvironmentWindow,
		Prism.Runtime.Common.Controls.IPopupOwnerWindow,
		Prism.Runtime.Common.Controls.IWindow,
		Prism.Runtime.Common.Controls.Interfaces.ISubTitled
	{
		private const string _StatusBarKey = "StatusBar";
		private const string _StatusLabelKey = "StatusLabel";
		private const string _QueryLabelKey = "QueryLabel";
		private const string _WidgetLabelKey = "WidgetLabel";
		private const string _PrismContextStatusLabelKey = "PrismContext";

		// Window messages
		private const int WM_ACTIVATE_UNUSED = 0;
		/// <summary>
		/// Win32 message ids that WndProc checks; SC_CLOSE is compared against the wParam of
		/// WM_SYSCOMMAND.
		/// </summary>
		private const int WM_NCHITTEST = 0x0084;
		private const int WM_NCACTIVATE = 0x0086;
		private const int WM_NCMOUSEMOVE = 0x00A0;
		private const int WM_NCLBUTTONDOWN = 0x00A1;
		private const int WM_NCLBUTTONUP = 0x00A2;
		private const int WM_NCLBUTTONDBLCLK = 0x00A3;
		private const int WM_NCRBUTTONDOWN = 0x00A4;
		private const int WM_NCRBUTTONUP = 0x00A5;
		private const int WM_NCRBUTTONDBLCLK = 0x00A6;
		private const int WM_NCMBUTTONDOWN = 0x00A7;
		private const int WM_NCMBUTTONUP = 0x00A8;
		private const int WM_NCMBUTTONDBLCLK = 0x00A9;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int WM_SYSCOMMAND = 0x0112;
		private const int WM_MOUSEMOVE = 0x0200;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONUP = 0x0202;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_RBUTTONUP = 0x0205;
		private const int WM_RBUTTONDBLCLK = 0x0206;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int WM_MBUTTONUP = 0x0208;
		private const int WM_MBUTTONDBLCLK = 0x0209;
		private const int WM_MOUSEWHEEL = 0x020A;
		private const int WM_NCMOUSEHOVER = 0x02A0;
		private const int SC_CLOSE = 0xF060;

		// Registration subwindow
		/// <summary>
		/// Map of the registered subwindows inside the application.
		/// </summary>
		private Dictionary< int, object > _registeredSubWindows =
			new Dictionary< int, object >();
		/// <summary>
		/// Set only while a registration holds the lock, so WndProc also treats a popup that is
		/// being added as an open sub window.
		/// </summary>
		private bool _isRegisteringSubWindow = false;

		/// <summary>
		/// Keys the window by its hash code, so registering the same object twice leaves a single
		/// entry; a null window is ignored. Any entry makes WndProc keep the caption drawn as
		/// active.
		/// </summary>
		public virtual void RegisterSubWindow(object window)
		{
			if(window == null) return;

			// Lock collection
			lock(_registeredSubWindows)
			{
				_isRegisteringSubWindow = true;
				this._registeredSubWindows[window.GetHashCode()] = window;
				_isRegisteringSubWindow = false;
			}
		}

		/// <summary>
		/// Removing a hash code that is not present does nothing.
		/// </summary>
		public virtual void UnregisterSubWindow(int hashcode)
		{
			// Lock collection
			lock(_registeredSubWindows)
				_registeredSubWindows.Remove(hashcode);
		}

		public virtual bool HasSubWindow(int hashcode)
		{
			return _registeredSubWindows.ContainsKey(hashcode);
		}

		/// <summary>
		/// Popup hooks from IPopupOwnerWindow: opening a popup registers it, and closing it removes
		/// the entry by the same hash code.
		/// </summary>
		public void TriggerBeforePopupOpen(object window)
		{
			RegisterSubWindow(window);
		}

		public void TriggerAfterPopupClose(object window)
		{
			UnregisterSubWindow(window.GetHashCode());
		}

		// SubText
		private string _subText = string.Empty;
		/// <summary>
		/// Null is stored as an empty string, so DrawLicenseText only has to test for empty.
		/// </summary>
		public string SubText
		{
			get	{return _subText;}
			set 
			{
				if (value == null)
					value = string.Empty;

				_subText = value;
			}
		}
		/// <summary>
		/// Returns an empty string when no license is required. Otherwise it starts with the value
		/// of GetFirstNameOrDefault, and trial accounts get a bracketed suffix chosen by days left.
		/// For example, 2 days gives "(Trial Account,  hurry up, only 2 days left!)", 10 days gives
		/// "expires in 10 days", 0 days gives the "ends Today" text, and a negative count gives "
		/// -".
		/// </summary>
		private static string GenerateSubText()
		{
			if(!AppStatics.IsLicenseRequired) return string.Empty;

			System.Text.StringBuilder builder = new System.Text.StringBuilder("");			
			builder.Append(OxygenLicense.Instance.Info.GetFirstNameOrDefault());
			if (OxygenLicense.Instance.Info.IsTrial)
			{
				builder.Append(" (Trial Account,  ");
				int daysTillExpiration = OxygenLicense.Instance.Info.GetDaysToExpiration();
				if (daysTillExpiration < 0)
				{
					builder.Append(" -");
				}
				else if (daysTillExpiration == 0)
				{
					builder.Append("Hurry Up!, The fun ends Today!");
				}
				else if ((daysTillExpiration < 3))
				{
					builder.Append ("hurry up, only "); 
					builder.Append(daysTillExpiration);
					builder.Append (" days left!");
				}
				else 
				{
					builder.Append("expires in "); 
					builder.Append(daysTillExpiration); 
					builder.Append(" days");			
				}
				
				builder.Append(")");				
			}
			return builder.ToString();
		}
		/// <summary>
		/// Draws the subtitle right-aligned at the given point. Trial licenses switch to the
		/// warning color.
		/// </summary>
		protected void DrawLicenseText(Graphics g,Point topRightPt)
		{
			PrismNullArgumentException.VerifyNotNull (g,"g");

			// If no subtext to draw, return.
			if (string.IsNullOrEmpty(_subText))
				return;

			SolidBrush brush = CBrushes.GetSolidBrush(
				Prism.Runtime.Common.Drawing.Window.Colors.FormSubtitleFore);

			if (OxygenLicense.Instance.Info.IsTrial)
				brush = CBrushes.GetSolidBrush(
					Prism.Runtime.Common.Drawing.Window.Colors.FormSubtitleForeWarning);

			g.DrawString(_subText, DrawingConstants.DefaultFontSmall,
				brush, topRightPt, DrawingConstants.DefaultRightAlignedStringFormat);
		}
		/// <summary>
		/// The 86-pixel offset from the right edge is scaled by DPI and rounded up. At 96 DPI it
		/// stays 86; at 144 DPI it becomes 86 * 1.5 = 129, so text anchors at Width - 129. The
		/// vertical position is fixed at 12.
		/// </summary>
		public void DrawSubTitle(Graphics g)
		{
			// need to handle high dpi resolutions.
			float dpix = g.DpiX;
			float width = 86f * (dpix / 96f) ;

			int dif = (int)Math.Ceiling(width);

			DrawLicenseText(g,new Point(this.Width - dif, 
				12));
		}

		/// <summary>
		/// Styles make the form opaque and double buffered, so it paints its whole background
		/// itself. The form subscribes to license state changes here, and Dispose unsubscribes.
		/// </summary>
		public AppWindowBase()
		{
			// Make sure all set-up code is only called during run-time
			if(!DesignMode)
			{
				this.SetStyle(ControlStyles.ResizeRedraw, true);
				this.SetStyle(ControlStyles.ContainerControl, true);
				this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
				this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
				this.SetStyle(ControlStyles.Selectable, true);
				this.SetStyle(ControlStyles.Opaque, true);

				// Start position and window state from settings are applied before TopLevel is
				// set, all inside a suspended layout, to avoid a visible jump when the form first
				// appears.
				SuspendLayout();
				{
					// need to set start location to system wide default otherwise
					// there will be flickering (windows applies it ex-post)
					StartPosition = FormStartPosition.WindowsDefaultBounds;

					// set Window state must be called before toplevel, otherwise there is flickering
					if(WindowState != Settings__StudioWindow.Instance.DesktopWindowState)
						WindowState = Settings__StudioWindow.Instance.DesktopWindowState;

					this.TopLevel = true;
					this.ShowInTaskbar = true;

					OxygenLicense.Instance.Info.LicenseStateChange += 
						new OxygenLicensing.ChangeStateEventHandler (
						User_UserLicenseChanged);
				}
				ResumeLayout(false);
			}
		}

		#region HandleCommnandAfterExecution
		/// <summary>
		/// This is main handler Whenever a Command finished execution.
		/// In case there is an ExecutionFinished_<CommandName>> method which apply
		/// to the specific command it is called subsequently.
		/// </summary>
		public void HandleCommandAfterExecution (Prism.Runtime.AES.Commands.ICommand command, CommandEventArgs e)
		{
			// Goes through the IsFullScreen setter, so the enter or exit hook runs and redraw is
			// suspended around it.
			if(command is ToggleFullScreen) IsFullScreen = !IsFullScreen;
		}

		/// <summary>
		/// Only hides the canvas environment hint when the hidden request is an EnvHint and a main
		/// view exists.
		/// </summary>
		public virtual void CommandExecutionFinished_HideCommand (HideCommand command, CommandEventArgs e)
		{
			if(_mainview != null && command.Request is LanveRel.Visualization.Canvas.Hints.EnvHint)
				_mainview.Canvas.HideEnvHint ();
		}

		/// <summary>
		/// With no format to edit, or no selected style, a style manager window opens. Otherwise
		/// every format in the selected style whose runtime type matches the requested format is
		/// replaced by it, and the request is appended if none matched. For example, [A:TypeX,
		/// B:TypeY] with request C:TypeY becomes [A, C], and a request of TypeZ gives [A, B, C].
		/// The editor for the matching view model then opens directly. The dialog is modal, so the
		/// temporary manager VM lives exactly as long as the dialog.
		/// </summary>
		public virtual void CommandExecutionFinished_EditDataboundFormattingCommand (LanveRel.InformationSharing.ViewModels.DataFormatting.EditDataboundFormattingCommand command, CommandEventArgs e)
		{
			try
			{
				Prism.Dravovex.Windows.WindowBase popup = null; //Created as a reference to the popup window, in order to call SetOwner

				if (command.EditRequest_Format == null || command.StyleManager.Selected == null)
				{
					popup = new StyleManagerWindow();
					popup.DataContext = new StyleManagerVM(command.StyleManager, _environment);
				}
				else
				{
					// Tracks whether any existing format was replaced, so the request is appended
					// only when none matched.
					bool found = false;
					var formats = new BindableCollection<VisualFormat>();
					foreach (VisualFormat visualFormat in command.StyleManager.Selected.Formats)
					{
						if (visualFormat.GetType() == command.EditRequest_Format.GetType())
						{
							formats.Add(command.EditRequest_Format);
							found = true;
						}
						else formats.Add(visualFormat);
					}
					if (!found) formats.Add(command.EditRequest_Format);
					command.StyleManager.Selected.Formats = formats;

					//Opening a new StyleEditorWindow right away
					editDataboundFormattingCommand_ContextedManagerViewModel = new StyleManagerVM(command.StyleManager, _environment);
					// The matching view model is looked up by Guid in the freshly built manager VM
					// and selected, and its edit command produces the editor shown below.
					var list = editDataboundFormattingCommand_ContextedManagerViewModel.ViewModel.Selected.Formats.ViewModels;
					var selected = list.Where(vm => vm.Model.Guid == command.EditRequest_Format.Guid).FirstOrDefault();
					editDataboundFormattingCommand_ContextedManagerViewModel.ViewModel.Selected.Formats.Selected = selected;
					var editor = (VisualFormatCollectionVM)selected.EditCommand.Execute("null");

					// Saving in the editor saves the temporary manager VM through
					// EditDataboundFormattingCommand_EditRequest_Save.
					editor.SaveCommand.Executed += EditDataboundFormattingCommand_EditRequest_Save;
					popup = new StyleEditorWindow(editor);
					((StyleEditorWindow)popup).SelectionPaneVisibility = System.Windows.Visibility.Collapsed;
				}

				// SetOwner on the form handle centers the modal WPF dialog over this window and
				// keeps it off the taskbar.
				popup.ShowInTaskbar = false;
				popup.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
				popup.SetOwner(this.Handle);
				popup.ShowDialog();
			}
			finally
			{
				// Cleared even when showing the dialog throws, so a save fired afterwards finds no
				// manager and does nothing.
				editDataboundFormattingCommand_ContextedManagerViewModel = null;
			}
		}

		/// <summary>
		/// This fires up from the editor window, presses save
		/// </summary>
		private void EditDataboundFormattingCommand_EditRequest_Save(GenericCommand command, GenericCommandExecutedArgs args)
		{
			// The field is non-null only while the editor dialog of the method above is open.
			if (editDataboundFormattingCommand_ContextedManagerViewModel != null)
			{
				editDataboundFormattingCommand_ContextedManagerViewModel.SaveCommand.Execute();
			}
		}
		/// <summary>
		/// Temp VM to save the styles that are being edited in the edit window..
		/// Those should be discarded if he clicks got the editor cancel button.
		/// </summary>
		private StyleManagerVM editDataboundFormattingCommand_ContextedManagerViewModel;

		#endregion

		#region Dispose

		/// <summary>
		/// Unsubscribing from the license singleton stops it from calling into a disposed form. The
		/// welcome view is hidden before _environment is cleared, because OnWelcomeViewHidden
		/// re-enables command handlers through the environment. The taskpane is nulled first, so
		/// that hook skips it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (this.IsDisposed)
					return;

				OxygenLicense.Instance.Info.LicenseStateChange -= 
					new OxygenLicensing.ChangeStateEventHandler (User_UserLicenseChanged);
				
				if(_taskpane != null)
				{
					_taskpane.Dispose();
					_taskpane = null;
				}

				if (this.IsWelcomeViewVisible)
					this.IsWelcomeViewVisible = false;
	
				if(_formulaPane != null)
				{
					_formulaPane.Dispose();
					_formulaPane = null;
				}
				if(_menuTranslator != null)
				{
					_menuTranslator.Dispose();
					_menuTranslator = null;
				}
				if(_viewHandler != null)
				{
					_viewHandler.Dispose();
					_viewHandler = null;
				}
				if(_environmentContextObserver != null)
				{
					// Drops the handler registered in LoadWindow for the active document.
					_environmentContextObserver.UnregisterHandler("ActiveEnvDocument");
					_environmentContextObserver = null;
				}

				// get rid of reference to the environment
				_environment = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		protected Prism.Applications.Desktop.Common.AppWindow.MainView.MainView _mainview;
		protected Taskpane _taskpane;
		protected Prism.Runtime.AES.Host.Environment _environment;

		protected MenuTranslator _menuTranslator;

		private ViewHandler _viewHandler;
		private InstanceObserver<IntelliContext> _environmentContextObserver;
		private bool _isClosing;

		// DNB integration
		#region Accessor DNB
		public virtual DotNetBarManager DNBManager {get {return null;}}
		public virtual ContextMenuBar DNBContextMenus {get {return null;}}
		#endregion

		/// <summary>
		/// Hook called from LoadWindow before the taskpane settings are applied, so derived windows
		/// can create the taskpane and menus here.
		/// </summary>
		protected virtual void CreateCommandsAndMenus()
		{
		}

		#region Fullscreen mode support

		private bool _isFullScreen = false;

		/// <summary>
		/// Setting the same value does nothing. The flag changes before the hook runs, and layout
		/// and redraw are always resumed in the finally block, even if a hook throws.
		/// </summary>
		public bool IsFullScreen
		{
			get {return _isFullScreen;}
			set
			{
				if(value == _isFullScreen) return;

				_isFullScreen = value;
				try
				{
					SuspendLayout();
					Hwnds.SuspendRedraw(this, false);
					if(value) OnEnterFullScreen();
					else OnExitFullScreen();
				}
				finally
				{
					ResumeLayout(true);
					Hwnds.ResumeRedraw(this, true);
				}
			}
		}

		/// <summary>
		/// Saves the pre-fullscreen bounds, using RestoreBounds when maximized because Size then
		/// holds the maximized size. The state drops to Normal so the borderless size and location
		/// of the current screen take effect.
		/// </summary>
		protected virtual void OnEnterFullScreen()
		{
			_preFullScreenWindowRect = (WindowState == FormWindowState.Maximized) ?
				RestoreBounds :
				new Rectangle(this.DesktopLocation, Size);

			_preFullScreenWindowState = WindowState;
			if(WindowState != FormWindowState.Normal) 
				WindowState = FormWindowState.Normal;

			FormBorderStyle = FormBorderStyle.None;
			Rectangle bounds = Screen.FromControl(this as Control).Bounds;
			Size = bounds.Size;
			Location = bounds.Location;
		}
		/// <summary>
		/// Restores the border and saved bounds first, then the saved state, so a window that was
		/// maximized returns to maximized with its earlier restore bounds.
		/// </summary>
		protected virtual void OnExitFullScreen()
		{
			FormBorderStyle = FormBorderStyle.Sizable;
			Size = _preFullScreenWindowRect.Size;
			Location = _preFullScreenWindowRect.Location; 
			if(WindowState != _preFullScreenWindowState) 
				WindowState = _preFullScreenWindowState; 
		}

		private FormWindowState _preFullScreenWindowState;
		private Rectangle _preFullScreenWindowRect;

		/// <summary>
		/// Last window state other than Minimized, recorded in OnResize and saved in place of
		/// Minimized by UpdateSettings.
		/// </summary>
		public FormWindowState RestoreWindowState
		{
			get; private set;
		}

		#endregion

		public MainView.MainView View { get { return _mainview; } }

		#region FormulaPane

		protected FormulaPane _formulaPane;
		protected Splitter _formulaPaneSplitter;

		/// <summary>
		/// The splitter is docked to the top and disabled, and it is handed to the pane.
		/// BringToFront moves the pane to the front of the z-order, which changes the order docking
		/// lays it out in.
		/// </summary>
		protected virtual void CreateFormulaPane()
		{
			this._formulaPaneSplitter = new Splitter();
			this._formulaPaneSplitter.Dock = DockStyle.Top;
			this._formulaPaneSplitter.Cursor = Cursors.HSplit;
			this._formulaPaneSplitter.Enabled = false;

			this._formulaPane = new FormulaPane(this.GetEnvironment(), this._formulaPaneSplitter);
			this.Controls.Add(this._formulaPane);
			this._formulaPane.BringToFront();
		}

		#endregion

		#region Settings
		/// <summary>
		/// Persists the taskpane width: the current width when expanded, ExpandedSize when
		/// collapsed. Window size uses RestoreBounds when not Normal and is clamped to at least
		/// 200x160; a 150x100 restore size is saved as 200x160. A minimized window saves
		/// RestoreWindowState, so the next start is never minimized.
		/// </summary>
		private void UpdateSettings()
		{
			Settings__StudioWindow settings = Settings__StudioWindow.Instance;

			if(_taskpane != null)
			{
				settings.TaskpaneWidth = _taskpane.Pane.Expanded ? _taskpane.Pane.Width : _taskpane.Pane.ExpandedSize;
				settings.TaskpaneExpanded = _taskpane.Pane.Expanded;
			}

			Size size = (WindowState != FormWindowState.Normal) ?  RestoreBounds.Size : Size;

			size.Width = Math.Max (200, size.Width); // normalize to minimal size on next startup
			size.Height = Math.Max (160, size.Height); // normalize to minimal size on next startup

			settings.DesktopWindowSize = size;
			settings.DesktopWindowState = (WindowState == FormWindowState.Minimized) ? RestoreWindowState : WindowState;

			settings.Save();
		}
		#endregion

		#region Colors

		/// <summary>
		/// Applies the background color and passes the refresh on to the main view and taskpane
		/// when they exist.
		/// </summary>
		public virtual void RefreshColorScheme()
		{
			this.BackColor = Prism.Runtime.Common.Drawing.Window.Colors.TopBackgroundDark;

			if(_mainview != null)
			{
				_mainview.RefreshColorScheme();
			}
			if(_taskpane != null)
			{
				_taskpane.RefreshColorScheme();
			}
		}

		#endregion

		#region Env handling

		/// <summary>
		/// With no live environment, only settings are saved. Otherwise the first pass runs
		/// ClosePrismDocument on the active document, when the environment is registered and has
		/// documents. If that command did not complete, closing is canceled and _isClosing is reset
		/// so a later attempt runs the same path. If it did complete, the environment is closed. A
		/// nested call made while _isClosing is set only saves settings.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{			
			if(_environment == null || _environment.Closing || _environment.Closed)
			{
				UpdateSettings();
				base.OnClosing(e);
				return;
			}

			if(!_isClosing)
			{
				_isClosing = true;

				ClosePrismDocumentCommand command = null;
				if (ApplicationInstance.Instance.Environments.Contains(_environment) 
					&& _environment.RDT.EnvironmentDocsCount > 0)
				{
					// Casts the active document to ContextDocument, so this path expects the
					// active document to be of that type.
					command = (_environment.IntelliContext.ActiveEnvDocument as Prism.Runtime.AES.Documents.ContextDocument).CreateContextCommand("ClosePrismDocument") as ClosePrismDocumentCommand;
					command.Execute();
				}

				if (command != null && !command.AlreadyExecuted)
				{
					e.Cancel = true;
					_isClosing = false;
				}
				else
				{
					UpdateSettings();
					ApplicationInstance.Instance.CloseEnvironment(_environment);
				}
			}
			else
			{
				UpdateSettings();
			}

			base.OnClosing(e);
		}
		#endregion

		#region Window Overrides

		/// <summary>
		/// Keeps the welcome host filling the client area.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			if(_welcomeHost != null)
				_welcomeHost.Size = this.ClientSize;

			base.OnSizeChanged (e);
		}
		/// <summary>
		/// Base runs first so WindowState already reflects the resize before it is recorded.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// remember restore window state if the state changes
			if(this.RestoreWindowState != WindowState && WindowState != FormWindowState.Minimized)
				RestoreWindowState = WindowState;
		}

		/// <summary>
		/// Resets the environment's status bar, so the environment must be set before the form
		/// loads.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// quit if we are in designer mode
			if(DesignMode) return;

			// reset status bar on initial load
			GetEnvironment().StatusBar.ResetBar();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown (e);
		}

		/// <summary>
		/// While the waiting handler is installed, mouse and keyboard messages are dropped, hit
		/// tests report client area (1 is HTCLIENT) so the borders and caption cannot be dragged,
		/// and SC_CLOSE is ignored.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{
				// Returning without default processing keeps the caption from being repainted as
				// inactive while a registered popup has focus.
				case WM_NCACTIVATE:
					// keep the caption active while a sub window is open
					if(_registeredSubWindows.Count > 0 || _isRegisteringSubWindow)
					{
						m.Result = new IntPtr(1);
						return;
					}
					break;

				case WM_NCHITTEST:
					if(IsWaitingHandlerInstalled())
					{
						m.Result = new IntPtr(1);
						return;
					}
					break;

				case WM_MOUSEMOVE:
				case WM_NCMOUSEMOVE:
				case WM_MBUTTONDBLCLK:
				case WM_MBUTTONDOWN:
				case WM_MBUTTONUP:
				case WM_LBUTTONDBLCLK:
				case WM_LBUTTONDOWN:
				case WM_LBUTTONUP:
				case WM_RBUTTONDBLCLK:
				case WM_RBUTTONDOWN:
				case WM_RBUTTONUP:
				case WM_NCRBUTTONDBLCLK:
				case WM_NCRBUTTONDOWN:
				case WM_NCRBUTTONUP:
				case WM_NCMOUSEHOVER:
				case WM_NCMBUTTONUP:
				case WM_NCMBUTTONDOWN:
				case WM_NCMBUTTONDBLCLK:
				case WM_NCLBUTTONUP:
				case WM_NCLBUTTONDOWN:
				case WM_NCLBUTTONDBLCLK:
				case WM_MOUSEWHEEL:
				case WM_KEYDOWN:
				case WM_KEYUP:
					// swallow user input while the environment is busy
					if(IsWaitingHandlerInstalled())
						return;
					break;

				case WM_SYSCOMMAND:
					// do not close the window while the environment is busy
					if(IsWaitingHandlerInstalled() && (int)m.WParam == SC_CLOSE)
					{
						m.Result = new IntPtr(1);
						return;
					}
					break;
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// True only when an environment exists and its waiting handler is installed.
		/// </summary>
		private bool IsWaitingHandlerInstalled()
		{
			return _environment != null && _environment.WaitingHandler != null
				&& _environment.WaitingHandler.Installed;
		}
		#endregion

		#region LoadWindow and handling for Load Behavior
		/// <summary>
		/// Builds the view handler, the menu translator and the active-document observer from the
		/// passed environment. _environment is read here but not assigned, so it has to be set
		/// before this call. The taskpane is expanded, sized from settings, then collapsed if the
		/// settings say so. That way the saved width lands on the expanded pane, which
		/// UpdateSettings later reads back.
		/// </summary>
		public virtual void LoadWindow(Prism.Runtime.AES.Host.Environment environment, WindowLoadBehavior loadBehavior)
		{
			// tell our friends about us
			_viewHandler = new ViewHandler(this);
			_menuTranslator = new MenuTranslator(this);

			// listen to environment
			_environmentContextObserver = 
				new InstanceObserver<IntelliContext>(environment.IntelliContext);

			// handle base events that control main window behavior
			_environmentContextObserver.RegisterHandler("ActiveEnvDocument", 
				new System.Action<IntelliContext>(this.HandleActiveEnvironmentDocumentChanged));

			this.SubText = GenerateSubText();
			CreateCommandsAndMenus ();

			Settings__StudioWindow settings = Settings__StudioWindow.Instance;

			if(_taskpane != null)
			{
				_taskpane.Pane.Expanded = true; // make it visible
				_taskpane.Pane.Width = settings.TaskpaneWidth;
				if(!settings.TaskpaneExpanded) 
					_taskpane.Pane.Expanded = false;

				_taskpane.ActivateView(typeof(
					LanveRel.InformationSharing.Views.MetaDataView.DataView), false);
			}

			this.UpdateTitle(null);

			_environment.CommandManager.RefreshCommandHandlers();

			// init color scheme
			RefreshColorScheme();

			OxygenTracking.Instance.WriteTrack("bis_wndw");
		}

		/// <summary>
		/// LoadAndShow activates, shows and pumps pending messages before returning;
		/// LoadAndShowModal blocks in ShowDialog until the form closes. Any other value shows
		/// nothing.
		/// </summary>
		protected virtual void ShowWindow(WindowLoadBehavior loadBehavior)
		{
			switch(loadBehavior)
			{
				case WindowLoadBehavior.LoadAndShow:
				{
					Activate();
					this.Show();
					Application.DoEvents();//to prevent the from going black when a modal dialog is displayed.

					break;
				}

				case WindowLoadBehavior.LoadAndShowModal:
				{
					this.ShowDialog();
					break;
				}
			}
		}
		#endregion

		#region Welcome View handling

		#region WelcomeView visibility
		private Welcome.WelcomeView _welcomeView;

		public bool IsWelcomeViewLocked
		{
			get;internal set;
		}

		/// <summary>
		/// Determines whether the welcome view for this window is currently visible.
		/// </summary>
		public bool IsWelcomeViewVisible
		{
			// Visibility is derived from whether the welcome host exists, not stored separately.
			get
			{
				return _welcomeHost != null;
			}
			set
			{
				// Same-value sets return early. Layout and redraw are suspended around the switch
				// and always resumed in the finally block.
				if (value == this.IsWelcomeViewVisible)
					return;

				try
				{
					this.SuspendLayout();
					Hwnds.SuspendRedraw(this, false);

					if (value)
						this.ShowWelcomeView();
					else
						this.HideWelcomeView();
				}
				finally
				{
					this.ResumeLayout(true);
					Hwnds.ResumeRedraw(this, true);
				}
			}
		}

		private ElementHost _welcomeHost;

		private void ShowWelcomeView()
		{
		}

		/// <summary>
		/// Runs the hidden hook before removing the host, then detaches the child, disposes the
		/// host and disposes the view's model, leaving both fields null.
		/// </summary>
		private void HideWelcomeView()
		{
			if (!this.IsWelcomeViewVisible)
				return;

			OnWelcomeViewHidden();

			this.Controls.Remove(_welcomeHost);
			_welcomeHost.Child = null;
			_welcomeHost.Dispose();
			_welcomeHost = null;

			_welcomeView.Model.Dispose();
			_welcomeView.Model = null;
			_welcomeView = null;
		}

		/// <summary>
		/// Called after the welcome view is opened
		/// </summary>
		protected virtual void OnWelcomeViewShown()
		{
			// Hides the working views and disables every command handler while the welcome view
			// covers the window.
			if(_mainview != null)
			{
				_mainview.Visible = false;
			}
			if(_taskpane != null)
			{
				_taskpane.Visible = false;
			}
			this._environment.CommandManager.AllHandlersDisabled = true;
		}

		/// <summary>
		/// Called after the welcome view is hidden
		/// </summary>
		protected virtual void OnWelcomeViewHidden()
		{
			// Null checks on the environment and command manager let this also run from Dispose.
			if(_mainview != null)
			{
				_mainview.Visible = true;
			}
			if(_taskpane != null)
			{
				_taskpane.Visible = true;
			}
			if(this._environment != null && 
				this._environment.CommandManager != null)
				this._environment.CommandManager.AllHandlersDisabled = false;
		}
		#endregion

		#region WelcomeView navigation

		public void CommandExecutionFinished_ShowWelcomeViewCommand(
			ShowWelcomeViewCommand command, CommandEventArgs e)
		{
		}

		private void HandleActiveEnvironmentDocumentChanged(IntelliContext intelliContext)
		{
			if (intelliContext.ActiveEnvDocument != null && this.IsWelcomeViewVisible
				&& !this.IsWelcomeViewLocked)
			{
			}
		}

		#endregion
		#endregion

		#region UpdateTitle
		/// <summary>
		/// Builds "Title (ReadOnly) - " when the document came from a read-only file, or "Title - "
		/// otherwise, followed by the viewer brand for read-only environments or the product name.
		/// A null document yields just the brand or product.
		/// </summary>
		public virtual void UpdateTitle (EnvironmentDocument doc)
		{
			StringBuilder builder = new StringBuilder();
			if (doc != null)
			{
				builder.Append (doc.Title);
				if (doc.OriginatedFromReadonlyFile)
					builder.Append (" (ReadOnly)");
				builder.Append (" - ");
			}
			if (GetEnvironment().ReadOnly)
				builder.Append (Brand.Brand_viewer);
			else
				builder.Append (AppStatics.Product);

			Text = builder.ToString();
		}
		#endregion

		#region Window Register
		// handshake registration
		public Prism.Runtime.AES.Host.Environment GetEnvironment()
		{
			return _environment;
		}
		#endregion

		#region Special Interface Properties
		public IContextMenuHost ContextMenuHost
		{
			get {return this._menuTranslator;}
		}
		public IViewHandler ViewHandler
		{
			get {return this._viewHandler;}
		}

		public ITaskpane Taskpane
		{
			get {return this._taskpane;}
		}

		#region IEnvironmentWindow Members

		/// <summary>
		/// Explicit interface members that forward to the form's own Focus, Closed, Activated,
		/// Show, Close and Hide.
		/// </summary>
		bool IEnvironmentWindow.Focus()
		{
			return this.Focus();
		}

		event EventHandler IEnvironmentWindow.Closed
		{
			add {this.Closed += value;}
			remove {this.Closed -= value;}
		}
		event EventHandler IEnvironmentWindow.Activated
		{
			add {this.Activated += value;}
			remove {this.Activated -= value;}
		}

		#endregion

		#region IWindow Members

		void Prism.Runtime.Common.Controls.IWindow.Show()
		{
			base.Show();
		}

		void Prism.Runtime.Common.Controls.IWindow.Close()
		{
			this.Close();
		}

		void Prism.Runtime.Common.Controls.IWindow.Hide()
		{
			this.Hide();
		}

		#endregion
		#endregion

		#region User License Change
		/// <summary>
		/// License changes may arrive on another thread, so the call is re-sent to the UI thread
		/// with Invoke. There it regenerates the subtitle, refreshes menu items and repaints, so
		/// DrawSubTitle shows the new text.
		/// </summary>
		private void User_UserLicenseChanged(OxygenLicensing.State newState, OxygenLicensing.State oldState, OxygenLicensing sender)
		{
			if (this.InvokeRequired)
			{
				this.Invoke (new OxygenLicensing.ChangeStateEventHandler (User_UserLicenseChanged), 
					new object[] {newState, oldState, sender});
				return;
			}

			this.SubText = GenerateSubText();

			_menuTranslator.RefreshAllItems();

			this.Refresh();
		}

		#endregion
	}
}
