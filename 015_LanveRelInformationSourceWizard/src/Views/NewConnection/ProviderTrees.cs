namespace LanveRel.InformationSourceWizard.Views.NewConnection
{
	using System;
	using System.Collections.Generic;
	using LanveRel.InformationSourceManager.Documents;
	using Prism.Runtime.Base;
	using LanveRel.Visualization.Canvas.GraphicElements;
	using Prism.Runtime.AES.Documents;

	/// <summary>
	/// This class holds all available trees collection for every data provider
	/// </summary>
	public class ProviderTrees
	{
		/// <summary>
		/// All available provider trees
		/// </summary>
		private List<ProviderTree> _providers;

		/// <summary>
		/// Constructor
		/// </summary>
		public ProviderTrees()
		{
			// The list must exist before GenerateTrees runs, since GenerateTrees adds to it
			// without a null check.
			_providers = new List<ProviderTree>();
			GenerateTrees();
		}

		/// <summary>
		/// returns or sets all trees (one tree per provider)
		/// </summary>
		public List<ProviderTree> Providers
		{
			get { return _providers; }
			set { _providers = value; }
		}
		/// <summary>
		/// Returns the ProvidersTree of a given provider (or null in case the provider wan't found in the _providers list)
		/// </summary>
		/// <param name="provider">Provider to look for</param>
		/// <returns>The ProviderTree of the given provider (or null)</returns>
		private ProviderTree GetProviderTree(string provider)
		{
			if (_providers == null)
				return null;
			else
			{
				for (int i = 0; i < _providers.Count; i++)
				{
					// This lookup is case-sensitive, unlike GetTree, so a provider name differing
					// only in case finds no tree here.
					if (_providers[i].ProviderName == provider)
						return _providers[i];
				}
				return null;
			}

		}

		/// <summary>
		/// Generates the tree structure for every provider
		/// </summary>
		public void GenerateTrees()
		{
			// With no manager available the list stays empty, so every lookup below returns null
			// or zero.
			if (!InformationSourceManagerDocument.IsAvailable)
				return;

			InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
			for (int i = 0; i < manager.Children.Count; i++)
			{
				// The cast result is used without a null check, so every child of the manager is
				// expected to be an InformationSourceDocument.
				InformationSourceDocument data = manager.Children[i] as InformationSourceDocument;
				string provider = data.Provider;
				// Both spellings of the Excel provider are folded into one "Excel" tree before
				// lookup, so documents from either land in the same group.
				if (provider.ToLower() == "Microsoft Excel 2007".ToLower())
					provider = "Excel";

				ProviderTree pt = GetProviderTree(provider);

				if (pt == null)
				{
					_providers.Add(new ProviderTree(provider, data));
				}
				else
					pt.Add(data);
			}
		}

		/// <summary>
		/// Returns the tree of the provider that was sent
		/// </summary>
		/// <param name="provider">Provider to search</param>
		/// <returns>TreeView of the provider that was sent</returns>
		public List<TreeNode> GetTree(string provider)
		{
			if (_providers == null)
				return null;
			for (int i = 0; i < _providers.Count; i++)
			{
				// Case-insensitive match, so "excel" and "Excel" return the same node list.
				if (_providers[i].ProviderName.ToLower() == provider.ToLower())
					return _providers[i].GetAllNodes();
			}
			return null;
		}

		/// <summary>
		/// Returns null when the provider has no tree or no connection carries that title; the
		/// provider match is case-sensitive.
		/// </summary>
		public InformationSourceDocument GetInformationSourceDocument(string provider, string connectionName)
		{
			ProviderTree pt = GetProviderTree(provider);
			if (pt == null)
				return null;
			return pt.GetInformationSourceDocument(connectionName);

		}

		/// <summary>
		/// Returns the number of ISD's that a provider has
		/// </summary>
		/// <param name="provider">Name of the provider</param>
		/// <returns>number of exsisting connections</returns>
		public int NumOfConnections(string provider)
		{
			// GetTree returns null both for an unknown provider and for a provider with no
			// connections, and both count as zero.
			List<TreeNode> nodes = this.GetTree(provider);
			if (nodes == null)
				return 0;
			return nodes.Count;
		}


	}

	/// <summary>
	/// This class holds a provider's tree of ISD's.
	/// For example "Excel" can have multiple ISD's, each one has a filepath and table name
	/// </summary>
	public class ProviderTree
	{
		/// <summary>
		/// List of all available tables
		/// </summary>
		private List<ConnectionProperties> _connections;
		/// <summary>
		/// Name of the provider
		/// </summary>
		private string _providerName = string.Empty;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="isd">ISD of the provider</param>
		public ProviderTree(InformationSourceDocument isd)
		{

			// Always true here because this constructor runs first; the list is created before the
			// first document is added.
			if (_connections == null)
				_connections = new List<ConnectionProperties>();

			_connections.Add(new ConnectionProperties(isd));
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="providerName">Provider name</param>
		/// <param name="isd">ISD to add to the provider</param>
		public ProviderTree(string providerName, InformationSourceDocument isd)
			: this(isd)
		{

			// Repeats the Excel folding so a tree built directly with the long name still reports
			// "Excel".
			if (providerName.ToLower() == "Microsoft Excel 2007".ToLower())
				providerName = "Excel";

			_providerName = providerName;
		}

		/// <summary>
		/// returns or sets all connections
		/// </summary>
		public List<ConnectionProperties> Connections
		{
			get { return _connections; }
			set { _connections = value; }
		}
		/// <summary>
		/// Returns the number of connections
		/// </summary>
		public int Count
		{
			get
			{
				return _connections.Count;
			}
		}
		/// <summary>
		/// gets or sets the provider's name
		/// </summary>
		public string ProviderName
		{
			get { return _providerName; }
			set { _providerName = value; }
		}


		/// <summary>
		/// Adds a new connection node
		/// </summary>
		/// <param name="isd">ISD of the connection</param>		
		public void Add(InformationSourceDocument isd)
		{
			_connections.Add(new ConnectionProperties(isd));

		}

		/// <summary>
		/// returns all child nodes of the specific provider
		/// </summary>
		/// <returns>returns all child nodes</returns>
		public List<TreeNode> GetAllNodes()
		{
			// Returns null rather than an empty list when there are no connections; callers treat
			// null as zero.
			if (_connections == null || _connections.Count == 0)
				return null;

			List<TreeNode> tn = new List<TreeNode>();
			for (int i = 0; i < _connections.Count; i++)
			{
				tn.Add(_connections[i].Node);
			}

			return tn;
		}

		public InformationSourceDocument GetInformationSourceDocument(string connectionName)
		{
			if (_connections == null)
				return null;
			for (int i = 0; i < _connections.Count; i++)
			{
				// Only the first connection whose title matches is returned; later duplicates with
				// the same title are never reached.
				if (_connections[i].ISD.Title == connectionName)
					return _connections[i].ISD;
			}
			return null;
		}
	}

	/// <summary>
	/// This class contains information about a specific ISD 
	/// </summary>
	public class ConnectionProperties
	{
		/// <summary>
		/// A node of this tree holds information about the datasource
		/// </summary>
		private TreeNode _node;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="isd">ISD to hold</param>
		public ConnectionProperties(InformationSourceDocument isd)
		{
			// The node text is the document title, and the document itself rides in the Tag so ISD
			// can read it back.
			_node = new TreeNode(isd.Title);
			_node.Tag = isd;
			_node.DrawNodeExpansionbox = false;
		}

		public TreeNode Node
		{
			get { return _node; }
			set { _node = value; }
		}

		/// <summary>
		/// Gets the ISD stored in the Node's tag
		/// </summary>
		public InformationSourceDocument ISD
		{
			// Returns null if the Tag has been replaced by something that is not an
			// InformationSourceDocument.
			get { return _node.Tag as InformationSourceDocument; }
			set { _node.Tag = value; }
		}

	}
}
