/*
 * Backs the welcome page's new-document choices: starting a blank document, opening one on an
 * existing data source, or assembling a RenneTia model from tables, building it and opening a
 * document on the view the build produces. The RenneTia being assembled lives in a lazily created
 * RenneTiaManagerModalEnvironment, and RetartRenneTiaCommand must run first to create that
 * environment and a blank cloud; until then the table, build and edit commands cannot execute. A
 * build runs asynchronously: BuildRenneTia_ExecutionBody hooks the publish session, each new log
 * entry is passed through the LastBuildLogEntry setter, which rewrites successful entries into
 * localized progress titles, and HandleBuildCompleted unhooks, records any failure and captures
 * the generated view. NewDocumentFromRenneTia then turns that view into a data source and hands it
 * to NewDocumentFromDatasource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows;
using LanveRel.Abacus.UI;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Tools;
using LanveRel.InformationSharing.Views.MetaDataView;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.Abacus.UI.Diagram.ViewModels.Commands;

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    /// <summary>
    /// Attaches itself to the settings service on construction and must be disposed to detach and
    /// to close the environments it opened.
    /// </summary>
    public class NewDocumentViewModel : ViewModelBase<Prism.Runtime.AES.Host.Environment>, IDisposable
    {
        InformationSourceManagerDocument _ism;
        View _lastGeneratedView;
        AbacusEnvironment _editEnvironment;
        /// <summary>
        /// Created on the first RetartRenneTiaCommand run and reused afterwards; it hosts the cloud
        /// held in _rennetia.
        /// </summary>
        RenneTiaManagerModalEnvironment _dummyAbacusEnvironment;
        AvailableCloud _rennetia;
        PublishSessionEntryBase _lastBuildLogEntry;
        /// <summary>
        /// Both XmlAttribute properties are exposed as XML attributes for serialization and raise
        /// change notification only on a real change.
        /// </summary>
        string _selectedExistingDatasourceId;
        WeakEvent<EventArgs> _buildCompletedEvent;

        /// <summary>
        /// The backing WeakEvent is created on the first subscription and dropped again once the
        /// last handler is removed, so an instance with no listeners holds no event object.
        /// </summary>
        public event EventHandler BuildCompleted
        {
            add
            {
                if (_buildCompletedEvent == null)
                    _buildCompletedEvent = new WeakEvent<EventArgs>(string.Intern("BuildCompleted"));
                _buildCompletedEvent.Add(value);
            }
            remove
            {
                if (_buildCompletedEvent == null)
                    return;
                _buildCompletedEvent.Remove(value);
                if (_buildCompletedEvent.IsEmpty)
                    _buildCompletedEvent = null;
            }
        }

        /// <summary>
        /// Does nothing when nobody has subscribed, because the backing event is null then.
        /// </summary>
        protected virtual void OnBuildCompleted()
        {
            if (_buildCompletedEvent != null)
                _buildCompletedEvent.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts on the new-RenneTia page; the MainPageSelection getter may move it to the
        /// live-connection page.
        /// </summary>
        NewDocumentsViewMainPageSelection _mainPageSelection = NewDocumentsViewMainPageSelection.FromNewRenneTia;

        /// <summary>
        /// The parent is required because every new-document command calls
        /// Parent.TryEmptyEnvironment before doing anything.
        /// </summary>
        public NewDocumentViewModel(Prism.Runtime.AES.Host.Environment env, WelcomeViewModel parent)
            : base(env)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");

            _ism = InformationSourceManagerDocument.GetManager();
            this.Parent = parent;

            Prism.Runtime.Base.SettingsService.Attach(this);
        }

        void RunModalAbacusEnvironment()
        {
            // Runs the editor in its own lazily loaded environment, separate from the modal
            // environment that holds RenneTia.
            RenneTiaManagerEnvironment env = new RenneTiaManagerEnvironment(WindowLoadBehavior.Lazy);
            //create new RenneTia, and don't add it the manager.
            AvailableCloud renneTia= AbacusEnvironment.CreateCloud(env, env.LocalServer, this.RenneTia.Model.Clone(), false);
            RoutedEventHandler loadedHandler = null;
            // The handler removes itself first so the window setup below runs only once; the cloud
            // is added, the window laid out, and only then is auto layout run on the diagram.
            loadedHandler=(o, e) =>
                {
                    env.DiagramWindow.Loaded -= loadedHandler;
                    env.DiagramWindow.WindowState = WindowState.Maximized;
                    env.DiagramWindow.ShowInTaskbar = false;
                    env.AddCloud(renneTia);
                    env.DiagramWindow.UpdateLayout();
                    renneTia.DiagramViewModel.AutoLayoutCommand.Execute(null);
                    return;
                };
            env.ApplicationWindow.Loaded += loadedHandler;
            // Owning the dialog by this environment's window handle ties it to the main window;
            // ShowDialog blocks until the editor is closed.
            env.DiagramWindow.SetOwner(base.Environment.GetEnvironmentWindow().Handle);
            env.DiagramWindow.ShowDialog();
        }

        //this function should know how to create an AvailEC out of thin air, regardless of what's the environment
        AvailableCloud CreateNewAvailableCloud(AbacusEnvironment env)
        {
            return CreateNewAvailableCloud(env, new Cloud());
        }
        //this function should know how to create an AvailEC out of thin air, regardless of what's the environment
        AvailableCloud CreateNewAvailableCloud(AbacusEnvironment env, Cloud cloud)
        {
            // Every cloud made here is pointed at the local server and marked as not creating a
            // data source, whatever the caller's Cloud already held.
            cloud.ConnectivityProperties.Server = "localhost";
            AvailableCloud ac= AbacusEnvironment.CreateCloud(env, env.LocalServer, cloud, false);
            ac.IsCreatingDatasource = false;
            return ac;
        }

        [System.Xml.Serialization.XmlAttribute]
        public string SelectedExistingDatasourceId
        {
            get
            {
                return _selectedExistingDatasourceId;
            }
            set
            {
                // Assigning the same id again raises no change notification.
                if (value == _selectedExistingDatasourceId)
                    return;
                _selectedExistingDatasourceId = value;
                this.RaisePropertyChanged("SelectedExistingDatasourceId");
            }
        }

        public bool CanCreateRenneTias { get { return true; } }

        [XmlAttribute]
        public NewDocumentsViewMainPageSelection MainPageSelection
        {
            get
            {
                // CanCreateRenneTias is always true here, so this fallback to live connection
                // never applies at present.
                if (!CanCreateRenneTias && _mainPageSelection == NewDocumentsViewMainPageSelection.FromNewRenneTia)
                    _mainPageSelection = NewDocumentsViewMainPageSelection.FromNewLiveConnection;
                return _mainPageSelection;
            }
            set
            {
                if (value == _mainPageSelection)
                    return;
                _mainPageSelection = value;
                this.RaisePropertyChanged("MainPageSelection");
            }
        }

        public PublishSessionEntryBase LastBuildLogEntry
        {
            get
            {
                return _lastBuildLogEntry;
            }
            // Only successful PublishSessionLogEntry values are rewritten, in place on the entry
            // object; failures and other entry types are stored unchanged.
            private set
            {
                if (value == _lastBuildLogEntry)
                    return;

                var successValue = value as PublishSessionLogEntry;
                if (successValue != null && successValue.IsSuccess)
                {
                    // A null title is turned into an empty one so the StartsWith checks below
                    // cannot fail on null and the empty-title tests match.
                    if (successValue.Title == null)
                        successValue.Title = string.Empty;
                    // The branches are checked in order and only the first match applies. Example:
                    // an entry with no TableName and an empty title becomes the "preparing" title;
                    // the same empty title with TableName "Orders" falls through to the
                    // table-preparing branch instead.
                    if (string.IsNullOrEmpty(successValue.TableName) &&
                        (string.IsNullOrEmpty(successValue.Title) || successValue.Title.StartsWith(Prism.Runtime.Base.Branding.BrandStringFormatter.Convert("Start {0} Build", Brand.Brand_rennetia), StringComparison.OrdinalIgnoreCase)))
                    {
                        successValue.Title = WelcomeResources.RenneTia_Build_Preparing;
                        successValue.SubTitle = string.Empty;
                    }
                    else if (successValue.Title.StartsWith(Prism.Runtime.Base.Branding.BrandStringFormatter.Convert("End {0} Build", Brand.Brand_rennetia), StringComparison.OrdinalIgnoreCase))
                    {
                        successValue.Title = WelcomeResources.RenneTia_Build_Finished;
                        successValue.SubTitle = string.Empty;
                    }
                    else if (successValue.Title.StartsWith("Connection for", StringComparison.OrdinalIgnoreCase))
                        successValue.Title = WelcomeResources.RenneTia_Build_ConnectionEstablished;
                    else if (!string.IsNullOrEmpty(successValue.TableName) &&
                        (string.IsNullOrEmpty(successValue.Title) || successValue.Title.StartsWith(Prism.Runtime.Base.Branding.BrandStringFormatter.Convert("Initializing {0} table population", Brand.Brand_rennetia), StringComparison.OrdinalIgnoreCase)))
                    {
                        successValue.Title = WelcomeResources.RenneTia_Build_PreparingTable;
                        successValue.SubTitle = string.Empty;
                    }
                    else if (successValue.Title.StartsWith("GetReader for", StringComparison.OrdinalIgnoreCase))
                    {
                        successValue.Title = WelcomeResources.RenneTia_Build_GetReader;
                        successValue.SubTitle = string.Empty;
                    }
                    else if (successValue.Title.StartsWith("RowID Dimension", StringComparison.OrdinalIgnoreCase))
                    {
                        successValue.Title = WelcomeResources.RenneTia_Build_RowID;
                        successValue.SubTitle = string.Empty;
                        //set it to parents'
                        successValue.TableName = ((PublishSessionLogEntry)successValue.Parent).TableName;
                    }
                    else if (successValue.Title.StartsWith("Transform fields into dimensions complete", StringComparison.OrdinalIgnoreCase))
                    {
                        successValue.Title = WelcomeResources.RenneTia_Build_EndingDimensionOptimization;
                        successValue.SubTitle = string.Empty;
                    }
                    else if (successValue.Title.StartsWith("Transform dimensions into fields", StringComparison.OrdinalIgnoreCase) ||
                        successValue.Title.StartsWith("Start executing dimension transformations", StringComparison.OrdinalIgnoreCase) ||
                        successValue.Title.StartsWith("Transform fields into dimensions", StringComparison.OrdinalIgnoreCase))
                    {
                        successValue.Title = WelcomeResources.RenneTia_Build_PreparingDimensionOptimization;
                        successValue.SubTitle = string.Empty;
                    }
                    else if (successValue.Title.StartsWith("Starting CastAsDimension", StringComparison.OrdinalIgnoreCase) ||
                        successValue.Title.StartsWith("Ending CastAsDimension", StringComparison.OrdinalIgnoreCase) ||
                        successValue.Title.StartsWith("Starting UnCastAsDimension", StringComparison.OrdinalIgnoreCase) ||
                        successValue.Title.StartsWith("Ending UnCastAsDimension", StringComparison.OrdinalIgnoreCase) ||
                        successValue.Title.StartsWith("Cast Field", StringComparison.OrdinalIgnoreCase) ||
                        successValue.Title.StartsWith("UnCast Field", StringComparison.OrdinalIgnoreCase))
                    {
                        // The column name is formatted into the localized title, so these six
                        // phrases all show as one "optimizing dimension" message per column.
                        successValue.Title = string.Format(WelcomeResources.RenneTia_Build_OptimizingDimension, successValue.ColumnName);
                        successValue.SubTitle = string.Empty;
                    }
                }
                // Stored and announced even when the entry was not rewritten, so a failure entry
                // also reaches bindings.
                _lastBuildLogEntry = value;
                this.RaisePropertyChangedSafe("LastBuildLogEntry");
            }
        }

        public View LastGeneratedView
        {
            get
            {
                return _lastGeneratedView;
            }
            private set
            {
                if (value == _lastGeneratedView)
                    return;
                _lastGeneratedView = value;
                this.RaisePropertyChangedSafe("LastGeneratedView");
            }
        }

        /// <summary>
        /// Null means no entry has been recorded since the last reset; otherwise it reflects the
        /// entry's IsFailure, which requires the stored entry to be a PublishSessionLogEntry.
        /// </summary>
        public bool? IsLastBuildFailed
        {
            get
            {
                if (_lastBuildLogEntry == null)
                    return null;
                return ((PublishSessionLogEntry)LastBuildLogEntry).IsFailure;
            }
        }

        public bool IsRenneTiaIntroSkipped
        {
            get
            {
                // The value lives in the flags service under a fixed key, not in this object, and
                // defaults to false when never set.
                return Prism.Runtime.Base.FlagsService.Get("welcomeViewModle_isRenneTiaIntroSkipped", false);
            }
            set
            {
                // Compares against the stored flag, so setting the current value neither writes
                // nor notifies.
                if (IsRenneTiaIntroSkipped == value)
                    return;
                Prism.Runtime.Base.FlagsService.Set("welcomeViewModle_isRenneTiaIntroSkipped", value);                
                this.RaisePropertyChanged("IsRenneTiaIntroSkipped");
            }
        }

        public bool IsMultiTables
        {
            get
            {
                // Needs at least two tables; with exactly one table this is false while
                // CanSkipRenneTiaProviderSelection is already true.
                return _rennetia != null && _rennetia.Model.Tables.Count > 1;
            }
        }

        public bool CanSkipRenneTiaProviderSelection
        {
            get
            {
                return _rennetia != null && _rennetia.Model.Tables.Count > 0;
            }
        }


        public AvailableCloud RenneTia
        {
            get
            {
                return _rennetia;
            }
            private set
            {
                if (value == _rennetia)
                    return;
                // Assumes _dummyAbacusEnvironment already exists whenever a store is set;
                // RetartRenneTiaCommand creates it before assigning.
                if (_rennetia != null)
                    _dummyAbacusEnvironment.RemoveCloud(RenneTia);
                _rennetia = value;
                if (_rennetia != null)
                    _dummyAbacusEnvironment.AddCloud(_rennetia);
                // Replacing the cloud discards the previous build's log entry and generated view,
                // so NewDocumentFromRenneTia cannot act on a view from an older model.
                this.LastBuildLogEntry = null;
                this.LastGeneratedView = null;
                this.RaisePropertyChanged("RenneTia");
                this.RaisePropertyChanged("CanSkipRenneTiaProviderSelection");
            }
        }

        public IEnumerable<DataSourceDocument> Datasources
        {
            get
            {
                // Reads the manager afresh on each get and returns a new list sorted by Title with
                // string.CompareTo.
                List<DataSourceDocument> toReturn = InformationSourceManagerDocument.GetManager().Datasources.ToList();
                toReturn.Sort((a, b) =>
                    {
                        return a.Title.CompareTo(b.Title);
                    });
                return toReturn;
            }
        }

        public WelcomeViewModel Parent { get; private set; }

        #region IDisposable Members

        /// <summary>
        /// Each environment is closed only if it was created; _rennetia is cleared without
        /// notifying bindings.
        /// </summary>
        public void Dispose()
        {
            Prism.Runtime.Base.SettingsService.Dettach(this);
            if (_editEnvironment != null)
                Prism.Runtime.AES.ApplicationInstance.Instance.CloseEnvironment(_editEnvironment);
            if (_dummyAbacusEnvironment != null)
                Prism.Runtime.AES.ApplicationInstance.Instance.CloseEnvironment(_dummyAbacusEnvironment);
            _rennetia = null;
        }

        #endregion
        GenericCommand _editRenneTia;

        public GenericCommand EditRenneTia
        {
            get
            {
                if (_editRenneTia == null)
                    _editRenneTia = new GenericCommand((o) =>
                    {
                        RunModalAbacusEnvironment();
                        return null;
                    },
                        (o) =>
                        {
                            // Editing is offered only once the model has at least one table.
                            return RenneTia != null &&
                                RenneTia.Model.Tables.IsEmpty == false;
                        });

                return _editRenneTia;
            }
        }

        /// <summary>
        /// Runs when the publish session finishes.
        /// </summary>
        private void HandleBuildCompleted(object sender, EventArgs e)
        {
            // Undoes the hooks added in BuildRenneTia_ExecutionBody and releases the waiting
            // state it set, so a later build on the same session does not report twice.
            PublishSession ps = (PublishSession)sender;
            base.Environment.WaitingHandler.ReleaseWaiting();
            ps.Entries.NodeAdded_Event = null;
            ps.Completed -= this.HandleBuildCompleted;

            //report errors if exist
            if (ps.Entries.HasFailures)
                LastBuildLogEntry = ps.Entries.FailedEntries.Last();

            // A view is captured only when an entry exists and is not a failure; with no entries
            // recorded, nothing is captured. It is taken from a clone of the model and set on the
            // field directly, bypassing the LastGeneratedView setter's notification;
            // NewDocumentFromRenneTia reads this field.
            if (IsLastBuildFailed != null && !IsLastBuildFailed.Value)
                _lastGeneratedView = _rennetia.Model.Clone().Views[0];
            this.OnBuildCompleted();
        }

        private void HandleBuildLogEntryAdded(PublishSessionEntryBase sender)
        {
            // Ignores entries that arrive when the cloud no longer has a publish session.
            if (_rennetia.PublishSession == null)
                return;
            this.LastBuildLogEntry = sender;
        }

        /// <summary>
        /// Clears the previous outcome first so the UI does not show an older build's result while
        /// this one starts.
        /// </summary>
        object BuildRenneTia_ExecutionBody(object args)
        {
            LastBuildLogEntry = null;
            LastGeneratedView = null;
            var info = new CloudProcessInfo();

            // Requests an asynchronous build without the pre-process window; results then arrive
            // through the publish session rather than the return value, unless the call returns an
            // Exception.
            info.IsAsync = true;
            info.ShowPreProcessWindow = false;
            info.ProcessType = global::RenneTia.Shared.Types.ProcessType.Build;
            object result = _rennetia.ProcessCommand.Execute(info);
            // A synchronous failure is shown as a single error entry, and BuildCompleted is raised
            // at once because no session events will follow.
            if (result is Exception)
            {
                string msg = LanveRel.Abacus.UI.AbacusTools.GetKnownErrorMessage((Exception)result, this._rennetia.ParentViewModel);
                LastBuildLogEntry = PublishSessionLogEntry.CreateErrorEntry(this, msg);
                OnBuildCompleted();
                return null;
            }
            // Hooks are attached only when a session exists; with no session and no exception,
            // this path raises no BuildCompleted.
            if (_rennetia.PublishSession != null)
            {
                base.Environment.WaitingHandler.SetWaiting(true, true, false);
                // Assigning replaces any earlier NodeAdded handler on these entries rather than
                // adding to it.
                _rennetia.PublishSession.Entries.NodeAdded_Event = new LanveRel.InformationSourceManager.Abacus.PublishSessionLogEntriesIterator.NodeAdded(this.HandleBuildLogEntryAdded);
                _rennetia.PublishSession.Completed += this.HandleBuildCompleted;
            }

            return null;
        }

        /// <summary>
        /// Shares its rule with the edit command: a cloud with at least one table.
        /// </summary>
        bool BuildRenneTia_CanExecute(object args)
        {
            return _rennetia != null && _rennetia.Model.Tables.IsEmpty == false;
        }


        GenericCommand _buildRenneTiaCommand;

        public GenericCommand BuildRenneTiaCommand
        {
            get
            {
                if (_buildRenneTiaCommand == null)
                    _buildRenneTiaCommand = new GenericCommand(BuildRenneTia_ExecutionBody, BuildRenneTia_CanExecute);

                return _buildRenneTiaCommand;
            }
        }

        GenericCommand _addRenneTiaTablesCommand;

        object AddRenneTiaTables_ExecutionBody(object args)
        {
            // Captured before adding, so the default name is applied only when the first tables go
            // into an empty model.
            bool wasEmpty = this._rennetia.Model.Tables.IsEmpty;
            // The argument must be a string, which AddRenneTiaTables_CanExecute enforces.
            AddTables.Args add = new AddTables.Args((string)args, false);
            var addedElements = _rennetia.DiagramViewModel.AddTablesCommand.Execute(add) as IEnumerable<IDiagramElementViewModel>;

            // Returns null when the add command yields no element sequence or the diagram still
            // has no tables, leaving name and connections untouched.
            if (addedElements == null || _rennetia.DiagramViewModel.Tables.Count == 0)
                return null;

            if (wasEmpty)
                MetadataNames.SetDefaultName(_rennetia.Model);

            // Only newly added tables that are not yet connected are tried, each matched by column
            // name against all the model's tables.
            var addedTables = from t in addedElements.OfType<TableViewModel>()
                 where t.Model.IsConnected == false
                 select t.Model;
            foreach (var table in addedTables)
                ColumnTools.TryConnectByName(table, _rennetia.Model.Tables, true);

            // The table count changed, so both count-based properties are re-announced; the
            // command's return value is the added elements.
            this.RaisePropertyChanged("IsMultiTables");
            this.RaisePropertyChanged("CanSkipRenneTiaProviderSelection");
            return addedElements;
        }

        bool AddRenneTiaTables_CanExecute(object args)
        {
            return this._rennetia != null && args is string;
        }

        public GenericCommand AddRenneTiaTablesCommand
        {
            get
            {
                if (_addRenneTiaTablesCommand == null)
                    _addRenneTiaTablesCommand = new GenericCommand(AddRenneTiaTables_ExecutionBody, AddRenneTiaTables_CanExecute);

                return _addRenneTiaTablesCommand;
            }
        }

        GenericCommand _retartRenneTiaCommand;

        public GenericCommand RetartRenneTiaCommand
        {
            get
            {
                if (_retartRenneTiaCommand == null)
                {
                    _retartRenneTiaCommand = new GenericCommand((o) =>
                    {
                        // The modal environment is made once and kept; its window is given a
                        // ViewHandler over this environment's main window.
                        if (_dummyAbacusEnvironment == null)
                        {
                            _dummyAbacusEnvironment = new RenneTiaManagerModalEnvironment();
                            EmptyEnvWindow window = _dummyAbacusEnvironment.GetEnvironmentWindow() as EmptyEnvWindow;
                            window.ViewHandler = new ViewHandler((AppWindowBase)base.Environment.GetEnvironmentWindow());
                        }

                        // Removes the current store before the new one is assigned; the RenneTia
                        // setter then tries to remove it a second time.
                        if (this.RenneTia != null)
                            _dummyAbacusEnvironment.RemoveCloud(this.RenneTia);

                        // The RenneTia setter adds the new blank cloud to the modal environment
                        // and clears the last log entry and generated view.
                        RenneTia = CreateNewAvailableCloud(_dummyAbacusEnvironment);
                        return null;
                    });
                }
                return _retartRenneTiaCommand;
            }
        }


        GenericCommand _newBlankDocumentWithRenneTiaEnvironmentCommand;
        public ICommand NewBlankDocumentWithRenneTiaEnvironmentCommand
        {
            get
            {
                if (_newBlankDocumentWithRenneTiaEnvironmentCommand == null)
                    _newBlankDocumentWithRenneTiaEnvironmentCommand = new GenericCommand((o) =>
                    {
                        // Runs the manager step first, then the same path as a plain blank
                        // document.
                        Prism.Runtime.Base.Tools.AbacusTools.OpenElasiCubeManager(true);
                        NewBlankDocumentCommand.Execute(null);
                        return null;
                    });

                return _newBlankDocumentWithRenneTiaEnvironmentCommand;
            }
        }

        GenericCommand _newBlankDocumentCommand;
        public ICommand NewBlankDocumentCommand
        {
            get
            {
                if (_newBlankDocumentCommand == null)
                    _newBlankDocumentCommand = new GenericCommand((o) =>
                    {
                        // Stops when the parent reports that the current environment could not be
                        // emptied.
                        if (!Parent.TryEmptyEnvironment())
                            return null;
                        var command = NewPrismDocumentCommand.GetCommand(base.Environment);
                        command.Execute();
                        return null;
                    });

                return _newBlankDocumentCommand;
            }
        }

        GenericCommand _newDocumentFromDatasource;
        public ICommand NewDocumentFromDatasource
        {
            get
            {
                if (_newDocumentFromDatasource == null)
                    _newDocumentFromDatasource = new GenericCommand(
                        //body
                        (o) =>
                        {
                            if (!Parent.TryEmptyEnvironment())
                                return null;
                            
                            // The argument must be a DataSourceDocument, as the can-execute check
                            // requires.
                            DataSourceDocument ds = (DataSourceDocument)o;
                            var command = NewPrismDocumentCommand.GetCommand(base.Environment);
                            command.Execute();
                            LanveRel.InformationSharing.Documents.PrismDocument doc = command.CreatedDocument;
                            doc.Title = ds.Title;
                            // The new document takes the data source's title, and its window title
                            // is refreshed to show it.
                            AppWindowBase main = (AppWindowBase)doc.GetEnvironment().GetEnvironmentWindow();
                            main.UpdateTitle(doc);
                            // The data view is selected only if the task pane has one; connecting
                            // below happens either way.
                            DataView view = (DataView)main.Taskpane.GetView(typeof(DataView));
                            if (view != null)
                                view.ActiveDatasource = ds;

                            // Connects last, after the document, title and active data source are
                            // set up.
                            ConnectDataSourceCommand connect = (ConnectDataSourceCommand)ds.CreateCommand("DSD.Connect");
                            connect.Execute();
                            return null;
                        }
                        //can create
                        , (o) =>
                        {
                            return o is DataSourceDocument;
                        });

                return _newDocumentFromDatasource;
            }
        }

        GenericCommand _newDocumentFromRenneTia;
        public ICommand NewDocumentFromRenneTia
        {
            get
            {
                if (_newDocumentFromRenneTia == null)
                    _newDocumentFromRenneTia = new GenericCommand(
                        //body
                        (o) =>
                        {
                            if (!Parent.TryEmptyEnvironment())
                                return null;

                            // Reuses the data source whose name matches the generated view,
                            // updating it from the view, and creates one only when none exists, so
                            // repeated builds do not add duplicates.
                            DataSourceDocument ds = _ism.GetDataSource(LanveRel.InformationSourceManager.ISMNames.GetUniqueName(_lastGeneratedView));
                            if (ds == null)
                                ds = DataSourceDocument.CreateDatasource(_lastGeneratedView);
                            else
                                DataSourceDocument.UpdateDatasource(ds, _lastGeneratedView);
                            // NewDocumentFromDatasource calls TryEmptyEnvironment again before
                            // creating the document.
                            this.NewDocumentFromDatasource.Execute(ds);
                            return null;
                        }
                        //can create
                        , (o) =>
                        {
                            // Enabled only after a successful build has captured a view.
                            return _lastGeneratedView != null;
                        });

                return _newDocumentFromRenneTia;
            }
        }
    }
}
