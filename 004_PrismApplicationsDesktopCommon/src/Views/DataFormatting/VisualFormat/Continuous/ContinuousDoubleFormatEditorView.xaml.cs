/*
 * Editor view for a continuous numeric format. The typed ViewModel property follows the
 * DataContext so the markup can bind through it. The property has no change callback.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Applications.Desktop.Common.Resources;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Continuous
{
    /// <summary>
    /// Interaction logic for ContinuousDoubleFormatEditorView.xaml
    /// </summary>
    public partial class ContinuousDoubleFormatEditorView : UserControl
    {
        private const string ObjectID = "ContinuousDoubleFormatEditorView";

        public ContinuousDoubleFormatEditorView()
        {
            InitializeComponent();
        }

        public ContinuousDoubleFormatVM ViewModel
        {
            get { return (ContinuousDoubleFormatVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ContinuousDoubleFormatVM), typeof(ContinuousDoubleFormatEditorView));

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == FrameworkElement.DataContextProperty)
            {
                // A DataContext of any other type, including null, sets ViewModel to null.
                ViewModel = e.NewValue as ContinuousDoubleFormatVM;
            }
        }
    }
}
