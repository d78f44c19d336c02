/*
 * Diagram host that shows one merged column as a MergedColumnView. The constructor stores the view
 * model both as Tag and as the ViewModel dependency property, takes the diagram model from the
 * view model's DiagramHostViewModel, and installs a new MergedColumnView as content. The host
 * always reports small scale and a size equal to the view's ellipse. It hides itself when zoomed
 * out below 0.31, and it tells the view to redraw its edges when its visibility or canvas position
 * changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using LanveRel.Abacus.UI.Diagram.Transformations;
using LanveRel.Abacus.UI.Diagram.Transformations.Data;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.Scaling;
using LanveRel.InformationSourceManager.Abacus.Model;
using System.Windows.Shapes;
using Ellipse = System.Windows.Shapes.Ellipse;
using System.IO;
using Path = System.IO.Path;


namespace LanveRel.Abacus.UI.Diagram.Views.Hosts
{
	public class MergedColumnViewHost : Root, IDiagramElementView
	{

		#region Private members

		private MergedColumnView _mergedColumnView;

		#endregion Private members

		//--------------------------------------------------------------------------

		#region Constructors

		internal MergedColumnViewHost(MergedColumnViewModel viewModel)
		{
			// Throws before any state is set when viewModel is null.
			PrismNullArgumentException.VerifyNotNull(viewModel, "viewModel");
			Tag = viewModel;
			ViewModel = viewModel;
			Model = viewModel.DiagramHostViewModel;
			
			_mergedColumnView = new MergedColumnView(viewModel);
			Content = _mergedColumnView;
		}

		#endregion Constructors

		//--------------------------------------------------------------------------

		#region DependencyProperties

		public static DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(MergedColumnViewModel), typeof(MergedColumnViewHost), new PropertyMetadata(null, HandleViewModelChanged));

		private static void HandleViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var tableView = (MergedColumnViewHost)d;
		}

		public MergedColumnViewModel ViewModel
		{
			get { return (MergedColumnViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		#endregion DependencyProperties

		//--------------------------------------------------------------------------

		#region Properties

		public MergedColumn MergedColumn
		{
			get
			{
				// The cast throws InvalidCastException if the view model's Model is not a
				// MergedColumn.
				return (MergedColumn)ViewModel.Model;
			}
		}

		public MergedColumnViewModel MergedColumnViewModel
		{
			get
			{
				return ViewModel;
			}
		}

		public MergedColumnView ColumnView
		{
			get
			{
				return _mergedColumnView;
			}
		}

		#endregion Properties

		//--------------------------------------------------------------------------

		#region Overrides

		public override ScaleType GetCurrentScale(Point position)
		{
			// Small scale is returned whatever the position is.
			return ScaleType.Small;
		}

		public override Rect Bounds
		{
			get
			{
				// Keeps the base position but forces both width and height to the ellipse size.
				// The setter discards assignments, so the size cannot be changed from outside.
				var s = base.Bounds;
				s.Width = MergedColumnView.EllipseSize;
				s.Height = MergedColumnView.EllipseSize;
				return s;
			}
			set { }
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == Zoom.ZoomFactorProperty)
			{
				// For example, a zoom of 0.3 collapses the host and 0.31 shows it. At low zoom the
				// edges are invalidated on every zoom change; at higher zoom only when the host
				// becomes visible again.
				if ((double)e.NewValue < 0.31)
				{
					this.Visibility = System.Windows.Visibility.Collapsed;
					_mergedColumnView.InvalidateEdges();
				}
				else
				{
					if (this.Visibility != System.Windows.Visibility.Visible)
					{
						this.Visibility = System.Windows.Visibility.Visible;
						_mergedColumnView.InvalidateEdges();
					}
				}
			}
			// Canvas moves before the host is loaded are ignored, while the zoom handling above
			// runs even before load.
			if (!IsLoaded)
				return;
			// Moving the host on the canvas shifts the ellipse, so the attached edges must be
			// redrawn.
			if ((e.Property == Canvas.TopProperty) || (e.Property == Canvas.LeftProperty))
			{
				_mergedColumnView.InvalidateEdges();
			}

		}

		/// <summary>
		/// The explicit interface member exposes the typed view model through IDiagramElementView.
		/// </summary>
		IDiagramElementViewModel IDiagramElementView.ViewModel
		{
			get
			{
				return ViewModel;
			}
		}
		#endregion Overrides


	}

}
