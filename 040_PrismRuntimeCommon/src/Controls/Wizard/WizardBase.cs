using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Base.Exceptions;
using DevComponents.DotNetBar;

namespace Prism.Runtime.Common.Controls.Wizard
{
	/// <summary>
	///Represents simple wizard class.
	/// </summary>
	/// <exclude/>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class WizardBase : Office2007Form
	{
		WizardResult _result;
		WizardViewCollection _views;
		int _activeView;

		#region UI
		#region controls
		private BottomPanel _bottomPanel;
		private TopPanel _topPanel;
		private LeftPanel _leftPanel;
		private Panel _mainPanel;
		#endregion
		#region code
		/// <summary>
		/// Initializes a new instance of the WizardBase class.
		/// </summary>
		public WizardBase()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			_views = new WizardViewCollection();

			// Attributes are read only from the concrete derived type, because inherit is false.
			// Each attribute forbids multiples, so the length is 0 or 1; with 0 the designer texts
			// remain.
			WizardHeaderImageAttribute[] ha = (WizardHeaderImageAttribute[])this.GetType().GetCustomAttributes(typeof(WizardHeaderImageAttribute), false);
			if (ha.Length == 1) 
			{ 
				_topPanel.HeaderImage = ha[0].Image; 
			}
            
			HeaderTextAttribute[] htaa = (HeaderTextAttribute[])this.GetType().GetCustomAttributes(typeof(HeaderTextAttribute), false);
			if (htaa.Length == 1) 
			{ 
				_topPanel.HeaderText = htaa[0].Caption; 
			}

			SubHeaderTextAttribute[] shtaa = (SubHeaderTextAttribute[])this.GetType().GetCustomAttributes(typeof(SubHeaderTextAttribute), false);
			if (shtaa.Length == 1)
			{ 
				_topPanel.SubHeaderText = shtaa[0].Caption; 
			}
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._mainPanel = new System.Windows.Forms.Panel();
			this._topPanel = new TopPanel();
			this._bottomPanel = new BottomPanel();
			this._leftPanel = new LeftPanel();
			this.SuspendLayout();
			// 
			// _mainPanel
			// 
			this._mainPanel.BackColor = System.Drawing.Color.Transparent;
			this._mainPanel.Location = new System.Drawing.Point(188, 80);
			this._mainPanel.Name = "_mainPanel";
			this._mainPanel.Size = new System.Drawing.Size(448, 267);
			this._mainPanel.TabIndex = 1;
			// 
			// _topPanel
			// 
			this._topPanel.BackColor = System.Drawing.Color.Transparent;
			this._topPanel.HeaderImage = null;
			this._topPanel.HeaderText = "Header";
			this._topPanel.Location = new System.Drawing.Point(156, 0);
			this._topPanel.Name = "_topPanel";
			this._topPanel.Size = new System.Drawing.Size(484, 64);
			this._topPanel.SubHeaderText = "SubHeader";
			this._topPanel.TabIndex = 1;
			// 
			// _bottomPanel
			// 
			this._bottomPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this._bottomPanel.Location = new System.Drawing.Point(188, 353);
			this._bottomPanel.Name = "_bottomPanel";
			this._bottomPanel.Size = new System.Drawing.Size(444, 44);
			this._bottomPanel.TabIndex = 0;
			// 
			// _leftPanel
			// 
			this._leftPanel.BackColor = System.Drawing.Color.Transparent;
			this._leftPanel.Location = new System.Drawing.Point(0, 0);
			this._leftPanel.Name = "_leftPanel";
			this._leftPanel.Size = new System.Drawing.Size(182, 397);
			this._leftPanel.TabIndex = 2;
			// 
			// WizardBase
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(648, 398);
			this.ControlBox = false;
			this.Controls.Add(this._topPanel);
			this.Controls.Add(this._mainPanel);
			this.Controls.Add(this._bottomPanel);
			this.Controls.Add(this._leftPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WizardBase";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Title";
			this.ResumeLayout(false);

		}
		#endregion
		#region overrides
		#region WndProc
		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">The Windows Message to process.</param>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == Win32.WM.ERASEBKGND)
			{
				m.Msg = 0x00;
			}
			base.WndProc(ref m);
		}
		#endregion
		#region OnPaint
		/// <summary>
		/// Forces the control to invalidate its client area and immediately redraw itself and any child controls.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains information about the control to paint.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The separator runs 2 pixels above the bottom panel and stops 8 pixels short of its
			// right edge, inside the 2-pixel gap left below the main panel.
			CommonDrawingFunctions.DrawHorizontalXPLine(e.Graphics, this.BottomPanel.Left, this.BottomPanel.Right-8, this.BottomPanel.Top-2);
		}
		#endregion
		#region OnSizeChanged
		/// <summary>
		/// Raises the SizeChanged event. To use Windows Forms, override this method in a derived class and call the base class's method.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Order matters: the bottom panel's Top and the top panel's Bottom must be set before
			// the main panel uses them. Widths use the outer Width, heights use ClientSize. For
			// Width 656 the top panel is 656-158-8 = 490 wide and the bottom and main panels
			// 656-182-8 = 466.
			_leftPanel.Top = ClientRectangle.Y;
			_leftPanel.Height = ClientSize.Height;

			_topPanel.Left = _TopPanelsX;
			_topPanel.Width = this.Width - _TopPanelsX - 8;

			_bottomPanel.Left = LeftPanel._DefaultWidth;
			_bottomPanel.Width = Width -  LeftPanel._DefaultWidth - 8;
			_bottomPanel.Top = ClientSize.Height - _bottomPanel.Height;

			_mainPanel.Left  = LeftPanel._DefaultWidth;
			_mainPanel.Top   = _topPanel.Bottom;
			_mainPanel.Width = Width -  LeftPanel._DefaultWidth - 8;
			// With client height 398, bottom panel height 44 and top panel height 64 at Top 0: the
			// bottom panel's Top is 354 and the main panel is 354-64-2 = 288 high.
			_mainPanel.Height =  _bottomPanel.Top - _mainPanel.Top - 2;
		}

		/// <summary>
		/// Starts at 158, left of the side panel's 182-pixel edge, so the header overlaps the side
		/// panel.
		/// </summary>
		private static int _TopPanelsX = 158;
		#endregion
		#region OnClosing
		/// <summary>
		/// Raises the Closing event. To use Windows Forms, override this method in a derived class and call the base class's method.
		/// </summary>
		/// <param name="e">A CancelEventArgs that contains the event data.</param>
		protected override void OnClosing(CancelEventArgs e)
		{
			// WizardClosed fires on every close, regardless of e.Cancel. Result holds whatever
			// _result had; only Finish assigns it.
			base.OnClosing(e);
			if (_handler != null)
			{
				_handler(this, new WizardResultArgs(_result));
			}
		}
		#endregion
		#endregion
		#endregion
		#region methods
		/// <summary>
		/// Performs custom "finish" functionality. Returns true if "final" view may be closed, false otherwise.
		/// </summary>
		/// <returns>true, if ready to close</returns>
		protected virtual bool PerformFinish()
		{
			return true;
		}
		#endregion
		#region events
		#region wizard closed
		private WizardResultHandler _handler;

		/// <summary>
		/// Occurs when wizard is closed.
		/// </summary>
		public event WizardResultHandler WizardClosed
		{
			// Lock-free add and remove: the combined delegate is swapped in with CompareExchange
			// and rebuilt if another thread changed _handler meanwhile.
			add
			{
				WizardResultHandler  handler;
				WizardResultHandler h;
				do
				{
					handler = _handler;
					h = (WizardResultHandler)Delegate.Combine(handler, value);
				}while (System.Threading.Interlocked.CompareExchange(ref _handler, h, handler) != handler);
			}
			remove
			{
				WizardResultHandler  handler;
				WizardResultHandler h;
				do
				{
					handler = _handler;
					h = (WizardResultHandler)Delegate.Remove(handler, value);
				}while (System.Threading.Interlocked.CompareExchange(ref _handler, h, handler) != handler);
			}
		}

		#endregion
		#endregion
		#region props
		/// <summary>
		///Returns wizard result.
		/// </summary>
		/// <value><b>WizardResult.Finished</b> or <b>WizardResult.Canceled</b></value>
		public WizardResult Result
		{
			get
			{
				return _result;
			}
		}

		/// <summary>
		/// Returns the number of views, associated with this wizard instance.
		/// </summary>
		/// <value>number of wizard view instances</value>
		public int ViewsCount
		{
			get
			{
				return _views.Count;
			}
		}

		/// <summary>
		/// Returns currently active wizard view.
		/// </summary>
		/// <value>currently active wizard view</value>
		public IWizardView ActiveView
		{
			get
			{
				if (_activeView > _views.Count || _activeView < 0)
				{
					throw Exceptions.IndexOutOfRange("CurrentView", _activeView, ViewsCount);
				}
				return _views[_activeView];
			}
		}
		#endregion
		#region methods
		#region views management
		/// <summary>
		///Adds new wizard view.
		/// </summary>
		/// <param name="view">wizard view instance to be added</param>
		public void AddView(IWizardView view)
		{
			_views.Add(view);
		}

		/// <summary>
		///Activates wizard view by its index.
		/// </summary>
		/// <param name="index">index of view to be activated</param>
		public void ActivateView(int index)
		{
			ActivateView(_views[index]);
		}

		/// <summary>
		/// Activates wizard view by its key.
		/// </summary>
		/// <param name="key">view key, associated with view to be activated</param>
		/// <returns>true, if view was activated successfully</returns>
		public bool ActivateView(object key)
		{
			return ActivateView(_views[key]);
		}

		/// <summary>
		/// Activates wizard view.
		/// </summary>
		/// <param name="view">view to be activated</param>
		/// <returns>true, if view was activated successfully</returns>
		public bool ActivateView(IWizardView view)
		{
			// Checks run in order (null, not a Control, key not registered) and each throws before
			// any layout change.
			if (view == null)
			{
				throw Exceptions.NullReference("view");
			}

			if (!(view is Control))
			{
				throw TypeErrorException.Generate(view.GetType(), typeof(Control));
			}


			if (!_views.Contains(view.Key))
			{
				throw KeyNotFoundException.Generate(view.Key.ToString());
			}

			_mainPanel.SuspendLayout();
			this.SuspendLayout();
			// A view may refuse activation; then the current view stays active and false is
			// returned.
			if (!view.BeforeMoveTo())
			{
				_mainPanel.ResumeLayout(false);
				this.ResumeLayout(false);
				return false;
			}
			// Must be set before UpdateButtonsState, which reads the view through ActiveView.
			_activeView = _views.IndexOf(view.Key);
			_topPanel.HeaderText = view.HeaderText;
			_topPanel.SubHeaderText = view.SubHeaderText;
			// Only one view is hosted at a time; the previous view is removed from the panel but
			// not disposed.
			_mainPanel.Controls.Clear();
			_mainPanel.Controls.Add(view as Control);
			(view as Control).Size = _mainPanel.Size;
			(view as Control).Location = Point.Empty;
			UpdateButtonsState();
			_mainPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			return true;
		}

		#endregion
		#region buttons update
		/// <summary>
		/// Updates state of all buttons, according to current view.
		/// </summary>
		public void UpdateButtonsState()
		{
			// Requires at least one registered view; with none, the indexer behind ActiveView
			// throws.
			IWizardView view = ActiveView;
			_bottomPanel.NextButton.Visible = view.ShowNext;
			_bottomPanel.BackButton.Visible = view.ShowBack;
			_bottomPanel.CancelButton.Visible = view.ShowCancel;
			_bottomPanel.FinishButton.Visible = view.ShowFinish;

			// Back needs a view before this index and Next one after it in insertion order,
			// whatever keys the view links to. With 3 views, Next is disabled at index 2. Finish
			// needs only AllowNext.
			_bottomPanel.BackButton.Enabled = view.AllowBack && _activeView > 0;
			_bottomPanel.NextButton.Enabled = view.AllowNext && _activeView < ViewsCount-1;
			_bottomPanel.FinishButton.Enabled = view.AllowNext;
		}
		#endregion
		#region moving functions
		/// <summary>
		/// Moves to previous wizard view.
		/// </summary>
		public void Back()
		{
			IWizardView view = ActiveView;
			if (!view.AllowBack)
			{
				return;
			}
			// A null PreviousViewKey ends the wizard through Finish, which still checks AllowNext
			// and PerformFinish.
			if (ActiveView.PreviousViewKey == null) 
			{
				Finish();
				return;
			}
			
			// BeforeMoveFrom runs before the target's BeforeMoveTo; if the target refuses, the
			// current view stays although BeforeMoveFrom has already run.
			view.BeforeMoveFrom();
			ActivateView(_views[view.PreviousViewKey]);
		}

		/// <summary>
		///Moves to next wizard view.
		/// </summary>
		public void Next()
		{
			IWizardView view = ActiveView;
			if (!view.AllowNext)
			{
				return;
			}
			// No next key marks the last view, so Next acts as Finish.
			if (ActiveView.NextViewKey == null) 
			{
				Finish();
				return;
			}
			
			view.BeforeMoveFrom();
			ActivateView(_views[view.NextViewKey]);
		}

		/// <summary>
		///Performs "cancel" action.
		/// </summary>
		public void Cancel()
		{
			// Only closes; _result is left as it was, so Result does not report Finished here.
			Close();
		}

		/// <summary>
		///Performs "finish" action.
		/// </summary>
		public void Finish()
		{
			// Matches the Finish button, which is enabled only while the active view allows Next.
			if (!ActiveView.AllowNext)
			{
				return;
			}
			if (!PerformFinish())
			{
				return;
			}
			// Set before Close so that OnClosing passes Finished to WizardClosed handlers.
			_result = WizardResult.Finished;
			Close();
		}
		#endregion
		#endregion
		#region sub-elements access
		/// <summary>
		/// Access to BottomPanel.
		/// </summary>
		/// <value>BottomPanel</value>
		public BottomPanel BottomPanel
		{
			get
			{
				return _bottomPanel;
			}
		}
		/// <summary>
		/// Access to TopPanel.
		/// </summary>
		/// <value>TopPanel</value>
		public TopPanel TopPanel
		{
			get
			{
				return _topPanel;
			}
		}
		/// <summary>
		/// Access to main wizard panel.
		/// </summary>
		/// <value>main wizard panel</value>
		public Panel MainPanel
		{
			get
			{
				return _mainPanel;
			}
		}
		#endregion
	}
}
