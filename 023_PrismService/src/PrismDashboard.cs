using System;
using Prism.Service.Widgets.Data;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Query;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Documents;

namespace Prism.Service
{
	/// <summary>
	/// Represents a dashboard used to contain charts and widgets.
	/// </summary>
	public class PrismDashboard : IDisposable
	{
		#region All
		/// <summary>
		/// A reserved member name for "all", made unique by the GUID so it cannot clash with real
		/// member names.
		/// </summary>
		public const string AllMember = "{ALL-3DADB302-6726-4825-9C42-8C53AE1B6A51}";
		#endregion

		#region Clear
		/// <summary>
		/// A reserved member name for "clear", made unique by the same GUID.
		/// </summary>
		public const string ClearMember = "{CLEAR-3DADB302-6726-4825-9C42-8C53AE1B6A51}";
		#endregion

		#region Fields

		#region Private
		private PrismDocument _underlyingDocument;

		private WeakEvent<EventArgs> _disposedEvent;
		private WeakEvent<DashboardEventArgs> _dashboardEvent;

		#endregion

		#endregion

		#region Methods - Public

		#region Event Raising

		/// <summary>
		/// Raises the DashboardEvent event.
		/// </summary>
		/// <param name="e">Event's argument.</param>
		public void RaiseDashboardEvent(DashboardEventArgs e)
		{
			// Any event, not only a query, refreshes LastAccessed.
			LastAccessed = DateTime.Now; // Non-query event also counts
			WeakEvent<DashboardEventArgs>.TryRaise(_dashboardEvent, this, e);
		}

		#endregion

		/// <summary>
		/// Gets the property bag attached with the dashboard.
		/// </summary>
		public PropertyBag AttachedProperties
		{
			get { return _attachedProperties; }
		}
		PropertyBag _attachedProperties = new PropertyBag();
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new dashboard
		/// </summary>
		internal PrismDashboard(bool storeDashboard)
		{
		}

		/// <summary>
		/// Creates a new local dashboard, using the specified xml.
		/// </summary>
		/// <param name="key">Key of the dashboard</param>
		/// <param name="xml">The xml defining the dashboard.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="storeDashboard">Specify if the dashboard will be stored in the cache.</param>
		internal PrismDashboard(string key, string xml, string userName, bool storeDashboard)
		{
			Init(key, xml, userName, storeDashboard);
		}

		#endregion

		#region Methods - Private

		/// <summary>
		/// Internal initialization method.
		/// </summary>
		/// <param name="key">Key of the dashboard</param>
		/// <param name="xml">The xml defining the dashboard.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="storeDashboard">Specify if the dashboard will be stored in the cache.</param>
        private void Init(string key, string xml, string userName, bool storeDashboard)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
            PrismNullArgumentException.VerifyNotNullOrEmpty(xml, "xml");

            this.UserName = userName;
			this.LastAccessed = DateTime.Now;
			// The environment must exist before the document, because the document is built into
			// it.
			this.Environment = new ServiceEnvironment(key, this, storeDashboard);

			_underlyingDocument = DashboardManager.CreatePrismDocument(this, this.Environment, xml);
        }

		#endregion

		#region Public Properties

		public DataSourceDocument[] Datasources
		{
			get
			{
				return _underlyingDocument.DataSources;
			}
		}
		#endregion

		#region Public Properties - General

		/// <summary>
		/// Gets the scope container of the dashboard's sheet.
		/// </summary>
		/// <value>The scope container.</value>
		public ScopeContainer Scope
		{
			// Assumes the first child of the document is the sheet; the cast throws otherwise.
			get { return ((SheetDocument)_underlyingDocument.Children[0]).ScopeContainer; }
		}

		public QueryThread QueryThread
		{
			get { return _underlyingDocument.IntelliApp.QueryManager.QueryThread; }
		}

		/// <summary>
		/// Gets the name of the user that owns this dashboard.
		/// </summary>
		public string UserName { get; private set; }

		/// <summary>
		/// Get the last time when a new update is submitted to the host dashboard of the widget.
		/// </summary>
		public DateTime LastAccessed { get; internal set; }

		/// <summary>
		/// Get service environment of the dashboard.
		/// </summary>
		public ServiceEnvironment Environment { get; private set; }

		/// <summary>
		/// Gets or sets the title of this <see cref="PrismDashboard"/>.
		/// </summary>
		public string Title
		{
			get { return _underlyingDocument.Children[0].Title; }
			set { _underlyingDocument.Children[0].Title = value; }
		}

		/// <summary>
		/// Key of the dashboard
		/// </summary>
		public string Key
		{
			get { return _underlyingDocument.GetEnvironment().Guid; }
		}

        public string PrismDocumentId
        {
            get { return _underlyingDocument.DID; }
        }

        public string SheetDocumentId
        {
            get
            {
                // The only member here that checks for a missing sheet.
                if (_underlyingDocument.Children.Count == 0)
                    return null;
                return _underlyingDocument.Children[0].DID; 
            }
        }

		public IEnumerable<WidgetDocumentX> Widgets { get { return UnderlyingSheet.Children.OfType<WidgetDocumentX>(); } }

		internal SheetDocument UnderlyingSheet
		{
			get
			{
				return (SheetDocument)_underlyingDocument.Children[0];
			}
		}

		public IDocument PageDocument
		{
			get
			{
				return _underlyingDocument.Children[0];
			}
		}

		internal PrismDocument UnderlyingDocument
		{
			get
			{
				return _underlyingDocument;
			}
		}
		#endregion

		#region Public Events

		/// <summary>
		/// Gets fired when the dashboard gets disposed.
		/// </summary>
		public event EventHandler Disposed
		{
			add
			{
				// Handlers are held through weak events, so subscribing does not keep the
				// subscriber alive.
				WeakEvent<EventArgs>.TryAdd(ref _disposedEvent, "Disposed", value);
			}
			remove
			{
				WeakEvent<EventArgs>.TryRemove(ref _disposedEvent, value, true);
			}
		}

		/// <summary>
		/// Raised when building query encounters an error.
		/// </summary>
		public event EventHandler<DashboardEventArgs> DashboardEvent
		{
			add
			{
				WeakEvent<DashboardEventArgs>.TryAdd(ref _dashboardEvent, "DashboardEvent", value);
			}
			remove
			{
				WeakEvent<DashboardEventArgs>.TryRemove(ref _dashboardEvent, value, true);
			}
		}

		#endregion

		#region Public Functions

		/// <summary>
		/// Cleanup the host.
		/// </summary>
		public void Dispose()
		{
			// The order is aggregator, then environment, then the Disposed event, so handlers run
			// after cleanup. Cached widget data is not removed here.
			DashboardManager.DisposeAggregator(this);
			ServiceApp.Instance.CloseEnvironment(_underlyingDocument.GetEnvironment());
			WeakEvent<EventArgs>.TryRaise(_disposedEvent, this, EventArgs.Empty);
		}

		/// <summary>
		/// Create a new widget.
		/// </summary>
		/// <param name="t">The type of the new widget</param>
		/// <returns>A widget instance created in the session provided that no exceptions are thrown</returns>
		public IServiceWidget CreateWidget(Type t)
		{
			// The widget type must have a constructor taking the sheet, and a string id as well
			// for the second overload, or Activator throws.
			return (IServiceWidget)Activator.CreateInstance(t, this.UnderlyingSheet);
		}

		/// <summary>
		/// Create a new widget.
		/// </summary>
		/// <param name="t">The type of the new widget</param>
		/// <returns>A widget instance created in the session provided that no exceptions are thrown</returns>
		public IServiceWidget CreateWidget(Type t, string did)
		{
			return (IServiceWidget)Activator.CreateInstance(t, this.UnderlyingSheet, did);
		}

		/// <summary>
		/// Remove an existing widget.
		/// </summary>
		/// <param name="did">The id of an existing widget</param>
		public void RemoveWidget(string did)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(did, "did");
			UnderlyingSheet.RemoveDocumentChildren( new[] { did } );
		}

		/// <summary>
		/// Gets a typed widget of the specified ID.
		/// </summary>
		/// <typeparam name="T">Type of widget.</typeparam>
		/// <param name="id">Identifier of widget.</param>
		/// <returns>Widget of the specified type.</returns>
		public T GetWidget<T>(string id) where T : IWidgetV2
		{
			// Throws an invalid cast if the child with that id is not a T.
			return (T)_underlyingDocument.Children[0].Children[id];
		}

		public IServiceWidget GetWidget(string id)
		{
			return GetWidget<WidgetDocumentX>(id);
		}

		#endregion
		
		#region Public Static

		/// <summary>
		/// Gets the dashboard from environment
		/// </summary>
		/// <param name="env">Must be a ServiceEnvironment object</param>
		/// <returns></returns>
		public static PrismDashboard FromEnvironment(Prism.Runtime.AES.Host.Environment env)
		{
			// Returns null for any environment that is not a ServiceEnvironment.
			var senv = env as ServiceEnvironment;
			if (senv == null)
				return null;

			return senv.Dashboard;
		}
		#endregion
	}
}
