using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Continuous
{
	/// <summary>
	/// Interaction logic for DataSquareFormatEditorView.xaml
	/// </summary>
	public partial class DataSquareFormatEditorView : UserControl
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
																				  typeof(DataSquareFormatVM),
																				  typeof(DataSquareFormatEditorView));

		private const string ObjectID = "DataSquareFormatEditorView";

		public DataSquareFormatEditorView()
		{
			InitializeComponent();
		}

		public DataSquareFormatVM ViewModel
		{
			get { return (DataSquareFormatVM)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		/// <summary>
		/// Mirrors DataContext into ViewModel, so a context of another type sets ViewModel to null.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == DataContextProperty)
			{
				ViewModel = e.NewValue as DataSquareFormatVM;
			}
		}

		/// <summary>
		/// Swallowing the preview mouse events keeps clicks and drags on the preview border from
		/// reaching the controls beneath.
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
		/// Forces the preview to redraw once the editor section collapses.
		/// </summary>
		private void Expander_Collapsed(object sender, RoutedEventArgs e)
		{
			// when loaded with preset and the editing section is collapse the render of the preview is not done properly
			// this is employed to fix that issue
			previewConditional.InvalidateVisual();
		}
	}
}
