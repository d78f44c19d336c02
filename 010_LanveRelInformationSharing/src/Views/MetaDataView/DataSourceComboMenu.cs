/*
 * Builds the context menu for a data source combo from four groups: data settings, management,
 * connection with recently used sources, and debug-only internal items. Menu items are created
 * lazily on first use and kept in fields. Later calls reuse the same objects and only refresh
 * their captions, checked states and enabled states for the document passed in. Most item
 * callbacks read the combo's CurrentDataSourceDocument when clicked, rather than the document
 * given to GenerateMenu. They hand work on through Messenger messages or document commands run in
 * the data view's environment. GenerateMenu is the entry point and adds a group only when that
 * group is not empty.
 */
using System;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSourceManager;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Documents;
using System.Security.Cryptography;
using Prism.Runtime.Common.Collections;
using LanveRel.InformationSharing.Resources;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using LanveRel.InformationSourceManager.Commands;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Tools.DocumentGeneration;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;


namespace LanveRel.InformationSharing.Views.MetaDataView
{
    /// <summary>
    /// One instance serves one combo. Each group's item fields stay null until its Create method
    /// runs, and the matching Get method tests one marker field (a label or root item) to decide
    /// whether to build the whole group.
    /// </summary>
    internal class DataSourceComboMenu
    {
        /// <summary>
        /// Owner combo; every callback gets the current document and the data view environment from
        /// it.
        /// </summary>
        DataSourceCombo _dscombo;
        /// <summary>
        /// Reset to false by GenerateMenu and set to true by any dimension visibility toggle built
        /// in GetShowHideDimensionsRootItem.
        /// </summary>
        bool _dimensionVisiblityChanged;
        /// <summary>
        /// Null until CreateInternalItems runs, so GetInternalItems uses it as the marker for
        /// building the internal group.
        /// </summary>
        PrismLabelItem _internalLbl;
        PrismContextMenuItem _generateDocument;
        PrismContextMenuItem _createMonetDb;

        /// <summary>
        /// The export fields are built together by CreateDatasourceExportItems, and
        /// _exportDatasourceRootItem is the marker GetInternalItems checks before building them.
        /// </summary>
        PrismLabelItem _exportMainHeader;
        PrismLabelItem _exportSubHeader;
        PrismContextMenuItem _exportSaveLoginItem;
        PrismContextMenuItem _exportSaveSourceItem;
        PrismContextMenuItem _exportSaveMetadataItem;
        PrismContextMenuItem _exportDatasourceRootItem;
        PrismContextMenuItem _exportItem;

        PrismLabelItem _connectionLbl;
        PrismContextMenuItem _connectItem;
        PrismContextMenuItem _disconnectItem;

        PrismLabelItem _dataLbl;
        PrismContextMenuItem _editCloud;
        PrismContextMenuItem _refreshMetadata;
        PrismContextMenuItem _editConnectionItem;
        PrismContextMenuItem _editDatasourceItem;
        PrismContextMenuItem _editDatasourceSchemaItem;

        PrismLabelItem _managementLbl;
        PrismContextMenuItem _editSourcesItem;
        PrismContextMenuItem _newInfoSourceItem;

        /// <summary>
        /// Rejects a null combo through VerifyNotNull; no menu items are built here, only on the
        /// first GenerateMenu.
        /// </summary>
        internal DataSourceComboMenu(DataSourceCombo dscombo)
        {
            PrismNullArgumentException.VerifyNotNull(dscombo, "dscombo");

            _dscombo = dscombo;
        }

        #region Export Datasource
        /// <summary>
        /// Builds the export submenu in display order: main header, three checkable save options,
        /// sub header, then the Export action. Because the items are stored in fields and reused,
        /// checkbox choices persist across menu openings for this instance.
        /// </summary>
        void CreateDatasourceExportItems()
        {
            _exportSaveLoginItem = new PrismContextMenuItem(DataSourceCombo_Resources.Export_SaveLogin,
                DataSourceCombo_Resources.Export_SaveLogin_Tooltip,
                DataSourceCombo_Resources.Export_SaveLogin);
            // Keeping the menu open on click lets the user toggle several options before choosing
            // Export.
            _exportSaveLoginItem.AutoCollapsOnClick = false;
            _exportSaveLoginItem.IsStateControl = true;
            _exportSaveLoginItem.ExecutionCallback = Exe_ExportSaveLogin;

            _exportSaveMetadataItem = new PrismContextMenuItem(DataSourceCombo_Resources.Export_SaveMetadata,
                DataSourceCombo_Resources.Export_SaveMetadata_Tooltip,
                DataSourceCombo_Resources.Export_SaveMetadata);
            _exportSaveMetadataItem.AutoCollapsOnClick = false;
            // Metadata and raw data start checked, while login credentials start unchecked.
            _exportSaveMetadataItem.Checked = true;
            _exportSaveMetadataItem.IsStateControl = true;
            _exportSaveMetadataItem.ExecutionCallback = Exe_ExportSaveMetadata;

            _exportSaveSourceItem = new PrismContextMenuItem(DataSourceCombo_Resources.Export_SaveTable,
                DataSourceCombo_Resources.Export_SaveTable_Tooltip,
                DataSourceCombo_Resources.Export_SaveTable);
            _exportSaveSourceItem.AutoCollapsOnClick = false;
            _exportSaveSourceItem.Checked = true;
            _exportSaveSourceItem.IsStateControl = true;
            _exportSaveSourceItem.ExecutionCallback = Exe_ExportSaveRawData;

            _exportItem = new PrismContextMenuItem(DataSourceCombo_Resources.Export,
                DataSourceCombo_Resources.Export_Tooltip,
                DataSourceCombo_Resources.Export);
            _exportItem.ExecutionCallback = Exe_Export;

            _exportDatasourceRootItem = new PrismContextMenuItem(DataSourceCombo_Resources.Export_Root, DataSourceCombo_Resources.Export_Root);
            // The root item needs its own Items collection before children can be added.
            _exportDatasourceRootItem.Items = new PrismCustomContextMenuItems();
            _exportMainHeader = new PrismLabelItem(DataSourceCombo_Resources.Export_MainHeader);
            _exportSubHeader = new PrismLabelItem(DataSourceCombo_Resources.Export_SubHeader);
            _exportDatasourceRootItem.Items.Add(_exportMainHeader);
            _exportDatasourceRootItem.Items.Add(_exportSaveLoginItem);
            _exportDatasourceRootItem.Items.Add(_exportSaveMetadataItem);
            _exportDatasourceRootItem.Items.Add(_exportSaveSourceItem);
            _exportDatasourceRootItem.Items.Add(_exportSubHeader);
            _exportDatasourceRootItem.Items.Add(_exportItem);
        }

        void Exe_ExportSaveLogin(object sender, EventArgs e)
        {
        }

        void Exe_ExportSaveMetadata(object sender, EventArgs e)
        {
        }

        void Exe_ExportSaveRawData(object sender, EventArgs e)
        {
        }

        void Exe_Export(object sender, EventArgs e)
        {
            // Reads the three checkbox states at click time and copies them onto the export
            // command, which is created from the current document under "DSD.Export" and run in
            // the data view's environment.
            ExportDatasourceCommand exportDatasourceCommand = _dscombo.CurrentDataSourceDocument.CreateCommand("DSD.Export") as ExportDatasourceCommand;
            exportDatasourceCommand.Env = _dscombo.DataView.GetEnvironment();
            exportDatasourceCommand.SaveLoginCredentials = _exportSaveLoginItem.Checked;
            exportDatasourceCommand.SavePrismMetadata = _exportSaveMetadataItem.Checked;
            exportDatasourceCommand.SaveRawData = _exportSaveSourceItem.Checked;
            exportDatasourceCommand.Execute();
        }
        #endregion

        #region Internal
        void CreateInternalItems()
        {
            // Captions in this group are literal strings, not resource lookups.
            _internalLbl = new PrismLabelItem("Internal");
            _generateDocument = new PrismContextMenuItem("Generate Document", "GenerateDocument");
            _generateDocument.ExecutionCallback = Exe_GenerateDocument;
            _createMonetDb = new PrismContextMenuItem("Is Using MonetDB", "MonetDB");
            _createMonetDb.IsStateControl = true;
            // The order of steps is: delete the local database, set UseMonetDb from the item's
            // Checked state, save the datasource, then send the same
            // ISW_AutoReplaceEmbeddedContent message that Exe_SyncDatasource sends for the current
            // document.
            _createMonetDb.ExecutionCallback = (sender, e) =>
            {
                _dscombo.CurrentDataSourceDocument.DataSource.DeleteLocalDatabase();
                _dscombo.CurrentDataSourceDocument.DataSource.UseMonetDb = _createMonetDb.Checked;
                LocalManagerService.SaveDatasource(_dscombo.CurrentDataSourceDocument);
                MessageParameters messageParameters = Messenger.Instance.GetMessageParameters("ISW_AutoReplaceEmbeddedContent");
                messageParameters.SetValue("AUTO_REPLCAE_EMBEDDED_CONTENT", _dscombo.CurrentDataSourceDocument);
                Messenger.Instance.ExecuteMessage(messageParameters, _dscombo.DataView.GetEnvironment());
            };
        }

        /// <summary>
        /// Returns an empty group unless CommonConstants.IsDebug is set, so GenerateMenu skips it
        /// in normal builds. The group is also empty when currdsdoc is null, since even the label
        /// is added only inside the null check.
        /// </summary>
        ItemsCollection GetInternalItems(DataSourceDocument currdsdoc)
        {
            ItemsCollection items = new ItemsCollection();
            if (CommonConstants.IsDebug == false)
            {
                return items;
            }

            if (_internalLbl == null)
            {
                CreateInternalItems();
            }

            if (currdsdoc != null)
            {
                items.Add(_internalLbl);
                // The toggle appears only for local sources, and its Checked state is resynced
                // from the document on every call because the item object is shared.
                if (currdsdoc.DataSource.Local)
                {
                    _createMonetDb.Checked = currdsdoc.DataSource.UseMonetDb;
                    items.Add(_createMonetDb);
                }
                // The export submenu has its own lazy marker, separate from _internalLbl, so it is
                // built on first need here.
                if (_exportDatasourceRootItem == null)
                {
                    CreateDatasourceExportItems();
                }
                // Marked as first in its group so it starts a new section after the label and
                // toggle.
                _exportDatasourceRootItem.IsFirstInGroup = true;
                items.Add(_exportDatasourceRootItem);
                items.Add(_generateDocument);
            }

            return items;
        }


        void Exe_GenerateDocument(object sender, EventArgs e)
        {
            // Hands the current document to PrismDocumentGenerator and runs Generate.
            new PrismDocumentGenerator(_dscombo.CurrentDataSourceDocument).Generate();
        }
        #endregion

        #region Connection
        void CreateConnectionItems()
        {
            //connection
            _connectionLbl = new PrismLabelItem("<b>" + DataSourceCombo_Resources.Connection + "</b>");

            _connectItem = new PrismContextMenuItem(
                    DataSourceCombo_Resources.Connect,
                    DataSourceCombo_Resources.Connect_Tooltip,
                    DataSourceCombo_Resources.Connect);
            _connectItem.ExecutionCallback = Exe_Connect;

            _disconnectItem = new PrismContextMenuItem(
                    DataSourceCombo_Resources.Disconnect,
                    DataSourceCombo_Resources.Disconnect_Tooltip,
                    DataSourceCombo_Resources.Disconnect);
            _disconnectItem.ExecutionCallback = Exe_Disconnect;
        }

        /// <summary>
        /// The label is always added first, and the group is cleared at the end if nothing followed
        /// it. Connect and disconnect appear only for a non-local document, with opposite enabled
        /// states: for a connected document, Connect is disabled and Disconnect enabled.
        /// </summary>
        ItemsCollection GetConnectionItems(DataSourceDocument currdsdoc)
        {
            if (_connectionLbl == null)
            {
                CreateConnectionItems();
            }

            ItemsCollection items = new ItemsCollection();

            items.Add(_connectionLbl);
            if (currdsdoc != null && currdsdoc.DataSource.Local == false)
            {
                items.Add(_connectItem);
                items.Add(_disconnectItem);
                _connectItem.Enabled = !currdsdoc.IsConnected;
                _disconnectItem.Enabled = !_connectItem.Enabled;
            }

            // The recently used list does not depend on currdsdoc, so a null or local document can
            // still get this group.
            PrismContextMenuItem recentlyUsedRootItem = GetRecentlyUsedRootItem(currdsdoc);
            if (recentlyUsedRootItem != null)
            {
                // A divider is requested only when connect and disconnect precede it (count above
                // 1); after a lone label the submenu stays ungrouped.
                recentlyUsedRootItem.IsFirstInGroup = items.Count > 1;
                items.Add(recentlyUsedRootItem);
            }

            // Example: a local document with no resolvable recent sources leaves only the label
            // (count 1), so the whole group is dropped.
            if (items.Count == 1)
            {
                items.Clear();
            }

            return items;
        }

        void Exe_Connect(object sender, EventArgs e)
        {
            // Connecting goes through the data view, while disconnecting uses the document's
            // "DSD.Disconnect" command.
            _dscombo.DataView.ConnectToDatasource(_dscombo.CurrentDataSourceDocument);
        }

        void Exe_Disconnect(object sender, EventArgs e)
        {
            ApplicationCommand command = _dscombo.CurrentDataSourceDocument.CreateCommand("DSD.Disconnect") as ApplicationCommand;
            command.Execute();
        }
        #endregion

        #region Data
        /// <summary>
        /// The cloud item's caption and tooltip, and the refresh item's tooltip, pass through
        /// BrandStringFormatter.Convert. The refresh item also uses the constructor overload that
        /// takes the reload image.
        /// </summary>
        void CreateDataItems()
        {
            //data
            _dataLbl = new PrismLabelItem(DataSourceCombo_Resources.Data);

            _editCloud = new PrismContextMenuItem(
                BrandStringFormatter.Convert(DataSourceCombo_Resources.EditCloud, Brand.Brand_rennetia),
                BrandStringFormatter.Convert(DataSourceCombo_Resources.EditCloud_Tooltip, Brand.Brand_rennetia),
                DataSourceCombo_Resources.EditCloud);
            _editCloud.ExecutionCallback = Exe_EditCloud;

            _editConnectionItem = new PrismContextMenuItem(
                DataSourceCombo_Resources.EditConnection,
                DataSourceCombo_Resources.EditConncetion_Tooltip,
                DataSourceCombo_Resources.EditConnection);
            _editConnectionItem.ExecutionCallback = Exe_EditConnection;

            _editDatasourceItem = new PrismContextMenuItem(
                DataSourceCombo_Resources.EditDatasource,
                DataSourceCombo_Resources.EditDatasource_Tooltip,
                DataSourceCombo_Resources.EditDatasource);
            _editDatasourceItem.ExecutionCallback = Exe_EditDatasource;

            _editDatasourceSchemaItem = new PrismContextMenuItem(
                DataSourceCombo_Resources.EditDatasourceSchema,
                DataSourceCombo_Resources.EditDatasourceSchema_Tooltip,
                DataSourceCombo_Resources.EditDatasourceSchema);
            _editDatasourceSchemaItem.ExecutionCallback = Exe_EditDatasourceSchema;

            _refreshMetadata = new PrismContextMenuItem(
                DataSourceCombo_Resources.RefreshMetadata,
                BrandStringFormatter.Convert(DataSourceCombo_Resources.RefreshMetadata_Tooltip, Brand.Brand_rennetia),
                ISImages.GetImage(ISCommands.Reload),
                DataSourceCombo_Resources.RefreshMetadata);
            _refreshMetadata.ExecutionCallback = Exe_RefreshMetadata;
        }

        /// <summary>
        /// Returns an empty group for a null document, so the menu then has no settings header. The
        /// header caption is reformatted with the document title on every call.
        /// </summary>
        ItemsCollection GetDataItems(DataSourceDocument currdsdoc)
        {
            ItemsCollection items = new ItemsCollection();
            if (currdsdoc == null)
            {
                return items;
            }

            if (_dataLbl == null)
            {
                CreateDataItems();
            }

            _dataLbl.Caption = String.Format(DataSourceCombo_Resources.SettingsFor, currdsdoc.Title);
            items.Add(_dataLbl);
            // Schema editing is offered only when the document is neither IsAbacus nor IsDSV1, and
            // datasource editing whenever it is not IsAbacus. Example: a DSV1 document that is not
            // Abacus gets edit connection and edit datasource but no schema item.
            bool enabledIsAbacus_DatasourceSchema = !currdsdoc.IsAbacus;
            bool isNotRennetia_DatasourceSchema = !currdsdoc.IsAbacus && !currdsdoc.IsDSV1;
            bool editDatasource = true;
            if (editDatasource)
            {
                items.Add(_editConnectionItem);
            }
            // Refresh and edit-cloud need both an Abacus document and an available Abacus manager.
            if (currdsdoc.IsAbacus && AbacusTools.IsAbacusManagerAvailable)
            {
                items.Add(_refreshMetadata);
                items.Add(_editCloud);
            }
            if (isNotRennetia_DatasourceSchema)
            {
                items.Add(_editDatasourceSchemaItem);
            }
            if (enabledIsAbacus_DatasourceSchema)
            {
                items.Add(_editDatasourceItem);
            }
            return items;
        }

        /// <summary>
        /// Fetches a fresh view for the current document from the Abacus service and applies it
        /// with UpdateDatasource. Any exception is shown in a message box, so it does not propagate
        /// out of the menu callback.
        /// </summary>
        void Exe_RefreshMetadata(object sender, EventArgs e)
        {
            try
            {
                DataSourceDocument.UpdateDatasource(_dscombo.CurrentDataSourceDocument, LanveRel.InformationSourceManager.Abacus.Service.GetView(_dscombo.CurrentDataSourceDocument));

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, @"Error Getting Metadata");
            }
        }

        void Exe_EditCloud(object sender, EventArgs e)
        {
            // Resolves the cloud URI from the current document's AbacusData.Cloud and opens its
            // string form through AbacusTools.
            AbacusTools.OpenElasiCube(LanveRel.InformationSourceManager.Abacus.Service.GetCloudUri(_dscombo.CurrentDataSourceDocument.AbacusData.Cloud).CloudUriString);
        }

        void Exe_EditContent(object sender, EventArgs e)
        {
            // Sends ISW_ManageContent with the current document under the DATA_SOURCE_DOCUMENT
            // key.
            MessageParameters messageParameters = Messenger.Instance.GetMessageParameters("ISW_ManageContent");
            messageParameters.SetValue("DATA_SOURCE_DOCUMENT", _dscombo.CurrentDataSourceDocument);
            Messenger.Instance.ExecuteMessage(messageParameters, _dscombo.DataView.GetEnvironment());
        }

        void Exe_SyncDatasource(object sender, EventArgs e)
        {
            // Sends the same message as the internal toggle, but without deleting the local
            // database or saving.
            MessageParameters messageParameters = Messenger.Instance.GetMessageParameters("ISW_AutoReplaceEmbeddedContent");
            messageParameters.SetValue("AUTO_REPLCAE_EMBEDDED_CONTENT", _dscombo.CurrentDataSourceDocument);
            Messenger.Instance.ExecuteMessage(messageParameters, _dscombo.DataView.GetEnvironment());
        }

        void Exe_EditDatasourceSchema(object sender, EventArgs e)
        {
            // This and Exe_EditDatasource both pass the document under "IDS" and differ only in
            // the message name.
            MessageParameters messageParameters = Messenger.Instance.GetMessageParameters("ISW_EditFieldUpdates");
            messageParameters.SetValue("IDS", _dscombo.CurrentDataSourceDocument);
            Messenger.Instance.ExecuteMessage(messageParameters, _dscombo.DataView.GetEnvironment());
        }

        void Exe_EditDatasource(object sender, EventArgs e)
        {
            MessageParameters messageParameters = Messenger.Instance.GetMessageParameters("ISW_EditDatasource");
            messageParameters.SetValue("IDS", _dscombo.CurrentDataSourceDocument);
            Messenger.Instance.ExecuteMessage(messageParameters, _dscombo.DataView.GetEnvironment());
        }

        void Exe_EditConnection(object sender, EventArgs e)
        {
            MessageParameters messageParameters = Messenger.Instance.GetMessageParameters("ISW_EditInfosource");
            // Passes the document's Parent under "IS", so this edits the owning information source
            // rather than the datasource itself.
            messageParameters.SetValue("IS", _dscombo.CurrentDataSourceDocument.Parent);
            Messenger.Instance.ExecuteMessage(messageParameters, _dscombo.DataView.GetEnvironment());
        }
        #endregion

        #region Management
        void CreateMangementItems()
        {
            //management
            _managementLbl = new PrismLabelItem("<b>"+DataSourceCombo_Resources.Management+"</b>");

            // The third argument here is the message name string rather than the caption resource
            // used by the other items.
            _newInfoSourceItem = new PrismContextMenuItem(
                DataSourceCombo_Resources.NewDataSource,
                DataSourceCombo_Resources.NewDataSource_Tooltip,
                "ISW_CreateInfosource");
            _newInfoSourceItem.ExecutionCallback = New_ConnectionItem;

            _editSourcesItem = new PrismContextMenuItem(
                    DataSourceCombo_Resources.EditInfoSources,
                    DataSourceCombo_Resources.EditInfoSources_Tooltip,
                    DataSourceCombo_Resources.EditInfoSources);
            _editSourcesItem.ExecutionCallback = Exe_EditSourcesItem;

        }

        /// <summary>
        /// The result does not depend on dsdoc, so management items appear in every generated menu,
        /// even with no current document.
        /// </summary>
        ItemsCollection GetManagementGroup(DataSourceDocument dsdoc)
        {
            ItemsCollection items = new ItemsCollection();

            if (_managementLbl == null)
            {
                CreateMangementItems();
            }

            items.Add(_managementLbl);
            items.Add(_editSourcesItem);
            items.Add(_newInfoSourceItem);

            return items;
        }

        void New_ConnectionItem(object sender, EventArgs e)
        {
            // Sends ISW_CreateInfosource with freshly obtained parameters and no values set on
            // them.
            Messenger.Instance.ExecuteMessage(Messenger.Instance.GetMessageParameters("ISW_CreateInfosource"), _dscombo.DataView.GetEnvironment());
        }

        void Exe_EditSourcesItem(object sender, EventArgs e)
        {
            // Opens the information source view through the manager's "ISM_ShowISView" command,
            // focusing the current datasource by DID only when one is selected.
            ShowISViewCommand command = InformationSourceManagerDocument.GetManager().CreateCommand("ISM_ShowISView") as ShowISViewCommand;
            if (_dscombo.CurrentDataSourceDocument != null)
            {
                command.DatasourceToFocus = _dscombo.CurrentDataSourceDocument.DID;
            }
            command.Env = _dscombo.DataView.GetEnvironment();
            command.Execute();
        }
        #endregion

        #region Show/Hide Dimensions
        /// <summary>
        /// Unlike the other groups, items here are rebuilt on every call and not cached. Returns
        /// null for a null document, or when no dimension qualifies.
        /// </summary>
        PrismContextMenuItem GetShowHideDimensionsRootItem(DataSourceDocument dsdoc)
        {
            if(dsdoc == null)
            {
                return null;
            }
            PrismContextMenuItem showHideMenu = new PrismContextMenuItem(DataSourceCombo_Resources.AvailableDimensions);
            showHideMenu.Items = new PrismCustomContextMenuItems();

            // Sorting is applied to the Clone() result, not to the Dimensions collection read
            // directly.
            DimensionReadOnlyCollection dims = dsdoc.DataSource.Dimensions.Clone();
            dims.SortByCaption();

            for (int i = 0; i < dims.Count; i++)
            {
                // Dimensions that are not real, or are dead, get no menu item.
                if (!dims[i].IsRealDimension || dims[i].IsDeadDimension)
                {
                    continue;
                }

                // dim and item are declared inside the loop, so each callback captures its own
                // dimension and item rather than the last ones.
                IDimension dim = dims[i];

                PrismContextMenuItem item = new PrismContextMenuItem(dim.Caption, dim.UniqueID);
                item.IsStateControl = true;
                item.AutoCollapsOnClick = false;
                item.Checked = dims[i].Visible;
                // Shows or hides the dimension on the captured dsdoc according to the item's
                // Checked state, and sets the flag first.
                item.ExecutionCallback += (sender, e) =>
                {
                    _dimensionVisiblityChanged = true;
                    if (item.Checked)
                    {
                        dsdoc.ShowDimension(dim, false);
                    }
                    else
                    {
                        dsdoc.HideDimension(dim, false);
                    }
                };
                
                showHideMenu.Items.Add(item);
            }
            
            // Null instead of an empty submenu lets callers skip the item entirely.
            if (showHideMenu.Items.IsEmpty)
            {
                showHideMenu = null;
            }
            return showHideMenu;
        }
        #endregion

        #region Recently used
        /// <summary>
        /// Resolves each ID in the shared DataView.Settings recent list through the manager. IDs
        /// that no longer resolve are removed from the settings list in place, so stale entries are
        /// pruned whenever the menu is built.
        /// </summary>
        PrismContextMenuItem GetRecentlyUsedRootItem(DataSourceDocument currdsdoc)
        {
            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();

            PrismContextMenuItem recentDatasources = new PrismContextMenuItem(DataSourceCombo_Resources.RecentlyUsed);
            recentDatasources.Items = new PrismCustomContextMenuItems();

            DataViewSettings settings = DataView.Settings;

            for (int id = 0; id < settings.RecentlyUsedDatasources.Count; id++)
            {
                DataSourceDocument dsdoc = manager.GetDataSource(settings.RecentlyUsedDatasources[id]);
                if (dsdoc == null)
                {
                    settings.RecentlyUsedDatasources.RemoveAt(id);
                    // Stepping back keeps the next entry from being skipped. Example: for [A, B,
                    // C] with B missing at index 1, B is removed, C moves to index 1, and id goes
                    // back to 0 and then to 1, so C is checked next.
                    id--;
                    continue;
                }

                PrismContextMenuItem menuItem = new PrismContextMenuItem(dsdoc.Caption);
                menuItem.Image = ISImages.GetDataSourceImageSmall(dsdoc);
                // dsdoc is declared per iteration, so each item opens its own source: it activates
                // the source when already connected and connects it otherwise.
                menuItem.ExecutionCallback += (sender, e) =>
                {
                    if (dsdoc == null)
                    {
                        return;
                    }

                    if (dsdoc.IsConnected)
                    {
                        _dscombo.DataView.ActivateDataSource(dsdoc);
                    }
                    else
                    {
                        _dscombo.DataView.ConnectToDatasource(dsdoc);
                    }
                };

                recentDatasources.Items.Add(menuItem);
            }

            // Null when every entry was pruned or the list was empty, which lets
            // GetConnectionItems omit the submenu.
            if (recentDatasources.Items.IsEmpty)
            {
                recentDatasources = null;
            }
            return recentDatasources;
        }
        #endregion


        /// <summary>
        /// Resets the visibility flag, then appends groups in a fixed order: data, management,
        /// connection, internal. Example: with a null dsdoc in a normal build, the menu holds
        /// management, plus connection only when recent sources resolve.
        /// </summary>
        internal PrismCustomContextMenuItems GenerateMenu(DataSourceDocument dsdoc)
        {
            _dimensionVisiblityChanged = false;

            PrismCustomContextMenuItems contextMenu = new PrismCustomContextMenuItems();
            // MenuClosed is registered here so it is called when this generated menu closes.
            contextMenu.MenuClosedCallback = MenuClosed;

            ItemsCollection items;
            items = GetDataItems(dsdoc);
            if (items.IsEmpty == false)
            {
                contextMenu.Add(items);
            }


            items = GetManagementGroup(dsdoc);
            if (items.IsEmpty == false)
            {
                contextMenu.Add(items);
            }

            items = GetConnectionItems(dsdoc);
            if (items.IsEmpty == false)
            {
                contextMenu.Add(items);
            }

            items = GetInternalItems(dsdoc);
            if (items.IsEmpty == false)
            {
                contextMenu.Add(items);
            }

            return contextMenu;
        }

        /// <summary>
        /// Called through MenuClosedCallback set in GenerateMenu.
        /// </summary>
        void MenuClosed(object sender, EventArgs e)
        {
        }
    }
}
