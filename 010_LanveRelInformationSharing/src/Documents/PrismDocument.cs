/*
 * Implements a root document that hosts page documents (questions and sheets) and a template that
 * creates it and tracks files being loaded. The constructors all funnel into InitDocument, which
 * wires up the visual, attributes, settings and print manager. Once it finishes, `UpdateCommands`
 * keeps the enabled and checked state of the document's named commands in line with `ReadOnly`,
 * the page count and the attribute flags. It is re-run whenever `ReadOnly` changes or loading
 * ends. Command lifecycle events are forwarded to the visual, and a scheduled refresh action is
 * kept on the application timeline until the document is disposed. `PrismDocumentTemplate` keeps a
 * lower-cased set of URIs under load so callers can ask whether this file or other files are still
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.Visualization.Canvas.Printing;
using Prism.Runtime.AES;
using Host = Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Managers.Timelines;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Resources.Branding;
using LanveRel.InformationSharing.Tools;
using LanveRel.InformationSharing.Tools.ScheduledActions;
using System.Linq.Expressions;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Printing;

namespace LanveRel.InformationSharing.Documents
{
    // Context commands given without an environment type are attached in every environment; the
    // others only in the one named. Commands listed as strings are named by full type name rather
    // than by typeof.
    [AttachViewAttribute("Prism.Applications.Desktop.Common.AppWindow.MainView.MainView", PrismEnvironmentType.PrismDesktop)]
    [AttachContextCommandAttribute(typeof(RefreshCommand)),
    AttachContextCommandAttribute(typeof(PublishCommand), PrismEnvironmentType.PrismDesigner),
    AttachContextCommandAttribute(typeof(EditPrismDocumentScheduledCommand), PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute(typeof(AddQuestionFromSetCommand)),
    AttachContextCommandAttribute(typeof(ExportToPDFCommand), PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute(typeof(MovePageCommand), PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute(typeof(ExportActiveToPDFCommand), PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SwitchPrismDocumentToExcelCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.InsertCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AddQuestionCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RemoveQuestionsCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AddSheetCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RemoveSheetsCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.PrismDocumentLoadedCommand"),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SavePrismDocumentCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SwitchToReaderCommand", PrismEnvironmentType.PrismDesigner),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SaveAsPrismDocumentCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ClosePrismDocumentCommand"),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ShowDocumentPropertiesCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.PrintAllCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.PageSetupCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.PageBreaksStateCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.PageMarginsVisibilityState", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.DocumentPrintPropertiesChangedCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("Prism.Runtime.AES.Commands.SetChildrenInContextCommand"),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SetReadOnlyCommand", PrismEnvironmentType.PrismDesktop),
    AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ShowRenamePageBoxCommand", PrismEnvironmentType.PrismDesigner)]
    public class PrismDocument : IIntelliAppBase, IDataHost, IShareDocument, IPrintable
    {
        public const string _PrismDocumentRootNode = "PrismDocument";
        public const string _PagesRootNode = "Pages";

        // Only a single context document counts as the current page; with none, several, or one
        // that is not a PageDocument, this returns null.
        public PageDocument CurrentPage
        {
            get
            {
                if (ContextDocuments.Count != 1)
                {
                    return null;
                }

                return ContextDocuments[0] as PageDocument;
            }
        }

        // Created by InitDocument; it stays null if the environment was already closing, so every
        // use checks it for null first.
        IPrismDocumentVisual _visual;
        long _lastModified;
        string _sharedId;
        // Null when built through the protected constructor, which passes no print manager;
        // Dispose disposes it and clears it.
        PrintingSystem _pmanager;
        // Set only at the end of InitDocument; until then UpdateCommands returns without touching
        // any command.
        protected bool _initialized;
        PrismDocumentAtts _atts;
        PrismDocumentSettings _settings;
        RefreshPrismDocumentAction _scheduleRefresh;
        // Watches the settings' IsSavingQueryResult; Dispose unregisters the same expression
        // before dropping the settings.
        InstanceObserver<PrismDocumentSettings> _settingsObserver;
        // The setter takes the old action off the application timeline before storing the new one
        // and points the new action back at this document. Assigning the same instance returns
        // early, so nothing is removed and re-added.
        public RefreshPrismDocumentAction ScheduleRefresh
        {
            get { return _scheduleRefresh; }
            internal set
            {
                if (value == _scheduleRefresh)
                {
                    return;
                }
                ApplicationInstance.Instance.TimeLine.RemoveAction(_scheduleRefresh);
                _scheduleRefresh = value;
                if (value != null)
                {
                    _scheduleRefresh.PrismDocument = this;
                }
                ApplicationInstance.Instance.TimeLine.AddAction(_scheduleRefresh);
            }
        }

        public delegate void OnBeforeSaveEventHandler();
        // Raised from OnProcessCommand after base processing of a SavePrismDocumentCommand.
        public event OnBeforeSaveEventHandler BeforeSave;

        public delegate void OnAfterSaveEventHandler();
        // Raised when a SavePrismDocumentCommand finishes executing.
        public event OnAfterSaveEventHandler AfterSave;

        // Passes no print manager, so PrintManager stays null unless it is assigned later.
        protected PrismDocument(Host.Environment env, string did)
            : this(env, did, null, null, null)
        {
        }

        // Gets a fresh GUID as the document id and its own PrintingManger.
        public PrismDocument(Host.Environment env)
            : this(env, KeyGen.Instance.GenerateNewGuid(), null, null, new PrintingManger())
        {
            
        }

        // Every other constructor chains here. Because InitDocument is virtual and is called from
        // this constructor, an override in a derived class runs before that class's constructor
        // body.
        internal PrismDocument(Host.Environment env, string did, PrismDocumentSettings settings,
            PrismDocumentAtts atts, PrintingSystem pmanager)
            : base(env, did)
        {
            InitDocument(env, did, settings, atts, pmanager);
        }

        internal PrismDocument(Host.Environment env, string did, PrismDocumentAtts atts, PrintingManger pmanager)
            : this(env, did, null, atts, pmanager)
        {
            
        }

        // Removal requires an editable document with more than one page, so the last remaining
        // page cannot be removed. With Children.Count of 1, both commands are disabled.
        protected virtual void UpdatePageRemovalCommands()
        {
            bool isEnabled = !ReadOnly && Children.Count > 1;
            UpdateCommandState("RemoveQuestions", isEnabled);
            UpdateCommandState("RemoveSheets", isEnabled);
        }
        // Adding pages depends only on ReadOnly, not on how many pages exist.
        protected virtual void UpdatePageAdditionCommands()
        {
            bool isEnabled = !ReadOnly;
            UpdateCommandState("AddQuestion", isEnabled);
            UpdateCommandState("AddSheet", isEnabled);
        }
        protected virtual void UpdateSaveCommands()
        {
            bool isEnabled = !ReadOnly;
            UpdateCommandState("SavePrismDocument", isEnabled);
            UpdateCommandState("SaveAsPrismDocument", isEnabled);
        }
        protected virtual void UpdateMISCCommands()
        {
            bool isEnabled = !ReadOnly;
            UpdateCommandState("PrismDoc_Insert", isEnabled);
            UpdateCommandState("PrismDocument.MovePage", isEnabled);
        }
        // These are toggle states rather than enablement; they mirror the attributes' page-break
        // and page-margin flags.
        protected virtual void UpdateStateCommands()
        {
            UpdateStateCommand("PDoc_PageBreaksState", _atts.ShowPageBreaks);
            UpdateStateCommand("PDoc_PageMarginsVisiblity", _atts.ShowPageMargins);
        }

        // Skipped before initialization and during loading. The Loading setter re-runs it when
        // loading ends, and the ReadOnly setter re-runs it after each change.
        protected virtual void UpdateCommands()
        {
            if (!_initialized || Loading)
            {
                return;
            }
            UpdatePageRemovalCommands();
            UpdatePageAdditionCommands();
            UpdateSaveCommands();
            UpdateMISCCommands();
            UpdateStateCommands();
        }

        // Must run on the environment's own thread; a call that needs invoking throws before
        // anything is set. Default settings and attributes are created first. If the environment
        // is closing or closed, the method returns with _initialized still false and no visual, so
        // the commands and the settings handler are never set up.
        protected virtual void InitDocument(Host.Environment env, string did,
            PrismDocumentSettings settings, PrismDocumentAtts atts, PrintingSystem pmanager)
        {
            if (env.InvokeRequired)
            {
                throw new InvalidOperationException(BrandStringFormatter.Convert(
                    "Cannot create {0} Document in a background thread", Brand.Brand_prism));
            }
            
            if (settings == null)
            {
                settings = new PrismDocumentSettings();
            }
            if (atts == null)
            {
                atts = new PrismDocumentAtts(this);
            }

    
            if (env.Closing || env.Closed)
            {
                return;
            }
            // The visual is created before the attributes and settings are stored, while they are
            // still unset on this instance.
            _visual = HierarchyFactory.CreateVisual(this);
            _atts = atts;
            _atts.Host = this;
            _pmanager = pmanager;

            // Links the print manager back to this document as the element it prints.
            if (pmanager != null)
            {
                _pmanager.PrintableElement = this;
            }
            _settings = settings;
            _settings.SetOwningThread(this);
            // Sets the same desktop user-context provider as SetupUserContext.
            IntelliApp.UserContext.ContextProvider = new DesktopUserContextProvider();


            // Must precede UpdateCommands, which returns early while _initialized is false.
            _initialized = true;
            UpdateCommands();
            RegisterSettingsChangedHandler();
        }

        // When IsSavingQueryResult changes, the observer calls OnSavingQueryResultChanged. With no
        // settings, nothing is observed.
        protected virtual void RegisterSettingsChangedHandler()
        {
            if (_settings == null)
            {
                return;
            }
            _settingsObserver = new InstanceObserver<PrismDocumentSettings>(_settings);
            _settingsObserver.RegisterHandler(() => _settings.IsSavingQueryResult, OnSavingQueryResultChanged);
        }





        // An exact, case-sensitive match with the stored author email grants authorship at once.
        // Otherwise the settings' rights for that email must be exactly Author, whether inherited
        // or not; the inherited flag is ignored.
        internal bool CanAuthorDocument(string useremail)
        {
            if (_atts.Author == useremail)
            {
                return true;
            }
            bool inherited;

            return _settings.GetRightsFor(useremail, out inherited) == Prism.Runtime.Base.DocumentRight.Author;
        }

        #region IShareDocument

        public long LastModified
        {
            get { return _lastModified; }
            set { _lastModified = value; }
        }

        // Shared means a non-empty SharedId; before any assignment the field is null, which also
        // counts as not shared.
        public bool IsShared
        {
            get { return !string.IsNullOrEmpty(SharedId); }
        }

        public string SharedId
        {
            get { return _sharedId; }
            // Null is stored as an empty string, so after any assignment the getter returns a
            // non-null value.
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                _sharedId = value;
            }
        }

        #endregion

        #region document API
        public IPrismDocumentVisual Visual
        {
            get { return _visual; }
        }

        public virtual PrismDocumentSettings Settings
        {
            get { return _settings; }
        }

        public virtual PrismDocumentAtts Attributes
        {
            get
            {
                return _atts;
            }
        }

        // Adding or opening a page changes the page count, which decides whether the remove
        // commands are enabled.
        public virtual void
        CommandExecutionFinished_AddQuestionCommand(AddQuestionCommand command, CommandEventArgs e)
        {
            UpdatePageRemovalCommands();
        }

        public virtual void
        CommandExecutionFinished_AddSheetCommand(AddSheetCommand command, CommandEventArgs e)
        {
            UpdatePageRemovalCommands();
        }

        public virtual void
        CommandExecutionFinished_OpenQuestionFromRepositoryCommand(OpenQuestionFromRepositoryCommand command, CommandEventArgs e)
        {
            UpdatePageRemovalCommands();
        }

        // After sheets are removed, the remove commands are refreshed and a remaining page is
        // selected.
        public virtual void
        CommandExecutionFinished_RemoveSheetsCommand(RemoveSheetsCommand command, CommandEventArgs e)
        {
            AutoSelectPageOnRemoval(command);
        }

        public virtual void
        CommandExecutionFinished_RemoveQuestionsCommand(RemoveQuestionsCommand command, CommandEventArgs e)
        {
            AutoSelectPageOnRemoval(command);
        }

        public virtual void
        CommandExecutionFinished_SavePrismDocumentCommand(SavePrismDocumentCommand command, CommandEventArgs e)
        {
            if (AfterSave != null)
            {
                AfterSave();
            }
        }

        // Re-evaluates the remove commands, then selects a page near the first removed one. Its
        // original index is clamped to the valid range. For example, removing index 4 of 5 pages
        // leaves 4 and gives min(max(0, 4), 3) = 3, the new last page; a negative origin index
        // becomes 0. Nothing is selected if no pages remain or the command removed no ids.
        void AutoSelectPageOnRemoval(RemoveDocumentsCommand removecmd)
        {
            UpdatePageRemovalCommands();
            if (Children.Count > 0 && removecmd.IdsToRemove != null && removecmd.IdsToRemove.Length > 0)
            {
                // Wraps the selection change in one command-manager update. The selection command
                // has undo turned off, so removing a page does not leave a separate undo step for
                // the reselection.
                _env.CommandManager.BeginUpdate();
                int ix = Math.Min(Math.Max(0, removecmd.GetOriginIndex(removecmd.IdsToRemove[0])), Children.Count - 1);
                var setchildren = (SetChildrenInContextCommand)CreateContextCommand("SetChildrenInContext");

                setchildren.SetDocumentIDInContext((IContext)Children[ix]);
                setchildren.SupportUndo = false;
                setchildren.Execute();
                _env.CommandManager.EndUpdate();
            }
        }

        protected override void SetupUserContext()
        {
            IntelliApp.UserContext.ContextProvider = new DesktopUserContextProvider();
        }

        // Changing ReadOnly updates its state command and then re-evaluates every command's
        // enabled state.
        public override bool ReadOnly
        {
            set
            {
                base.ReadOnly = value;
                UpdateStateCommand("PDOC_SetReadOnly", value);
                UpdateCommands();
            }
        }
        #endregion


        public override void Delete()
        {

        }

        /// <summary>The visual shows the document (the desktop main view takes its pages) before
        /// the pages are activated, and lets it go once they are deactivated.</summary>
        public override void Activate()
        {
            if (_visual != null)
                _visual.Activate();
            base.Activate();
        }

        public override void Deactivate()
        {
            // IsActive is read before base.Deactivate, so the visual is deactivated only if the
            // document was active on entry.
            bool wasActive = IsActive;
            base.Deactivate();
            if (wasActive && _visual != null)
                _visual.Deactivate();
        }

        // A second call returns at once. Deactivation comes before the visual is disposed. The
        // scheduled refresh is taken off the timeline and the settings handler is unregistered
        // while _settings is still set. Settings and attributes are then nulled, so members that
        // read them, such as UpdateStateCommands and CreationVersion, must not run afterwards; the
        // Loading setter checks Disposed for this reason.
        public override void Dispose()
        {
            if (Disposed)
            {
                return;
            }
            if (IsActive)
            {
                Deactivate();
            }

            if (_visual != null)
            {
                _visual.Dispose();
            }

            if (_pmanager != null)
            {
                _pmanager.Dispose();
                _pmanager = null;
            }
            ApplicationInstance.Instance.TimeLine.RemoveAction(_scheduleRefresh);
            if (_settingsObserver != null)
            {
                _settingsObserver.UnregisterHandler(() => _settings.IsSavingQueryResult);
                _settingsObserver = null;
            }
            _settings = null;
            _atts = null;

            base.Dispose();
        }

        // Ignored during loading. The outgoing context page is marked dirty before the base
        // switches context. The incoming page, found in the running document table by the id in
        // values[0], is also marked dirty and has its margins-visibility command refreshed when
        // that command is attached.
        public override void UpdateContext(string[] values)
        {
            if (Loading)
            {
                return;
            }

            if (!ContextDocuments.IsEmpty)
            {
                ContextDocuments[0].IsDirty = true;
            }
            base.UpdateContext(values);
            if (values.Length > 0)
            {
                var pg = _env.RDT.FindDocument(values[0]) as PageDocument;
                if (pg != null)
                {
                    pg.IsDirty = true;
                    if (this.ContextCommands.ContainsKey("PDoc_PageMarginsVisiblity"))
                    {

                        pg.UpdatePageMarginsVisibilityCommand(this,
                            this.ContextCommands["PDoc_PageMarginsVisiblity"] as LanveRel.InformationSharing.Commands.PageMarginsVisibilityState);
                    }
                }
            }
        }


        public override void OnProcessCommand(Runtime.AES.Commands.ICommand command,
            CommandEventArgs e)
        {
            base.OnProcessCommand(command, e);
            if (command is SavePrismDocumentCommand && BeforeSave != null)
            {
                BeforeSave();
            }
        }

        // Finds a public method on the visual's type named after the command type. For
        // AddSheetCommand it looks for CommandExecutionFinished_AddSheetCommand and invokes it
        // with (command, args). Exceptions from that call are reported, not rethrown. If no such
        // method exists, the visual's general HandleCommandAfterExecution handles the command
        // instead.
        public override void OnCommandExecutionFinished(Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);
            if (_visual != null)
            {
                var method = _visual.GetType().GetMethod("CommandExecutionFinished_" + source.GetType().Name);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(_visual, new object[] { source, e });
                    }
                    catch (Exception ex)
                    {
                        ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, GetType().Name + "." + source.GetType().Name));
                    }

                }
                else
                {
                    _visual.HandleCommandAfterExecution(source, e);
                }
            }

        }

        // Runs the base handling first, then gives the visual the same chance before the command
        // executes.
        public override void OnCommandBeforeExecution(Runtime.AES.Commands.ICommand source, CommandBeforeExecutionArgs e)
        {
            base.OnCommandBeforeExecution(source, e);
            if (_visual != null)
            {
                _visual.HandleCommandBeforeExecution(source, e);
            }
        }

        #region IHierarchy

        // Read from the attributes, which are null after Dispose.
        public override System.Version CreationVersion
        {
            get
            {
                return Attributes.CreationVersion;
            }
        }

        // When loading is switched off on a live document, command states are recomputed, since
        // UpdateCommands does nothing while loading.
        public override bool Loading
        {
            get
            {
                return base.Loading;
            }
            set
            {
                base.Loading = value;
                if (!value && !Disposed)
                {
                    UpdateCommands();
                }
            }
        }

        #endregion

        #region IInformationSourceManager

        // Asks the information source manager on every read; nothing is cached here.
        public List<IDatasourceConsumer> DatasourceConsumers
        {
            get
            {
                return InformationSourceManagerDocument.GetManager().GetConsumers(this);
            }
        }

        // Combines two sources. The first is the data source of every consumer in the running
        // document table that has a data source id and whose root is this document. The second is
        // every data source in the scope container of each child sheet. Duplicates and nulls are
        // removed, and a new array is built on each read.
        public DataSourceDocument[] DataSources
        {
            get
            {
                var sourcesFromChildSheets = this._env.RDT
                  .OfType<IDatasourceConsumer>()
                  .Where(consumer => !string.IsNullOrEmpty(consumer.DataSourceDID) && consumer.Root == this)
                  .Select(consumer => consumer.DataSourceDocument);

                var sourcesFromEmbeddedSheets = this.Children
                    .OfType<SheetDocument>()
                    .SelectMany(sheet => sheet.ScopeContainer.Datasources)
                    .Select(dsd => dsd);

                var sources = sourcesFromChildSheets
                     .Union(sourcesFromEmbeddedSheets)
                     .Distinct()
                     .Where(dsd => dsd != null);
                return sources.ToArray();
            }
        }

        #endregion

        #region IPrintTarget
        // May be null; see the protected constructor and Dispose.
        public PrintingSystem PrintManager
        {
            get
            {
                return _pmanager;
            }
            internal set
            {
                _pmanager = value;
            }
        }
        #endregion

        #region Events

        // Marks every child of each top-level child dirty when the saving-query-result option
        // changes; the settings argument itself is not read.
        void OnSavingQueryResultChanged(PrismDocumentSettings settings)
        {//SavingQueryResults option changed
            foreach (var page in ((IEnumerable<IDocument>)Children).SelectMany(sheet => sheet.Children))
            {
                page.IsDirty = true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Binds this template to PrismDocument and attaches the environment-level commands for
    /// creating, opening and closing.
    /// </summary>
    [AttachDocumentAttribute("LanveRel.InformationSharing.Documents.PrismDocument"),
    AttachCommandAttribute("Prism.Runtime.AES.Commands.CloseEnvironmentCommand"),
    AttachCommandAttribute("LanveRel.InformationSharing.Commands.NewPrismDocumentCommand"),
    AttachCommandAttribute("LanveRel.InformationSharing.Commands.OpenPrismDocumentCommand"),
    AttachCommandAttribute("LanveRel.InformationSharing.Commands.NewQuestionEnvironmentCommand"),
    AttachCommandAttribute("LanveRel.InformationSharing.Commands.OpenQuestionFromRepositoryCommand")]
    public class PrismDocumentTemplate : DocumentTemplate
    {
        protected TitleGeneratorFactory _titleFactory;
        /// <summary>
        /// Keys are lower-cased URIs, so lookups ignore case; the bool value is always true and
        /// only the keys matter.
        /// </summary>
        Dictionary<string, bool> _loadingDocuments;
        public PrismDocumentTemplate(Host.Environment env)
            : base(env)
        {
            _titleFactory = new TitleGeneratorFactory("Document");
            _loadingDocuments = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Reads the count without taking the lock used by Register and Unregister.
        /// </summary>
        public bool IsLoadingDocuments
        {
            get { return _loadingDocuments.Count > 0; }
        }

        /// <summary>
        /// Null or empty URIs are ignored. Registering a URI that differs from one already present
        /// only by case throws, because both are lower-cased before the check.
        /// </summary>
        public void RegisterLoadingDocument(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return;
            }
            lock (this)
            {
                uri = uri.ToLower();
                if (_loadingDocuments.ContainsKey(uri))
                {
                    throw new InvalidOperationException("filename is already registered");
                }

                _loadingDocuments.Add(uri, true);
            }
        }

        /// <summary>
        /// Removing a URI that was never registered does nothing.
        /// </summary>
        public void UnregisterLoadingDocument(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return;
            }
            lock (this)
            {
                _loadingDocuments.Remove(uri.ToLower());
            }
        }

        public bool IsLoadingDocument(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return false;
            }
            return _loadingDocuments.ContainsKey(uri.ToLower());
        }

        /// <summary>
        /// True when some URI other than this one is registered. With {a, b} and query a: count 2
        /// &gt; 1 and a present, so true. With {a} and query a: false. With {b} and query a: count
        /// 1 &gt; 0 and a absent, so true. With nothing registered: false.
        /// </summary>
        public bool IsLoadingOtherDocuments(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return false;
            }

            uri = uri.ToLower();
            return (_loadingDocuments.Count > 1 && _loadingDocuments.ContainsKey((uri))) ||
                    (_loadingDocuments.Count > 0 && !_loadingDocuments.ContainsKey((uri)));
        }

        /// <summary>
        /// Titles come from the factory seeded with "Document".
        /// </summary>
        public override string GenerateTitle()
        {
            return _titleFactory.GenerateNewTitle();
        }
    }
}
