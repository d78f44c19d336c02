/*
 * Keeps the list of publish servers as selectable view models over a BindableCollection of
 * PublishServer models, loads it from an encrypted resource document and writes it back.
 * Deserialize merges the stored servers with one built from IISTools settings, then picks the
 * selection from the parent's history, the IsRecent flag or the first entry. Serialize moves the
 * IsRecent flag onto one server before writing every server's XML. A lazily built "new server"
 * view model gets the Edit indication whenever the list is empty. The three commands check this
 * state or forward to the selected server's own commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Dravovex.ViewModels;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class PublishServersVM : SelectableViewModelCollection<Environment, PublishServer, PublishServerVM>
    {
        /// <summary>
        /// Used both as the XML root element name and as the resource key for the encrypted read
        /// and write.
        /// </summary>
        private const string XML_NODE_MAIN = "PublishServers";

        /// <summary>
        /// Placeholder server for the add form, created on first access by NewServerViewModel and
        /// never added to Model.
        /// </summary>
        private PublishServerVM _newServer;
        private PublishManagerVM _parentViewModel;
        private PublishServerVM _selected;
        private GenericCommand _addNewServerCommand;
        private GenericCommand _removeSelectedServerCommand;
        private GenericCommand _editSettingsCommand;

        /// <summary>
        /// ParentViewModel is still null here, so Deserialize skips history-based selection and
        /// falls back to IsRecent or the first server.
        /// </summary>
        public PublishServersVM()
        {
            Deserialize();
        }
        public PublishServersVM(PublishManagerVM parentViewModel)
        {
            // Must be set before Deserialize, which reads ParentViewModel.Model.History to choose
            // the selected server.
            ParentViewModel = parentViewModel;
            Deserialize();
        }
        public PublishServersVM(BindableCollection<PublishServer> model, PublishManagerVM parentViewModel)
            : base(null)
        {
            ParentViewModel = parentViewModel;

            // The AttachModel override puts the new-server form into Edit when the given model is
            // null or empty.
            AttachModel(model);

            if (model != null && model.Count > 0)
            {
                // Selected stays null if no model has IsRecent set.
                Selected = ViewModels.FirstOrDefault(vm => vm.Model.IsRecent);
            }
        }

        #region Properties

        public PublishManagerVM ParentViewModel { get { return _parentViewModel; } set { UpdateOnChangeAndRaise(ref _parentViewModel, value); } }
        public PublishServerVM NewServerViewModel
        {
            get
            {
                // Built lazily so any caller, including AttachModel during construction, gets the
                // same placeholder instance.
                if (_newServer == null)
                {
                    _newServer = new PublishServerVM(new PublishServer(), this) { Indications = PublishServerVM.ServerIndications.New };
                }
                return _newServer;
            }
            private set { UpdateOnChangeAndRaise(ref _newServer, value); }
        }
        public override PublishServerVM Selected
        {
            get { return _selected; }
            set
            {
                // UpdateOnChangeAndRaise returns false when the value is unchanged, so selecting
                // the same server again does not repeat TryProgress.
                if (!UpdateOnChangeAndRaise(ref _selected, value)) { return; }

                // A server in the Error indication can still be selected but is not progressed.
                if (_selected != null && !_selected.IsIn(PublishServerVM.ServerIndications.Error))
                {
                    _selected.TryProgress();
                }
            }
        }
        public IEnumerable<PublishServerVM> SerializableServers
        {
            get
            {
                // Filters on IsSerializable only; Serialize itself writes every view model, not
                // just these.
                return ViewModels == null ? Enumerable.Empty<PublishServerVM>() : ViewModels.Where(vm => vm.IsSerializable);
            }
        }

        #endregion

        #region Methods

        private PublishServer TryGetLocalRegisteredServer()
        {
            string address = string.Empty;
            string user = string.Empty;
            string pwd = string.Empty;
            // Returns null when the local settings cannot be generated, so callers must handle a
            // missing local server.
            if (!IISTools.TryGenerateLocalSettings(out address, out user, out pwd)) { return null; }
            return new PublishServer(address, user, pwd);
        }
        /// <summary>
        /// Servers match when users are equal ignoring case (null counts as empty), passwords are
        /// equal, and one trimmed address ends with the other ignoring case; for example "srv" and
        /// " Host.SRV " match with the same credentials.
        /// </summary>
        private bool IsMatchingServers(PublishServer ps1, PublishServer ps2)
        {
            if (ps1 == null || ps2 == null || string.IsNullOrWhiteSpace(ps1.Address) ||
                string.IsNullOrWhiteSpace(ps2.Address)) { return false; }

            string u1 = ps1.User ?? string.Empty;
            string u2 = ps2.User ?? string.Empty;
            if (!u1.Equals(u2, StringComparison.OrdinalIgnoreCase)) { return false; }
            if (ps1.Password != ps2.Password) { return false; }

            string a1 = ps1.Address.Trim();
            string a2 = ps2.Address.Trim();
            return a1.EndsWith(a2, StringComparison.OrdinalIgnoreCase) ||
                a2.EndsWith(a1, StringComparison.OrdinalIgnoreCase);
        }

        #region Base class overrides

        protected override PublishServerVM GetNewInstance(PublishServer model, Environment env)
        {
            // The environment argument is not used; each view model only gets its model and this
            // collection as parent.
            return new PublishServerVM(model, this);
        }
        public override void AttachModel(BindableCollection<PublishServer> model)
        {
            base.AttachModel(model);
            if (Model == null || Model.Count == 0)
            {
                NewServerViewModel.AddIndication(PublishServerVM.ServerIndications.Edit);
            }
        }
        protected override void model_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The base handler runs first so the view models are updated before Model.Count is
            // checked below.
            base.model_CollectionChanged(sender, e);

            // A Reset, or a Remove that empties the list, clears the selection and opens the add
            // form; any other change closes it.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Selected = null;
                NewServerViewModel.AddIndication(PublishServerVM.ServerIndications.Edit);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && Model.Count == 0)
            {
                Selected = null;
                NewServerViewModel.AddIndication(PublishServerVM.ServerIndications.Edit);
            }
            else
            {
                NewServerViewModel.RemoveIndication(PublishServerVM.ServerIndications.Edit);
            }
        }

        #endregion

        #region Serialization

        public void Serialize()
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(XML_NODE_MAIN);
            // With no servers, only the empty root element is written.
            if (ViewModels.Count() > 0)
            {
                // Exactly one server ends up with IsRecent: the selected one if serializable, else
                // the first serializable one, else the first of all.
                if (Selected == null || !Selected.IsSerializable)
                {
                    var serServer = ViewModels.FirstOrDefault(vm => vm.IsSerializable);
                    if (serServer == null)
                    {
                        serServer = ViewModels.FirstOrDefault();
                    }
                    ViewModels.ForEach(vm => { vm.Model.IsRecent = vm == serServer; });
                }
                else 
                {
                    ViewModels.ForEach(vm => { vm.Model.IsRecent = vm == Selected; });
                }

                // Every view model is written here, whether or not it is serializable.
                ViewModels.ForEach(ps => root.Add(ps.Model.GetXml()));
            }
            doc.Add(root);
            ResourcesService.WriteDocumentEncrypted(XML_NODE_MAIN, doc);
        }
        private void Deserialize()
        {
            /* 
             * Deserialize from xml. 
             * If nothing is loaded from xml or if it is the first time this app runs, try to load from iis registry.
             * if nothing was loaded from the registry, present the new server item data.
             */
            if (Model == null)
            {
                // Deserialize runs from the constructors before any model is attached, so an empty
                // collection is attached first to make Model.Clear and Model.Add usable.
                base.AttachModel(new BindableCollection<PublishServer>());
            }

            Model.Clear();

            PublishServer localFromRegistry = TryGetLocalRegisteredServer();
            var doc = ResourcesService.ReadDocumentDecrypted(XML_NODE_MAIN);
            // When a document exists, its Root is used without a null check.
            if (doc == null || doc.Root.Elements("PublishServer").Count() == 0)
            {
                if (localFromRegistry != null) { Model.Add(localFromRegistry); }
                else 
                {
                    // With nothing stored and no local server, a fresh empty collection is
                    // attached so AttachModel opens the add form; selection is skipped because the
                    // list is empty.
                    AttachModel(new BindableCollection<PublishServer>());
                    return;
                }
            }
            else
            {
                foreach (var el in doc.Root.Elements("PublishServer"))
                {
                    Model.Add(PublishServer.FromXml(el));
                }
                if (localFromRegistry != null)
                {
                    // The local server is added only if no stored server matches it under
                    // IsMatchingServers, so repeated loads do not duplicate it.
                    if (!Model.Any(m => IsMatchingServers(m, localFromRegistry)))
                    {
                        Model.Add(localFromRegistry);
                    }
                }
            }
            // Every loaded server, including the merged local one, is marked serializable.
            ViewModels.ToList().ForEach(vm => vm.IsSerializable = true);
            
            // Select server from previous history or most recent.
            if (ParentViewModel != null && ParentViewModel.Model != null && ParentViewModel.Model.History != null)
            {
                // This may assign null when no server matches the history, which lets the
                // fallbacks below run.
                Selected = ViewModels.FirstOrDefault(vm => vm.Model.EqualsByAddressAndUser(ParentViewModel.Model.History.Address, ParentViewModel.Model.History.User));
            }
            
            if (Selected == null)
            {
                Selected = ViewModels.FirstOrDefault(vm => vm.Model.IsRecent);
            }
            if (Selected == null)
            {
                Selected = ViewModels.FirstOrDefault();
            }
        }

        #endregion

        #endregion

        #region Commands

        public GenericCommand AddNewServerCommand
        {
            get
            {
                if (_addNewServerCommand == null)
                {
                    // Created once on first access so bindings keep a single command instance.
                    _addNewServerCommand = new GenericCommand(null, AddNewServerCommand_Execute, AddNewServerCommand_CanExecute);
                }

                return _addNewServerCommand;
            }
        }
        public Boolean AddNewServerCommand_CanExecute(Object parameter)
        {
            // Disabled while the add form is already in Edit.
            return !NewServerViewModel.IsIn(PublishServerVM.ServerIndications.Edit);
        }
        public Object AddNewServerCommand_Execute(Object parameter)
        {
            NewServerViewModel.AddIndication(PublishServerVM.ServerIndications.Edit);
            // Asks WPF to re-query CanExecute at once, so the add button disables as soon as the
            // form opens.
            CommandManager.InvalidateRequerySuggested();
            return true;
        }

        public GenericCommand RemoveSelectedServerCommand
        {
            get
            {
                if (_removeSelectedServerCommand == null)
                {
                    _removeSelectedServerCommand = new GenericCommand(null, RemoveSelectedServerCommand_Execute, RemoveSelectedServerCommand_CanExecute);
                }

                return _removeSelectedServerCommand;
            }
        }
        public Boolean RemoveSelectedServerCommand_CanExecute(Object parameter)
        {
            // Enabled only when the selected server's own remove command allows it.
            return Selected != null && Selected.RemoveServerCommand.CanExecute(null);
        }
        public Object RemoveSelectedServerCommand_Execute(Object parameter)
        {
            // Returns whatever the selected server's remove command returns.
            return Selected.RemoveServerCommand.Execute(null);
        }

        public GenericCommand EditSettingsCommand
        {
            get
            {
                if (_editSettingsCommand == null)
                {
                    _editSettingsCommand = new GenericCommand(null, EditSettingsCommand_Execute, EditSettingsCommand_CanExecute);
                }

                return _editSettingsCommand;
            }
        }
        public Boolean EditSettingsCommand_CanExecute(Object parameter)
        {
            // Same rule as removal: a server must be selected and its own settings command must
            // allow execution.
            return Selected != null && Selected.EditSettingsCommand.CanExecute(null);
        }
        public Object EditSettingsCommand_Execute(Object parameter)
        {
            return Selected.EditSettingsCommand.Execute(null);
        }
        #endregion
    }
}
