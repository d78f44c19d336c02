/*
 * Base WinForms control for views shown in floating frames, either a Windows Forms form or a WPF
 * Window. It stores title, subtitle, size limits, start position and dialog result, and pushes
 * title and size changes to the hosting frame found through ParentFrame, doing nothing extra while
 * unhosted. Most view and document callbacks are empty virtual hooks for subclasses. When placed
 * on a form it maps its OK and Cancel buttons onto the form's Enter and Escape buttons.
 */
namespace Prism.Runtime.AES.Views {
	using System;
	using System.Windows.Forms;
	using Prism.Runtime.Common.Controls;
	using Prism.Runtime.AES.Managers;
	using Prism.Runtime.AES.Windows;
	using System.Drawing;
	using Prism.Runtime.AES.Tools;
	using Prism.Runtime.Common;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using Environment = Prism.Runtime.AES.Host.Environment;


	public class FloatingView : DialogBackground, IFloatingView {
		protected Environment _env;
		protected string _VID;
		protected string _title;
		protected string _subTitle;
		protected bool _disableCanvas;
		protected bool _disableAllHandlers;
		protected bool _visible;
		protected bool _freezed;
		/// <summary>
		/// Empty sizes are the defaults for minimum, default and maximum view size until a subclass
		/// sets them.
		/// </summary>
		protected Size _minSize = Size.Empty;
		protected Size _defatulSize = Size.Empty;
		protected Size _maxSize = Size.Empty;
		protected Point _manualLocation = Point.Empty;
		protected FormStartPosition _startPosition = FormStartPosition.CenterScreen;
		protected PrismDialogResultArgs _dialogResult;
		protected FloatingFrameType _frameType = FloatingFrameType.Prism;

		Button _okButton;
		Button _cancelButton;

		/// <summary>
		/// Leaves environment, VID, title and dialog result null and skips the double-buffering
		/// styles set by the other constructor.
		/// </summary>
		public FloatingView() {

		}

		public FloatingView(Environment env) {
			PrismNullArgumentException.VerifyNotNull(env, "env");
			_env = env;
			_title = string.Empty;
			_dialogResult = new PrismDialogResultArgs(DialogResult.None);
			// Each instance gets a new key generated for its runtime type, exposed as VID.
			_VID = KeyGen.Instance.GenerateNewKey(this.GetType());
			// Double buffering with all painting in WM_PAINT reduces flicker when the view
			// repaints.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		#region Properties
		/// <summary>
		/// A WPF host window, if assigned; ParentFrame consults it before any WinForms parent.
		/// </summary>
		public System.Windows.Window Window { get; set; }
		/// <summary>
		/// Gets the frame where this view has been put on it.
		/// </summary>
		public IFloatingToolFrame ParentFrame {
			// A WPF Window, when set, wins over a WinForms parent; either yields null if it does
			// not implement IFloatingToolFrame, as does a parent that is not a Form.
			get {
				if (Window != null) 
					return Window as IFloatingToolFrame;
				if (Parent is Form)
					return Parent as IFloatingToolFrame;
				return null;
			}
		}
		#endregion

		#region IVIEW
		public virtual void RefreshColorScheme() { }

		public string SubTitle {
			get { return _subTitle; }
			set {
				_subTitle = value;
				// Only a TopLevelFormPrism frame shows the subtitle; other frames just keep the
				// value.
				if (ParentFrame is Prism.Runtime.Common.Controls.Forms.TopLevelFormPrism)
					((Prism.Runtime.Common.Controls.Forms.TopLevelFormPrism)ParentFrame).SubText = value;
				if (ParentForm != null) // it could be dialog (non-frame)
					ParentForm.Refresh(); // refresh in case sub title changed
			}
		}

		public virtual PrismDialogResultArgs PrismDialogResult {
			get { return _dialogResult; }
			set { _dialogResult = value; }
		}

		public string VID {
			get { return _VID; }
		}

		public string Title {
			get { return _title; }
			set {
				_title = value;
				// The value is stored even when unhosted; only a frame that is a Form or a WPF
				// Window gets its caption updated.
				if(ParentFrame is Form) {
					((Form)ParentFrame).Text = value;
					((Form)ParentFrame).Refresh();
				} else if (ParentFrame is System.Windows.Window) {
					((System.Windows.Window)ParentFrame).Title = value;
				}
			}
		}

		public Environment GetEnvironment() {
			return _env;
		}

		public bool Freezed {
			get { return _freezed; }
			set { _freezed = value; }
		}

		/// <summary>
		/// Document context has been changed. by switching the document from another one，
		/// or ContextChanged of opened document has fired
		/// </summary> 
		public virtual void OnDocumentChangedContext(IContext source, EventArgs e) {}

		/// <summary>
		/// When document is attached and CONTEXT applied. that means this is the first time
		/// it processed after document has loaded.
		/// </summary> 
		public virtual void OnDocumentGainedContext(IContext source, EventArgs e) { }

		/// <summary>
		/// When a document is detached from our UI.
		/// </summary> 
		public virtual void OnDocumentLostContext(IContext source, EventArgs e) { }

		/// <summary>
		/// When a document is attached to our application
		/// </summary> 
		public virtual void OnDocumentAttached(IDocument source) { }

		/// <summary>
		/// When a document is removed from our application
		/// </summary>  
		public virtual void OnDocumentDetached(IDocument source) { }

		public virtual void Activate() {}

		/// <summary>
		/// When a documented has been updated
		/// </summary> 
		public virtual void OnDocumentUpdated(IDocument source, Prism.Runtime.AES.Commands.ICommand command, EventArgs e) { }
		#endregion
		#region Commands
		public virtual void OnCommandExecutionFinished(Prism.Runtime.AES.Commands.ICommand source, CommandEventArgs e) { }
		#endregion
		public virtual void TriggerAfterShown() { }

		public Button OKButton {
			get { return _okButton; }
			protected set { _okButton = value; }
		}
		public Button CancelButton {
			get { return _cancelButton; }
			protected set { _cancelButton = value; }
		}

		public bool DisableAllHandlers {
			get { return _disableAllHandlers; }
			set { _disableAllHandlers = value; }
		}
		public bool DisableCanvas {
			get { return _disableCanvas; }
			set { _disableCanvas = value; }
		}

		public FormStartPosition StartPosition {
			get { return _startPosition; }
			set { _startPosition = value; }
		}

		public Point ManualLocation {
			get { return _manualLocation; }
			set { _manualLocation = value; }
		}

		public bool ReloadWhenRecalled {
			// Fixed for every WinForms floating view: recalled views are always reloaded and only
			// one instance is allowed; neither property can be overridden.
			get { return true; }
		}

		public bool AllowMultiInstance {
			get { return false; }
		}

		public virtual void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e) { }

		public virtual FloatingFrameType FloatingFrameType {
			get { return _frameType; }
			set { _frameType = value; }
		}

		public virtual Size MaxSize {
			get { return _maxSize; }
			// The new limit is stored, and a hosting frame recomputes its bounds at once; unhosted
			// views only store it, as happens during XSOR's constructor.
			set {
				_maxSize = value;
				if(ParentFrame != null) ParentFrame.RecalcFrameBounds();
			}
		}

		public virtual Size MinSize {
			get { return _minSize; }
			set {
				_minSize = value;
				if (ParentFrame != null) ParentFrame.RecalcFrameBounds();
			}
		}

		public virtual Size ViewDefaultSize {
			get { return _defatulSize; }
			set {
				_defatulSize = value;
				if (ParentFrame != null) ParentFrame.RecalcFrameBounds();
			}
		}

		/// <summary>
		/// GATE function for view customizing.
		/// </summary>
		/// <param name="args"></param>
		/// <returns>false for cancel load view</returns>
		public virtual bool LoadView(params object[] args) {
			return true;
		}


		#region UTILITY FUNCTION
		public void UpdateWindowSize(Size s) {
			// Asks the hosting frame to resize; without one the call does nothing.
			if (ParentFrame != null)
				ParentFrame.UpdateFrameSize(s);
		}
		#endregion

		#region Action Mapping
		protected override void OnParentChanged(EventArgs e) {
			base.OnParentChanged(e);
			// Runs on each parent change, so OKButton and CancelButton must be assigned before the
			// view is placed on its form; Enter then clicks the accept button and Escape the
			// cancel button.
			if (Parent != null && this.ParentForm != null) {
				if (OKButton != null)
					ParentForm.AcceptButton = OKButton;
				if(CancelButton != null)
					ParentForm.CancelButton = CancelButton;
			}
		}

		#endregion
	}
}
