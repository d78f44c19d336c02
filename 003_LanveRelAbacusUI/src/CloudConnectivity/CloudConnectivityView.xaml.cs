/*
 * View for cloud connectivity whose Model property carries a vmRoot. Each change of Model is
 * copied into DataContext, so the XAML bindings resolve against the new model.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanveRel.Abacus.UI.CloudConnectivity
{
    /// <summary>
    /// Interaction logic for CloudConnectivityView.xaml
    /// </summary>
    public partial class CloudConnectivityView : UserControl
    {
        /// <summary>
        /// Registered only on this type's ModelProperty, so d is a CloudConnectivityView; setting
        /// Model to null also clears DataContext.
        /// </summary>
        private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var connectivity = d as CloudConnectivityView;
            connectivity.DataContext = e.NewValue;
        }

        public static DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(vmRoot), typeof(CloudConnectivityView), new PropertyMetadata(null, new PropertyChangedCallback(HandleModelChanged)));
        public vmRoot Model
        {
            get { return (vmRoot)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudConnectivityView"/> class.
        /// </summary>
        public CloudConnectivityView()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only forwards to the base; no property is handled here.
            base.OnPropertyChanged(e);
        }
    }
}
