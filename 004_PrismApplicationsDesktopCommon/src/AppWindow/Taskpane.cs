using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Prism.Dravovex.Controls.Window;
using Prism.Dravovex.Controls;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Window;
using Prism.Runtime.Common.Resources;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Views;

using DevComponents.DotNetBar;

namespace Prism.Applications.Desktop.Common.AppWindow
{
	/// <summary>
	/// Summary description for Taskpane.
	/// </summary>
	public class Taskpane : IDisposable, ITaskpane
	{
		private const int _CollapsedWidth = 8;
		private const int _PopupWidth = 384;
		private const string _XmlNodeName = "TaskPane";
		private const string _XmlExpandedAttribute = "Expanded";
		private const string _RepositoryKey = "Environment.TaskPane";

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="window">This host window.</param>
		internal Taskpane(AppWindowBase window)
		{
			this._hostWindow = window;
			this._pane  = new DevComponents.DotNetBar.NavigationPane();

			this._pane.SuspendLayout();

			this._pane.Controls.Add(this._pane.TitlePanel);

			this._pane.Name			    = "_pane";
			this._pane.NavigationBarHeight = 40;
			this._pane.Visible          = true;
				
			this._pane.Dock             = DockStyle.Left;

            this._pane.BorderStyle      = BorderStyle.None;
			this._pane.ConfigureAddRemoveVisible    = false;
			this._pane.ConfigureItemVisible         = false;
			this._pane.ConfigureNavOptionsVisible   = false;
			this._pane.ConfigureShowHideVisible     = false;
			this._pane.AnimationTime				= 0;
			this._pane.ItemPaddingBottom			= 2;
			this._pane.ItemPaddingTop				= 2;

			this._pane.CanCollapse              = true;
			this._pane.NavigationBarHeight      = 40;

			this._pane.Style                    = eDotNetBarStyle.Office2007;

			this._pane.ImageSizeSummaryLine     = new Size(24,24);

			this._pane.TitlePanel.Dock			= System.Windows.Forms.DockStyle.Top;
			this._pane.TitlePanel.Font			= DrawingConstants.DefaultHeaderFont;
			this._pane.TitlePanel.AntiAlias     = false;
			this._pane.TitlePanel.ThemeAware	= false;
			this._pane.TitlePanel.Visible		= true;
			this._pane.TitlePanel.ColorSchemeStyle= eDotNetBarStyle.Office2007;
			this._pane.TitlePanel.Dock			= DockStyle.Top;

			this._pane.TitleButtonAlignment		= eTitleButtonAlignment.Right;
			
			this._pane.NavigationBar.Style          = eDotNetBarStyle.Office2007;
			this._pane.NavigationBar.RenderMode     = eRenderMode.Global;
			this._pane.NavigationBar.ThemeAware     = false;
			this._pane.NavigationBar.SplitterVisible= false;
			this._pane.NavigationBar.SummaryLineVisible = false;

			this._pane.BeforePanelPopup	+= new PanelPopupEventHandler(_pane_BeforePanelPopup);
			this._pane.PanelChanging	+= new PanelChangingEventHandler(_pane_PanelChanging);
			
			this._pane.ResumeLayout(false);
		}

		/// <summary>
		/// Do cleanup here.
		/// </summary>
		public void Dispose()
		{
			this._pane.BeforePanelPopup-= new PanelPopupEventHandler(_pane_BeforePanelPopup);
			this._pane.PanelChanging-= new PanelChangingEventHandler(_pane_PanelChanging);

			this._pane.Dispose();

			this._pane = null;

			// Views are disposed in insertion order and removed one at a time, so the collection
			// is empty before it is released.
			while (this._views.Count>0)
			{
				this._views[0].Dispose();

				this._views.RemoveAt(0);
			}

			this._views = null;
			this._panels = null;
			this._activeView = null;
			this._contextedViews = null;
				
			this._hostWindow = null;
		}

		/// <summary>
		/// Sets visibility for the control or the WPF object contained
		/// </summary>
		/// <param name="view">View to check</param>
        private void SetVisiblity(ITaskPaneView view, bool visibility)
        {
			if (view is Control)
				(view as Control).Visible = visibility;

            // WPF views are shown or hidden both on the element and on its ElementHost. That
            // lookup assumes the view was added through AddView, or it throws.
            if (view is TaskpaneViewBase)
			{
                (view as TaskpaneViewBase).Visible = visibility;
                _wpfHosts[view as TaskpaneViewBase].Visible = visibility;
            }
        }
#region Interface Methods
        /// <summary>
        /// Gets the taskpane view of a specific type. This is used for consistency after a
        /// view has been replaced or updated
        /// </summary>
        /// <param name="type">Type of the view to return</param>
        /// <returns>View of specified type or null if none are found</returns>
        public ITaskPaneView GetView(Type type)
        {
			if (type == null)
				return null;

			// Lookup goes through the environment's view registry rather than this pane's own
			// list, so it may return a view not added here.
			return _hostWindow.GetEnvironment().RVT.GetView(type) as ITaskPaneView;
        }
#endregion Interface Methods

#region Properties
		/// <summary>
		/// Gets or sets the value indicating whether this taskpane is visible or not.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this._pane.Expanded;
			}
			set
			{
				this._pane.Expanded = value;
			}
		}

		public DevComponents.DotNetBar.NavigationPane Pane { get { return this._pane; } }

		/// <summary>
		/// Gets collection of views that app window should enable
		/// </summary>
		public ViewCollection AvailableViews
		{
			get
			{
				ViewCollection views = new ViewCollection();

				for (int i=0; i<this._views.Count; i++)
				{
					// Only views whose button is visible in the current context are returned. Each
					// view's VID must name an item in the pane.
					if (this._pane.Items[this._views[i].VID].Visible)
						views.Add(this._views[i]);
				}

				return views;
			}
		}

		public ITaskPaneView ActiveView
		{
			get { return this._activeView; }
			set
			{
				// A null value and a view that was never added are rejected before ActivateView is
				// called.
				if (value == null)
					throw new NullReferenceException("Setting the ActiveView property to null is not valid. Please assign a valid view.");
				else if (!this._views.Contains(value))
					throw new ArgumentException("The assigned view is not part of the taskpane. Only views which have a taskpane attribute can be selected.");
				else
					this.ActivateView(value);
			}
		}
#endregion Properties

#region Events
		public void RefreshColorScheme()
		{
			// This may be called after Dispose, when the pane is null; it then does nothing.
			if (this._pane==null)
				return;

			// update renderer
			this._pane.NavigationBar.Renderer		= new TaskpaneRenderer(Settings__StudioWindow.Instance.ColorScheme);

			// update titlebar
			this._pane.TitlePanel.ColorScheme		= Schemes.TaskpaneTitle;
			this._pane.TitlePanel.Style.ForeColor.Color	= this._pane.TitlePanel.ColorScheme.PanelText;
			this._pane.TitlePanel.Style.BackColor1.Color= this._pane.TitlePanel.ColorScheme.PanelBackground;
			this._pane.TitlePanel.Style.BackColor2.Color= this._pane.TitlePanel.ColorScheme.PanelBackground2;

			// update views
			for (int i=0; i<this._views.Count; i++)
				this._views[i].RefreshColorScheme();
		}

        /// <summary>
        /// Shows specific view and desirably expands the taskpane as well.
		/// If there are multiple views of the same type, it only activates the first view of that type.
        /// </summary>
        /// <param name="type">Type of view that should be activated.</param>
		/// <param name="expand">Indicates whether taskpane should expand or not</param>
		public void ActivateView(Type type, bool expand)
		{
			if (type == null)
				return;

			ITaskPaneView view = null;

			for (int i=0; i<this._views.Count; i++)
			{
				// Types must match exactly, so subclasses of the given type are not found. The
				// first match in insertion order wins.
				if (this._views[i].GetType().Equals(type))
				{
					view = this._views[i] as ITaskPaneView;
					break;
				}
			}

			if (view!=null)
			{
				this.ActivateView(view);
				
				// The pane is only expanded when asked; activating a view never collapses it.
				if (expand && !this._pane.Expanded)
					this._pane.Expanded = true;
			}
		}

		/// <summary>
        /// Shows specific view and desirably expands the taskpane as well.
		/// If there are multiple views of the same type, it only activates the first view of that type.
        /// </summary>
        /// <param name="type">Type of view that should be activated.</param>
		/// <param name="expand">Indicates whether taskpane should expand or not</param>
		public void ActivateView(string type, bool expand)
		{
			if (string.IsNullOrEmpty(type))
				return;

			ITaskPaneView view = null;

			for (int i=0; i<this._views.Count; i++)
			{
				// This compares the full type name, namespace included, as produced by
				// Type.ToString.
				if (this._views[i].GetType().ToString().Equals(type))
				{
					view = this._views[i] as ITaskPaneView;
					break;
				}
			}

			if (view!=null)
			{
				this.ActivateView(view);
				
				if (expand && !this._pane.Expanded)
					this._pane.Expanded = true;
			}
		}

		/// <summary>
		/// Adds new view to taskpane.
		/// </summary>
		/// <param name="view">View to add.</param>
		public virtual void AddView(ITaskPaneView view)
		{
			if (view==null)
                throw new System.NullReferenceException("Non null view");

			if (this._views.Contains(view))
				throw new System.ArgumentException("View already exists in taskpane!");

			Control control = null;

			// Check if the view is a control we can add directly or if its a wpf view
			if (view is Control)
				control = view as Control;
			else if (view is TaskpaneViewBase)
			{
				TaskpaneViewBase vb = view as TaskpaneViewBase;
				vb.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
				vb.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

                // Wpf controls must be wrapped to be added to a winforms control
                ElementHost host = new ElementHost();
				host.BackColor = Color.White;
				host.Child = vb;

				control = host;

				// WPF views are kept with their hosts so SetVisiblity can toggle the host control
				// together with the element.
				_wpfHosts.Add(vb, host);
			}

			// The view stays frozen until its button has been inserted into the pane, and is
			// unfrozen as the last step of AddView.
			view.Freezed = true;

			this._views.Add(view);

			DevComponents.DotNetBar.ButtonItem item = new DevComponents.DotNetBar.ButtonItem(view.VID, view.Title);

			item.Checked = true;
			
			if (view.Image != null)
				item.Image = view.Image;

			item.OptionGroup = "navBar";
			item.Click += new EventHandler(button_Click);


			DevComponents.DotNetBar.NavigationPanePanel navPanePanel = new NavigationPanePanel();

			navPanePanel.SuspendLayout();

			navPanePanel.Dock				= DockStyle.Fill;
			navPanePanel.DockPadding.Left	= 1;
			navPanePanel.DockPadding.Right	= 1;
			navPanePanel.DockPadding.Top	= 1;
			navPanePanel.Location			= new Point(0, 26);
			navPanePanel.Name				= view.VID;
			navPanePanel.ParentItem			= item;
			navPanePanel.Style.BackColor1.ColorSchemePart	= eColorSchemePart.BarBackground;
			navPanePanel.Style.BackColor2.ColorSchemePart	= eColorSchemePart.BarBackground2;
			navPanePanel.Style.Alignment = System.Drawing.StringAlignment.Center;
			navPanePanel.Style.BackgroundImagePosition = eBackgroundImagePosition.Tile;
			navPanePanel.Style.Border = eBorderType.None;
			navPanePanel.Style.ForeColor.ColorSchemePart = eColorSchemePart.ItemText;
			navPanePanel.Style.GradientAngle = 90;
			navPanePanel.TabStop = false;
			navPanePanel.Visible = false;

				this._pane.Controls.Add(navPanePanel);

			this._panels.Add(view.VID, navPanePanel);

			navPanePanel.Controls.Add(control);

			control.Dock = DockStyle.Fill;

			navPanePanel.ResumeLayout(false);



			// By default the button is appended at the end. A single TaskpaneViewIndexAttribute on
			// the view's class overrides this with its Position, which must be a valid index into
			// the current Items, or Insert fails.
			int index	= this._pane.Items.Count;
			object[] attr	= view.GetType().GetCustomAttributes(typeof(TaskpaneViewIndexAttribute), false);
			
			if (attr.Length == 1) 
			{
				TaskpaneViewIndexAttribute indexAttr	= (TaskpaneViewIndexAttribute)attr[0];

				index			= indexAttr.Position;
			}

			// Inserting an item can raise PanelChanging. The flag keeps that event from changing
			// the active view or the per-context memory.
			this._updating = true;
			this._pane.Items.Insert(index, item);
			this._updating = false;

                        view.Freezed = false;
		}

        /// <summary>
        /// Activates specific view and expands the taskpane.
        /// </summary>
        /// <param name="view">Taskpane view that should be activated and expanded.</param>
        public void ActivateView(ITaskPaneView view)
        {
			if (view==null)
                throw new System.NullReferenceException("Non null view");

			if (!this._views.Contains(view))
				throw new System.ArgumentException("Cannot activate a view which is not loaded to the taskpane");

			this._activeView = view;
			
			// The view becomes the active one even when its button is hidden in the current
			// context. It is only checked and shown once its context makes it visible.
			if (!this._pane.Items[view.VID].Visible)
				return;
			
            (this._pane.Items[view.VID] as DevComponents.DotNetBar.ButtonItem).Checked = true;
			
			this.SetVisiblity(this._activeView, true);
        }       

		/// <summary>
		/// Updates the taskpane when a context is changed.
		/// </summary>
		/// <param name="context">Context of the taskpane</param>
		public void UpdateContext(PrismContextType context)
		{
			// Re-applying the same context is a no-op, so the remembered view and the expanded
			// state are left alone. The first call with the field's default value also returns
			// early.
			if (context == this._currentContextType)
				return;

			// While _updating is set, _pane_PanelChanging ignores panel switches, so the view
			// selection made here is not recorded as a user choice for the new context.
			this._updating					= true;
			this._currentContextType		= context;

			Hashtable matchingViews			= new Hashtable();

			ITaskPaneView context_view		= null;

			for (int i=0; i<this._views.Count; i++)
			{
				// ContextType is a flag set, so a view shows in every context whose bits overlap
				// its own. A view whose flags share no bit with the context is hidden.
				if (((this._views[i] as ITaskPaneView).ContextType & context) != PrismContextType._None)
				{
					matchingViews.Add(this._views[i].VID, this._views[i]);

					if (context_view == null)
						context_view		= this._views[i] as ITaskPaneView;
				}
			}

			this._pane.SuspendLayout();

			for (int i=0; i<this._pane.Items.Count; i++)
			{
				// Items are matched to views by Name, which AddView sets to the view's VID, so
				// VIDs must be unique or Hashtable.Add above throws.
				if (!matchingViews.ContainsKey(this._pane.Items[i].Name))
				{
					this._pane.Items[i].Visible	= false;

					if ((this._pane.Items[i] as DevComponents.DotNetBar.ButtonItem).Checked)
					{
						(this._pane.Items[i] as DevComponents.DotNetBar.ButtonItem).Checked	= false;
					}
				}
                else
				{
					this._pane.Items[i].Visible	= true;
				}
			}

			// The view the user last picked in this context takes precedence, then the current
			// view if it stays visible, and otherwise the first matching view in _views order.
			if (this._contextedViews.ContainsKey(this._currentContextType))
			{
				context_view				= this._contextedViews[this._currentContextType] as ITaskPaneView;
			}
            else if (this._activeView != null && this._pane.Items[this._activeView.VID].Visible)
			{
				context_view				= this._activeView;
			}

			if (context_view != null)
			{
				this.ActivateView(context_view);
			}	
			
			// Force one resize
			int height = Screen.PrimaryScreen.Bounds.Height;

			this._pane.NavigationBarHeight = height;

			this._pane.Expanded = this._pane.Expanded;

			this._pane.RecalcLayout();

			this._pane.ResumeLayout(false);
			
			this._updating					= false;
		}
#endregion Events

#region Events
		private void button_Click(object sender, EventArgs e)
		{
			if (!this._pane.Expanded)
				this._pane.Expanded	= true;
		}

		private void _pane_BeforePanelPopup(object sender, PanelPopupEventArgs e)
		{
			if (!this._pane.Expanded)
				this._pane.Expanded	= true;

			// The collapsed pane never shows its panel as a popup. It expands in place instead.
			e.Cancel	= true;
		}

		private void _pane_PanelChanging(object sender, PanelChangingEventArgs e)
		{
            if (this._updating)
				return;

			// Hide old view
            this.SetVisiblity(this._activeView, false);

			// The panel Name equals the view's VID, so this maps the newly selected panel back to
			// its view. The choice is then remembered for the current context.
			this._activeView											= this._views[e.NewPanel.Name] as ITaskPaneView;
			this._contextedViews[this._currentContextType]				= this._activeView;

			this.SetVisiblity(this._activeView, true);
		}
#endregion Events
		#region fields

		private ViewCollection _views = new ViewCollection();
		private Hashtable _panels = new Hashtable();
		private Hashtable _contextedViews = new Hashtable();

		private Prism.Runtime.AES.Views.ITaskPaneView _activeView;

		private AppWindowBase _hostWindow;
		private DevComponents.DotNetBar.NavigationPane _pane;

		private PrismContextType		_currentContextType;

		private bool _updating;

		#endregion fields
        private Dictionary<TaskpaneViewBase, ElementHost> _wpfHosts = new Dictionary<TaskpaneViewBase, ElementHost>();
	}
}
