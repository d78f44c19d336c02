/*
 * Code-behind for the document-loading view. It exposes a converter that builds the view's title
 * from a file path, and it loads the XAML in its constructor.
 */
namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    using System.Windows.Controls;
    using Prism.Runtime.Base;
    using Prism.Dravovex;

    /// <summary>
    /// Interaction logic for LoadDocumentView.xaml
    /// </summary>
    public partial class LoadDocumentView : UserControl
    {
        public static readonly GenericConverter<string, string> TitleProvider = new GenericConverter<string, string>(
            delegate(GenericConverterArgs<string> arg)
            {
                // Only the bare file name goes into the title string. For example,
                // "C:\docs\plan.psm" becomes "plan".
                return string.Format(WelcomeResources.LoadTitle, System.IO.Path.GetFileNameWithoutExtension(arg.Value));
            }
        );
        public LoadDocumentView()
        {
            this.InitializeComponent();
        }
    }
}
