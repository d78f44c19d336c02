/*
 * A dialog window for editing a NumericMaskFormatVM. The view model passed to the constructor
 * becomes the DataContext, and the OnPropertyChanged override copies each DataContext change into
 * the ViewModel dependency property. OK and Cancel set DialogResult to true or false and close the
 * window.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Prism.Dravovex.Windows;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting
{
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Keep code together")]
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Suppress this to keep the code consistent")]
    public partial class MaskEditorWindow : WindowBase
    {

        #region Constructors

        public MaskEditorWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before DataContext
        /// is set; setting DataContext then reaches OnPropertyChanged, which fills ViewModel.
        /// </summary>
        public MaskEditorWindow(NumericMaskFormatVM viewModel)
            : this()
        {
            DataContext = viewModel;
        }

        #endregion

        #region Bindable properties

        public NumericMaskFormatVM ViewModel
        {
            get { return (NumericMaskFormatVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so it defaults to null and no callback runs when it
        /// changes; it is filled only from DataContext.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
            "ViewModel",
            typeof(NumericMaskFormatVM),
            typeof(MaskEditorWindow));

        #endregion

        #region Methodss

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == DataContextProperty)
            {
                // The as cast turns a DataContext of any other type, or null, into a null
                // ViewModel instead of throwing.
                ViewModel = e.NewValue as NumericMaskFormatVM;
            }
        }

        #endregion
        

        #region Event handlers

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other editor windows, OK here runs no save command; the caller only gets
            // the true result.
            DialogResult = true;
            Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #endregion
    }
}
