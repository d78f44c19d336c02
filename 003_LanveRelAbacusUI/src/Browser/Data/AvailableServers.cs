/*
 * Holds the browser's list of known servers. Each one is keyed by a host name matched ignoring
 * case plus a descriptive name matched exactly. The single-environment constructor fills the list
 * from ServerHistory through FetchServers, writing defaults when the history is empty. The
 * five-argument Add replaces any entry with the same pair, so the pair stays unique. Lookups match
 * a cloud's connectivity server name and fall back to an OfflineServer. They find the local
 * machine by its localhost name, then by its first IPv4 address. The name-list properties build
 * new lists on every read.
 */
using Localized = LanveRel.Abacus.UI.Resources.Localized;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LanveRel.Abacus.UI.Resources;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.ObjectModel;

using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Abacus.UI.Browser.Data
{
	public class AvailableServers : BindableCollection<AvailableServer>
	{
		#region Constructor

		public AvailableServers(AbacusEnvironment environment)
		{
			PrismNullArgumentException.VerifyNotNull(environment, "environment");
			IsAsync = true;
			// Environment is set only after this call; FetchServers uses its env argument, not the
			// property.
			FetchServers(environment);
			Environment = environment;
		}
		public AvailableServers(AbacusEnvironment environment, params AvailableServer[] servers)
		{
			PrismNullArgumentException.VerifyNotNull( environment, "environment");
			IsAsync = true;
			Environment = environment;
			// Servers passed here are added as given, without the duplicate removal or Servers
			// back-reference that the five-argument Add applies.
			foreach (var cloud in servers)
			{
				Add(cloud);
			}
		}
	
		#endregion

		public AbacusEnvironment Environment { get; internal set; }
	

		#region Indexer

		/// <summary>
		/// The host name is compared ignoring case and the descriptive name with exact ordinal
		/// comparison; null comes back when no server matches both.
		/// </summary>
		public AvailableServer this[string serverName, string serverDescriptiveName]
		{
			get
			{
				return this.Any(s => s.Name.Equals(serverName, StringComparison.OrdinalIgnoreCase) && s.DescriptiveName.Equals(serverDescriptiveName))
					? this.FirstOrDefault(s => s.Name.Equals(serverName, StringComparison.OrdinalIgnoreCase) && s.DescriptiveName.Equals(serverDescriptiveName))
					: null;
			}
			set
			{
				// Setting a pair that isn't in the list does nothing, rather than adding it.
				if (this[serverName, serverDescriptiveName] == null)
				{
					return;
				}
				this[IndexOf(this[serverName, serverDescriptiveName])] = value;
			}
		}

		#endregion

		#region Properties

		public List<String> ServerNames
		{
			get {
				var serverNames = new List<String>();

				foreach (AvailableServer availServer in this)
				{
					serverNames.Add(availServer.Name);
				}

				return serverNames;
			}
		}

		/// <summary>
		/// ContainsName uses this list to match ignoring surrounding spaces and case.
		/// </summary>
		public List<String> ServerNamesTrimmedAndLowerCased
		{
			get {
				var serverNames = new List<String>();

				foreach (AvailableServer availServer in this)
				{
					serverNames.Add(availServer.Name.Trim().ToLower());
				}

				return serverNames;
			}
		}

		public List<String> ServerNamesTrimmedAndUpperCased
		{
			get
			{
				var serverNames = new List<String>();

				foreach (AvailableServer availServer in this)
				{
					serverNames.Add(availServer.Name.Trim().ToUpper());
				}

				return serverNames;
			}
		}

		public List<String> ServerDescriptiveNames
		{
			get
			{
				var serverNames = new List<String>();

				foreach (AvailableServer availServer in this)
				{
					serverNames.Add(availServer.DescriptiveName);
				}

				return serverNames;
			}
		}

		public List<String> ServerDescriptiveNamesTrimmedAndLowerCased
		{
			get
			{
				var serverNames = new List<String>();

				foreach (AvailableServer availServer in this)
				{
					serverNames.Add(availServer.DescriptiveName.Trim().ToLower());
				}

				return serverNames;
			}
		}

		public List<String> ServerDescriptiveNamesTrimmedAndUpperCased
		{
			get
			{
				var serverNames = new List<String>();

				foreach (AvailableServer availServer in this)
				{
					serverNames.Add(availServer.DescriptiveName.Trim().ToUpper());
				}

				return serverNames;
			}
		}
	#endregion

		#region Methods

		public void FetchServers(AbacusEnvironment env)
		{
			Clear();
			// If the history is empty, defaults are written and read back, so a first run still
			// has servers to show.
			List<ServerCredentials> serversList = ServerHistory.Fetch();

			if (serversList.Count == 0)  
			{
				ServerHistory.SetDefaultServers();
				serversList = ServerHistory.Fetch();
			}

			foreach (var item in serversList)
				Add(env, item.DescriptiveName, item.Server, item.User, item.Pass);
		}

		public AvailableServer Add(AbacusEnvironment env, string serverDescriptiveName, string serverName, string user, string pass)
		{
			// Drops an existing entry with the same name pair, so adding it again replaces the
			// entry instead of duplicating it.
			Remove(serverName, serverDescriptiveName);

			var cloud = new AvailableServer(env, serverDescriptiveName, serverName, user, pass);
			// Gives the new server a reference back to this collection.
			cloud.Servers = this;

			Add(cloud);
			return cloud;
		}

		public void Remove(string serverName, string serverDescriptiveName)
		{
			if (this[serverName, serverDescriptiveName] == null)
			{
				return;
			}
			Remove(this[serverName, serverDescriptiveName]);
		}

		/// <summary>
		/// Matches on host name only, so when one host has several descriptive names, the first in
		/// list order wins.
		/// </summary>
		public AvailableServer GetServer(Cloud cloud)
		{
			return this.FirstOrDefault(s => s.Name.Equals(cloud.ConnectivityProperties.Server, StringComparison.OrdinalIgnoreCase));
		}

		public AvailableServer FirstOrDefault(Cloud cloud)
		{
			var result = GetServer(cloud);
			// Callers get an object in every case: an unmatched cloud gets a new OfflineServer
			// built with this collection's Environment.
			return result ?? new OfflineServer(Environment);

		}
		public bool ContainsName(String name, bool trimAndCase)
		{
			// With trimAndCase, both the query and the stored names are trimmed and lowercased, so
			// " Host1 " matches "host1".
			if (trimAndCase)
			{
				return ServerNamesTrimmedAndLowerCased.Contains(name.Trim().ToLower());
			}

			return ServerNames.Contains(name);
		}

		public bool ContainsDescriptiveName(String descriptiveName, bool trimAndCase)
		{
			if (trimAndCase)
			{
				return ServerDescriptiveNamesTrimmedAndLowerCased.Contains(descriptiveName.Trim().ToLower());
			}

			return ServerDescriptiveNames.Contains(descriptiveName);
		}

		private string GetLocalIp()
		{
			var host = Dns.GetHostEntry(Dns.GetHostName());
			if (host == null)
				return null;
			foreach (var address in host.AddressList)
			{
				// Compares the enum's name to pick the first IPv4 address the host reports; a host
				// with no IPv4 address gives null.
				if (address.AddressFamily.ToString() == "InterNetwork") 
				{
					return address.ToString();
				}
				
			}

			return null;
		}

		// Gets the local server, or returns null if the local server isn't found.
		public AvailableServer GetLocal()
		{
			var localServer = this.FirstOrDefault(s => s.Name.Equals(Localized.Browser.LocalHostName, StringComparison.OrdinalIgnoreCase));
			if (localServer != null)
				return localServer;
			// Try to locate the server using its IP address
			var ip = GetLocalIp();
			// With no IPv4 address the null from the name lookup is returned unchanged.
			return string.IsNullOrEmpty(ip) ? localServer : this.FirstOrDefault(s => s.Name.Equals(ip, StringComparison.OrdinalIgnoreCase));

		}
		#endregion
	}
}
