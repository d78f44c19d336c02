using System.Linq;
using System.Windows.Input;

namespace LanveRel.Abacus.UI.Browser.Commands
{
	/// <summary>
	/// Contains all visual related commands for the browser
	/// </summary>
	public static class BrowserVisualCommands
	{
		#region Add new server

		/// <summary>
		/// Routed commands shared by the browser views; each is created once and exposed read-only,
		/// so every handler binds to the same instance. The second argument is the command's name
		/// and the first is its display text.
		/// </summary>
		private static RoutedUICommand _addNewServerCommand = new RoutedUICommand("Add Server", "addVisualNewServerCommand", typeof(BrowserVisualCommands));
		/// <summary>
		/// Gets a command that will add a new server
		/// </summary>
		public static RoutedUICommand AddNewServer
		{ 
			get
			{
				return _addNewServerCommand;
			}
		}
		#endregion

		#region Add new cloud

		private static RoutedUICommand _addNewCloudCommand = new RoutedUICommand("Add Cloud", "addVisualNewCloudCommand", typeof(BrowserVisualCommands));
		/// <summary>
		/// Gets a command that will add a new cloud
		/// </summary>
		public static RoutedUICommand AddNewCloud
		{
			get
			{
				return _addNewCloudCommand;
			}
		}
		#endregion

		#region refresh browser

		private static RoutedUICommand _refreshBrowserCommand = new RoutedUICommand("Refresh", "refreshVisualBrowserCommand", typeof(BrowserVisualCommands));
		/// <summary>
		/// Gets a command that will refresh the browser
		/// </summary>
		public static RoutedUICommand RefreshBrowser
		{
			get
			{
				return _refreshBrowserCommand;
			}
		}
		#endregion

		#region remove server

		private static RoutedUICommand _removeServerCommand = new RoutedUICommand("Remove Server", "removeVisualServerCommand", typeof(BrowserVisualCommands));
		/// <summary>
		/// Gets a command that will remove a server
		/// </summary>
		public static RoutedUICommand RemoveServer
		{
			get
			{
				return _removeServerCommand;
			}
		}
		#endregion

		#region Import Cloud

		/// <summary>
		/// Handlers for this command must be bound through CommandBindings on an element in the
		/// route; the command itself carries no logic.
		/// </summary>
		private static RoutedUICommand _importCloudCommand = new RoutedUICommand("Import Cloud", "ImportVisualCloudCommand", typeof(BrowserVisualCommands));
		/// <summary>
		/// Imports a cloud from a backup disk
		/// </summary>
		public static RoutedUICommand ImportCloud
		{
			get
			{
				return _importCloudCommand;
			}
		}
		#endregion
	}
}
