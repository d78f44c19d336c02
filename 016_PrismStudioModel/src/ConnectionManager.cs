/*
 * Opens the UAL connection and data source behind a data source document, then throttles follow-up
 * work per document ID. A connection test and, for Abacus sources, a metadata refresh each run at
 * most once per 15 seconds. EstablishConnection is the entry point: it opens whatever is closed or
 * tests the live connection, then tries the metadata update. The time stamps sit in static
 * dictionaries shared by every instance and thread. All three methods serialize on the document's
 * SyncRoot, which a thread may re-enter, so the nested locking does not block.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.WCF;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace Prism.StudioModel
{
    // the Abacus service tools of 031, not the Prism.Service namespace
    using Service = LanveRel.InformationSourceManager.Abacus.Service;

    public class ConnectionManager : LanveRel.IntelliAppServices.IntelliConnectionManager
    {
        private static readonly int MinMetadataUpdateInterval = Convert.ToInt32(TimeSpan.FromSeconds(15).TotalMilliseconds);
        private static readonly int MinTestConnectionInterval = Convert.ToInt32(TimeSpan.FromSeconds(15).TotalMilliseconds);
        /// <summary>
        /// Keyed by DID. A stamp is written before the guarded work runs, so a failed attempt still
        /// blocks retries for the full interval.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DateTime> MetadataUpdateCheckTimes = new ConcurrentDictionary<string, DateTime>();
        private static readonly ConcurrentDictionary<string, DateTime> TestConnectionCheckTimes = new ConcurrentDictionary<string, DateTime>();

        private void TryUpdateMetadata(DataSourceDocument dsdoc)
        {
            if (!dsdoc.IsAbacus)
                return;

            // Lock-free early exit. For example, a stamp 10 s old gives 10,000 ms < 15,000, so the
            // method returns without taking the lock; a first call finds no stamp and continues.
            DateTime lastCheck;
            if (MetadataUpdateCheckTimes.TryGetValue(dsdoc.DID, out lastCheck))
            {
                var now = DateTime.Now;
                var span = now.Subtract(lastCheck);
                if (span.TotalMilliseconds < MinMetadataUpdateInterval)
                    return;
            }

            bool lockTaken = false;
            try
            {
                Monitor.Enter(dsdoc.SyncRoot, ref lockTaken);

                // Re-checked under the lock because another thread may have stamped this DID
                // between the first check and acquiring SyncRoot.
                DateTime crntNow = DateTime.Now;
                if (MetadataUpdateCheckTimes.TryGetValue(dsdoc.DID, out lastCheck))
                {
                    var span = crntNow.Subtract(lastCheck);
                    if (span.TotalMilliseconds < MinMetadataUpdateInterval)
                        return;
                }

                MetadataUpdateCheckTimes.AddOrUpdate(dsdoc.DID, crntNow, (s, d) => crntNow);

                try
                {
                    using (RenneTiaClient<IRenneTiaService> proxy = Service.CreateClient<IRenneTiaService>(dsdoc))
                    {
                        // Compares the service's last update time with the cloud time held in the
                        // document; the view is fetched and applied only when the service is
                        // newer.
                        DateTime lastModified = Service.GetLastUpdateTime(dsdoc);
                        if (dsdoc.AbacusData.Cloud.LastUpdatedTime < lastModified)
                            DataSourceDocument.UpdateDatasource(dsdoc, Service.GetView(proxy, dsdoc));
                    }
                }
                catch (Exception exception)
                {
                    // Errors are logged and swallowed, so a failed metadata refresh never fails
                    // EstablishConnection.
                    Logger.Instance.AppendException(exception, "ServiceIntelliConnectionManager.TryUpdateMetadata");
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(dsdoc.SyncRoot);
            }
        }

        private void CheckConnection(DataSourceDocument dsdoc)
        {
            DateTime lastCheck;
            if (TestConnectionCheckTimes.TryGetValue(dsdoc.DID, out lastCheck))
            {
                var now = DateTime.Now;
                var span = now.Subtract(lastCheck);
                if (span.TotalMilliseconds < MinTestConnectionInterval)
                    return;
            }

            bool lockTaken = false;
            try
            {
                Monitor.Enter(dsdoc.SyncRoot, ref lockTaken);

                DateTime now = DateTime.Now;
                if (TestConnectionCheckTimes.TryGetValue(dsdoc.DID, out lastCheck))
                {
                    var span = now.Subtract(lastCheck);
                    if (span.TotalMilliseconds < MinTestConnectionInterval)
                        return;
                }

                // Stamped before testing, so if TestConnection throws, the exception reaches the
                // caller and the next test still waits 15 seconds.
                TestConnectionCheckTimes.AddOrUpdate(dsdoc.DID, now, (s, d) => now);

                dsdoc.Parent.UalConnection.TestConnection();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(dsdoc.SyncRoot);
            }
        }

        public override void EstablishConnection(DataSourceDocument dsdoc, Runtime.AES.Host.Environment executingEnvironment, bool updateMetadata, Action<DataSourceDocument, bool> callback)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            try
            {
                // Unlocked pre-check. When both sides already look connected, the lock is skipped
                // and only the throttled test runs.
                if (!dsdoc.DataSource.IsConnected || !(dsdoc.Parent.UalConnection.IsOpen))
                {
                    bool lockTaken = false;
                    try
                    {
                        Monitor.Enter(dsdoc.SyncRoot, ref lockTaken);

                        DataSource dataSource = dsdoc.DataSource;
                        UalConnection connection = dsdoc.Parent.UalConnection;

                        // Re-checked under the lock since another thread may have connected in the
                        // meantime; in that case this call falls back to the throttled test
                        // instead of reconnecting.
                        if (!dataSource.IsConnected || !connection.IsOpen)
                        {
                            // The UAL connection is opened before the data source connects, and
                            // each is touched only if it is down.
                            if (!connection.IsOpen)
                                connection.Open();

                            if (!dataSource.IsConnected)
                                dataSource.Connect();
                        }
                        else
                        {
                            // Re-enters SyncRoot on the same thread, which Monitor allows.
                            CheckConnection(dsdoc);
                        }
                    }
                    finally
                    {
                        if (lockTaken)
                            Monitor.Exit(dsdoc.SyncRoot);
                    }
                }
                else
                {
                    CheckConnection(dsdoc);
                }
                    
                // Runs on every successful path, after connecting and after a test alike; it
                // returns at once for non-Abacus sources.
                TryUpdateMetadata(dsdoc);
            }
            catch
            {
                // Any failure above disconnects the document through its DSD.Disconnect command
                // and rethrows, so the callback below is skipped.
                dsdoc.CreateCommand("DSD.Disconnect").Execute();
                throw;
            }
            // Reached only on success; reports the document's IsConnected state.
            callback(dsdoc, dsdoc.IsConnected);
        }
    }
}
