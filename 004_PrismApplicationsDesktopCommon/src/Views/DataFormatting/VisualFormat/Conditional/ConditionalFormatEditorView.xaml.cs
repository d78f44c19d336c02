/*
 * Editor view for a conditional format. Its ViewModel property follows the DataContext, so
 * bindings in the markup can target ViewModel. The change callback registered with the property
 * does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Applications.Desktop.Common.Resources;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Conditional
{
    /// <summary>
    /// Interaction logic for ConditionalFormatEditorView.xaml
    /// </summary>
    public partial class ConditionalFormatEditorView : UserControl
    {
        private const string ObjectID = "ConditionalFormatEditorView";

        public ConditionalFormatEditorView()
        {
            InitializeComponent();
        }

        public ConditionalFormatVM ViewModel
        {
            get { return (ConditionalFormatVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ConditionalFormatVM), typeof(ConditionalFormatEditorView), new PropertyMetadata(null, ViewModel_Changed));

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == FrameworkElement.DataContextProperty)
            {
                // A DataContext that is not a ConditionalFormatVM, including null, sets ViewModel
                // to null.
                ViewModel = e.NewValue as ConditionalFormatVM;
            }
        }

        private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
