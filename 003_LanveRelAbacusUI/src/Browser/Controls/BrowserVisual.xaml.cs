/*
 * Code-behind for the server and cloud tree. A left double click on a cloud runs that cloud's edit
 * command, and expanding a server loads its clouds on demand. The server list arrives through the
 * Servers dependency property.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RenneTia.Shared;
using LanveRel.Abacus.UI.Browser.Commands;
using System.ServiceModel;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Abacus.UI.Browser.Controls
{
	public partial class BrowserVisual: UserControl
	{
		public BrowserVisual()
		{
			this.InitializeComponent();
		}

		// Using a DependencyProperty as the backing store for Servers.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty ServersProperty = DependencyProperty.Register("Servers", typeof(AvailableServers), typeof(BrowserVisual), new PropertyMetadata(null));

		public AvailableServers Servers
		{
			get { return (AvailableServers)this.GetValue(ServersProperty); }
			set { this.SetValue(ServersProperty, value); }
		}

		
		private void HandleCloudMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Single clicks and other mouse buttons are ignored. The sender's DataContext is
			// expected to be an AvailableCloud.
			if (!Prism.Dravovex.MouseTools.IsLeft(e))
				return;

			//Open Cloud only by double click.
			if (e.ClickCount != 2)
				return;

			var fe = sender as FrameworkElement;

			var cloud = fe.DataContext as AvailableCloud;
			
			cloud.EditCloudCommand.Execute(null);
		}

		private void HandleServerExpanded(object sender, RoutedEventArgs e)
		{
			var expander = sender as Expander;

			var server = expander.DataContext as AvailableServer;
            
			// Clouds are fetched lazily, only while the collection is empty, so a server that is
			// already loaded is not queried again. A server that has no clouds is fetched again on
			// every expand.
			if (server.Clouds.Count > 0)
				return;

			AbacusTools.ExecuteWithErrorHandling(() => server.FetchClouds(),
				true,
				server,
				server.Environment,
				"ExpandServers",
				true,
				new List<IBusy> { this as IBusy });

			
		}

	}
}
