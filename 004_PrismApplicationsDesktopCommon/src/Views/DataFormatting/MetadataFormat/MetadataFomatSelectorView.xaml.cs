/*
 * Hosts the metadata format selector markup and keeps its ViewModel dependency property in step
 * with the DataContext, so bindings on ViewModel follow whatever context the parent supplies.
 */
namespace Prism.Applications.Desktop.Common.Views.DataFormatting.MetadataFormat
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using LanveRel.InformationSharing.ViewModels.DataFormatting;


    /// <summary>
    /// This windows handle metdata format manager ui
    /// </summary>
    public partial class MetadataFomatSelectorView : UserControl
    {
        const string ObjectID = "MetadataFomatSelectorView";

        /// <summary>
        /// Registered with a null default, so ViewModel stays null until a DataContext of the
        /// matching type arrives.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
            typeof(MetadataFormatCollectionVM), typeof(MetadataFomatSelectorView), new PropertyMetadata(null, ViewModel_Changed));


        #region CTOR

        public MetadataFomatSelectorView()
        {
            InitializeComponent();
            
        }

        #endregion CTOR


        #region Dependency Properties Callbacks

        private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion


        #region Properties

        

        public MetadataFormatCollectionVM ViewModel
        {
            get { return (MetadataFormatCollectionVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        #endregion


        #region Override Events

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // OnPropertyChanged runs for every dependency property change on the control, so only
            // DataContext changes are acted on; a context of another type makes the as-cast yield
            // null, which clears ViewModel.
            if (e.Property == FrameworkElement.DataContextProperty)
            {
                this.ViewModel = this.DataContext as MetadataFormatCollectionVM;
            }
        }


        #endregion
      
    }
}
