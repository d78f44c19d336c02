/*
 * Edits a numeric mask view model and exposes the preview's visibility and the custom mask area's
 * height for the markup to bind. DataContext changes are copied into ViewModel. A key press in the
 * currency combo box selects the next currency whose English name starts with that key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using System.Windows.Input;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Mask
{
	/// <summary>
	/// Interaction logic for NumericMaskFormatEditorView.xaml
	/// </summary>
	public partial class NumericMaskFormatEditorView : UserControl
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
																								   typeof(NumericMaskFormatVM),
																								   typeof(NumericMaskFormatEditorView));

		public static readonly DependencyProperty PreviewVisibilityProperty = DependencyProperty.Register("PreviewVisibility", typeof(Visibility), typeof(NumericMaskFormatEditorView), new PropertyMetadata(Visibility.Visible));
		/// <summary>
		/// NaN is the default; when bound to a Height, WPF layout treats it as sizing to content.
		/// </summary>
		public static readonly DependencyProperty CustomMasksHeightProperty = DependencyProperty.Register("CustomMasksHeight", typeof(double), typeof(NumericMaskFormatEditorView), new PropertyMetadata(double.NaN));
		private const string ObjectID = "NumericMaskFormatEditorView";
		
		public NumericMaskFormatEditorView()
		{
			InitializeComponent();
		}

		public NumericMaskFormatVM ViewModel
		{
			get { return (NumericMaskFormatVM)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		public Visibility PreviewVisibility
		{
			get { return (Visibility)GetValue(PreviewVisibilityProperty); }
			set { SetValue(PreviewVisibilityProperty, value); }
		}

		public double CustomMasksHeight
		{
			get { return (double)GetValue(CustomMasksHeightProperty); }
			set { SetValue(CustomMasksHeightProperty, value); }
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == DataContextProperty)
			{
				ViewModel = e.NewValue as NumericMaskFormatVM;
			}
		}

		private void CurrencyComboBox_KeyDown(object sender, KeyEventArgs e)
		{
			var combo = sender as ComboBox;
			if (combo == null)
			{
				return;
			}

			// The search starts after the selected item and wraps with the modulo, visiting count
			// minus one items so the current one is never matched again. With 4 items and index 2
			// selected, it checks 3, 0, then 1. With nothing selected, the start is index 0, which
			// is itself skipped.
			int s = System.Math.Max(0, combo.SelectedIndex);
			int count = combo.Items.Count;
			for (int i = 1; i < combo.Items.Count; ++i)
			{
				// Items that are not a CultureInfo are passed over.
				var cultureInfo = combo.Items[(s + i) % count] as CultureInfo;
				if (cultureInfo == null)
				{
					continue;
				}

				var ri = new RegionInfo(cultureInfo.Name);
				// Key.ToString gives names such as "A" for letter keys, so a letter matches on the
				// currency name's first letter.
				if (ri.CurrencyEnglishName.StartsWith(e.Key.ToString(), System.StringComparison.OrdinalIgnoreCase))
				{
					combo.SelectedItem = cultureInfo;
					return;
				}
			}
		}
	}
}
