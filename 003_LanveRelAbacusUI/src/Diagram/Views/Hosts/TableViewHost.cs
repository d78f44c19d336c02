/*
 * Diagram host that shows one table as a TableView. The constructor stores the view model, takes
 * the diagram model from it, creates the TableView with both the host and the view model, and sets
 * the host's z-index to 1. Setting ViewModel also sets DataContext. Dragging and scale reporting
 * depend on whether the table is in full style. The rendering cache changes with whether the host
 * lies in the canvas's visible rectangle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using LanveRel.Abacus.UI.Diagram.Transformations;
using LanveRel.Abacus.UI.Diagram.Transformations.Data;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.Scaling;
using Prism.Dravovex.WpfCanvas;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.Diagram.Views.Hosts
{
	public class TableViewHost : Root, IDiagramElementView
	{
	   
		#region Constructors

		internal TableViewHost(TableViewModel viewModel)
		{
			PrismNullArgumentException.VerifyNotNull(viewModel, "viewModel");
			Tag = viewModel;
			// Setting this property runs HandleViewModelChanged, which also makes the view model
			// the DataContext.
			ViewModel = viewModel;
			Model = ViewModel.DiagramHostViewModel;
			Content = new TableView(this, viewModel);
			// A z-index of 1 places the table above sibling elements that have a lower z-index.
			Panel.SetZIndex(this, 1);
		}
		#endregion Constructors

		//--------------------------------------------------------------------------

		#region DependencyProperties

		public static DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(TableViewModel), typeof(TableViewHost), new PropertyMetadata(null, HandleViewModelChanged));

		private static void HandleViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var tableView = (TableViewHost)d;
			tableView.DataContext = e.NewValue;
		}

		public TableViewModel ViewModel
		{
			get { return (TableViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}
		#endregion DependencyProperties

		//--------------------------------------------------------------------------

		#region Properties

		public Table Table
		{
			get
			{
				// Returns null rather than throwing when no view model is set.
				if (ViewModel == null)
					return null;
				return ViewModel.Model;
			}
		}

		public TableView TableView
		{
			get
			{
				// Returns null if the content is anything other than a TableView.
				return Content as TableView;
			}
		}


		#endregion Properties

		//--------------------------------------------------------------------------

		#region Overrides

		public override System.Windows.FrameworkElement GetDraggableContent()
		{
			// In full style the whole TableView is dragged; otherwise the first TableMidiView
			// found inside it is dragged.
			if (this.TableView.IsFullStyle)
				return this.TableView;
			else
				return this.TableView.FindFirst<TableMidiView>();
		}
		public override ScaleType GetCurrentScale(Point position)
		{
			// Any style other than full reports small scale; full style uses the base behaviour
			// for the position.
			if (!this.TableView.IsFullStyle)
				return ScaleType.Small;
			return base.GetCurrentScale(position);
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			if (e.Property == WpfCanvas.IsInVisibleRectangleProperty)
			{
				// While the host is visible, or the table is in Midi style, caching is off and the
				// element renders live. Otherwise it is cached as a bitmap at a tenth of its
				// resolution. This runs before the base handler.
				if ((bool)e.NewValue || (TableView != null && TableView.VisualStyle == TableView.TableVisualStyle.Midi))
					CacheMode = null;
				else
					CacheMode = new BitmapCache(0.1);
			}
			base.OnPropertyChanged(e);
		}

		IDiagramElementViewModel IDiagramElementView.ViewModel
		{
			get
			{
				return ViewModel;
			}
		}

		protected override Size MeasureOverride(Size constraint)
		{
			return base.MeasureOverride(constraint);
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			return base.ArrangeOverride(arrangeBounds);
		}
		#endregion Overrides

	}
}
