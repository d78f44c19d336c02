/*
 * Dialog for managing styles that copies its DataContext into a ViewModel property and closes with
 * a result: OK runs the view model's save command when one is present and closes with true, Cancel
 * closes with false without saving.
 */
namespace Prism.Applications.Desktop.Common.Views.DataFormatting
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using LanveRel.InformationSharing.ViewModels.DataFormatting;
    using Prism.Dravovex.Windows;

    /// <summary>
    /// This windows handle metdata format manager ui
    /// </summary>
    public partial class StyleManagerWindow : WindowBase
    {
        #region CTOR

        public StyleManagerWindow()
        {
            InitializeComponent();

        }

        #endregion CTOR


        #region Dependency Properties

        /// <summary>
        /// Identifies the view model dependency property
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
            typeof(StyleManagerVM), typeof(StyleManagerWindow), new PropertyMetadata(null, ViewModel_Changed));


        #region Dependency Properties Callbacks

        private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion


        #region Properties

        /// <summary>
        /// Gets or Sets the view model
        /// <para>Dependency property</para>
        /// </summary>
        public StyleManagerVM ViewModel
        {
            get { return (StyleManagerVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        #endregion


        #region Override Events

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Every dependency property change passes through here; only DataContext changes are
            // copied, and a context that is not a StyleManagerVM leaves ViewModel null.
            if (e.Property == FrameworkElement.DataContextProperty)
            {
                this.ViewModel = this.DataContext as StyleManagerVM;
            }
        }


        #endregion
        #endregion

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With no view model, OK still closes the window with a true result, just without
            // saving anything.
            if (this.ViewModel != null)
            {
                ViewModel.SaveCommand.CanExecute(null);
                ViewModel.SaveCommand.Execute();
            }
            // DialogResult can only be set on a window opened with ShowDialog; setting it closes
            // the modal window and becomes the value ShowDialog returns.
            DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
    }
}
