using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Continuous
{
	/// <summary>
	/// Interaction logic for DataBarFormatEditorView.xaml
	/// </summary>
	public partial class DataBarFormatEditorView : UserControl
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
																				  typeof(DataBarFormatVM),
																				  typeof(DataBarFormatEditorView));
		private const string ObjectID = "DataBarFormatEditorView";

		public DataBarFormatEditorView()
		{
			InitializeComponent();
		}

		public DataBarFormatVM ViewModel
		{
			get { return (DataBarFormatVM)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		/// <summary>
		/// ViewModel follows DataContext; any other context type leaves it null.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == DataContextProperty)
			{
				ViewModel = e.NewValue as DataBarFormatVM;
			}
		}

		/// <summary>
		/// Marking the preview mouse events handled stops the bar preview border passing clicks and
		/// drags to its parents.
		/// </summary>
		private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		private void Border_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		private void Border_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// Redraws the bar preview when the editor collapses.
		/// </summary>
		private void Expander_Collapsed(object sender, RoutedEventArgs e)
		{
			// when loaded with preset and the editing section is collapse the render of the preview is not done properly
			// this is employed to fix that issue
			previewConditional.InvalidateVisual();
		}
	}
}
