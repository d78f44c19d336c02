/*
 * Declares the desktop host package purely through attributes. The attributes list the package's
 * floating and task-pane views, the message types it handles (color schemes, sign-out, license
 * sync), its environment commands, the recently used settings for the desktop environment and its
 * name and version. They also mark it as the primary package, supported only on the desktop host.
 * The class adds no members of its own, so anything the runtime does with the package comes from
 * the Package base class and from reading these attributes. To add a view, command or message
 * type, add another attribute here.
 */
namespace Prism.Applications.Desktop.Common
{
	using System;
	using System.Windows;
	using System.Windows.Controls;

	using Prism.Applications.Desktop;
	using Prism.Applications.Desktop.Common.Commands;
	using Prism.Applications.Desktop.Common.Controls.Feedbacks;
	using Prism.Applications.Desktop.Common.Controls.WelcomeView;
	using LanveRel.InformationSharing.Views.MetaDataView;
	using LanveRel.Repository;
	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Managers.EnvSettings;
	using Prism.Runtime.AES.Packages;
	using Prism.Runtime.Common.Resources;
	using System.Runtime.CompilerServices;
	using System.Resources;

	/// <summary>
	/// Desktop host package.
	/// </summary>
	[FloatingViewType(typeof(Controls.Feedbacks.RequestFeatureView))]
	[MessageType(typeof(Commands.SetBlueScheme))]
	[MessageType(typeof(Commands.SetBlackScheme))]
	[MessageType(typeof(Commands.SignOutApplicationMessage))]
	[MessageType(typeof(Commands.SyncLicenseMessage))]
	[SupportedHostType(HostApplicationType.Desktop)]
	[Name("Prism.Applications.Desktop.Common")]
	[FloatingViewType(typeof(Controls.Feedbacks.ReportBugView))]
	[FloatingViewType(typeof(Controls.TestingWpfViews))]
	[TaskpaneViewType(typeof(LanveRel.InformationSharing.Views.MetaDataView.DataView))]
	[TaskpaneViewType(typeof(LanveRel.InformationSharing.Views.WidgetsView.WidgetsView))]
	[TaskpaneViewType(typeof(LanveRel.InformationSharing.Views.FiltersView.FiltersView))]
	[DeclareEnvSettings(typeof(RecentlyUsedSettings), PrismEnvironmentType.Desktop)]
	[MessageType(typeof(Commands.SetSilverScheme))]
	[FloatingViewType(typeof(Controls.WelcomeView.View))]
	[EnvironmentCommand(typeof(Controls.WelcomeView.ShowWelcomeViewCommand))]
	[EnvironmentCommand(typeof(Commands.OpenInViewer))]
	[EnvironmentCommand(typeof(Commands.ToggleFullScreen))]
	[EnvironmentCommand(typeof(Commands.OpenViewerEnv))]
	[PrimaryPackage]
	[Version("1.0.0")]
	public class DesktopPackage : Package
	{
		/// <summary>
		/// Empty public parameterless constructor; the base Package constructor does any setup.
		/// </summary>
		public DesktopPackage()
		{
		}
	}
}
