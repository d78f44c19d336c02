/*
 * Sends usage telemetry about cubes to OxygenTracking.Instance, with each event named by a private
 * constant and carrying a key/value payload keyed by the public attribute constants. Every public
 * entry point returns without sending when the cube is null, and most send only the cube ID. The
 * data wizard methods add provider and last-view details or forward a payload built by the caller.
 * CollectBuildCubeMetadata condenses a build's publish log entries and process info into key/value
 * pairs covering table providers, duration, physical size, the first failure, and machine memory
 * and disk.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.Abacus.UI
{
    internal static class Tracking
    {
        /// <summary>
        /// Payload keys; ecid carries the cube ID in the events sent from here.
        /// </summary>
        public const string att_ecid = "ecid";
        public const string att_duration = "dur";
        public const string att_message = "message";
        public const string att_countTables = "countTables";
        public const string att_countDimensionTables = "countDimensionTables";
        public const string att_errmessage = "errmessage";
        public const string att_errmethod = "errmethod";
        public const string att_errstack = "errstack";
        public const string att_errtype = "errtype";

        /// <summary>
        /// Event names for the data wizard steps.
        /// </summary>
        private const string dwopen = "ecm_dwopen";
        private const string dwcancel = "ecm_dwcancel";
        private const string dwsuccess = "ecm_dwsuccess";
        public const string att_provider = "provider";
        public const string att_lastView = "lastView";

        private const string ecm_new = "ecm_new";
        private const string ecm_fopen = "ecm_fopen";
        private const string ecm_fsave = "ecm_fsave";
        private const string ecm_load = "ecm_load";
        private const string ecbstart = "ecm_buildstart";
        private const string ecbfail = "ecm_buildfail";
        private const string ecbfailconn = "ecm_buildfailconn";
        private const string ecbsuccess = "ecm_buildsuccess";
        /// <summary>
        /// Format strings whose {0} is the short table ID built in CollectBuildCubeMetadata; for
        /// example, an ID of abc123 yields the key abc123:provider.
        /// </summary>
        public const string att_tableprovider = "{0}:provider";
        public const string att_countColumns = "{0}:countColumns";
        public const string att_countCustomColumns = "{0}:countCustomColumns";
        public const string att_ecbfaillmnt = "ecbfaillmnt";
        public const string att_ecbfaillmnttype = "ecbfaillmnttype";
        public const string att_hddsize = "ecbhddsize";
        public const string att_freehdd = "ecbfreehdd";
        public const string att_ramsize = "ecbramsize";
        public const string att_freeram = "ecbfreeram";
        public const string att_buildtype = "ecbbuildtype";
        public const string att_buildnor = "ecbbuildnor";
        public const string att_initialphysicalsize = "ecbinitialphysicalsize";
        public const string att_physicalsize = "ecbphysicalsize";

        private const string ectconn = "ecm_tblconn";
        private const string ecplugins = "ecm_plugins";
        private const string ecschedule = "ecm_schedule";
        private const string ecdatacontext = "ecm_datacontext";

        internal static void DataWizard_Opened(Cloud cube)
        {
            if (cube == null)
                return;

            var data = new obj();
            data.Add(att_ecid, cube.ID);
            OxygenTracking.Instance.WriteTrack(dwopen, data);
        }

        /// <summary>
        /// A null or empty provider or last view is reported as unknown, so every cancel event
        /// carries both keys; the event name is passed as both leading arguments of the
        /// three-argument WriteTrack overload.
        /// </summary>
        internal static void DataWizard_Cancel(Cloud cube, string dw_provider, string dw_lastView)
        {
            if (cube == null)
                return;

            if (string.IsNullOrEmpty(dw_provider))
                dw_provider = "unknown";

            if (string.IsNullOrEmpty(dw_lastView))
                dw_lastView = "unknown";

            OxygenTracking.Instance.WriteTrack(dwcancel, dwcancel, new obj()
                .Set(att_ecid, cube.ID)
                .Set(att_provider, dw_provider)
                .Set(att_lastView, dw_lastView)
            );
        }

        /// <summary>
        /// Forwards the caller's payload unchanged; no cube ID is added here.
        /// </summary>
        internal static void DataWizard_Success(Cloud cube, obj data)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(dwsuccess, dwsuccess, data);
        }

        internal static void RennetiaFile_Save(Cloud cube)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(ecm_fsave, new obj()
                .Set(att_ecid, cube.ID)
            );
        }

        internal static void RennetiaFile_New(Cloud cube)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(ecm_new, new obj()
                .Set(att_ecid, cube.ID)
            );
        }

        internal static void RennetiaFile_Opened(Cloud cube)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(ecm_fopen, new obj()
                .Set(att_ecid, cube.ID)
            );
        }

        internal static void Rennetia_LoadedFromServer(Cloud cube)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(ecm_load, new obj()
                .Set(att_ecid, cube.ID)
            );
        }

        /// <summary>
        /// Returns an empty list when there are no entries or no process info. Pairs are appended
        /// in a fixed order, and any exception part-way through stops collection, so the caller
        /// gets whatever was gathered up to that point.
        /// </summary>
        private static List<KeyValuePair<string,string>> CollectBuildCubeMetadata(Cloud cube, List<PublishSessionLogEntry> entries, CloudProcessInfo processInfo)
        {
            var message = new List<KeyValuePair<string,string>>();

            if (entries == null || entries.Count==0 || processInfo==null)
                return message;

            try
            {
                message.Add(new KeyValuePair<string, string>(att_ecid, cube.ID));
                message.Add(new KeyValuePair<string, string>(att_countTables, cube.Tables.Count.ToString(Culture.PrismDefaultCulture)));
                message.Add(new KeyValuePair<string, string>(att_countDimensionTables, cube.DimensionTables.Count.ToString(Culture.PrismDefaultCulture)));

                if (processInfo != null)
                {
                    // The process type is sent in lower case; counts are formatted with
                    // Culture.PrismDefaultCulture rather than the current culture.
                    message.Add(new KeyValuePair<string, string>(att_buildtype, processInfo.ProcessType.ToString().ToLower()));
                    message.Add(new KeyValuePair<string, string>(att_buildnor, processInfo.NumberOfRows.ToString(Culture.PrismDefaultCulture)));
                }

                 foreach (Table table in cube.Tables)
                {
                    // The Guid's 32-bit hash gives 4 bytes, which Base64 encodes as 6 characters
                    // plus two '=' padding characters; stripping the padding leaves a 6-character
                    // ID.
                    var tableId = Convert.ToBase64String(BitConverter.GetBytes(table.Guid.GetHashCode())).Replace("=", "");
                    // Base tables report their connection provider, and every other table type is
                    // reported as customsql.
                    if (table.Type == TableType.Base)
                        message.Add(new KeyValuePair<string, string>(String.Format(att_tableprovider, tableId), table.ConnectionProperties.Provider));
                    else
                        message.Add(new KeyValuePair<string, string>(String.Format(att_tableprovider, tableId), "customsql"));
                }
                // Duration comes from the last entry with an end time set; if no entry has one,
                // lastEntry is null and the resulting exception ends collection through the catch
                // below.
                var lastEntry = entries.LastOrDefault(e => !e.EndTime.Equals(default(DateTime)));

                message.Add(new KeyValuePair<string, string>(att_duration, lastEntry.Duration.TotalSeconds.ToString(Culture.PrismDefaultCulture)));
                string physicalSize;

                // The initial size comes from the first entry carrying PhysicalSize and the final
                // size from the last one, which is the same entry when only one has it.
                var initialPS = entries.FirstOrDefault(e => e.ContainsProperty("PhysicalSize"));
                if (initialPS != null && initialPS.TryGetValue("PhysicalSize", out physicalSize))
                {
                    // String.Format with no arguments returns the key unchanged, because it has no
                    // placeholders.
                    message.Add(new KeyValuePair<string, string>(String.Format(att_initialphysicalsize), physicalSize));
                }

                var lastPS = entries.LastOrDefault(e => e.ContainsProperty("PhysicalSize"));
                if (lastPS != null && lastPS.TryGetValue("PhysicalSize", out physicalSize))
                {
                    message.Add(new KeyValuePair<string, string>(String.Format(att_physicalsize), physicalSize));
                }

                // The first entry with a StackTrace element is treated as the failure, and the
                // error text comes from it.
                var firstFailOrdered = entries.Where(f => f.Xml.Element("StackTrace") != null).FirstOrDefault();

                PublishSessionLogEntry failEntry = null;
                if (firstFailOrdered != null)
                {
                    // Machine info prefers the failing entry itself and otherwise falls back to
                    // the first entry that has RuntimeInfo.
                    if (firstFailOrdered.Xml.Element("RuntimeInfo") != null)
                        failEntry = firstFailOrdered;
                    else
                        failEntry = entries.Where(f => f.Xml.Element("RuntimeInfo") != null).FirstOrDefault();

                    XElement el;
                    if ((el = firstFailOrdered.Xml.Element("Description")) != null && !string.IsNullOrEmpty(el.Value))
                    {
                        message.Add(new KeyValuePair<string, string>(att_errmessage, el.Value));
                    }
                    if ((el = firstFailOrdered.Xml.Element("Class")) != null && !string.IsNullOrEmpty(el.Value))
                    {
                        message.Add(new KeyValuePair<string, string>(att_errtype, el.Value));
                    }
                    if ((el = firstFailOrdered.Xml.Element("StackTrace")) != null && !string.IsNullOrEmpty(el.Value))
                    {
                        message.Add(new KeyValuePair<string, string>(att_errstack, el.Value));
                    }
                    // The method is reported as Source.Method only when both elements are present
                    // and non-empty; for example, Loader and Read give Loader.Read.
                    if ((el = firstFailOrdered.Xml.Element("Source")) != null && !string.IsNullOrEmpty(el.Value))
                    {
                        XElement methodEl;
                        if ((methodEl = firstFailOrdered.Xml.Element("Method")) != null && !string.IsNullOrEmpty(methodEl.Value))
                        {
                            message.Add(new KeyValuePair<string, string>(att_errmethod, el.Value + '.' + methodEl.Value));
                        }
                    }
                    // A column name takes precedence over a table name; the element ID is read
                    // from the CloudColumn or CloudTable attribute, and a missing attribute throws
                    // and ends collection.
                    if (!String.IsNullOrEmpty(firstFailOrdered.ColumnName))
                    {
                        message.Add(new KeyValuePair<string, string>(att_ecbfaillmnttype, "column"));
                        message.Add(new KeyValuePair<string, string>(att_ecbfaillmnt, firstFailOrdered.Xml.Attribute("CloudColumn").Value));
                    }
                    else if (!String.IsNullOrEmpty(firstFailOrdered.TableName))
                    {
                        // Table names starting with dtable, in any case, are reported as dtable
                        // and all others as table.
                        if (firstFailOrdered.TableName.StartsWith("dtable", StringComparison.OrdinalIgnoreCase))
                            message.Add(new KeyValuePair<string, string>(att_ecbfaillmnttype, "dtable"));
                        else
                            message.Add(new KeyValuePair<string, string>(att_ecbfaillmnttype, "table"));
                        message.Add(new KeyValuePair<string, string>(att_ecbfaillmnt, firstFailOrdered.Xml.Attribute("CloudTable").Value));
                    }
                }

                // With no failure entry, machine info still comes from the first entry carrying
                // RuntimeInfo, so successful builds report memory and disk figures too.
                if (failEntry == null)
                    failEntry = entries.FirstOrDefault(e => e.Xml.Element("RuntimeInfo") != null);

                XElement runtimeInfoXml = null;
                RuntimeInfo runtimeInfo = null;
                if (failEntry != null)
                {
                    if ((runtimeInfoXml = failEntry.Xml.Element("RuntimeInfo")) != null)
                    {
                        // The figures are added only when XmlAble.Create yields a RuntimeInfo;
                        // they are in kilobytes, as the property names state.
                        if ((runtimeInfo = XmlAble.Create(runtimeInfoXml, false) as RuntimeInfo) != null)
                        {
                            message.Add(new KeyValuePair<string, string>(att_ramsize, runtimeInfo.PhysicalMemoryKb.ToString(Culture.PrismDefaultCulture)));
                            message.Add(new KeyValuePair<string, string>(att_freeram, runtimeInfo.AvailableMemoryKb.ToString(Culture.PrismDefaultCulture)));
                            message.Add(new KeyValuePair<string, string>(att_hddsize, runtimeInfo.DriveTotalSizeKb.ToString(Culture.PrismDefaultCulture)));
                            message.Add(new KeyValuePair<string, string>(att_freehdd, runtimeInfo.DriveAvailableFreeSpaceKB.ToString(Culture.PrismDefaultCulture)));
                        }
                    }
                }
            }
            catch { }

            return message;
        }

        /// <summary>
        /// Sends only the cube ID when a build starts.
        /// </summary>
        internal static void Rennetia_BuildStart(Cloud cube)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(ecbstart, new obj()
                .Set(att_ecid, cube.ID)
            );
        }

        internal static void Rennetia_BuildFail_ECSConnectivity(Cloud cube)
        {
        }

        /// <summary>
        /// Needs both a cube and a log session, and the event it sends carries only the cube ID
        /// under an inline event name.
        /// </summary>
        internal static void Rennetia_BuildEnd(Cloud cube, PublishSession logs, CloudProcessInfo processInfo)
        {
            if (cube == null || logs == null)
                return;

            OxygenTracking.Instance.WriteTrack("ecm_buildend", new obj()
                .Set(att_ecid, cube.ID)
            );
        }

        /// <summary>
        /// This helper and the ones after it each send their own event name with the cube ID as the
        /// only payload.
        /// </summary>
        internal static void Rennetia_DataContext(Cloud cube)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(ecdatacontext, new obj()
                .Set(att_ecid, cube.ID)
            );
        }

        internal static void Rennetia_Schedule(Cloud cube)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(ecschedule, new obj()
                .Set(att_ecid, cube.ID)
            );
        }

        internal static void Rennetia_Plugins(Cloud cube)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(ecplugins, new obj()
                .Set(att_ecid, cube.ID)
            );
        }

        internal static void Rennetia_TableConnectivity(Cloud cube)
        {
            if (cube == null)
                return;

            OxygenTracking.Instance.WriteTrack(ectconn, new obj()
                .Set(att_ecid, cube.ID)
            );
        }
    }
}
