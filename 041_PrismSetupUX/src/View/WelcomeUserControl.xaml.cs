/*
 * Code-behind for the welcome screen user control. Its only work is loading the control's XAML
 * markup.
 */
namespace Prism.Setup.UX.View
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for WelcomeUserControl.xaml
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1213:PartialElementsMustBeDeclaredAfterProperty", Justification = "Reviewed by Sam"), GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public partial class WelcomeUserControl : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the control tree from the XAML and connects named elements.
        /// It must run before any of those elements are used.
        /// </summary>
        public WelcomeUserControl()
        {
            this.InitializeComponent();
        }
    }
}
