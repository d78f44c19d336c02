/*
 * Service-side document and query thread. ServicePrismDocument is a PrismDocument whose
 * initialization only marks it initialized and whose command upkeep overrides are empty, and it
 * creates a ServiceIntelliAppDocument as its IntelliApp. ServiceQueryThread runs queries in UAL
 * batches of 8 with notification off. It raises dashboard refresh events before the base start and
 * finish handlers run.
 */
using System;
using System.Collections.Concurrent;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.Visualization.Canvas.Printing;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Service.Widgets;
using Prism.Service.Widgets.Data;
using LanveRel.IntelliAppServices.Query;

namespace Prism.Service
{   
    public class ServicePrismDocument : PrismDocument
    {
        internal ServicePrismDocument(PrismDashboard dashboard, string did) : base(dashboard.Environment, did)
        {
            Dashboard = dashboard;
        }

        public PrismDashboard Dashboard { get; private set; }

        protected override void InitDocument(Prism.Runtime.AES.Host.Environment env, string did, PrismDocumentSettings settings, PrismDocumentAtts atts, PrintingSystem pmanager)
        {
            // The environment, settings, attributes and printing system passed in are not applied.
            // The only effect is to mark the document initialized.
            _initialized = true;
        }

        protected override IntelliAppManagerDocument CreateIntelliApp() {
            // The environment must be a ServiceEnvironment. The IntelliApp takes its dashboard
            // from the environment, not from this document's Dashboard property.
            return new ServiceIntelliAppDocument(((ServiceEnvironment)_env).Dashboard, this);
        }

        protected override void InitializeContextCommands()
        {
        }
        protected override void InitializeCommands()
        {
        }

        protected override void UpdatePageRemovalCommands()
        {
        }
        protected override void UpdatePageAdditionCommands()
        {
        }

        protected override void UpdateSaveCommands()
        {
        }

        protected override void UpdateMISCCommands()
        {
        }

        protected override void UpdateStateCommands()
        {
        }

        protected override void UpdateCommands()
        {
        }

        protected override void RegisterSettingsChangedHandler()
        {
        }
    }

    public class ServiceQueryThread : QueryThread
    {
        /// <summary>
        /// This value is applied to _ualCommands in the constructor.
        /// </summary>
        private const int BatchSize = 8;

        internal ServiceQueryThread(PrismDashboard dashboard)
            : base((Prism.Runtime.AES.Host.Environment)dashboard.Environment)
        {
            Dashboard = dashboard;
            _ualCommands.BatchSize = BatchSize;
        }

        public PrismDashboard Dashboard { get; private set; }

        protected override void CreateDispatcher()
        {
        }

        protected override void InitBackgroundWorker()
        {

        }

        protected override void InitAttributes()
        {
            // Notification is switched off for service query threads.
            this.Notify = false;
        }

        protected override void OnExecutionStarted()
        {
            // Listeners receive Dashboard_RefreshStarted before the base start handling runs.
            Dashboard.RaiseDashboardEvent(new DashboardEventArgs("Dashboard_RefreshStarted"));
            base.OnExecutionStarted();
        }

        protected override void OnExecutionFinished()
        {
            // Dashboard_RefreshEnded is raised before the base finish handling runs.
            Dashboard.RaiseDashboardEvent(new DashboardEventArgs("Dashboard_RefreshEnded"));
            base.OnExecutionFinished();
        }
    }    
}
