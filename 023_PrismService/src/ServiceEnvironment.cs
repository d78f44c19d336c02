/*
 * A headless environment for the service. It owns a dashboard, builds its RDT and loads every
 * package manifest, but creates no window and skips templates, commands and views. Before a widget
 * queries, ShouldQuery raises BeforeQuery so that subscribers can cancel it. When no key or
 * dashboard is given, the constructor chain supplies a new GUID and an empty dashboard.
 */
using LanveRel.Abacus.UI;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using System;
using System.Collections.Generic;
using System.Windows;
using Prism.Service.Internals;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Service
{
	/// <summary>
	/// An environment that carries a <see cref="PrismDashboard"/> inside it
	/// </summary>
	public class ServiceEnvironment : Environment
	{
		/// <summary>
		/// Created on the first subscription and dropped when the last handler is removed, so null
		/// means there are no listeners.
		/// </summary>
		WeakEvent<CancelableArgs<WidgetDocumentX>> _beforeQuery;
		public event CancelableHandler<WidgetDocumentX> BeforeQuery
		{
			add
			{
				// Null handlers are ignored on both add and remove.
				if (value == null) return;

				if (_beforeQuery == null)
					_beforeQuery = new WeakEvent<CancelableArgs<WidgetDocumentX>>("BeforeQuery");
				_beforeQuery.Add(value);
			}
			remove
			{
				if (_beforeQuery == null) return;
				if (value == null) return;

				_beforeQuery.Remove(value);
				if (_beforeQuery.IsEmpty) _beforeQuery = null;
			}
		}
		internal void OnBeforeQuery(WidgetDocumentX w, CancelableArgs<WidgetDocumentX> args)
		{
			if (_beforeQuery != null)
				_beforeQuery.Raise(this, args);
		}

		public ServiceEnvironment() : this(true) { }
		/// <summary>
		/// Each environment built this way gets a new GUID as its key and an empty dashboard from
		/// DashboardManager. The same storeDashboard flag is also passed to GetEmpty.
		/// </summary>
		public ServiceEnvironment(bool storeDashboard)
			: this(System.Guid.NewGuid().ToString(), DashboardManager.GetEmpty(storeDashboard), storeDashboard) { }
		public ServiceEnvironment(string key, PrismDashboard dboard, bool storeDashboard)
			: base(null, null, key)
		{
			// A null dashboard throws here, before any state is set.
			PrismNullArgumentException.VerifyNotNull(dboard, "dboard");

			this.Dashboard = dboard;
			this.IsRegisteredInApplication = storeDashboard;
			this._type = PrismEnvironmentType.UserDefinedType;
			this._defaultWindowType = typeof(EnvironmentWindow);
			// Init must come last: it reads IsRegisteredInApplication to decide whether to
			// Register, so that flag has to be set first.
			Init(WindowLoadBehavior.DeferredLoaded);
		}

		public bool IsRegisteredInApplication { get; private set; }

		public PrismDocument PrismDocument
		{
			get
			{
				// The first environment document in the RDT is taken as the PrismDocument. If
				// there is none, or it is another type, this returns null.
				if (this.RDT.EnvironmentDocsCount == 0)
					return null;

				return this.RDT.GetEnvironmentDocument(0) as PrismDocument;
			}
		}

		public IntelliAppManagerDocument IntelliAppManager
		{
			get
			{
				PrismDocument prismDocument = this.PrismDocument;
				if (prismDocument == null)
					return null;

				return ((IIntelliAppBase)prismDocument).IntelliApp;
			}
		}

		public PrismDashboard Dashboard { get; private set; }

		/// <summary>
		/// Activates the environemnt
		/// </summary>
		public override void Activate()
		{

		}

		protected override void Init(WindowLoadBehavior windowLoadBehavior)
		{
			this.Initialize();
			if (this.IsRegisteredInApplication)
			{
				Register();
			}
		}

		protected override void Initialize()
		{
			// Manifests come from the application's shared package manager, so
			// ApplicationInstance.Instance must exist before an environment is built.
			this._packageManager = ApplicationInstance.Instance.PackageManager;
			this._RDT = new RDT(this);
			for (int i = 0; i < _packageManager.Manifests.Length; i++)
			{
				this.LoadManifest(_packageManager.Manifests[i]);
			}
		}

		protected override void CreateWindow()
		{
			// Do Nothing //
		}

		protected override void DisposeWindow()
		{
			// Do Nothing //
		}

		#region Load manifest functions...


		/// <summary>
		/// These overrides load nothing, so a service environment gets no templates, auto-created
		/// documents, commands or views from the manifests.
		/// </summary>
		protected override void LoadDocumentTemplates(Manifest manifest)
		{
		}

		protected override void LoadAutoCreatedDocument(Manifest manifest)
		{
		}

		protected override void LoadEnvCommands(Manifest manifest)
		{
		}

		protected override void LoadFloatingViews(Manifest manifest)
		{
		}

		protected override void LoadTaskpaneViews(Manifest manifest)
		{
		}


		#endregion

		public bool ShouldQuery(WidgetDocumentX widget)
		{
			if (widget == null)
				return false;

			// Cancel starts false, so ShouldQuery returns true when there are no subscribers. Any
			// handler that sets Cancel stops the query, and a null widget never queries.
			var args = new CancelableArgs<WidgetDocumentX>(widget, false);
			OnBeforeQuery(widget, args);

			return !args.Cancel;
		}
	}
}
