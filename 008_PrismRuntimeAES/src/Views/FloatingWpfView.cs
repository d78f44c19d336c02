namespace Prism.Runtime.AES.Views {
	using System;
	using System.Windows.Forms;
	using System.Windows.Controls;
	using Prism.Runtime.AES.Windows;
	using System.Windows;
	using Prism.Runtime.AES.Tools;
	using Prism.Runtime.Common;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.AES.Documents;
	using Environment = Prism.Runtime.AES.Host.Environment;


	/// <summary>
	/// WPF base for floating views; title changes go to a Windows Forms host Form if HostControl is
	/// set, otherwise to the containing WPF Window.
	/// </summary>
	public class FloatingWpfView : System.Windows.Controls.UserControl, IFloatingView {
		#region DEPENDENCIES
		/// <summary>
		/// SubTitle leaves the window title alone; a host frame reads it when the view is hosted.
		/// </summary>
		public static readonly DependencyProperty SubTitleProperty = DependencyProperty.Register(
			"SubTitle",
			typeof(string),
			typeof(FloatingWpfView),
			new FrameworkPropertyMetadata(string.Empty, null, DefaultCoherceStringHandler));
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
			"Title",
			typeof(string), 
			typeof(FloatingWpfView), 
			new FrameworkPropertyMetadata("Untitled View", TitleChangedHandler, DefaultCoherceStringHandler));
		public static readonly DependencyProperty HostControlProperty = DependencyProperty.Register(
			"HostControl",
			typeof(System.Windows.Forms.Control),
			typeof(FloatingWpfView),
			new FrameworkPropertyMetadata(null));
		#endregion
		#region DEPENDENCY HANDLER
		/// <summary>
		/// Coerces null to an empty string so the title handler and window titles never get null.
		/// </summary>
		static object DefaultCoherceStringHandler(DependencyObject d, object baseValue) {
			if (baseValue == null) return string.Empty;
			return baseValue;
		}
		static void TitleChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			FloatingWpfView view = (FloatingWpfView)d;
			// A set HostControl is used instead of the WPF Window lookup.
			System.Windows.Forms.Control hostControl = view.GetValue(HostControlProperty) as System.Windows.Forms.Control;
			string text = (string)e.NewValue;
			// change title directly
			if (hostControl != null) {
				// FindForm returns null if the host control isn't on a form yet, which would throw
				// here.
				hostControl.FindForm().Text = text; // title as properties
			} else {
				Window win = Window.GetWindow(view);
				if(win != null) win.Title = text;
			}
		}
		#endregion
		#region FIELDS
		protected Environment _env;
		protected string _VID;
		protected bool _disableCanvas;
		protected bool _disableAllHandlers;
		protected bool _freezed;
		protected PrismDialogResultArgs _dialogResult = new PrismDialogResultArgs(DialogResult.None);
		protected FloatingFrameType _frameType = FloatingFrameType.Prism;
		#endregion
		#region CONSTRUCTOR
		/// <summary>
		/// Leaves _env and _VID unset, so GetEnvironment and VID return null.
		/// </summary>
		public FloatingWpfView()
			: base() {
		}
		public FloatingWpfView(Environment env) {
			PrismNullArgumentException.VerifyNotNull(env, "env");
			_env = env;
			_VID = KeyGen.Instance.GenerateNewKey(this.GetType());
		}
		#endregion
		#region PROPERTIES
		/// <summary>
		/// Closes the host Form when one is set, otherwise the containing WPF Window; does nothing
		/// if neither exists.
		/// </summary>
		public void Close() {
			System.Windows.Forms.Control host = this.GetValue(HostControlProperty) as System.Windows.Forms.Control;
			if (host != null) {
				host.FindForm().Close();
				return;
			}

			Window win = Window.GetWindow(this);
			if (win != null)
				win.Close();
		}
		#endregion
		#region IVIEW
		/// <summary>
		/// Empty so derived views can release their own resources; this class holds nothing to
		/// dispose.
		/// </summary>
		public virtual void Dispose() { }
		public virtual void RefreshColorScheme() {}

		public virtual PrismDialogResultArgs PrismDialogResult {
			get { return _dialogResult; }
			set { _dialogResult = value; }
		}

		public string VID {
			get { return _VID; }
		}

		public string Title {
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value);}
		}

		public string SubTitle {
			get { return GetValue(SubTitleProperty) as String ; }
			set { SetValue(SubTitleProperty,value);}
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

		public bool DisableAllHandlers {
			get { return _disableAllHandlers; }
			set { _disableAllHandlers = value; }
		}
		public bool DisableCanvas {
			get { return _disableCanvas; }
			set { _disableCanvas = value; }
		}

		/// <summary>
		/// Unlike FloatingView these are settable and default to false.
		/// </summary>
		public bool ReloadWhenRecalled { get; set; }
		public bool AllowMultiInstance { get; set; }

		public virtual void TriggerBeforeClosure(IFloatingToolFrame owner, System.Windows.Forms.FormClosingEventArgs e) { }

		public virtual FloatingFrameType FloatingFrameType {
			get { return _frameType; }
			set { _frameType = value; }
		}
		#region UTILITY FUNCTION
		/// <summary>
		/// GATE function for view customizing.
		/// </summary>
		/// <param name="args"></param>
		/// <returns>false for cancel load view</returns>
		public virtual bool LoadView(params object[] args) {
			return true;
		}
		#endregion
	}
}
