/*
 * Connects data source documents on demand and throttles two follow-up checks: a connection test
 * and, for Abacus sources only, a metadata refresh. The last-check times live in static
 * dictionaries keyed by document DID, so all instances share them. Each check reads its timestamp
 * without a lock, then checks again under dsdoc.SyncRoot before stamping the time and doing the
 * work. EstablishConnection opens whatever is closed, or otherwise tests the connection, and then
 * tries the metadata update. Any failure disconnects, logs and raises a dashboard event, and the
 * callback runs in every case.
 */
using System;
using System.Collections.Concurrent;
using RenneTia.Shared.WCF;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Documents;

namespace Prism.Service
{
    public class ServiceIntelliConnectionManager : LanveRel.IntelliAppServices.IntelliConnectionManager
    {
        /// <summary>
        /// 60000 ms is one minute between metadata checks for the same DID.
        /// </summary>
        private static readonly int MinMetadataUpdateInterval = 60000;
        /// <summary>
        /// 86400000 ms is 24 hours between connection tests for the same DID.
        /// </summary>
        private static readonly int MinTestConnectionInterval = 86400000;


        /// <summary>
        /// These are concurrent dictionaries because they are read on the fast path before any lock
        /// is taken.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DateTime> MetadataUpdateCheckTimes = new ConcurrentDictionary<string, DateTime>();
        private static readonly ConcurrentDictionary<string, DateTime> TestConnectionCheckTimes = new ConcurrentDictionary<string, DateTime>();


        private void TryUpdateMetadata(DataSourceDocument dsdoc)
        {
            DateTime tmp;
            if (!dsdoc.IsAbacus)
            {
                return;
            }

            // This is the fast path. For example, a check stamped at 10:00:00 and called again at
            // 10:00:30 gives 30000 < 60000 and returns. A call at 10:01:05 goes on to take the
            // lock.
            if (MetadataUpdateCheckTimes.TryGetValue(dsdoc.DID, out tmp))
            {
                var now = DateTime.Now;
                var diff = now.Subtract(tmp);
                if (diff.TotalMilliseconds < MinMetadataUpdateInterval)
                {
                    return;
                }
            }

            var lockTaken = false;
            try
            {
                // The lock is released in finally only if lockTaken shows it was acquired.
                System.Threading.Monitor.Enter(dsdoc.SyncRoot, ref lockTaken);
                var now = DateTime.Now;

                // The check runs again because another thread may have stamped this DID while this
                // one waited for the lock.
                if (MetadataUpdateCheckTimes.TryGetValue(dsdoc.DID, out tmp))
                {
                    var diff2 = now.Subtract(tmp);
                    if (diff2.TotalMilliseconds < MinMetadataUpdateInterval)
                    {
                        return;
                    }
                }
                // The time is stamped before the update is attempted, so a failed update is still
                // not retried for another minute.
                MetadataUpdateCheckTimes.AddOrUpdate(dsdoc.DID, now, (s, d) => now);

                try
                {
                    using (var service = LanveRel.InformationSourceManager.Abacus.Service.CreateClient<RenneTia.Shared.Interfaces.IRenneTiaService>(dsdoc))
                    {
                        // The data source is reloaded only when the server's last update time is
                        // later than the cached cloud LastUpdatedTime.
                        var dt = LanveRel.InformationSourceManager.Abacus.Service.GetLastUpdateTime(dsdoc);
                        if (dsdoc.AbacusData.Cloud.LastUpdatedTime < dt)
                        {
                            DataSourceDocument.UpdateDatasource(dsdoc, LanveRel.InformationSourceManager.Abacus.Service.GetView(service, dsdoc));
                        }
                    }
                }
                catch (Exception e)
                {
                    // Metadata errors are logged and swallowed here, so they never reach
                    // EstablishConnection's catch and never cause a disconnect.
                    Prism.Runtime.Base.Tools.Logger.Instance.AppendException(e, "ServiceIntelliConnectionManager.TryUpdateMetadata");
                }
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(dsdoc.SyncRoot);
            }
        }

        private void CheckConnection(DataSourceDocument dsdoc)
        {
            DateTime tmp;
            if (TestConnectionCheckTimes.TryGetValue(dsdoc.DID, out tmp))
            {
                var now = DateTime.Now;
                var diff = now.Subtract(tmp);
                if (diff.TotalMilliseconds < MinTestConnectionInterval)
                {
                    return;
                }
            }

            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(dsdoc.SyncRoot, ref lockTaken);
                var now = DateTime.Now;

                if (TestConnectionCheckTimes.TryGetValue(dsdoc.DID, out tmp))
                {
                    var diff2 = now.Subtract(tmp);
                    if (diff2.TotalMilliseconds < MinTestConnectionInterval)
                    {
                        return;
                    }
                }
                // The time is stamped before the test runs. CheckConnection has no catch, so if
                // TestConnection throws, the exception reaches EstablishConnection's handler and
                // the test is not retried for 24 hours.
                TestConnectionCheckTimes.AddOrUpdate(dsdoc.DID, now, (s, d) => now);
                dsdoc.Parent.UalConnection.TestConnection();
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(dsdoc.SyncRoot);
            }
        }


        public override void EstablishConnection(DataSourceDocument dsdoc, Prism.Runtime.AES.Host.Environment executingEnvironment, bool updateMetadata, Action<DataSourceDocument, bool> callback)
        {
            // This check sits outside the try, so a failure here skips the disconnect handler and
            // the callback.
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            try
            {
                // This unlocked test only decides whether to take the lock, and the state is read
                // again under it.
                if (!dsdoc.DataSource.IsConnected || !dsdoc.Parent.UalConnection.IsOpen)
                {
                    var lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(dsdoc.SyncRoot, ref lockTaken);

                        // need to check again
                        var ds = dsdoc.DataSource;
                        var ualConnection = dsdoc.Parent.UalConnection;
                        // If another thread finished connecting while this one waited, both are
                        // now open, and the code falls through to a connection test instead.
                        if (!ds.IsConnected || !ualConnection.IsOpen)
                        {
                            // The UAL connection is opened before the data source connects.
                            if (!ualConnection.IsOpen)
                            {
                                ualConnection.Open();
                            }
                            if (!ds.IsConnected)
                            {
                                ds.Connect();
                            }
                        }
                        else
                        {
                            // CheckConnection takes dsdoc.SyncRoot again while this thread already
                            // holds it. Monitor locks are reentrant, so this does not deadlock.
                            CheckConnection(dsdoc);
                        }
                    }
                    finally
                    {
                        if (lockTaken)
                            System.Threading.Monitor.Exit(dsdoc.SyncRoot);
                    }
                }
                else
                {
                    CheckConnection(dsdoc);
                }
                // This runs after a fresh connect as well as for an already-open connection. The
                // one-minute throttle inside it limits how often it does any work.
                TryUpdateMetadata(dsdoc);
            }
            catch (Exception e)
            {
                // On any failure, the data source is disconnected, the exception is logged, and a
                // connection-error event is raised on the dashboard of the executing environment.
                dsdoc.CreateCommand("DSD.Disconnect").Execute();
                Prism.Runtime.Base.Tools.Logger.Instance.AppendException(e, "Datasource.Connect");
                PrismDashboard.FromEnvironment(executingEnvironment).RaiseDashboardEvent(new DatasourceConnectionErrorEventArgs(dsdoc, e));
            }
            // The callback runs on both success and failure and receives the document's connection
            // state at this point.
            callback.Invoke(dsdoc, dsdoc.IsConnected);
        }
    }
}
