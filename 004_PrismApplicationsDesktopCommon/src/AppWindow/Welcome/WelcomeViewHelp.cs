#region Using directives

using System.Windows;
using System.Windows.Controls;

using Prism.Applications.Desktop.Common.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common;
using Prism.Dravovex;
using Prism.Dravovex.Controls;

#endregion

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
	/// <summary>
	/// Interaction logic for WelcomeViewHelp.xaml
	/// </summary>
    public partial class WelcomeViewHelp : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WelcomeViewHelp"/> class.
		/// </summary>
		public WelcomeViewHelp()
		{
			// The view has no code of its own; this call builds the tree declared in the matching
			// XAML.
			this.InitializeComponent();
		}
    }
}
