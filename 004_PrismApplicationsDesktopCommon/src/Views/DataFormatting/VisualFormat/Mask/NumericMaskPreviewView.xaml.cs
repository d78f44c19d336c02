/*
 * Shows the preview for a numeric mask format; its only logic keeps ViewModel in step with the
 * DataContext so markup can bind to it.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Mask
{
	/// <summary>
	/// Interaction logic for NumericMaskPreviewView.xaml
	/// </summary>
	public partial class NumericMaskPreviewView : UserControl
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
																				  typeof(NumericMaskFormatVM),
																				  typeof(NumericMaskPreviewView));
		private const string ObjectID = "NumericMaskPreviewView";

		public NumericMaskPreviewView()
		{
			InitializeComponent();
		}

		public NumericMaskFormatVM ViewModel
		{
			get { return (NumericMaskFormatVM)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		/// <summary>
		/// When the DataContext is not a NumericMaskFormatVM, the as cast sets ViewModel to null
		/// rather than keeping the old value.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == DataContextProperty)
			{
				ViewModel = e.NewValue as NumericMaskFormatVM;
			}
		}
	}
}
