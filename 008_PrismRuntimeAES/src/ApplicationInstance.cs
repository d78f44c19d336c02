/*
 * Abstract base for the host application's runtime root: the constructor stores itself as the
 * static Instance, reads the mandatory host-type attribute, and builds the environment list,
 * package manager, settings manager and messenger. Init then registers packages from the
 * referenced assemblies, loads settings and raises ApplicationInitializationDone. Application
 * documents are held in a concurrent dictionary keyed by DID, while other documents are found by
 * searching each environment's RDT in turn. Environments are created through CreateEnvironment,
 * which delegates to the subclass, and removed through CloseEnvironment, which activates another
 * environment first. InvokeApplicationClosed saves settings, disposes the lazily created helpers
 * and clears Instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Managers.Clipboard;
using Prism.Runtime.AES.Managers.EnvSettings;
using Prism.Runtime.AES.Managers.Timelines;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.IntelliTheme;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES
{
	/// <summary>
	/// ApplicationInstance
	/// Abstract application implementation
	/// </summary>
	public abstract class ApplicationInstance : BindableObject
	{
        #region Events

		/// <summary>
		/// ApplicationInitializationDone
		/// </summary>
		public event EventHandler<EventArgs> ApplicationInitializationDone
		{
			// The accessors forward to a WeakEvent field instead of a compiler-generated delegate,
			// so the event is raised by that object's Raise method and not by invoking a delegate.
			add { applicationInitializationDoneEvent.Add(value); }
			remove { applicationInitializationDoneEvent.Remove(value); }
		}
		/// <summary>
		/// Initialized inline so it exists before any constructor body runs;
		/// OnApplicationInitializationDone raises it only when IsEmpty is false.
		/// </summary>
		private WeakEvent<EventArgs> applicationInitializationDoneEvent = new WeakEvent<EventArgs>("ApplicationInitializationDone");

		/// <summary>
		/// ApplicationClosed
		/// </summary>
		public event EventHandler<EventArgs> ApplicationClosed
		{
			add { applicationClosedEvent.Add(value); }
			remove { applicationClosedEvent.Remove(value); }
		}
		/// <summary>
		/// Raised near the end of InvokeApplicationClosed, after the helpers are disposed and
		/// IsClosing has become true.
		/// </summary>
		private WeakEvent<EventArgs> applicationClosedEvent = new WeakEvent<EventArgs>("ApplicationClosed");

		/// <summary>
		/// BeforeApplicationClosed
		/// </summary>
		public event EventHandler<EventArgs> BeforeApplicationClosed
		{
			add { beforeApplicationClosedEvent.Add(value); }
			remove { beforeApplicationClosedEvent.Remove(value); }
		}
		/// <summary>
		/// Raised first in InvokeApplicationClosed, before settings are saved or anything is
		/// disposed, so subscribers still see every helper intact.
		/// </summary>
		private WeakEvent<EventArgs> beforeApplicationClosedEvent = new WeakEvent<EventArgs>("BeforeApplicationClosed");

		/// <summary>
		/// EnvironmentCreated
		/// </summary>
		public event Action<Environment> EnvironmentCreated
		{
			add { environmentCreatedEvent.Add(value); }
			remove { environmentCreatedEvent.Remove(value); }
		}
		/// <summary>
		/// Unlike the other events, handlers receive the new Environment itself;
		/// OnEnvironmentCreated passes it to Raise.
		/// </summary>
		private WeakEvent<Environment> environmentCreatedEvent = new WeakEvent<Environment>("EnvironmentCreated");
        #endregion

        #region Singleton
		// Singleton
		private static ApplicationInstance _instance;
		#endregion

		#region Int. Declaration
        /// <summary>
        /// Keyed by ApplicationDocument.DID; filled by AddAppDoc, rekeyed by ChangeAppDocId and set
        /// to null by InvokeApplicationClosed.
        /// </summary>
        private ConcurrentDictionary<string, ApplicationDocument> _appDocs;
        /// <summary>
        /// Copied from ApplicationInstanceHostTypeAttribute in the constructor, handed to the
        /// PackageManager and exposed as ApplicationType.
        /// </summary>
        private HostApplicationType supportedHosts;
		/// <summary>
		/// Searched in enumeration order by every document lookup below, so that order decides
		/// which environment wins a lookup.
		/// </summary>
		protected Environments _environments;
		/// <summary>
		/// Written through the ActiveEnvironment setter, which also calls Activate on the new
		/// value.
		/// </summary>
		protected Environment _activeEnvironment;
		/// <summary>
		/// Becomes true inside InvokeApplicationClosed only after the helpers are disposed, just
		/// before ApplicationClosed is raised.
		/// </summary>
		protected bool _isClosing;
		/// <summary>
		/// Set at the very end of InvokeApplicationClosed; a later call sees it and returns at
		/// once.
		/// </summary>
		protected bool _closed;
		public IntPtr oEnvironmentHandle;
        /// <summary>
        /// Created on first read of Clipboard; InvokeApplicationClosed disposes it and sets the
        /// field back to null.
        /// </summary>
        private AESClipboard _clipboard;
		private Messenger _messenger;
        private PackageManager _packageManager;
        private EnvSettingsManager _envSettings;
        /// <summary>
        /// Created on first read of TemporaryFilesDocument; on close its files are cleared before
        /// it is disposed.
        /// </summary>
        private TemporaryFilesDocument _tempFiles;
        private IntelliThemeDocument _theme;
        /// <summary>
        /// Created on first read of TimeLine and disposed and reset to null on close.
        /// </summary>
        private Timeline _timeline;
		#endregion
		
		/// <summary>
		/// ApplicationInstance
		/// Constructor
		/// </summary>
		protected ApplicationInstance() : this(SynchronizationContext.Current, Thread.CurrentThread) { }

		/// <summary>
		/// ApplicationInstance
		/// </summary>
		protected ApplicationInstance(SynchronizationContext threadContext, Thread thread) : base(threadContext, thread)
		{
            // Created before anything else so the application-document methods have a table even
            // if a subclass constructor calls them.
            _appDocs = new ConcurrentDictionary<string, ApplicationDocument>();
			
            // Assigned before the attribute check, so Instance already refers to this object while
            // the managers below are built with this as their argument.
            _instance = this;
            // get the host type (Mandatory field for all automation hosts)
            ApplicationInstanceHostTypeAttribute[] attr =
                (ApplicationInstanceHostTypeAttribute[])this.GetType().GetCustomAttributes(typeof(ApplicationInstanceHostTypeAttribute), true);
            // GetCustomAttributes is called with inherit true, so an attribute declared on a base
            // class also satisfies this check; AllowMultiple is false, so attr[0] is the only one.
            if (attr.Length == 0)
            {
                throw new ApplicationException("Error loading " + this.GetType().ToString() + ", object must be defined with ApplicationInstanceHostType Attribute");
            }
            supportedHosts = attr[0].SupportedHosts;
			
			// The order matters only for the PackageManager, which needs supportedHosts and so
			// must come after the attribute read.
			_environments = new Environments();
            _packageManager = new PackageManager(supportedHosts);
            _envSettings = new EnvSettingsManager(this);
			_messenger = new Messenger(this);
		}

        #region Init
        /// <summary>
        /// Init
        /// </summary>
        public virtual void Init(){
            // Packages are registered before settings are loaded, and subscribers to
            // ApplicationInitializationDone run only after both steps have finished.
            LoadPackages();
            this.SettingsManager.LoadSettings();
            OnApplicationInitializationDone();
        }
        #endregion

        #region Managers
        /// <summary>
        /// SettingsManager
        /// </summary>
        public EnvSettingsManager SettingsManager {
            get { return _envSettings; }
        }

        /// <summary>
        /// PackageManager
        /// </summary>
        public PackageManager PackageManager {
            get { return _packageManager; }
        }

        /// <summary>
        /// TemporaryFilesDocument
        /// </summary>
        public TemporaryFilesDocument TemporaryFilesDocument {
            // Lazily created on first access and reused afterwards; InvokeApplicationClosed clears
            // and disposes it, so an access after closing builds a new one.
            get {
                if (_tempFiles == null) {
                    _tempFiles = new TemporaryFilesDocument(this);
                }

                return _tempFiles;
            }
        }

        /// <summary>
        /// IntelliThemeDocument
        /// </summary>
        public IntelliThemeDocument IntelliThemeDocument
        {
            get
            {
                // Lazily created like the other helpers, but InvokeApplicationClosed neither
                // disposes nor resets this one.
                if (_theme == null)
                {
                    _theme = new IntelliThemeDocument(this);
                }

                return _theme;
            }
        }

        /// <summary>
        /// Messenger
        /// </summary>
        public Messenger Messenger {
            get { return _messenger; }
        }

        /// <summary>
        /// Clipboard
        /// </summary>
        public AESClipboard Clipboard {
            get {
                if (_clipboard == null) {
                    _clipboard = new AESClipboard(this);
                }
                return _clipboard;
            }
        }
        #endregion

        #region Documents
        /// <summary>
        /// ContainsDocument
        /// </summary>
        public virtual bool ContainsDocument(string did) {
            // A null did throws through VerifyNotNull; the result is true at the first environment
            // whose RDT holds the DID, and false when there are no environments at all.
            PrismNullArgumentException.VerifyNotNull(did, "did");
            foreach (Environment env in _environments)
                if (env.RDT.ContainsDocument(did))
                    return true;

            return false;
        }

        /// <summary>
        /// Enumerates Documents assignable to type T
        /// </summary>
        public IEnumerable<T> Enumerate<T>() where T : IDocument {
            // Only the application documents in _appDocs are enumerated, not RDT documents; OfType
            // keeps those whose runtime type is assignable to T.
            return this._appDocs.Values.OfType<T>();
        }

        /// <summary>
        /// GetDocument
        /// </summary>
        public virtual IDocument GetDocument(string did) {
            PrismNullArgumentException.VerifyNotNull(did, "did");

            // Stays null if no environment's RDT finds the DID; otherwise the first environment in
            // enumeration order that returns a document wins.
            IDocument doc = null;
            foreach (Environment env in _environments) {
                doc = env.RDT.FindDocument(did);
                if (doc != null) {
                    break;
                }
            }
            return doc;
        }
        #endregion

        #region Application Documents

        /// <summary>
        /// Change ApplicationDocumentID
        /// </summary>
        public virtual void ChangeAppDocId(string prevId, string newId) {
            // Null arguments throw NullReferenceException, equal ids return with nothing changed,
            // a missing prevId or an existing newId throws InvalidOperationException.
            if (prevId == null || newId == null)
                throw new NullReferenceException("Non null params");

            if (prevId.Equals(newId)) {
                return;
            }

            if (!ContainsAppDoc(prevId)) {
                throw new InvalidOperationException("Document not found in table");
            }

            if (ContainsAppDoc(newId)) {
                throw new InvalidOperationException("New DID already found in table");
            }

            ApplicationDocument doc;
            // Moving "a" to "b" removes the entry under "a" and adds the same object under "b"; if
            // TryRemove finds nothing at this point, nothing is added.
            if (this._appDocs.TryRemove(prevId, out doc))
                this._appDocs.TryAdd(newId, doc);
        }

        /// <summary>
        /// ContainsAppDoc
        /// </summary>
        public virtual bool ContainsAppDoc(string did) {
            if (did == null)
                throw new NullReferenceException("Non null params");

            // A null did throws rather than returning false.
            return this._appDocs.ContainsKey(did);
        }

        /// <summary>
        /// GetAppDoc
        /// </summary>
        public virtual ApplicationDocument GetAppDoc(string did) {
            if (did == null)
                throw new NullReferenceException("Non null params");

            // A missing DID throws InvalidOperationException instead of returning null, unlike
            // GetDocument.
            if (!this._appDocs.ContainsKey(did)) {
                throw new InvalidOperationException("ApplicationDocument does not exists!");
            }

            return this._appDocs[did];
        }

        /// <summary>
        /// GetAppDoc
        /// </summary>
        public virtual T GetAppDoc<T>(string did) {
            if (did == null)
                throw new NullReferenceException("Non null params");

            if (!this._appDocs.ContainsKey(did)) {
                throw new InvalidOperationException("ApplicationDocument does not exists!");
            }

            // Returns default(T) when the document exists but is not a T, e.g. null for a
            // reference type it does not implement; the cast goes through object because T has no
            // constraint.
            T ret = default(T);
            ApplicationDocument value;
            if (this._appDocs.TryGetValue(did, out value)) {
                if (value is T) {
                    ret = (T)(object)value;
                }
            }

            return ret;
        }

        /// <summary>
        /// AddAppDoc
        /// </summary>
        internal void AddAppDoc(ApplicationDocument doc) {
            if (doc == null)
                throw new NullReferenceException("Non null params");

            // A second document with the same DID throws, so the TryAdd below normally succeeds.
            if (this._appDocs.ContainsKey(doc.DID))
                throw new InvalidOperationException("ApplicationDocument already exists!");

            this._appDocs.TryAdd(doc.DID, doc);
        }

        /// <summary>
        /// RemoveAppDoc
        /// </summary>
        internal void RemoveAppDoc(ApplicationDocument doc) {
            if (doc == null)
                throw new NullReferenceException("Non null params");

            // A DID that is not in the table is ignored; the out argument overwrites the local doc
            // parameter, which is not used afterwards.
            this._appDocs.TryRemove(doc.DID, out doc);
        }
        #endregion

        /// <summary>
        /// RefreshCommandHandlers
        /// </summary>
        public virtual void RefreshCommandHandlers(Environment env) {
            // For every command of every application document, the environment's CommandManager is
            // asked for a handler by command name, and any handler found gets that command object;
            // with a null CommandManager nothing changes.
            CommandHandler h = null;
            foreach (ApplicationDocument doc in _appDocs.Values) {
                for (int i = 0; i < doc.Commands.Count; i++) {
                    if (env.CommandManager != null) {
                        h = env.CommandManager.FindCommandHandler(doc.Commands[i].Name);
                        if (h != null) {
                            h.Command = doc.Commands[i];
                        }
                    }
                }

            }
        }

		#region EnvironmentDocument Find Methods

		/// <summary>
		/// FindEnvironmentDocumentByID
		/// </summary>
		public virtual EnvironmentDocument FindEnvironmentDocumentByID(string did, PrismEnvironmentType envType)
		{
            // A null or empty DID returns null without searching.
            if (String.IsNullOrEmpty(did)) {
                return null;
            }

            EnvironmentDocument envDoc = null;
            EnvironmentDocument retDoc = null;

            foreach (Environment env in _environments) {
                for (int i = 0; i < env.RDT.EnvironmentDocsCount; i++) {
                    envDoc = env.RDT.GetEnvironmentDocument(i);
                    // The flags test accepts a document when its environment's type shares at
                    // least one bit with envType; break leaves only the inner loop, so a match in
                    // a later environment replaces retDoc and the last matching environment wins.
                    if (envDoc.DID.Equals(did) && ((envType & envDoc.GetEnvironment().Type) != 0)) {
                        retDoc = envDoc;
                        break;
                    }
                }
                
            }

            return retDoc;
		}

		/// <summary>
		/// FindEnvironmentDocumentByFilename
		/// </summary>
		public virtual EnvironmentDocument FindEnvironmentDocumentByFilename(string fileName, PrismEnvironmentType envType)
		{
            if (String.IsNullOrEmpty(fileName)) {
                return null;
            }
            
            if (_environments == null) {
                return null;
            }
            
            // Lowercasing both sides makes the path comparison case-insensitive; the lowered
            // argument is what is compared below.
            fileName = fileName.ToLower();
            EnvironmentDocument envDoc = null;
            EnvironmentDocument retDoc = null;

            foreach (Environment env in _environments) {
                for (int i = 0; i < env.RDT.EnvironmentDocsCount; i++) {
                    // Closed or closing environments are skipped, null documents and empty
                    // FullPath values never match, and as in FindEnvironmentDocumentByID the last
                    // matching environment wins.
                    if (!env.Closed && !env.Closing) {
                        envDoc = env.RDT.GetEnvironmentDocument(i);
                        if (envDoc != null && !String.IsNullOrEmpty(envDoc.FullPath) 
                            && envDoc.FullPath.ToLower().Equals(fileName) && ((envType & envDoc.GetEnvironment().Type) != 0)) {
                            retDoc = envDoc;
                            break;
                        }
                    }
                }
            }

            return retDoc;
		}
		#endregion

		#region CreateEnvironment / CloseEnvironment (Virtual Methods)
		
		/// <summary>
		/// RemoveEnvironemnt
		/// </summary>
		protected virtual void RemoveEnvironemnt(Environment environment)
		{
			// Removal is by the environment's Guid.
			_environments.Remove(environment.Guid);
		}

		/// <summary>
		/// CloseEnvironment
		/// </summary>
		public virtual void CloseEnvironment(Environment environment) {
            // Null, already closed, closing and unknown environments return silently.
            if (environment == null) return;
            if (environment.Closed || environment.Closing) return;
            if (!_environments.Contains(environment)) return;

			if (_environments.Contains(environment)) {
                // Removed before a successor is picked, so FirstOrDefault below cannot choose the
                // environment being closed.
                RemoveEnvironemnt(environment);
                // remove it from the list of active environments
                // Make sure another environment becomes active now
                if (environment == ActiveEnvironment) {
                    // With no environment left, nothing is activated here and ActiveEnvironment is
                    // left as it was.
                    Environment nextActive = _environments.FirstOrDefault<Environment>();
                    if (nextActive != null) {
                        nextActive.Activate();
                    }
                }
                // now close it after next activate, so the active one is already another environment
                environment.Close();
			}
		}
		#endregion

        #region Environment Creation
        /// <summary>
        /// CreateEnvironmentDelegate
        /// </summary>
        protected delegate Environment CreateEnvironmentDelegate(PrismEnvironmentType envType);

        /// <summary>
        /// CreateEnvironment
        /// </summary>
	    public virtual Environment CreateEnvironment(PrismEnvironmentType envType) {
	        // Ensure the Create is done on the right thread (always main thread)
	        if ( InvokeRequired ) {
	            // When InvokeRequired is true the call is re-issued through Invoke with a delegate
	            // to this same method, and its result is cast back to Environment.
	            return (Environment) Invoke(new CreateEnvironmentDelegate(CreateEnvironment), envType);
	        }
	        // Validate their rights (automatically sends error message if not valid)
            if (!CanCreateEnvironment(envType)) {
                // Thrown when the subclass's CanCreateEnvironment returns false for this type.
                throw new InvalidOperationException("Cannot create " + envType + " due to unsufficient rights.");
            }
	        // If it's the first environment being created then clear the clipboard also
            if (_environments.Count == 0) {
                // Reading Clipboard creates the clipboard if needed, so the first environment
                // always starts with an empty one.
                Clipboard.Clear();
            }

            // The subclass builds the environment; this class adds neither it to _environments nor
            // makes it active here.
            return CreateEnvironmentCore(envType);
	    }

        /// <summary>
        /// CreateEnvironmentCore
        /// </summary>
        protected abstract Environment CreateEnvironmentCore(PrismEnvironmentType envType);
        #endregion

        #region Common Properties

        /// <summary>
        /// Instance
        /// Singleton
        /// </summary>
        public static ApplicationInstance Instance {
            // Null before the first constructor runs and again after InvokeApplicationClosed.
            get { return _instance; }
        }

        /// <summary>
        /// IsClosing
        /// </summary>
        public bool IsClosing {
            get { return _isClosing; }
        }

        /// <summary>
        /// Environments
        /// </summary>
        public Environments Environments {
            get { return _environments; }
        }

        /// <summary>
        /// ApplicationType
        /// </summary>
        public HostApplicationType ApplicationType {
            get { return supportedHosts; }
        }
		
        /// <summary>
        /// ActiveEnvironment
        /// </summary>
        public Environment ActiveEnvironment
        {
            get { return _activeEnvironment; }
            set { 
                // The field is stored before Activate runs, so code reached from Activate already
                // reads the new value; a null value clears it without activating anything.
                _activeEnvironment = value;
                // we have to use 'value' otherwise the set action could run recursive if it is changed
                // by pure setting Activate() can include timing problems in TS for eg active document can be null
                if ( value != null ) {
                    value.Activate();
                } 
            }
        }
        
        /// <summary>
        /// TimeLine
        /// </summary>
        public Timeline TimeLine {
            get {
                if (_timeline == null) {
                    _timeline = new Timeline();
                }
                return _timeline;
            }
        }

        #endregion
        
        #region Virtual Methods

        /// <summary>
		/// OnApplicationInitializationDone
		/// Raises the ApplicationInitializationDone event.
		/// </summary>
		protected virtual void OnApplicationInitializationDone() {
			if(applicationInitializationDoneEvent != null && !applicationInitializationDoneEvent.IsEmpty) {
				applicationInitializationDoneEvent.Raise(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// InvokeApplicationClosed
		/// </summary>
		public virtual void InvokeApplicationClosed() {
            // Guards against closing twice; _closed is set only at the end, so a failure earlier
            // leaves a later call able to try again.
            if (_closed) {
                return;
            }
            
			// Raise BeforeApplicationClosed event
			beforeApplicationClosedEvent.Raise(this, EventArgs.Empty);
            // Settings are saved before the helpers are disposed; each helper is disposed only if
            // it was ever created.
            this.SettingsManager.SaveSettings();
            if (_timeline != null) {
                TimeLine.Dispose();
                _timeline = null;
            }
            if (_clipboard != null) {
                _clipboard.Dispose();
                _clipboard = null;
            }
			// cleanup the all temporary files and its generating documents
            if (_tempFiles != null) {
                // Temporary files are cleared before the document that tracks them is disposed.
                _tempFiles.ClearTemporaryFiles();
                _tempFiles.Dispose();
                _tempFiles = null;
            }
            // From here on the application-document table is gone, and IsClosing is true for
            // ApplicationClosed subscribers.
            this._appDocs = null;
			_isClosing = true;
			// Raise application closed event
            applicationClosedEvent.Raise(this, EventArgs.Empty);
			_closed = true;
            // Clearing Instance last lets ApplicationClosed subscribers still reach this object
            // through Instance.
            _instance = null;
		}

        /// <summary>
        /// OnEnvironmentCreated
        /// </summary>
        protected internal virtual void OnEnvironmentCreated(Environment env) {
            // Raised with the environment as the argument, for EnvironmentCreated subscribers.
            environmentCreatedEvent.Raise(this, env);
        }

        /// <summary>
        /// IsSupportedApplicationDocument
        /// </summary>
        protected virtual bool IsSupportedApplicationDocument(Type appDocumentType){
            // The default accepts every type; an override can skip application-document types in
            // CreateApplicationDocuments.
            return true;
        }

        /// <summary>
        /// LoadPackages
        /// Loads all Packages required for app
        /// </summary>
        protected virtual void LoadPackages() {
            // Add all packages from currently referenced assemblies
            Assembly[] assemblies = Assemblies.GetEnumerable().ToArray();
            
            // Iterate through all loaded assemblies
            foreach (Assembly asm in assemblies) {
                // Every assembly returned by Assemblies.GetEnumerable is offered to the
                // PackageManager, which uses the host types it was given in the constructor.
                _packageManager.RegisterPackageFromAssembly(asm);
            }
        }

        /// <summary>
        /// Creates ApplicationDocuments from required types
        /// </summary>
        public virtual void CreateApplicationDocuments(Type[] appDocs) {
            // Initialize ApplicationDocuments defined by the application
            object[] args = new object[] { this };
            // A type not derived from ApplicationDocument throws at once, so types before it are
            // already created and those after it are not.
            for (int i = 0; i < appDocs.Length; i++) {
                if (!typeof(ApplicationDocument).IsAssignableFrom(appDocs[i])) {
                    throw TypeErrorException.Generate(appDocs[i], typeof(ApplicationDocument));
                }
                
                if (IsSupportedApplicationDocument(appDocs[i])) {
                    // The constructor receives this as its only argument; the created object is
                    // not kept here.
                    Activator.CreateInstance(appDocs[i], args);
                }
            }
        }
        #endregion

        /// <summary>
        /// Detects the Environment Type for a file (returns invalid if file format not supported)
        /// Provides the information if you are allowed to open the file due to security, and who owns it if it is owned
        /// </summary>
        public abstract PrismEnvironmentType DetermineEnvType(string document, bool handleErrors, out DocumentRight documentRight, out string documentOwner);

        /// <summary>
        /// Determines whether an Environment can be created
        /// </summary>
        public abstract bool CanCreateEnvironment(PrismEnvironmentType envType);

        /// <summary>
        /// Determines window type per environment (defined in AppInstance attributes)
        /// </summary>
        protected internal abstract Type DetermineEnvWindowType(PrismEnvironmentType envType);
	}
}
