namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for UninstallingUserControl.xaml
    /// </summary>
    public partial class UninstallingUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// This control has no code of its own. Its look and its spin storyboard are set up
        /// entirely in the XAML.
        /// </summary>
        public UninstallingUserControl()
        {
            InitializeComponent();
        }
    }
}
