/*
 * Keeps the application's information source documents, each holding data source documents, and
 * looks up data sources by DID, by view, or through the objects that consume them. It also finds
 * the root environment documents that use a given information source or data source. After
 * application initialization it loads its saved state, and on application close it disconnects
 * every data source and closes each information source connection. The constructor stores the
 * instance in a static field, and GetManager returns that field. The nested SCMap keeps
 * serialization contexts in a two-level map, first by session id and then by data source DID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Abacus.Model;
using View = LanveRel.InformationSourceManager.Abacus.Model.View;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Serialization;
using LanveRel.Repository;
using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using LanveRel.InformationSourceManager.Documents;
using System.Collections.Concurrent;

namespace LanveRel.InformationSourceManager.Documents {
  /// <summary>
  /// The second argument registers the document under the same ID held in _DocumentId, which
  /// IsAvailable looks up, so the two values have to stay equal.
  /// </summary>
  [ApplicationDocumentInit("InformationSourceManagerDocument", "ISM.ISMD")]
  [AttachCommand(typeof(UpdateDatasourceFromDiskCommand))]
  [AttachCommand(typeof(ShowISViewCommand))]
  [AttachCommand(typeof(AddInformationSourceCommand))]
  [AttachCommand(typeof(RemoveInformationSourceCommand))]
  public class InformationSourceManagerDocument : ApplicationDocument {
    #region Const/Statics
    /// <summary>
    /// OpenOld looks for a repository file under this ID first and falls back to _ISMFileName only
    /// when it is absent.
    /// </summary>
    internal const string cDocumentIdOLD = "InformationSourceManager.InformationSourceManagerDocument";
    internal const string _ISMFileName = "ISM";
    /// <summary>
    /// Must match the ID in the ApplicationDocumentInit attribute, because IsAvailable checks
    /// ContainsAppDoc with this value.
    /// </summary>
    internal const string _DocumentId = "ISM.ISMD";    
    private const string cISMConfigurationFile = "InformationSourceManager";
    /// <summary>
    /// Resource set that PopupFetchingErrorBox reads its error title and message from.
    /// </summary>
    public const string cISMResource = "Prism.Runtime.Common.Resources.UI.InformationSourceManager";    
    internal const string _InformationSourceManagerNode = "InformationSourceManager";
    public const string _InformationSourcesNode = "InformationSources";    

    internal static readonly Version _DSv2Version = new Version("0.80.1890");
    #endregion

    #region Members
    /// <summary>
    /// Serializes ForceDatasourceLoad, so two callers never walk the data source tree at the same
    /// time.
    /// </summary>
    object _datasourceLoadLock = new object();
    
    /// <summary>
    /// Created on first read of SCMAP and then kept for the life of the document.
    /// </summary>
    private SCMap _scmap; 
    private LoginDataTable _ldt;
    /// <summary>
    /// Set by each constructor call, so GetManager returns the most recently constructed manager
    /// even when IsAvailable is false.
    /// </summary>
    private static InformationSourceManagerDocument _ism;
    #endregion

    #region Constructor
    /// <summary>
    /// Subscribes to the application events: initialization done runs Open, and application closed
    /// runs a silent CloseConnections.
    /// </summary>
    public InformationSourceManagerDocument(ApplicationInstance app)
      : base(app) {
      _ldt = new LoginDataTable();
      app.ApplicationInitializationDone += new EventHandler<EventArgs>(app_ApplicationInitializationDone);
      app.ApplicationClosed += new EventHandler<EventArgs>(ApplicationClosed);
      _ism = this;
    }    
   #endregion

    #region Properties
    public SCMap SCMAP {
      get {
        if (_scmap == null) {
          _scmap = new SCMap();
        }
        return _scmap;
      }
    }

    public IEnumerable<DataSourceDocument> Datasources {
      // Flattens two levels: each InformationSourceDocument child contributes its
      // DataSourceDocument children, and OfType skips children of other types. The query is
      // deferred, so every enumeration reflects the current children. The setter ignores the value
      // and only raises a change notification for Datasources.
      get { return Children.OfType<InformationSourceDocument>().SelectMany<InformationSourceDocument, DataSourceDocument>(isd => isd.Children.OfType<DataSourceDocument>()); }
      internal set { RaisePropertyChanged("Datasources"); }
    }

    public List<InformationSourceDocument> Infosources {
      get {
        // Builds a new list on each call, so callers may reorder or change it without touching
        // Children. Items are sorted by Title with string.CompareTo, which is culture-sensitive.
        var sources = new List<InformationSourceDocument>(Children.Count);
        for (var i = 0; i < Children.Count; i++)
          sources.Add(Children[i] as InformationSourceDocument);
        sources.Sort((x, y) => x.Title.CompareTo(y.Title));
        return sources;
      }
    }

    public LoginDataTable LDT {
      get { return _ldt; }
    }

    public void ForceDatasourceLoad() {
      // Walks every level of every dimension of every data source under the lock, reading
      // HasCachedMembers on each level. ToArray takes a snapshot, so the walk runs over the data
      // sources present when it started.
      lock(_datasourceLoadLock) {
        foreach (DataSourceDocument datasource in Datasources.ToArray()) {
          foreach (IDimension dim in datasource.DataSource.Dimensions.OfType<IDimension>()) {
            foreach (ILevel level in dim.Levels.OfType<ILevel>())
              if (!level.HasCachedMembers)
                continue;
          }
        }
      }
    }

    //check if the given ISD is busy fetching data. If it's busy, show an error box
    public static bool PopupFetchingErrorBox(InformationSourceDocument isDoc) {
      // Fetching is tested as a bit of the flags value, so it is found even when combined with
      // other state bits. When it is found, a modal error box is shown and true is returned after
      // the user closes it; otherwise false is returned with no UI.
      if ((isDoc.UalConnection.State & ConnectionState.Fetching) == ConnectionState.Fetching) {
        string title = ResourceExtractor.GetString(cISMResource, "CONNECTION_FETCHING_ERROR_TITLE") + " " + isDoc.Title;
        string message = ResourceExtractor.GetString(cISMResource, "CONNECTION_FETCHING_ERROR_MESSAGE");
        MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        return true;
      }
      return false;
    }

    internal void CloseConnections(bool silent) {
      // Disconnects the data sources before closing their parent's connection. Inside each
      // information source, every connected data source runs its "DSD.Disconnect" command,
      // silently or not, and then the information source's UAL connection is closed if it is still
      // open.
      for (var i = 0; i < Children.Count; i++) {
        var isd = Children[i] as InformationSourceDocument;
        for (var ii = 0; ii < isd.Children.Count; ii++) {
          var dsd = isd.Children[ii] as DataSourceDocument;
          if (dsd.IsConnected) {
            var cmd = dsd.CreateCommand("DSD.Disconnect");
            if (silent)
              cmd.SilentExecute();
            else
              cmd.Execute();
          }
        }
        if (isd.UalConnection.IsOpen)
          isd.UalConnection.Close();             
      }
    }

    public Hashtable GetDatasources() {
      // Maps each data source DID to its DataSource across all information sources; Hashtable.Add
      // throws ArgumentException if the same DID appears twice.
      var res = new Hashtable();
      for (var i = 0; i < Children.Count; i++)
        for (var ii = 0; ii < Children[i].Children.Count; ii++)
          res.Add(Children[i].Children[ii].DID, (Children[i].Children[ii] as DataSourceDocument).DataSource);
      return res;
    }

    public List<IDatasourceConsumer> GetConsumers(EnvironmentDocument rootDoc) {
      // Throws for a null root instead of returning an empty list.
      if (rootDoc == null)
        throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("rootDoc");
      var consumers = rootDoc.GetEnvironment().RDT.GetChildDocuments<IDatasourceConsumer>(rootDoc);
      var i = 0;
      // Removes consumers with no data source DID in place. The index advances only when nothing
      // is removed, because RemoveAt shifts the next item into slot i. Example: [A, "", B] keeps A
      // at 0, removes "" at 1, then checks B, which is now at 1.
      while(i < consumers.Count) {
        if (string.IsNullOrEmpty(consumers[i].DataSourceDID))
          consumers.RemoveAt(i);
        else
          i++;
      }
      return consumers;
    }

    public List<EnvironmentDocument> GetRootConsumers(InformationSourceDocument isdoc) {
      // Throws for a null information source instead of returning an empty list.
      if (isdoc == null)
        throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("isdoc");
      IContext context;
      DataSourceDocument ds;
      EnvironmentDocument root;
      DocumentsCollection col;
      Dictionary<string, bool> exists;
      var roots = new List<EnvironmentDocument>();
      // For each environment, gathers its datasource consumers and keeps those that are IContext
      // and whose data source's Parent equals isdoc. It collects their root EnvironmentDocuments.
      // The exists dictionary is rebuilt per environment, so duplicate roots are filtered within
      // one environment's pass by DID.
      foreach (var env in ApplicationInstance.Instance.Environments) {
        col = new DocumentsCollection(this);
        exists = new Dictionary<string, bool>();
        col.Add(env.RDT.GetDocuments(typeof(IDatasourceConsumer), true));
        for (var i = 0; i < col.Count; i++) {
          context = col[i] as IContext;
          if (context == null)
            continue;
          ds = GetDataSource(col[i] as IDatasourceConsumer);
          if (ds == null || !ds.Parent.Equals(isdoc))
            continue;
          root = context.Root as EnvironmentDocument;
          if (root != null && !exists.ContainsKey(root.DID)) {
            roots.Add(root);
            exists.Add(root.DID, true);
          }
        }
      }
      return roots;
    }

    public List<EnvironmentDocument> GetRootConsumers(DataSourceDocument dsdoc) {
      // Throws for a null dsdoc instead of returning an empty list.
      if (dsdoc == null)
        throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("isdoc");      
      IContext context;
      DataSourceDocument ds;
      EnvironmentDocument root;
      DocumentsCollection col;
      Dictionary<string, bool> exists;
      var roots = new List<EnvironmentDocument>();
      // Same walk as the information-source overload, but a consumer counts only when its resolved
      // data source document equals dsdoc itself rather than sharing a parent with it.
      foreach (var env in ApplicationInstance.Instance.Environments) {
        col = new DocumentsCollection(this);
        exists = new Dictionary<string, bool>();
        col.Add(env.RDT.GetDocuments(typeof(IDatasourceConsumer), true));
        for (var i = 0; i < col.Count; i++) {
          context = col[i] as IContext;
          if (context == null)
            continue;
          ds = GetDataSource(col[i] as IDatasourceConsumer);
          if (dsdoc != ds)
            continue;
          root = context.Root as EnvironmentDocument;
          if (root != null && !exists.ContainsKey(root.DID)) {
            roots.Add(root);
            exists.Add(root.DID, true);
          }
        }
      }
      return roots;
    }
    #endregion

    #region Static

    /// <summary>
    /// Open returns at once unless this is true.
    /// </summary>
    public static bool IsLoadingOnStartup { get; set; }

    public static InformationSourceManagerDocument TryGetManager() {
      // Returns null when no document is registered under _DocumentId, otherwise the stored static
      // instance.
      if (!IsAvailable)
        return null;
      return GetManager();
    }

    public static bool IsAvailable {
      get { return ApplicationInstance.Instance.ContainsAppDoc(_DocumentId); }
    }
  
    public static InformationSourceManagerDocument GetManager() {
      return _ism;
    }
    #endregion

    public bool ContainsDataSource(string dsdid) {
      // Null or empty DIDs give false. Any registered application document with this DID counts,
      // whatever its type.
      if (dsdid == null || dsdid.Equals(string.Empty))
        return false;
      return ApplicationInstance.Instance.ContainsAppDoc(dsdid);
    }

    public bool ContainsDataSource(DataSource dsource) {
      if (dsource == null)
        throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("dsource");
      // The data source's Tag is used as its document DID.
      return ContainsDataSource(dsource.Tag);
    }

    public InformationSourceDocument GetInformationSource(string did) {
      // A null DID throws. A DID that is not registered, or that belongs to a document of another
      // type, gives null.
      if (did == null)
        throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("did");
      InformationSourceDocument doc = null;
      if (ApplicationInstance.Instance.ContainsAppDoc(did))
        doc = ApplicationInstance.Instance.GetAppDoc(did) as InformationSourceDocument;
      return doc;
    }

    public InformationSourceDocument GetInformationSource(Prism.Libraries.QuestionComposition.Data.DataSource dSource) {
      if (dSource == null)
        throw new NullReferenceException();

      // Resolves the data source's Tag to its DataSourceDocument and returns that document's
      // parent information source.
      return GetDataSource(dSource.Tag).Parent;
    }

    public DataSourceDocument GetDataSource(DataSource dsource) {
      if (dsource == null)
        throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("dsource");
      return GetDataSource(dsource.Tag);
    }

    public DataSourceDocument GetDataSource(string dsdid) {
      // Returns null for a null or empty DID, an unregistered DID, or a document that is not a
      // DataSourceDocument.
      if (dsdid == null || dsdid.Equals(string.Empty))
        return null;
      DataSourceDocument doc = null;
      if (ApplicationInstance.Instance.ContainsAppDoc(dsdid))
        doc = ApplicationInstance.Instance.GetAppDoc(dsdid) as DataSourceDocument;
      return doc;
    }

    public DataSourceDocument GetDataSource(View view) {
      if (view == null) return null;
      DataSourceDocument doc = null;
      InformationSourceDocument isd = null;
      // Searches linearly through every information source's data sources. A data source matches
      // when its server, its Abacus cloud name and its Abacus name equal the view's cloud server,
      // cloud name and view name, ignoring case. The first match is returned, or null if none
      // matches.
      for (int i = 0; i < this.Children.Count; i++) {
        isd = this.Children[i] as InformationSourceDocument;
        if (isd != null) {
          for (int j = 0; j < isd.Children.Count; j++) {
            doc = isd.Children[j] as DataSourceDocument;
            if (doc.Server.Equals(view.Cloud.ConnectivityProperties.Server, StringComparison.OrdinalIgnoreCase) &&
              doc.AbacusData.Cloud.Name.Equals(view.Cloud.Name, StringComparison.OrdinalIgnoreCase) &&
              doc.AbacusData.Name.Equals(view.Name, StringComparison.OrdinalIgnoreCase)) 
            {
              return doc;
            }
          }
        }
      }

      return null;
    }

    public DataSourceDocument GetDataSource(IDatasourceConsumer consumer) {
      // A null consumer gives null; otherwise the lookup goes through the consumer's
      // DataSourceDID.
      if (consumer == null)
        return null;
      return GetDataSource(consumer.DataSourceDID);
    }

    public DataSourceDocument GetDataSource(IIntelliDataObject dataObject) {
      // A null data object gives null; otherwise the lookup goes through its DataSourceDID.
      if (dataObject == null)
        return null;
      return GetDataSource(dataObject.DataSourceDID);
    }

    void Open() {
      // Loads only during startup. If LocalManagerService is available it loads from there;
      // otherwise the state is read from the repository file and LocalManagerService.Save is then
      // called.
      if (!IsLoadingOnStartup)
        return;
      if (LocalManagerService.IsAvailable) {
        LocalManagerService.Load();
        return;
      }
      OpenOld();
      LocalManagerService.Save();
    }

    internal void OpenOld() {
      // Returns quietly when there is no repository document or neither repository file is
      // present.
      IFile sfile = null;
      Stream stream = null;
      RepositoryDocument rdoc = RepositoryDocument.TryGetInstance();
      if (rdoc == null)
        return;
      if (rdoc.Contains(cDocumentIdOLD))
        sfile = rdoc.GetPrismSystemFile(cDocumentIdOLD, false);
      else if (rdoc.Contains(_ISMFileName))
        sfile = rdoc.GetPrismSystemFile(_ISMFileName, true);
      if (sfile == null)
        return;
      // First callback: reads the repository stream into objects with
      // InformationSourceManagerReader.
      NullHandler onCB1 = delegate {
        InformationSourceManagerReader isReader = new InformationSourceManagerReader();
        isReader.CreateObject(stream);
      };
      // Second callback: resets the manager by disposing all children, clearing the login table
      // and rewinding the stream to position 0, so any later read starts from an empty manager and
      // the stream start.
      NullHandler onCB2 = delegate {
        // Always disposes the first child, which relies on Dispose removing the child from
        // Children; otherwise the count would never drop.
        while (Children.Count > 0)
          Children[0].Dispose();
        _ldt.Clear();
        stream.Position = 0;
      };
      // Both callbacks go to AppTools.RunCultureSafe. Any exception is reported with the
      // "ISM.Open" context and not rethrown, and EndRead runs in finally on both success and
      // failure.
      try {
        stream = sfile.BeginRead();
        AppTools.RunCultureSafe(onCB1, onCB2, true);
      } catch (Exception e) {
        ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "ISM.Open"));
      } finally {
        sfile.EndRead(stream);
      }
    }

    #region EventHandlers
    void app_ApplicationInitializationDone(object sender, EventArgs e) {
      Open();
    }

    void ApplicationClosed(object sender, EventArgs e) {
      // Shutdown disconnects with SilentExecute instead of Execute.
      var save = LocalManagerService.IsReadonly;
      CloseConnections(true);
    }
    #endregion

    #region SC Map helper
    /// <summary>
    /// Serialization contexts are kept per session id (ssid) and, inside each session, per data
    /// source DID. The GenerateSC overloads and GetNew build contexts that are never put into this
    /// map; Begin, Update and the Get overloads store contexts in it.
    /// </summary>
    public class SCMap {
      #region Members
      object _lock = new object();
      /// <summary>
      /// Outer key is the session id and inner key is the data source DID; both levels are
      /// ConcurrentDictionary.
      /// </summary>
      ConcurrentDictionary<string, ConcurrentDictionary<string, SerializationContext>> _map;
      #endregion

      #region Constructor
      internal SCMap() {
        _map = new ConcurrentDictionary<string,ConcurrentDictionary<string,SerializationContext>>();
      }
      #endregion

      #region Methods

      public SerializationContext GenerateSC(IAssignable assignable) {
        // Finds the assignable's data source and then uses the DataSource overload.
        return GenerateSC(DataSourceDocument.GetDatasource(assignable));
      }

      public SerializationContext GenerateSC(DataSource dsource) {
        // A null data source gives an empty context rather than an exception; otherwise the data
        // source is added with true and null.
        var scontext = new SerializationContext();
        if (dsource != null)
          scontext.AddDataSource(dsource, true, null);
        return scontext;
      }

      public SerializationContext GenerateSC(DataSourceDocument dsdoc) {
        // Same as the DataSource overload, but unwraps the document's DataSource first; a null
        // document gives an empty context.
        var scontext = new SerializationContext();
        if (dsdoc != null)
          scontext.AddDataSource(dsdoc.DataSource, true, null);
        return scontext;
      }

      public SerializationContext GenerateSC(string dsdid) {
        // Resolves the DID through the manager, so an unknown DID yields a null data source and
        // therefore an empty context.
        var dsource = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
        return GenerateSC(dsource);
      }

      public SerializationContext GenerateSC() {
        return new SerializationContext();
      }

      /// <summary>
      /// Ends DMS usage - removes ssid entry from the mapping
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      public void End(string ssid)  {
        // Removing an unknown session is a no-op, because TryRemove just returns false.
        PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
        ConcurrentDictionary<string, SerializationContext> removed;
        _map.TryRemove(ssid, out removed);        
      }

      /// <summary>
      /// Ends DMS usage for singe datasource - removes dsdid entry from the given ssid
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      /// <param name="dsdid">DID of the datasource</param>
      public void End(string ssid, string dsdid) {
        // Drops only this data source's context; when the session has none left, the session entry
        // itself is removed. An unknown session returns at once.
        PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
        PrismNullArgumentException.VerifyNotNullOrEmpty(dsdid, "dsdid");
        SerializationContext removedsc;
        ConcurrentDictionary<string, SerializationContext> dsdmap = null;
        if (!_map.TryGetValue(ssid, out dsdmap))
          return;
        dsdmap.TryRemove(dsdid, out removedsc);
        if (_map[ssid].Count == 0) //if no datsources are mapping the session, delete session mapping
          _map.TryRemove(ssid, out dsdmap);
      }

      /// <summary>
      /// Begins DMS usage WITHOUT adding any dsdids
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      public void Begin(string ssid) {
        // Replaces any existing session map, so contexts already mapped under this ssid are
        // dropped.
        PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
        _map[ssid] = new ConcurrentDictionary<string,SerializationContext>();       
      }

      /// <summary>
      /// Begins DMS usage mapping a new, empty context for the dsdid
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      /// <param name="dsdid">DID of the datasource</param>
      public SerializationContext Begin(string ssid, string dsdid) {
        // Creates the session map when absent and then maps a new empty context, replacing any
        // context already held for this DID.
        PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
        PrismNullArgumentException.VerifyNotNullOrEmpty(dsdid, "dsdid");        
        var sc = GenerateSC();
        ConcurrentDictionary<string, SerializationContext> map = null;
        if (!_map.TryGetValue(ssid, out map)) {
          map = new ConcurrentDictionary<string, SerializationContext>();
          _map[ssid] = map;
        }
        map[dsdid] = sc;
        return sc;
      }

      /// <summary>
      /// Begins DMS usage WITH single datasource, loaded
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      /// <param name="dsdid">DID of the datasource</param>
      /// <param name="loadMetadata">Parameter indicating whether the metadata is to be loaded</param>
      /// <returns>Serialization IContext</returns>
      public SerializationContext Begin(string ssid, string dsdid, bool loadMetadata, IAssignableEnumerator members) {
        // The context is mapped first and filled afterwards, so the stored entry and the returned
        // object are the same loaded context.
        var sc = Begin(ssid, dsdid);
        var dsource = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
        sc.AddDataSource(dsource.DataSource, loadMetadata, members);
        return sc;
      }

      /// <summary>
      /// Updates SSID mapping with new Session
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      /// <param name="newContext">Serialization Session</param>
      public void Update(string ssid, string dsdid, SerializationContext newContext) {
        // Arguments are not validated here, and a null context is stored as a new empty one. The
        // session map is created if missing, and any existing context for the DID is overwritten.
        if (newContext == null)
          newContext = new SerializationContext();
        ConcurrentDictionary<string, SerializationContext> map = null;
        if (!_map.TryGetValue(ssid, out map)) {
          map = new ConcurrentDictionary<string, SerializationContext>();
          _map[ssid] = map;
        }
        map[dsdid] = newContext;
      }

      /// <summary>
      /// Clears all custom metadata
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      public void ClearAllCustomMetadata(string ssid) {
        // Clears calculated members and slicers on every context in the session; an unknown
        // session is a no-op.
        PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
        ConcurrentDictionary<string, SerializationContext> map = null;
        if (!_map.TryGetValue(ssid, out map))
          return;
        foreach (var kvp in map) {
          kvp.Value.ClearAllCalculatedMembers();
          kvp.Value.ClearAllSlicers();
        }
      }

      /// <summary>
      /// Clears all custom metadata
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      /// <param name="dsdid">DID of the datasource</param>
      public void ClearAllCustomMetadata(string ssid, string dsdid) {
        // Clears calculated members and slicers for one DID only; an unknown session or DID is a
        // no-op.
        PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
        ConcurrentDictionary<string, SerializationContext> map = null;
        if (!_map.TryGetValue(ssid, out map))
          return;
        SerializationContext sc;
        if (!map.TryGetValue(dsdid, out sc))
          return;
        sc.ClearAllCalculatedMembers();
        sc.ClearAllSlicers();
      }

      /// <summary>
      /// Returns whether SSID is begun and if the DSDID is mapped in it.
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      /// <param name="dsdid">DID of the datasource</param>
      /// <returns>Boolean indicating if the dsdid is mapped in the ssid</returns>
      public bool Contains(string ssid, string dsdid) {
        // False when the session was never begun or has ended, even if the DID is valid.
        PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
        PrismNullArgumentException.VerifyNotNullOrEmpty(dsdid, "dsdid");
        var res = false;
        ConcurrentDictionary<string, SerializationContext> map = null;
        if (!_map.TryGetValue(ssid, out map))
          return false;
        res = map.ContainsKey(dsdid);
        return res;
      }

      /// <summary>
      /// Returns the serialization context for the session id and datasource doc id, beginning a new one if none is mapped
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      /// <param name="dsdid">DID of the datasource</param>
      /// <returns>SerializationContext</returns>
      public SerializationContext Get(string ssid, string dsdid) {
        // Never returns null: a missing session or DID is created through Begin, which maps an
        // empty context without loading the data source.
        PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
        PrismNullArgumentException.VerifyNotNullOrEmpty(dsdid, "dsdid");
        SerializationContext sc = null;
        ConcurrentDictionary<string, SerializationContext> map = null;
        if (!_map.TryGetValue(ssid, out map))
          return Begin(ssid, dsdid);
        if (!map.TryGetValue(dsdid, out sc))
          return Begin(ssid, dsdid);
        return sc;
      }

      public bool TryGet(string ssid, string dsdid, out SerializationContext scontext) {
        // Validates nothing, and also returns false when the DID is mapped to a null context.
        scontext = null;
        ConcurrentDictionary<string, SerializationContext> map;
        if (!_map.TryGetValue(ssid, out map))
          return false;
        if (!map.TryGetValue(dsdid, out scontext))
          return false;
        return (scontext != null);
      }

      public SerializationContext GetNew(string dsdid, bool loadMetadata) {
        // Builds an unmapped context with the data source added, so repeated calls give separate
        // contexts.
        PrismNullArgumentException.VerifyNotNullOrEmpty(dsdid, "dsdid");
        var sc = GenerateSC();
        var dsource = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
        sc.AddDataSource(dsource.DataSource, loadMetadata, null);
        return sc;
      }

      /// <summary>
      /// Get dms and loads the datasource requested, unless it was already added to it
      /// </summary>
      /// <param name="ssid">SSID of the Serialization Session</param>
      /// <param name="dsdid">DID of the datasource</param>
      /// <param name="mapNew">Bool - whether we should map a new SerializationContext, if one isn't found for the ssid, dsdid</param>
      /// <returns>SerializationContext</returns>
      public SerializationContext Get(string ssid, string dsdid, bool loadMetadata, bool mapNew) {
        // Three cases. First, if the session or the DID is missing, mapNew true maps and loads a
        // context through Begin, while mapNew false returns a loaded context that is never stored.
        // Second, if a context is already mapped, it is returned as is. Third, a mapped context
        // that lacks the data source has it added now. Example: Get("s1", "d1") maps an empty
        // context, and a later Get("s1", "d1", true, false) finds it, sees no data source and adds
        // it.
        PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
        PrismNullArgumentException.VerifyNotNullOrEmpty(dsdid, "dsdid");

        SerializationContext sc = null;
        ConcurrentDictionary<string, SerializationContext> map = null;
        if (!_map.TryGetValue(ssid, out map)) {
          if (mapNew)
            sc = Begin(ssid, dsdid, loadMetadata, null);
          else {
            sc = GenerateSC();
            var dsource = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
            sc.AddDataSource(dsource.DataSource, loadMetadata, null);
          }
          return sc;
        }
        if (!map.TryGetValue(dsdid, out sc)) {
          if (mapNew)
            sc = Begin(ssid, dsdid, loadMetadata, null);
          else {
            sc = GenerateSC();
            var dsource = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
            sc.AddDataSource(dsource.DataSource, loadMetadata, null);
          }
          return sc;
        }
        // Context ids such as those mapped empty by Begin(ssid, dsdid) or Update reach this branch
        // and gain their data source on first use.
        if (!sc.ContainsDataSource(dsdid)) {
          var dsource = InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
          sc.AddDataSource(dsource.DataSource, loadMetadata, null);

        }
        return sc;
      }

      #endregion
    }
    #endregion
  }
}

namespace LanveRel.InformationSourceManager {

  public class DataSourceNotFoundException : ApplicationException {
    public static DataSourceNotFoundException Generate(string dsdid) {
      // The message names the missing DID and the brand name from Brand.Brand_prism, formatted by
      // BrandStringFormatter.
      return new DataSourceNotFoundException(BrandStringFormatter.Convert("Error, {0} Not found in {1}.", dsdid, Brand.Brand_prism));
    }

    public DataSourceNotFoundException(string msg) : base(msg) { }
  }

  #region Old Data source handling
  public class DataSourceAlreadyExistsException : ApplicationException {
    public static DataSourceAlreadyExistsException Generate(string dsdid) {
      // The message is built by plain concatenation around the DID, without brand formatting.
      return new DataSourceAlreadyExistsException("Error, " + dsdid + " already exists.");
    }

    public DataSourceAlreadyExistsException(string msg) : base(msg) { }
  }
  #endregion
}
