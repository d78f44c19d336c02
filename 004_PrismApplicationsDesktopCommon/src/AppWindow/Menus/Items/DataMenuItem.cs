/*
 * Builds the Data drop-down lazily and refills it every time it opens. The first PopupOpen runs
 * Init, which creates the sub-buttons and wires their Click handlers; the same popup caches the
 * task pane's DataView. Every opening then clears the sub-items and adds a management section,
 * plus a section for the data view's active datasource when there is one. The click handlers read
 * that datasource and hand the work to Messenger messages, an information-source-manager command,
 * the datasource replacement dialog or AbacusTools. Dispose detaches the popup handler and, only
 * if Init ran, unhooks and disposes most of the buttons.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.ViewModels.DatasourceReplacement;
using LanveRel.InformationSharing.Views.DatasourceReplacement;
using LanveRel.InformationSharing.Views.MetaDataView;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources.Branding;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items
{
    /// <summary>
    /// Data menu item class
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class DataMenuItem : IDynamicItem, IDisposable
    {
        /// <summary>
        /// Supplies the Environment that every handler uses to reach the active document, frame
        /// manager, messenger target and window.
        /// </summary>
        private IMenuManager _host;
        /// <summary>
        /// The wrapped ButtonItem; Dispose sets it to null, and Enabled guards against that, so the
        /// property reads false after disposal.
        /// </summary>
        private ButtonItem _item;
        /// <summary>
        /// Set only as the last step of Init, so it both gates the one-time build in PopupOpen and
        /// tells Dispose whether the buttons exist.
        /// </summary>
        private bool _initializied;
        /// <summary>
        /// Looked up on the first popup and kept from then on; the datasource handlers read
        /// ActiveDatasource from it when a button is clicked, not when the menu was built.
        /// </summary>
        private DataView _dataView = null;

        #region UI

        /// <summary>
        /// Created once by Init and reused: each popup removes them from SubItems and adds back
        /// only the ones that apply to the current datasource.
        /// </summary>
        private LabelItem _lblmanagement;
        private ButtonItem _editConnections;
        private ButtonItem _createConnection;
        private LabelItem _lbldatasource;
        private ButtonItem _createCloud;
        private ButtonItem _synchronize;
        private ButtonItem _editMetadata;
        private ButtonItem _editConnection;
        private ButtonItem _editEmbeddedContent;
        private ButtonItem _editDatasourceSchema;
        private ButtonItem _editCloud;
        private ButtonItem _editSourceFile;
        private ButtonItem _replaceDatasources;

        #endregion UI

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="host"></param>
        /// <param name="item"></param>
        public DataMenuItem(IMenuManager host, BaseItem item)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(item, "item");
            // The type check runs before the `as` cast below, so _item is expected to be a real
            // ButtonItem from here on.
            TypeErrorException.CheckType<ButtonItem>(item);

            _host = host;
            _item = item as ButtonItem;
            // This subscription is what drives the whole menu; no sub-items are created until the
            // user first opens the popup.
            _item.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(PopupOpen);
        }

        #endregion Constructor

        #region IDynamicItem Members

        /// <summary>
        /// Gets the item key
        /// </summary>
        /// <value></value>
        public string Key
        {
            get { return "DataMenu"; }
        }

        /// <summary>
        /// Gets or sets the item enabled state
        /// </summary>
        /// <value></value>
        public bool Enabled
        {
            get { return _item != null && _item.Enabled; }
            set
            {
                if (_item == null) return;
                _item.Enabled = value;
            }
        }

        /// <summary>
        /// Gets the item wrapped item
        /// </summary>
        /// <value></value>
        public BaseItem WrappedItem
        {
            get { return _item; }
        }

        /// <summary>
        /// Refreshes the item
        /// </summary>
        public void Refresh()
        {
            // Always re-enables the item; it does not look at the active document or datasource,
            // which are only checked when the popup opens.
            Enabled = true;
        }

        #endregion IDynamicItem Members

        #region Methods

        /// <summary>
        /// Executes the replacement of the document's datasources
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_ReplaceDatasources(object sender, EventArgs e)
        {
            // An explicit cast lets a null active document through to the check below, which then
            // shows no dialog.
            var doc = (PrismDocument)_host.Environment.IntelliContext.ActiveEnvDocument;
            if (doc == null) return;

            var vm = new DatasourceReplacementViewModel(doc);
            // The dialog is given a view model bound to the active document and is shown as a
            // floating modal window.
            _host.Environment.FrameManager.ShowFloatingModal(typeof(DatasourceReplacementView), vm);
        }

        /// <summary>
        /// Executes the create abacus provider content
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_CreateCloud(object sender, EventArgs e)
        {
            AbacusTools.OpenElasiCubeManager();
        }

        /// <summary>
        /// Executes the open abacus provider content
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_EditCloud(object sender, EventArgs e)
        {
            // Resolves the cloud URI from the active datasource's Abacus data and opens it. This
            // button is offered only for Abacus datasources and only while the Abacus manager is
            // available.
            AbacusTools.OpenElasiCube(LanveRel.InformationSourceManager.Abacus.Service.GetCloudUri(_dataView.ActiveDatasource.AbacusData.Cloud).CloudUriString);
        }

        /// <summary>
        /// Executes the create connection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_CreateConnection(object sender, EventArgs e)
        {
            // Needs no active datasource, so this entry works even when the datasource section is
            // not shown.
            Messenger.Instance.ExecuteMessage(Messenger.Instance.GetMessageParameters("ISW_CreateInfosource"), _host.Environment);
        }

        /// <summary>
        /// Executes the edit connections
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_EditConnections(object sender, EventArgs e)
        {
            // Gets the "ISM_ShowISView" command from the information source manager document; the
            // `as` cast gives null if the command is of another type.
            var cmd = ((ApplicationDocument)InformationSourceManagerDocument.GetManager())
                .CreateCommand("ISM_ShowISView") as ShowISViewCommand;

            // When a datasource is active, its DID is passed so the view opens focused on it;
            // otherwise the view opens without a focus target.
            if (_dataView.ActiveDatasource != null) cmd.DatasourceToFocus = _dataView.ActiveDatasource.DID;

            // The environment is set before Execute because the command runs against it.
            cmd.Env = _host.Environment;
            cmd.Execute();
        }

        /// <summary>
        /// Executes the edit infosource props
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_EditConnection(object sender, EventArgs e)
        {
            MessageParameters mp = Messenger.Instance.GetMessageParameters("ISW_EditInfosource");
            // This message receives the parent information source of the active datasource, not
            // the datasource itself.
            mp.SetValue("IS", _dataView.ActiveDatasource.Parent);
            Messenger.Instance.ExecuteMessage(mp, _host.Environment);
        }

        /// <summary>
        /// Executes the edit embedded content
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_EditEmbededContent(object sender, EventArgs e)
        {
            MessageParameters mp = Messenger.Instance.GetMessageParameters("ISW_ManageContent");
            // Unlike the connection editor, the embedded-content message receives the datasource
            // itself, under the "DATA_SOURCE_DOCUMENT" key.
            mp.SetValue("DATA_SOURCE_DOCUMENT", _dataView.ActiveDatasource);
            Messenger.Instance.ExecuteMessage(mp, _host.Environment);
        }

        /// <summary>
        /// Executes the edit metadata
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_EditMetadata(object sender, EventArgs e)
        {
            MessageParameters mp = Messenger.Instance.GetMessageParameters("ISW_EditDatasource");
            // The metadata and field-update editors both pass the datasource under "IDS"; they
            // differ only in the message name.
            mp.SetValue("IDS", _dataView.ActiveDatasource);
            Messenger.Instance.ExecuteMessage(mp, _host.Environment);
        }

        /// <summary>
        /// Executes the edit of field updates
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_EditDatasourceSchema(object sender, EventArgs e)
        {
            MessageParameters mp = Messenger.Instance.GetMessageParameters("ISW_EditFieldUpdates");
            mp.SetValue("IDS", _dataView.ActiveDatasource);
            Messenger.Instance.ExecuteMessage(mp, _host.Environment);
        }

        /// <summary>
        /// Executes the synchronize
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exe_Synchronize(object sender, EventArgs e)
        {
            MessageParameters mp = Messenger.Instance.GetMessageParameters("ISW_AutoReplaceEmbeddedContent");
            mp.SetValue("AUTO_REPLCAE_EMBEDDED_CONTENT", _dataView.ActiveDatasource);
            Messenger.Instance.ExecuteMessage(mp, _host.Environment);
        }

        private void Exe_EditSourceFile(object sender, EventArgs e)
        {
            try
            {
                // Passes the datasource's Database value to Process.Start, so the operating system
                // opens it with whatever program it associates with that file.
                System.Diagnostics.Process.Start(_dataView.ActiveDatasource.Database);
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file or no associated program, is reported in an
                // error box giving the path and the exception message instead of escaping the
                // click handler.
                var msg = "Error occured openning " + _dataView.ActiveDatasource.Database + ":" + Environment.NewLine + Environment.NewLine + ex.Message;
                _host.Environment.FrameManager.ShowErrorMessageBox(msg, "Error Openning File", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Initializes the buttons
        /// </summary>
        private void Init()
        {
            // Builds every button and label once; Text, Tooltip and Click are set here, while
            // PopupOpen only chooses which of them to show and may change the source-file caption
            // and tooltip.
            _lblmanagement = Tools.CreateLabelItemDnbStyle("Connections Management");

            _createConnection = new ButtonItem();
            _createConnection.Text = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.NewDataSource;
            _createConnection.Tooltip = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.NewDataSource_Tooltip;
            _createConnection.Click += new EventHandler(Exe_CreateConnection);

            _editConnections = new ButtonItem();
            _editConnections.Text = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditInfoSources;
            _editConnections.Tooltip = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditInfoSources_Tooltip;
            _editConnections.Click += new EventHandler(Exe_EditConnections);

            _createCloud = new ButtonItem();
            _createCloud.Text = BrandStringFormatter.Convert(new string[] { LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.ManageRenneTias, Brand.Brand_rennetias });
            // BeginGroup starts a new group in the popup, so these items appear set apart from the
            // entries above them.
            _createCloud.BeginGroup = true;
            _createCloud.Tooltip = BrandStringFormatter.Convert(new string[] { LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.ManageRenneTiasTooltip, Brand.Brand_rennetia });
            _createCloud.Click += new EventHandler(Exe_CreateCloud);


            _replaceDatasources = new ButtonItem();
            _replaceDatasources.BeginGroup = true;
            _replaceDatasources.Text = @"Change Datasources in Document...";
            _replaceDatasources.Tooltip = @"Edit Document's Datasources..";
            _replaceDatasources.Click += new EventHandler(Exe_ReplaceDatasources);


            _lbldatasource = Tools.CreateLabelItemDnbStyle("Datasource");

            _editMetadata = new ButtonItem();
            _editMetadata.Text = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditDatasource;
            _editMetadata.Tooltip = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditDatasource_Tooltip;
            _editMetadata.Click += new EventHandler(Exe_EditMetadata);

            _editDatasourceSchema = new ButtonItem();
            _editDatasourceSchema.Text = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditDatasourceSchema;
            _editDatasourceSchema.Tooltip = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditDatasourceSchema_Tooltip;
            _editDatasourceSchema.Click += new EventHandler(Exe_EditDatasourceSchema);

            _editConnection = new ButtonItem();
            _editConnection.Text = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditConnection;
            _editConnection.Tooltip = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditConncetion_Tooltip;
            _editConnection.Click += new EventHandler(Exe_EditConnection);

            _editCloud = new ButtonItem();
            _editCloud.Text = BrandStringFormatter.Convert(new string[] { LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditCloud, Brand.Brand_rennetia });
            _editCloud.Tooltip = BrandStringFormatter.Convert(new string[] { LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditCloud_Tooltip, Brand.Brand_rennetia });
            _editCloud.Click += new EventHandler(Exe_EditCloud);

            _editEmbeddedContent = new ButtonItem();
            _editEmbeddedContent.Text = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditContent;
            _editEmbeddedContent.Tooltip = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.EditContent_Tooltip;
            _editEmbeddedContent.Click += new EventHandler(Exe_EditEmbededContent);

            _synchronize = new ButtonItem();
            _synchronize.Text = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.Sync;
            _synchronize.Tooltip = LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.Sync_Tooltip;
            // The synchronize button is the only one given an image, taken from the
            // replace-embedded-content command's icon.
            _synchronize.Image = (Image)ISImages.GetImage(ISCommands.ReplaceEmbeddedContentCommand);
            _synchronize.Click += new EventHandler(Exe_Synchronize);

            _editSourceFile = new ButtonItem();
            _editSourceFile.BeginGroup = true;
            _editSourceFile.Text = @"Open Source File";
            _editSourceFile.Click += new EventHandler(Exe_EditSourceFile);

            // Set last, so if any creation above throws, the next popup calls Init again and
            // Dispose does not touch half-built buttons.
            _initializied = true;
        }

        /// <summary>
        /// Handles the popup open event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopupOpen(object sender, PopupOpenEventArgs e)
        {
            // Lazy creation on the first popup; later popups reuse the same button objects.
            if (!_initializied) Init();
            // The DataView is resolved from the environment window's task pane once and then
            // reused for the life of this item.
            if (_dataView == null)
            {
                var envWindow = _host.Environment.GetEnvironmentWindow() as AppWindowBase;
                _dataView = envWindow.Taskpane.GetView(typeof(DataView)) as DataView;
            }

            // Layout is suspended while the list is rebuilt and resumed at the end of the method.
            _item.SuspendLayout = true;
            // Clearing first stops items from a previous datasource staying in the list and stops
            // the fixed items being added twice.
            _item.SubItems.Clear();

            _item.SubItems.Add(_lblmanagement);
            _item.SubItems.Add(_createConnection);
            _item.SubItems.Add(_editConnections);
            // The "manage cloud" entry depends only on whether the Abacus manager is available,
            // not on the active datasource.
            if(AbacusTools.IsAbacusManagerAvailable)
                _item.SubItems.Add(_createCloud);

            // The datasource section is built only when the data view has an active datasource,
            // which is why the later handlers can read ActiveDatasource without a null check.
            if (_dataView.ActiveDatasource != null)
            {
                var ds = _dataView.ActiveDatasource;

                // Worked cases with these flags: an Abacus source with the manager available gets
                // the label, Edit Connection and Edit Cloud; a non-Abacus source gets the label,
                // Edit Connection, Edit Embedded Content and Edit Metadata.
                bool canSync = false;
                var isFlatdb = true;
                var isAbacus = ds.IsAbacus && AbacusTools.IsAbacusManagerAvailable;
                bool isCube = !ds.IsAbacus;
                bool isMetadata = !ds.IsAbacus;
                bool isSchemaEditable = !ds.IsAbacus;

                var isFlatFileDb = false;

                // The section label is the SettingsFor resource string formatted with the
                // datasource title.
                _lbldatasource.Text = string.Format(LanveRel.InformationSharing.Resources.DataSourceCombo_Resources.SettingsFor, ds.Title);

                _item.SubItems.Add(_lbldatasource);
                if (isFlatdb)
                    _item.SubItems.Add(_editConnection);

                if (isAbacus && AbacusTools.IsAbacusManagerAvailable) _item.SubItems.Add(_editCloud);
                // The else ties the two together, so schema editing is offered only when
                // embedded-content editing is not.
                if (isCube) _item.SubItems.Add(_editEmbeddedContent);
                else if (isSchemaEditable) _item.SubItems.Add(_editDatasourceSchema);
                if (isMetadata) _item.SubItems.Add(_editMetadata);
                if (canSync) _item.SubItems.Add(_synchronize);

                if (isFlatFileDb)
                {
                    // The caption follows the parent connection's provider: Excel or Access
                    // providers get a specific caption, and any other provider gets the generic
                    // one.
                    if (ProvidersService.IsExcelProvider(ds.Parent.Provider))
                        _editSourceFile.Text = @"Open in Excel";
                    else if (ProvidersService.IsAccessProvider(ds.Parent.Provider))
                        _editSourceFile.Text = @"Open in Access";
                    else
                        _editSourceFile.Text = @"Open Source File";

                    // The tooltip uses inline bold markup around the database alias.
                    _editSourceFile.Tooltip = "Open <b>" + ds.DatabaseAlias + "</b>.";
                    _item.SubItems.Add(_editSourceFile);
                }
            }

            _item.SuspendLayout = false;
        }

        #endregion Methods

        #region IDisposable Members

        /// <summary>
        /// Disposes the instance
        /// </summary>
        public void Dispose()
        {
            // A second Dispose finds _item null and returns at once.
            if (_item == null) return;

            // Removing a newly built delegate works because delegates compare equal when they have
            // the same target and method.
            _item.PopupOpen -= new DotNetBarManager.PopupOpenEventHandler(PopupOpen);
            // The wrapped item passed to the constructor is disposed here, so this class owns it.
            _item.Dispose();
            _item = null;

            // The buttons exist only if Init ran, so the per-button cleanup is skipped when the
            // menu was never opened.
            if (_initializied)
            {
                _lblmanagement.Dispose();
                _lblmanagement = null;
                _createConnection.Click -= new EventHandler(Exe_CreateConnection);
                _createConnection.Dispose();
                _createConnection = null;
                _editConnections.Click -= new EventHandler(Exe_EditConnections);
                _editConnections.Dispose();
                _editConnections = null;

                _lbldatasource.Dispose();
                _lbldatasource = null;
                _editMetadata.Click -= new EventHandler(Exe_EditMetadata);
                _editMetadata.Dispose();
                _editMetadata = null;
                _editDatasourceSchema.Click -= new EventHandler(Exe_EditDatasourceSchema);
                _editDatasourceSchema.Dispose();
                _editDatasourceSchema = null;
                _editConnection.Click -= new EventHandler(Exe_EditConnection);
                _editConnection.Dispose();
                _editConnection = null;
                _editEmbeddedContent.Click -= new EventHandler(Exe_EditEmbededContent);
                _editEmbeddedContent.Dispose();
                _editEmbeddedContent = null;
                _synchronize.Click -= new EventHandler(Exe_Synchronize);
                _synchronize.Dispose();
                _synchronize = null;

                _replaceDatasources.Click -= new EventHandler(Exe_ReplaceDatasources);
                _replaceDatasources.Dispose();
                _replaceDatasources = null;

                _editSourceFile.Click -= new EventHandler(Exe_EditSourceFile);
                _editSourceFile.Dispose();
                _editSourceFile = null;
            }
        }

        #endregion IDisposable Members
    }
}
