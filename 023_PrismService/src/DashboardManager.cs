using System;
using System.Concurrency;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Serialization;
using LanveRel.InformationSourceManager;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Service
{
    /// <summary>
    /// Static entry points for creating, looking up and wiring dashboards; the event aggregator and
    /// its subscription live in the dashboard's attached properties under the two keys below.
    /// </summary>
    public static class DashboardManager
    {
        #region Fields /////////////////////////////////////////////////////////

        /// <summary>
        /// Public so callers can read the aggregator straight from the attached properties; it must
        /// match the key used by the attach and dispose methods.
        /// </summary>
        public const string EventAggregatorPropertyName = "EventAggregator";
        private const string EventAggregatorDisposerPropertyName = "EventAggregatorDisposer";

        #endregion

        #region Methods ////////////////////////////////////////////////////////

        /// <summary>
        /// Gets a value that indicates whether an environment with the specified key is alive.
        /// </summary>
        /// <param name="key">The key of the environment.</param>
        /// <returns>True if alive.</returns>
        public static bool IsAlive(string key)
        {
            // Checks the service application's environments only; a dashboard built but never
            // registered there does not count as alive.
            return ServiceApp.Instance.Environments.ContainsKey(key);
        }

        public static PrismDashboard GetEmpty(bool storeDashboard)
        {
            return new PrismDashboard(storeDashboard);
        }

        public static PrismDashboard CreateDashboard(string dashboardXml, string userName, bool storeDashboard)
        {
            // A fresh GUID string is used as the key, so every call yields a dashboard with a
            // distinct key and no cache lookup happens.
            return CreateDashboard(System.Guid.NewGuid().ToString(), dashboardXml, userName, storeDashboard);
        }

        public static PrismDashboard CreateDashboard(string key, string dashboardXml, string userName, bool storeDashboard)
        {
            // Key and xml are both required here; a null or empty value throws before any
            // dashboard is built.
            PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
            PrismNullArgumentException.VerifyNotNullOrEmpty(dashboardXml, "dashboardXml");

            return new PrismDashboard(key, dashboardXml, userName, storeDashboard);
        }

        /// <summary>
        /// Gets a <see cref="PrismDashboard"/> instance based on the values specified.
        /// </summary>
        /// <returns>Returns a reference if found, null otherwise.</returns>
        public static PrismDashboard GetDashboard(string key, string dashboardXml, string userName,
            bool getCachedIfFound, bool createIfNotFound, bool storeDashboard)
        {
            // Stays null when caching is off, the key is null or no environment has the key, and
            // creation is not requested.
            PrismDashboard dboard = null;

            ServiceEnvironment serviceEnvironment;
            // A null key skips the cache lookup, and then creation fails unless createIfNotFound
            // is false, because CreateDashboard rejects a null key.
            if (getCachedIfFound && key != null &&
                ApplicationInstance.Instance.Environments.TryGet(key, out serviceEnvironment))
            {
                dboard = serviceEnvironment.Dashboard;
                // Touching a cached dashboard updates its access time, which an expiry pass
                // elsewhere can rely on.
                dboard.LastAccessed = DateTime.Now;
            }

            if (createIfNotFound && dboard == null)
            {
                dboard = CreateDashboard(key, dashboardXml, userName, storeDashboard);
            }

            return dboard;
        }

        public static PrismDashboard GetDashboard(string key, string dashboardXml, string userName, bool storeDashboard)
        {
            // Cache-first, create-on-miss; never returns null, since a miss creates a new
            // dashboard.
            return GetDashboard(key, dashboardXml, userName, true, true, storeDashboard);
        }

        /// <summary>
        /// Attaches an <see cref="EventAggregator&lt;DashboardEventArgs&gt;"/> instance associated with the specified <see cref="PrismDashboard"/> instance.
        /// </summary>
        /// <param name="dboard">The <see cref="PrismDashboard"/> instance.</param>
        /// <param name="bufferTimeout">A <see cref="TimeSpan"/> value that specifies time in seconds, after which all queued events for processing to be pushed to the client.</param>
        /// <param name="bufferCount">An <see cref="int"/> value that specifies the number of events, after which all queued events for processing to be pushed to the client.</param>
        public static EventAggregator<DashboardEventArgs> AttachEventAggregator(this PrismDashboard dboard, TimeSpan bufferTimeout, int bufferCount)
        {
            PrismNullArgumentException.VerifyNotNull(dboard, "dboard");

            // Any earlier aggregator is flushed and disposed first, so a dashboard never has two
            // live subscriptions pushing the same events.
            dboard.DisposeAggregator();

            var agg = new EventAggregator<DashboardEventArgs>();
            dboard.AttachedProperties.SetValue(EventAggregatorPropertyName, agg);

            // Events are pushed in batches: whichever comes first, bufferTimeout elapsing or
            // bufferCount events queued, releases the batch.
            var events = Observable.FromEvent<DashboardEventArgs>(dboard, "DashboardEvent").BufferWithTimeOrCount(bufferTimeout, bufferCount);
            var disposer = events.Subscribe(agg);

            // The subscription is kept so DisposeAggregator can stop the buffering before the
            // aggregator itself is disposed.
            dboard.AttachedProperties.SetValue(EventAggregatorDisposerPropertyName, disposer);

            return agg;
        }

        public static bool TryGetAggregator(this PrismDashboard dboard, bool createIfNotFound, TimeSpan bufferTimeout, int bufferCount, out EventAggregator<DashboardEventArgs> aggregator)
        {
            // bufferTimeout and bufferCount are only used when a new aggregator is created; an
            // existing one keeps its original buffering.
            if (!dboard.AttachedProperties.TryGetValue(EventAggregatorPropertyName, out aggregator))
            {
                if (createIfNotFound)
                {
                    aggregator = dboard.AttachEventAggregator(bufferTimeout, bufferCount);
                }
            }

            // False only when none was attached and creation was not requested.
            return aggregator != null;
        }

        /// <summary>
        /// Disposes the <see cref="EventAggregator&lt;T&gt;"/> associated with <paramref name="dboard"/>.
        /// </summary>
        /// <param name="dboard">The <see cref="PrismDashboard"/> instance.</param>
        internal static void DisposeAggregator(this PrismDashboard dboard)
        {
            IDisposable disposer;
            // The subscription is disposed first so no new batch reaches the aggregator while it
            // is being flushed and disposed.
            if (dboard.AttachedProperties.TryGetValue(EventAggregatorDisposerPropertyName, out disposer))
            {
                disposer.Dispose();
                dboard.AttachedProperties.RemoveProperty(EventAggregatorDisposerPropertyName);
            }

            EventAggregator<DashboardEventArgs> agg;
            if (dboard.AttachedProperties.TryGetValue(EventAggregatorPropertyName, out agg))
            {
                // Pending events are pushed before disposal so queued events are not lost.
                agg.TryPush();
                agg.Dispose();

                dboard.AttachedProperties.RemoveProperty(EventAggregatorPropertyName);
            }
        }

        /// <summary>
        /// Creates a <see cref="ServicePrismDocument"/> instance based on the specified xml.
        /// </summary>
        internal static ServicePrismDocument CreatePrismDocument(PrismDashboard wrappingDashboard, ServiceEnvironment hostingEnvironment, string xml)
        {
            try
            {
                var reader = new ServicePrismDocumentReader(wrappingDashboard, hostingEnvironment);
                var document = reader.CreateDocument(xml);

                // reading may bring back documents not of type Question instance.
                return document as ServicePrismDocument;
            }
            catch (DataSourceNotFoundException)
            {
                // Rethrown unchanged so callers can tell a missing data source apart from other
                // load failures, which are wrapped below.
                throw;
            }
            catch (Exception e)
            {
                // Every other failure is wrapped as a dashboard load error, keeping the cause as
                // the inner exception.
                throw new DashboardLoadException(Exceptions.PrismModelBridge_CreatePrismDocument, e);
            }
        }

        /// <summary>
        /// Processes all messages currently in the message queue.
        /// </summary>
        public static void ProcessEvents()
        {
            // Pumps the Windows Forms message queue on the calling thread; work waiting on that
            // queue only runs when this is called.
            System.Windows.Forms.Application.DoEvents();
        }

        #endregion
    }
}
