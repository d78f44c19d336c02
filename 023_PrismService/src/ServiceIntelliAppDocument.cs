/*
 * IntelliApp manager document for the service host. It leaves the base command, context-command
 * and command-listener setup empty. Init builds a service query manager, a user context and a
 * service connection manager, then subscribes to document construction. As each widget or scope
 * host is constructed, it receives the refresh-related context commands.
 */
using System.Collections.Generic;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Serialization;
using LanveRel.IntelliAppServices.Data;

namespace Prism.Service
{
    public class ServiceIntelliAppDocument : IntelliAppManagerDocument
    {
        internal ServiceIntelliAppDocument(PrismDashboard dashboard, ServicePrismDocument pdoc)
            : base(pdoc)
        {
            Dashboard = dashboard;
            UserContext.ContextProvider = new ServiceDataContextProvider(dashboard);
        }

        public PrismDashboard Dashboard { get; private set; }

        protected override void InitializeCommandListeners()
        {
            // No needs
        }

        protected override void InitializeContextCommands()
        {
            // No needs
        }

        protected override void InitializeCommands()
        {
            // No needs
        }

        protected override void Init()
        {
            _widgets = new Dictionary<string, IWidgetV2>();
            // GetEnvironment must return a ServiceEnvironment, or this cast throws. The query
            // manager receives that environment's dashboard and this document.
            _updater = new ServiceQueryManager(((ServiceEnvironment)GetEnvironment()).Dashboard, this);
            _userContext = new IntelliAppUserContext();
            _connectionManager = new ServiceIntelliConnectionManager();

            // From here on, every context document the environment constructs passes through
            // HandleDocumentConstructed.
            _env.ContextDocumentConstructed += HandleDocumentConstructed;
        }

        protected override void HandleDocumentConstructed(object sender, Prism.Runtime.AES.DocumentEventArgs args)
        {
            // In IntelliApp (Widget an Destination) documents since they are context providers
            if (args.Document is IWidget)
            {
                // The widget branch is tested first, so a document that is both a widget and a
                // scope host gets the begin-update, end-update and refresh commands, with refresh
                // registered only once. In both branches the document must also implement IContext
                // for the casts to succeed.
                var widget = args.Document as IWidget;
                ((IContext)widget).ContextCommands.Register(new LanveRel.IntelliAppServices.Query.BeginUpdateCommand(widget));
                ((IContext)widget).ContextCommands.Register(new LanveRel.IntelliAppServices.Query.EndUpdateCommand(widget));
                ((IContext)widget).ContextCommands.Register(new RefreshCommand(widget));
            }
            // Register to properly established data scopes, such as a widget and destinatoin
            else if (args.Document is IScopeHost)
            {
                var host = args.Document as IScopeHost;
                ((IContext)host).ContextCommands.Register(new RefreshCommand(host));
            }
        }
    }    
}
