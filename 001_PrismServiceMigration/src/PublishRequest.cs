/*
 * Wraps a document for publishing by pairing each sheet it contains with a PublishDashboard whose
 * publish choices can be saved into and restored from the document's PublishXml settings. The
 * constructor sets Source, which fills Dashboards, and only then applies the saved history.
 * Entries are matched by title, so the dashboards must exist first. Migrate turns the requested
 * sheets into migrated documents and streams one XML document to the target. That document carries
 * credentials, data sources, deduplicated images and the migrated sheets, and can be
 * gzip-compressed.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Tools.ProgressReporting;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using LanveRel.InformationSourceManager.Documents;
using System.Drawing;
using LanveRel.InformationSourceManager.Serialization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Tools;

namespace Prism.Service.Migration
{
    public class PublishRequest : BindableObject
    {
        /// <summary>
        /// Holds the saved publish settings read from a PSMXS element: address, user, folder and
        /// one PSMX entry per dashboard.
        /// </summary>
        public class PublishRequestHistory
        {
            private string _address;
            private string _user;
            private string _folder;
            private List<PublishRequestDashboardHistory> _dashboards;

            public PublishRequestHistory() { }
            /// <summary>
            /// A null dashboards sequence leaves the list empty rather than null.
            /// </summary>
            public PublishRequestHistory(string addres, string user, string folder, IEnumerable<PublishRequestDashboardHistory> dashboards) : this()
            {
                Address = addres;
                User = user;
                Folder = folder;
                if (dashboards != null)
                    Dashboards.AddRange(dashboards);
            }
            public PublishRequestHistory(XElement historyXml) : this()
            {
                Load(historyXml);
            }

            public string Address { get { return _address; } set { _address = value; } }
            public string User { get { return _user; } set { _user = value; } }
            public string Folder { get { return _folder; } set { _folder = value; } }
            public List<PublishRequestDashboardHistory> Dashboards
            {
                // The list is created on first read, so callers can add to it without a null check
                // unless it was explicitly set to null.
                get { if (_dashboards == null) _dashboards = new List<PublishRequestDashboardHistory>(); return _dashboards; }
                set { _dashboards = value; }
            }

            /// <summary>
            /// Each missing attribute leaves its property at null, not empty. The attribute names
            /// match those written by Save, so a saved request round-trips.
            /// </summary>
            private void Load(XElement history)
            {
                if (history == null) return;
                if (history.Attribute(XML_ATTRIBUTE_ADDRESS) != null)
                    Address = history.Attribute(XML_ATTRIBUTE_ADDRESS).Value ?? string.Empty;
                if (history.Attribute(XML_ATTRIBUTE_USER) != null)
                    User = history.Attribute(XML_ATTRIBUTE_USER).Value ?? string.Empty;
                if (history.Attribute("Folder") != null)
                    Folder = history.Attribute("Folder").Value ?? string.Empty;
                history.Elements("PSMX").ForEach(
                    e => { Dashboards.Add(new PublishRequestDashboardHistory(e)); });
            }
        }
        /// <summary>
        /// One PSMX entry: a dashboard title, whether it was marked for publishing and its conflict
        /// mode.
        /// </summary>
        public class PublishRequestDashboardHistory
        {
            private string _title;
            private bool _isPublishRequested;
            private PublishDashboard.ConflictModes _conflict;

            public PublishRequestDashboardHistory() { }
            public PublishRequestDashboardHistory(string title, bool isPublishRequested, PublishDashboard.ConflictModes conflict) : this()
            {
                Title = title;
                IsPublishRequested = isPublishRequested;
                Conflict = conflict;
            }
            public PublishRequestDashboardHistory(XElement historyXml) : this()
            {
                Load(historyXml);
            }

            public string Title { get { return _title; } set { _title = value; } }
            public bool IsPublishRequested { get { return _isPublishRequested; } set { _isPublishRequested = value; } }
            public PublishDashboard.ConflictModes Conflict { get { return _conflict; } set { _conflict = value; } }

            /// <summary>
            /// Both TryParse calls write into the fields even when parsing fails. For example,
            /// IsPublished="yes" leaves false, and an unknown ConflictMode leaves the enum's
            /// default value.
            /// </summary>
            private void Load(XElement history)
            {
                if (history == null) return;
                if (history.Attribute("Title") != null)
                    Title = history.Attribute("Title").Value ?? string.Empty;
                if (history.Attribute("IsPublished") != null)
                    bool.TryParse(history.Attribute("IsPublished").Value, out _isPublishRequested);
                if (history.Attribute("ConflictMode") != null)
                    Enum.TryParse<PublishDashboard.ConflictModes>(history.Attribute("ConflictMode").Value, out _conflict);
            }
        }

        private BindableCollection<PublishDashboard> _dashboards;
        private PrismDocument _source;
        private ServiceEnvironment _targetEnvironment;
        private string _folder;
        public const string XML_NODE_IMAGES = "PublishRequest.Images";
        /// <summary>Attribute "Hash" contain image hashcode</summary>
        public const string XML_NODE_IMAGE = "Image";
        public const string XML_NODE_DATASOURCES = "PublishRequest.Datasoruces";
        protected const string XML_NODE_MAIN = "PSMXS";
        protected const string XML_ATTRIBUTE_Hash = "Hash";
        protected const string XML_ATTRIBUTE_Type = "Type";
        protected const string XML_ATTRIBUTE_Value = "Value";
        protected const string XML_ATTRIBUTE_ADDRESS = "Address";
        protected const string XML_ATTRIBUTE_USER = "User";
        protected const string XML_ATTRIBUTE_PASSWORD = "Password";
        /// <summary>
        /// Stays null when the document has no saved publish XML.
        /// </summary>
        PublishRequestHistory _history;
        public PublishRequestHistory History { get { return _history; } private set { _history = value; } }
        public string Folder { get { return _folder; } set { UpdateOnChangeAndRaise(ref _folder, value); } }

        #region Constructors

        /// <summary>
        /// Source must be assigned before TrySetHistory, because history is applied by looking up
        /// the dashboards that the Source setter creates.
        /// </summary>
        public PublishRequest(PrismDocument pdoc) : base(pdoc)
        {
            Source = pdoc;
            if (pdoc != null && pdoc.Settings != null)
            {
                TrySetHistory(pdoc.Settings.PublishXml);
            }
        }
        #endregion Constructors

        #region Public Properties

        public string Title { get { return Source == null ? string.Empty : Source.Title; } }
        /// <summary>
        /// Created on first read so it is never null for callers.
        /// </summary>
        public BindableCollection<PublishDashboard> Dashboards { get { if (_dashboards == null) _dashboards = new BindableCollection<PublishDashboard>(); return _dashboards; } private set { UpdateOnChangeAndRaise(ref _dashboards, value); } }
        internal PrismDocument Source
        {
            get { return _source; }
            private set
            {
                // If the helper reports no change, the dashboard list is left untouched. Otherwise
                // a null source clears the list, and a document adds one PublishDashboard per
                // SheetDocument child in child order.
                if (!UpdateOnChangeAndRaise(ref _source, value, () => Source, () => Title))
                    return;
                if (value == null)
                    Dashboards.Clear();
                else
                    Dashboards.AddRange(value.Children.OfType<SheetDocument>().Select(sdoc => PublishDashboard.FromSource(sdoc)));
            }
        }
        internal ServiceEnvironment TargetEnv { get { return _targetEnvironment; } private set { UpdateOnChangeAndRaise(ref _targetEnvironment, value); } }
        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Any exception while parsing the history is swallowed, leaving History as it was. Saved
        /// entries then overwrite the flags of dashboards whose titles match case-insensitively,
        /// taking the first match. Saved entries with no matching dashboard are ignored, and
        /// dashboards without an entry keep their defaults. Example: a saved "Sales" entry updates
        /// a dashboard titled "SALES".
        /// </summary>
        private void TrySetHistory(XElement history)
        {
            if (history == null)
            { History = null; return; }
            try
            {
                History = new PublishRequestHistory(history);
            }
            catch { }

            if (History != null && History.Dashboards != null)
                History.Dashboards.ForEach(d =>
                {
                    var hd = Dashboards.FirstOrDefault(e => e.Title.Equals(d.Title, StringComparison.OrdinalIgnoreCase));
                    if (hd != null)
                    {
                        hd.IsPublishRequested = d.IsPublishRequested;
                        hd.ConflictMode = d.Conflict;
                    }
                });
        }

        public void SaveToPrismDocument(string address, string user)
        {
            Save(address, user);
        }
        /// <summary>
        /// Does nothing without a Source. Otherwise it replaces the document's PublishXml with the
        /// current choices and marks the document dirty so the change is persisted.
        /// </summary>
        void Save(string address, string user)
        {
            if (Source == null) return;
            XElement ser = new XElement(XML_NODE_MAIN);
            ser.Add(new XAttribute(XML_ATTRIBUTE_ADDRESS, address ?? string.Empty));
            ser.Add(new XAttribute(XML_ATTRIBUTE_USER, user ?? string.Empty));
            ser.Add(new XAttribute("Folder", Folder ?? string.Empty));
            Dashboards.ForEach(d =>
            {
                var e = new XElement("PSMX");
                e.Add(new XAttribute("Title", d.Title ?? string.Empty));
                // The bool is written as "true" or "false", which bool.TryParse reads back in
                // PublishRequestDashboardHistory.Load.
                e.Add(new XAttribute("IsPublished", d.IsPublishRequested));
                e.Add(new XAttribute("ConflictMode", d.ConflictMode.ToString()));
                ser.Add(e);
            }

            );
            Source.Settings.PublishXml = ser;
            Source.IsDirty = true;
        }
        /// <summary>
        /// Writes into a new MemoryStream and returns it. The caller owns the stream, and it stays
        /// open even when compressed, because the gzip wrapper is created with leaveOpen.
        /// </summary>
        public Stream Migrate(ProgressReportHandler callbackHandler, string address, string user, string password, bool serializeDatasourceObject, Func<DataSourceDocument, bool> serDatasourceHandler, bool compress, Version serverVersion)
        {
            Stream ms = new System.IO.MemoryStream();
            Stream ss = ms;
            Migrate(ss, callbackHandler, address, user, password, serializeDatasourceObject, serDatasourceHandler, compress, serverVersion);
            return ms;
        }
        /// <summary>
        /// Runs under the invariant culture so written numbers and names do not depend on the
        /// machine's settings. Only dashboards with IsPublishRequested are migrated and written.
        /// </summary>
        public void Migrate(Stream target, ProgressReportHandler callbackHandler, string address, string user, string password, bool serializeDatasourceObject, Func<DataSourceDocument, bool> serDatasourceHandler, bool compress, Version serverVersion)
        {


            Culture.RunInvariant(() =>
            {
                ServiceEnvironment env = null;
                try
                {
                    // The gzip wrapper is created with leaveOpen set to true, so disposing it
                    // later finishes the compressed data without closing the caller's stream.
                    if (compress)
                        target = new GZipStream(target, CompressionMode.Compress, true);
                    env = new ServiceEnvironment();
                    // The progress tree has one MIGRATE node per requested dashboard, then one
                    // SAVE node for each. MoveNext is called once at the start, once after each
                    // migration and once after each write. For two dashboards that is four nodes
                    // and five MoveNext calls.
                    ProgTree prog = new ProgTree(callbackHandler, "Req");
                    var pDashboards = new List<PublishDashboard>();
                    foreach (var db in Dashboards.Where(db => db.IsPublishRequested))
                    {
                        prog.CreateChild(db.Title, db.Title, "MIGRATE", db);
                        pDashboards.Add(db);
                    }
                    foreach (var db in pDashboards)
                        prog.CreateChild(db.Title, db.Title, "SAVE", db);
                    prog.Start();

                    prog.MoveNext();

                    var imageMap = new Dictionary<string, Image>();
                    // Keeps only Bitmap images with a non-empty hash that is not yet in the map.
                    // Images sharing a hash are written once, from the first sheet that has them.
                    // Example: two sheets with the same logo hash give a single Image element and
                    // a count of 1.
                    Func<ImageDocument, bool> imageFilter = idoc => idoc.Image is Bitmap && !string.IsNullOrEmpty(idoc.ImageHashCode) && !imageMap.ContainsKey(idoc.ImageHashCode);
                    foreach (var i in pDashboards.SelectMany(dboard => dboard.Source.Children.OfType<ImageDocument>()).Where(imageFilter))
                        imageMap[i.ImageHashCode] = i.Image;

                    var migrated = new List<Tuple<PublishDashboard, PrismDocument>>();
                    foreach (var ddoc in pDashboards)
                    {
                        // Each sheet is migrated in the shared service environment for the given
                        // server version. Results keep the requested order, which the sheet
                        // section later follows.
                        migrated.Add(new Tuple<PublishDashboard, PrismDocument>(ddoc, MigrationService.MigrateSheet(env, ddoc.Source, serverVersion)));
                        prog.MoveNext();
                    }

                    #region Save to target
                    // Document layout: a root element named after the runtime type, carrying User
                    // and Password attributes. Inside it come the data sources, the images element
                    // with its count, and then the sheets element.
                    var xw = target.CreateXmlWriter();
                    xw.WriteStartElement(GetType().Name);
                    xw.WriteAttributeString(XML_ATTRIBUTE_USER, user ?? string.Empty);
                    xw.WriteAttributeString(XML_ATTRIBUTE_PASSWORD, password ?? string.Empty);
                    // Datasource
                    (new DataHostWriter(Source.DataSources.Where(dsource => serDatasourceHandler == null || serDatasourceHandler(dsource)).ToArray()) { StartElement = XML_NODE_DATASOURCES, SerializeDatasourceObject = serializeDatasourceObject }).Serialize(xw);
                    // Image
                    xw.WriteStartElement(XML_NODE_IMAGES);
                    // The count is formatted with the application's default culture rather than
                    // the current one.
                    xw.WriteAttributeString("count", imageMap.Count.ToString(Culture.PrismDefaultCulture));
                    foreach (var img in imageMap)
                    {
                        xw.WriteStartElement(XML_NODE_IMAGE);
                        xw.WriteAttributeString(XML_ATTRIBUTE_Hash, img.Key);
                        xw.WriteAttributeString(XML_ATTRIBUTE_Type, img.Value.GetImageType());
                        img.Value.WriteTo(xw);
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();
                    // Sheets
                    xw.WriteStartElement(GetType().Name.GetXmlPropertyName(XML_NODE_MAIN));
                    foreach (var doc in migrated)
                    {
                        // Stamps the request's folder onto each dashboard before writing, which
                        // changes the dashboard objects themselves.
                        doc.Item1.Folder = Folder;
                        PublishDashboard.WriteTo(doc.Item1, doc.Item2, xw);
                        prog.MoveNext();
                    }
                    xw.WriteEndElement();

                    xw.WriteEndElement();
                    xw.Flush();
                    // The gzip stream writes its last block and trailer only when closed; the
                    // caller's stream stays open.
                    if (compress)
                        target.Dispose();
                    // get rid off migrated docs
                    foreach (var doc in migrated)
                        doc.Item2.GetEnvironment().RDT.RemoveDocument(doc.Item2);
                    #endregion Save to target
                }
                finally
                {
                    // The environment is closed even if migration or writing throws. Removing the
                    // migrated documents only happens when the save completes.
                    if (env != null)
                        ApplicationInstance.Instance.CloseEnvironment(env);
                }

                // Rewinds a seekable target so the caller can read the result from its start.
                if (target.CanSeek) // if persistent go to beginning
                    target.Position = 0;
            });
        }

        #endregion Methods
    }

}
