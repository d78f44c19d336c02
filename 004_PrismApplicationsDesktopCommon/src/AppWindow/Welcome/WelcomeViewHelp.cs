#region Using directives

using System.Windows;
using System.Windows.Controls;

using Prism.Applications.Desktop.Common.Commands;
using Prism.Applications.Desktop.Common.SampleDocManagement;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Server.RegionaSettings;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common;
using Prism.Runtime.Common.ReportOperations.Result;
using Prism.Runtime.Xml;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Executing.Sync;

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
