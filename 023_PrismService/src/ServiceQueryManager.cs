/*
 * Query manager for the service host. It drops widget queries that the ServiceEnvironment declines
 * and removes queries whose source document is being removed. It runs the rest on a
 * ServiceQueryThread tied to the environment's dashboard.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Query;
using Prism.Service.Widgets;
using Prism.Service.Widgets.Data;

namespace Prism.Service
{
    public class ServiceQueryManager : IntelliQueryManager
    {
        internal ServiceQueryManager(PrismDashboard dashboard, ServiceIntelliAppDocument intelliApp)
            : base(intelliApp, intelliApp.GetEnvironment())
        {
            Dashboard = dashboard;
        }

        public PrismDashboard Dashboard { get; private set; }

        public override IIntelliQuery CreateQuery(LanveRel.IntelliAppServices.Query.IQueriable q)
        {
            try
            {
                var widget = q as WidgetDocumentX;
                // Only WidgetDocumentX sources are filtered, and other queriables always get a
                // query. A declined widget or any exception yields null, and the exception is
                // logged.
                if (widget != null && !((ServiceEnvironment)_env).ShouldQuery(widget)) { return null; }

                return IntelliQuery.Create(q);
            }
            catch (Exception e) { Prism.Runtime.Base.Tools.Logger.Instance.AppendException(e, "ServiceQueryManager.CreateQuery"); }
            return null;
        }

        public override IntelliQueryCollection CreateQueries(IEnumerable<LanveRel.IntelliAppServices.Query.IQueriable> queries)
        {
            return base.CreateQueries(queries);
        }

        public override bool Query(RefreshCommand source, IntelliQueryCollection queries)
        {
            if (queries == null) return false;
            // i advances only when nothing is removed, so the item that shifts into slot i is
            // checked too. For example, with [A being removed, B], A is removed, B moves to index
            // 0, and B is then checked.
            for (int i = 0; i < queries.Count; ) if (queries[i].Source is IDocument && ((IDocument)queries[i].Source).IsInRemoveProcess) queries.RemoveAt(i); else i++;
            // If every query was removed, or none were given, nothing is sent to the thread.
            if (queries.IsEmpty) { return false; }
            return QueryThread.Query(queries, false, false);
        }

        protected override QueryThread CreateQueryThread()
        {
            return new ServiceQueryThread(((ServiceEnvironment)_env).Dashboard);
        }
    }
}
