/*
 * Hosts a set of task pane views, shows one at a time and lists the views that fit the current
 * context as selectable buttons. AddView registers views, wrapping Windows Forms controls and
 * remembering original-to-wrapper pairs so later calls with the original find the wrapper.
 * UpdateContext filters the registered views by a flag match against the new context, re-activates
 * when needed and rebinds the button list, whose selection then activates the chosen view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;

namespace Prism.Dravovex.Controls.Window
{
	/// <summary>
	/// Interaction logic for Taskpane.xaml
	/// </summary>
	public partial class Taskpane : UserControl, Prism.Runtime.AES.Views.ITaskpane
	{
		private ITaskPaneView _activeView = null;

		private Dictionary<ITaskPaneView, ITaskPaneView> _oldWinformsViewMap;
		private List<ITaskPaneView> _views;
		private ObservableCollection<ITaskPaneView> _availableViews;
		private PrismContextType _currentContextType;

		#region Initializors

		public Taskpane()
		{
			InitializeComponent();

			_views = new List<ITaskPaneView>();
			_availableViews = new ObservableCollection<ITaskPaneView>();
			_oldWinformsViewMap = new Dictionary<ITaskPaneView, ITaskPaneView>();
		}

		#endregion

		public Prism.Runtime.AES.Host.Environment Environment
		{
			get
			{
				return this.GetValue(Prism.Dravovex.Windows.AppWindow.EnvironmentProperty) as Prism.Runtime.AES.Host.Environment;
			}
		}

		#region Public Methods

		public void AddView(ITaskPaneView view)
		{
			if (view == null)
				throw new NullReferenceException("Non null view");
			if (_views.Contains(view))
				throw new ArgumentException("View already exists in taskpane!");
			if (view is System.Windows.Forms.Control)
			{
				ITaskPaneView pane = new TaskpaneViewWinformsWrapper(((Prism.Runtime.AES.Host.IHierarchy)view).GetEnvironment(), view as System.Windows.Forms.Control);
				// The map is keyed by the original control, so ActivateView can swap in the
				// wrapper when callers pass what they registered.
				_oldWinformsViewMap.Add(view, pane);
				view = pane;
			}

			_views.Add(view);
		}

		public void ActivateView(Type type, bool expand)
		{
			this.ActivateView(
				this.Environment.RVT.GetView(type) as ITaskPaneView);
		}

		public void ActivateView(ITaskPaneView view)
		{
			if (_oldWinformsViewMap.ContainsKey(view))
				view = _oldWinformsViewMap[view];

			UIElement content = view as UIElement;
			_activeView = view;
			content.SetValue(HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch);
			content.SetValue(VerticalAlignmentProperty, VerticalAlignment.Stretch);
			// Clearing Child first detaches the current view before the new content is attached.
			_content.Child = null;
			_content.Child = content;
		}

		public void UpdateContext(PrismContextType context)
		{
			// Repeating the current context does nothing, which also leaves the available list and
			// the button binding untouched.
			if (context == _currentContextType)
				return;

			_currentContextType = context;
			_availableViews.Clear();

			// Re-activation happens when there was no active view or the active one no longer fits
			// the context; it then picks the first available view.
			bool up = (ActiveView == null);
			for (int i = 0; i < _views.Count; i++)
			{
				// For example, with view A for context X active and view B for context Y,
				// switching to Y excludes A, marks re-activation and then activates B.
				if ((_views[i].ContextType & context) == PrismContextType.Empty)
					up |= (_views[i] == ActiveView);
				else
					_availableViews.Add(_views[i]);
			}
			if (up && _availableViews.Count > 0)
				ActivateView(_availableViews[0]);

			_buttons.ItemsSource = _availableViews;
			// The button strip appears only when there is a choice, that is, more than one
			// available view.
			_top.Visibility = _availableViews.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
		}

		#endregion

		#region Public Properties

		public bool Visible
		{
			get
			{
				return this.Visibility == Visibility.Visible;
			}
			set
			{
				this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public ITaskPaneView ActiveView
		{
			get
			{
				return _activeView;
			}
		}

		public ViewCollection AvailableViews
		{
			get
			{
				// Each call returns a fresh copy, so changes to it do not affect the pane.
				ViewCollection result = new ViewCollection();

				for (int i = 0; i < _availableViews.Count; i++)
					result.Add(_availableViews[i]);

				return result;
			}
		}

		public ITaskPaneView GetView(Type type)
		{
			if (this.Environment == null)
				return null;

			return this.Environment.RVT.GetView(type) as ITaskPaneView;
		}
		#endregion

		private void ButtonsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count == 0)
				return;

			// The selected index is applied to _availableViews, the list the buttons are bound to,
			// so both share the same order.
			this.ActivateView(_availableViews[_buttons.SelectedIndex]);
		}
	}
}
