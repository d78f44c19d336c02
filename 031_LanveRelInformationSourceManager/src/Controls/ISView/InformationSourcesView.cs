/*
 * A connection-management view shows one information source, chosen in a combo, with its provider,
 * server, database and user, and lists the data sources under it. Choosing in the combo runs
 * LoadInfosource, and choosing a list row runs LoadDatasource. Both keep the current information
 * source and data source in two fields, which the buttons and context menus then act on. Create
 * and edit requests go out as Messenger messages and end in LoadView with the document id, which
 * rebuilds the combo tree and reselects that document. Removals run commands from the document
 * model and refresh the list or the whole view only when the command reports AlreadyExecuted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Views;
using Message = Prism.Runtime.AES.Commands.Message;

using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Drawing;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Commands;

namespace LanveRel.InformationSourceManager.Controls.ISView
{
    /// <summary>
    /// Floating view whose layout comes from the designer section, while the combo, the images and
    /// both context menus are built in the environment constructor.
    /// </summary>
    public class InformationSourcesView : FloatingView
    {
        //
        #region MembersSection
        private const string _MenuKey = "InformationSourceManager_SourcesTree";
        /// <summary>
        /// Nothing in this class assigns it, so the null check in Dispose skips it.
        /// </summary>
        private new System.ComponentModel.Container components = null;
        //Controls
        private ISCombo _iscombo;

        /// <summary>
        /// Menu shown on right-click over the combo, for the current information source.
        /// </summary>
        private PrismCustomContextMenuItems _infoSourcesMenu;
        /// <summary>
        /// Menu shown on right-click over the data source list, for the current data source.
        /// </summary>
        private PrismCustomContextMenuItems _dataSourcesMenu;

        /// <summary>
        /// Item keys for the context menus; the menu handlers tell the clicked item apart by
        /// comparing its Key with these constants.
        /// </summary>
        public const string _ClearEmbeddedKey = "IS_ClearEmbedded";
        public const string _MoveUpKey = "IS_MoveUp";
        public const string _MoveDownKey = "IS_MoveDown";
        public const string _SyncSourceKey = "IS_Sync";
        public const string _RemoveKey = "IS_Remove";
        public const string _ImportKey = "IS_Import";
        public const string _AddDataSourceKey = "IS_AddDataSource";
        public const string _EditConnectionKey = "IS_EditConnectionConfiguration";
        public const string _ConnectSourceKey = "IS_Connect";
        public const string _DisconnectSourceKey = "IS_Disconnect";

        private System.Windows.Forms.Button _newDsource;
        private System.Windows.Forms.Label _captionLabel;


        /// <summary>
        /// Selected data source, or null. When it is set, its Parent is the current information
        /// source, because LoadDatasource loads that parent first.
        /// </summary>
        private LanveRel.InformationSourceManager.Documents.DataSourceDocument _currDataSourceDocument = null;
        /// <summary>
        /// Selected information source, or null; the edit, remove and new data source buttons are
        /// disabled while it is null.
        /// </summary>
        private LanveRel.InformationSourceManager.Documents.InformationSourceDocument _currInformationSourceDocument = null;
        private System.Windows.Forms.Panel _connInfoPanel;
        private System.Windows.Forms.Label _provider;
        private System.Windows.Forms.Label _database;
        private System.Windows.Forms.Label _server;
        private System.Windows.Forms.Label _databaseLbl;
        private System.Windows.Forms.Label _providerLbl;
        private System.Windows.Forms.Label _serverLbl;
        private System.Windows.Forms.Button _editDsource;
        private System.Windows.Forms.Button _removeDsource;
        private System.Windows.Forms.Button _removeIsource;
        private System.Windows.Forms.Button _editIsource;
        private System.Windows.Forms.Button _newIsource;
        private System.Windows.Forms.ListView _dsources;
        private System.Windows.Forms.ColumnHeader _titleHeader;
        private System.Windows.Forms.ColumnHeader _physicalHeader;
        private System.Windows.Forms.Label _dsourcesLbl;
        private System.Windows.Forms.Label _user;
        private System.Windows.Forms.Label _userLbl;
        private ColumnHeader _createdColumn;
        private ColumnHeader _lastUpdated;
        private Button _closeBtn;
        
        #endregion

        //
        #region Constructors Section

        public InformationSourcesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run first, since the text, size, image and combo setup below
        /// read the designer controls.
        /// </summary>
        public InformationSourcesView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            InitializeComponent();

            Title = "Manage Connections";
            SubTitle = "change connection and data source preferences";
            FloatingFrameType = FloatingFrameType.FrameWithShadow;

            // Localized texts from the resource table replace the designer's default captions.
            _captionLabel.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.SelectInfoSource");
            _dsourcesLbl.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.ExistingDataSources");
            _removeIsource.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.RemoveInfoSource");
            _removeDsource.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.RemoveDataSource");
            _newIsource.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.NewInfoSource");
            _newDsource.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.NewDataSource");
            _editIsource.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.EditInfoSource");
            _editDsource.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.EditDataSource");
            _titleHeader.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.TitleHeader");
            _physicalHeader.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.PhysicalNameHeader");
            _closeBtn.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.Close");
            _providerLbl.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.Provider");
            _serverLbl.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.Location");
            _databaseLbl.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.Database");
            _userLbl.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.User");

            //Size stuff

            this.ViewDefaultSize = MinSize = this.Size;
            // The designer size sets both the default and minimum size; the maximum doubles it,
            // e.g. 640x366 gives 1280x732.
            MaxSize = new Size(MinSize.Width * 2, MinSize.Height * 2);


            //DataSourcesList
            _dsources.SmallImageList = new ImageList();
            // Image indexes follow the order of these adds, starting at 0.
            _dsources.SmallImageList.Images.Add(ISImages.GetImage(ISImageTypes.AbacusDatasource));
            _dsources.SmallImageList.Images.Add(ISImages.GetImage(ISImageTypes.DataBaseDatasource));
            _dsources.SmallImageList.Images.Add(ISImages.GetImage(ISImageTypes.ExcelDatasource));
            _dsources.SmallImageList.Images.Add(ISImages.GetImage(ISImageTypes.WebServiceDatasource));
            _dsources.SmallImageList.Images.Add(ISImages.GetImage(ISImageTypes.ODBCDatasource));

            // Rows are kept sorted by their first column, the title, so list order can differ from
            // the document's Datasources order; RemoveDatasourceFromList therefore searches by
            // Tag, not by index.
            _dsources.Sorting = SortOrder.Ascending;
            



            this.SuspendLayout();

            _iscombo = new ISCombo();
            // The combo matches the connection panel's width, e.g. 538 pixels.
            _iscombo.Width = _connInfoPanel.Width;
            _iscombo.SelectedInfosourceChanged += new EventHandler(_iscombo_SelectedInfosourceChanged);
            _iscombo.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            // Places the combo just above the connection panel with a 4-pixel gap; with the panel
            // top at 38, the combo top is 38 minus its height minus 4.
            _iscombo.Location = new Point(_connInfoPanel.Left, _connInfoPanel.Top - _iscombo.Height - 4);
            _iscombo.MouseUp += new MouseEventHandler(_iscombo_MouseUp);
            Controls.Add(_iscombo);
            // Raises the combo above the designer controls in the z-order.
            _iscombo.BringToFront();

            this.ResumeLayout(false);


            // The handlers read the sender's Key, so only the key strings matter for dispatch; the
            // display texts here are literals and are not taken from resources.
            PrismContextMenuItem addDS = new PrismContextMenuItem("Add Data source", _AddDataSourceKey);
            addDS.IsFirstInGroup = true;
            addDS.Image = ISImages.GetImage(ISCommands.AddDatasource);
            PrismContextMenuItem editConn = new PrismContextMenuItem("Edit connection", _EditConnectionKey);
            editConn.IsFirstInGroup = true;
            PrismContextMenuItem removeInfo = new PrismContextMenuItem("Delete", _RemoveKey);
            removeInfo.IsFirstInGroup = true;
            PrismContextMenuItem syncInfo = new PrismContextMenuItem("Synchronize", _SyncSourceKey);
            syncInfo.Image = ISImages.GetImage(ISCommands.MergeDatasources);
            PrismContextMenuItem import = new PrismContextMenuItem("Import", _ImportKey);
            import.IsFirstInGroup = true;
            import.Image = ISImages.GetImage(ISCommands.ImportContent);
            PrismContextMenuItem connect = new PrismContextMenuItem("Connect", _ConnectSourceKey);
            connect.Image = ISImages.GetImage(ISCommands.OpenConnection);
            PrismContextMenuItem disconnect = new PrismContextMenuItem("Disconnect", _DisconnectSourceKey);
            disconnect.Image = ISImages.GetImage(ISCommands.CloseConnection);

            // Connect, disconnect and delete are added through Clone(), while add data source and
            // edit connection are added as built.
            _infoSourcesMenu = new PrismCustomContextMenuItems(_MenuKey, _MenuKey,
                new EventHandler(InfoSourceMenuExecuted));
            _infoSourcesMenu.Add(connect.Clone());
            _infoSourcesMenu.Add(disconnect.Clone());
            _infoSourcesMenu.Add(addDS);
            _infoSourcesMenu.Add(editConn);
            _infoSourcesMenu.Add(removeInfo.Clone());

            // The data source menu holds a delete entry and the synchronize entry.
            _dataSourcesMenu = new PrismCustomContextMenuItems(_MenuKey, _MenuKey,
                new EventHandler(DataSourceMenuExecuted));
            _dataSourcesMenu.Add(removeInfo.Clone());
            _dataSourcesMenu.Add(syncInfo);

            // Data source buttons stay off until a list row is selected; the information source
            // buttons are switched off by ClearInfosource in LoadView.
            _editDsource.Enabled = false;
            _removeDsource.Enabled = false;
        }

        /// <summary>
        /// Disposes the components container when there is one, then defers to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._newDsource = new System.Windows.Forms.Button();
            this._captionLabel = new System.Windows.Forms.Label();
            this._closeBtn = new System.Windows.Forms.Button();
            this._connInfoPanel = new System.Windows.Forms.Panel();
            this._user = new System.Windows.Forms.Label();
            this._userLbl = new System.Windows.Forms.Label();
            this._provider = new System.Windows.Forms.Label();
            this._database = new System.Windows.Forms.Label();
            this._server = new System.Windows.Forms.Label();
            this._databaseLbl = new System.Windows.Forms.Label();
            this._providerLbl = new System.Windows.Forms.Label();
            this._serverLbl = new System.Windows.Forms.Label();
            this._editDsource = new System.Windows.Forms.Button();
            this._removeDsource = new System.Windows.Forms.Button();
            this._removeIsource = new System.Windows.Forms.Button();
            this._editIsource = new System.Windows.Forms.Button();
            this._newIsource = new System.Windows.Forms.Button();
            this._dsources = new System.Windows.Forms.ListView();
            this._titleHeader = new System.Windows.Forms.ColumnHeader();
            this._physicalHeader = new System.Windows.Forms.ColumnHeader();
            this._createdColumn = new System.Windows.Forms.ColumnHeader();
            this._lastUpdated = new System.Windows.Forms.ColumnHeader();
            this._dsourcesLbl = new System.Windows.Forms.Label();
            this._connInfoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _newDsource
            // 
            this._newDsource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._newDsource.Location = new System.Drawing.Point(550, 188);
            this._newDsource.Name = "_newDsource";
            this._newDsource.Size = new System.Drawing.Size(78, 23);
            this._newDsource.TabIndex = 5;
            this._newDsource.Text = "&New";
            this._newDsource.Click += new System.EventHandler(this._newDsource_Click);
            // 
            // _captionLabel
            // 
            this._captionLabel.BackColor = System.Drawing.Color.Transparent;
            this._captionLabel.Location = new System.Drawing.Point(4, 4);
            this._captionLabel.Name = "_captionLabel";
            this._captionLabel.Size = new System.Drawing.Size(163, 21);
            this._captionLabel.TabIndex = 3;
            this._captionLabel.Text = "Select an Information Source:";
            this._captionLabel.Visible = false;
            // 
            // _closeBtn
            // 
            this._closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._closeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeBtn.Location = new System.Drawing.Point(550, 333);
            this._closeBtn.Name = "_closeBtn";
            this._closeBtn.Size = new System.Drawing.Size(78, 23);
            this._closeBtn.TabIndex = 8;
            this._closeBtn.Text = "&Close";
            this._closeBtn.Click += new System.EventHandler(this._closeBtn_Click);
            // 
            // _connInfoPanel
            // 
            this._connInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._connInfoPanel.BackColor = System.Drawing.Color.Transparent;
            this._connInfoPanel.Controls.Add(this._user);
            this._connInfoPanel.Controls.Add(this._userLbl);
            this._connInfoPanel.Controls.Add(this._provider);
            this._connInfoPanel.Controls.Add(this._database);
            this._connInfoPanel.Controls.Add(this._server);
            this._connInfoPanel.Controls.Add(this._databaseLbl);
            this._connInfoPanel.Controls.Add(this._providerLbl);
            this._connInfoPanel.Controls.Add(this._serverLbl);
            this._connInfoPanel.Location = new System.Drawing.Point(6, 38);
            this._connInfoPanel.Name = "_connInfoPanel";
            this._connInfoPanel.Size = new System.Drawing.Size(538, 101);
            this._connInfoPanel.TabIndex = 8;
            this._connInfoPanel.Paint += new System.Windows.Forms.PaintEventHandler(this._connInfoPanel_Paint);
            // 
            // _user
            // 
            this._user.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._user.BackColor = System.Drawing.Color.Transparent;
            this._user.Location = new System.Drawing.Point(83, 78);
            this._user.Name = "_user";
            this._user.Size = new System.Drawing.Size(446, 13);
            this._user.TabIndex = 13;
            // 
            // _userLbl
            // 
            this._userLbl.AutoSize = true;
            this._userLbl.BackColor = System.Drawing.Color.Transparent;
            this._userLbl.Location = new System.Drawing.Point(4, 78);
            this._userLbl.Name = "_userLbl";
            this._userLbl.Size = new System.Drawing.Size(32, 13);
            this._userLbl.TabIndex = 12;
            this._userLbl.Text = "User:";
            // 
            // _provider
            // 
            this._provider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._provider.AutoEllipsis = true;
            this._provider.BackColor = System.Drawing.Color.Transparent;
            this._provider.Location = new System.Drawing.Point(83, 9);
            this._provider.Name = "_provider";
            this._provider.Size = new System.Drawing.Size(446, 13);
            this._provider.TabIndex = 11;
            // 
            // _database
            // 
            this._database.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._database.BackColor = System.Drawing.Color.Transparent;
            this._database.Location = new System.Drawing.Point(83, 55);
            this._database.Name = "_database";
            this._database.Size = new System.Drawing.Size(446, 13);
            this._database.TabIndex = 10;
            // 
            // _server
            // 
            this._server.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._server.BackColor = System.Drawing.Color.Transparent;
            this._server.Location = new System.Drawing.Point(83, 32);
            this._server.Name = "_server";
            this._server.Size = new System.Drawing.Size(446, 13);
            this._server.TabIndex = 9;
            // 
            // _databaseLbl
            // 
            this._databaseLbl.AutoSize = true;
            this._databaseLbl.BackColor = System.Drawing.Color.Transparent;
            this._databaseLbl.Location = new System.Drawing.Point(4, 55);
            this._databaseLbl.Name = "_databaseLbl";
            this._databaseLbl.Size = new System.Drawing.Size(56, 13);
            this._databaseLbl.TabIndex = 8;
            this._databaseLbl.Text = "Database:";
            // 
            // _providerLbl
            // 
            this._providerLbl.AutoSize = true;
            this._providerLbl.BackColor = System.Drawing.Color.Transparent;
            this._providerLbl.Location = new System.Drawing.Point(4, 9);
            this._providerLbl.Name = "_providerLbl";
            this._providerLbl.Size = new System.Drawing.Size(49, 13);
            this._providerLbl.TabIndex = 7;
            this._providerLbl.Text = "Provider:";
            // 
            // _serverLbl
            // 
            this._serverLbl.AutoSize = true;
            this._serverLbl.BackColor = System.Drawing.Color.Transparent;
            this._serverLbl.Location = new System.Drawing.Point(4, 32);
            this._serverLbl.Name = "_serverLbl";
            this._serverLbl.Size = new System.Drawing.Size(41, 13);
            this._serverLbl.TabIndex = 6;
            this._serverLbl.Text = "Server:";
            // 
            // _editDsource
            // 
            this._editDsource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._editDsource.Location = new System.Drawing.Point(550, 217);
            this._editDsource.Name = "_editDsource";
            this._editDsource.Size = new System.Drawing.Size(78, 23);
            this._editDsource.TabIndex = 6;
            this._editDsource.Text = "&Edit (soon)";
            this._editDsource.Click += new System.EventHandler(this._editDsource_Click);
            // 
            // _removeDsource
            // 
            this._removeDsource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._removeDsource.Location = new System.Drawing.Point(550, 246);
            this._removeDsource.Name = "_removeDsource";
            this._removeDsource.Size = new System.Drawing.Size(78, 23);
            this._removeDsource.TabIndex = 7;
            this._removeDsource.Text = "&Remove";
            this._removeDsource.Click += new System.EventHandler(this._removeDsource_Click);
            // 
            // _removeIsource
            // 
            this._removeIsource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._removeIsource.Location = new System.Drawing.Point(550, 100);
            this._removeIsource.Name = "_removeIsource";
            this._removeIsource.Size = new System.Drawing.Size(78, 23);
            this._removeIsource.TabIndex = 0;
            this._removeIsource.Text = "&Remove";
            this._removeIsource.Click += new System.EventHandler(this._removeIsource_Click);
            // 
            // _editIsource
            // 
            this._editIsource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._editIsource.Location = new System.Drawing.Point(550, 71);
            this._editIsource.Name = "_editIsource";
            this._editIsource.Size = new System.Drawing.Size(78, 23);
            this._editIsource.TabIndex = 1;
            this._editIsource.Text = "&Edit";
            this._editIsource.Click += new System.EventHandler(this._editIsource_Click);
            // 
            // _newIsource
            // 
            this._newIsource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._newIsource.Location = new System.Drawing.Point(550, 42);
            this._newIsource.Name = "_newIsource";
            this._newIsource.Size = new System.Drawing.Size(78, 23);
            this._newIsource.TabIndex = 2;
            this._newIsource.Text = "&New";
            this._newIsource.Click += new System.EventHandler(this._newIsource_Click);
            // 
            // _dsources
            // 
            this._dsources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dsources.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._dsources.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._titleHeader,
            this._physicalHeader,
            this._createdColumn,
            this._lastUpdated});
            this._dsources.FullRowSelect = true;
            this._dsources.GridLines = true;
            this._dsources.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._dsources.HideSelection = false;
            this._dsources.LabelWrap = false;
            this._dsources.Location = new System.Drawing.Point(6, 181);
            this._dsources.MultiSelect = false;
            this._dsources.Name = "_dsources";
            this._dsources.Size = new System.Drawing.Size(538, 130);
            this._dsources.TabIndex = 4;
            this._dsources.UseCompatibleStateImageBehavior = false;
            this._dsources.View = System.Windows.Forms.View.Details;
            this._dsources.SelectedIndexChanged += new System.EventHandler(this._dsources_SelectedIndexChanged);
            this._dsources.MouseUp += new System.Windows.Forms.MouseEventHandler(this._dsources_MouseUp);
            // 
            // _titleHeader
            // 
            this._titleHeader.Text = "Title";
            this._titleHeader.Width = 114;
            // 
            // _physicalHeader
            // 
            this._physicalHeader.Text = "Physical Name";
            this._physicalHeader.Width = 124;
            // 
            // _createdColumn
            // 
            this._createdColumn.Text = "Creation Date";
            this._createdColumn.Width = 140;
            // 
            // _lastUpdated
            // 
            this._lastUpdated.Text = "Last Modified";
            this._lastUpdated.Width = 140;
            // 
            // _dsourcesLbl
            // 
            this._dsourcesLbl.BackColor = System.Drawing.Color.Transparent;
            this._dsourcesLbl.Location = new System.Drawing.Point(4, 164);
            this._dsourcesLbl.Name = "_dsourcesLbl";
            this._dsourcesLbl.Size = new System.Drawing.Size(163, 12);
            this._dsourcesLbl.TabIndex = 9;
            this._dsourcesLbl.Text = "Select an Information Source:";
            // 
            // InformationSourcesView
            // 
            this.Controls.Add(this._dsourcesLbl);
            this.Controls.Add(this._dsources);
            this.Controls.Add(this._newDsource);
            this.Controls.Add(this._editDsource);
            this.Controls.Add(this._removeIsource);
            this.Controls.Add(this._removeDsource);
            this.Controls.Add(this._editIsource);
            this.Controls.Add(this._newIsource);
            this.Controls.Add(this._connInfoPanel);
            this.Controls.Add(this._closeBtn);
            this.Controls.Add(this._captionLabel);
            this.Name = "InformationSourcesView";
            this.Size = new System.Drawing.Size(640, 366);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.InformationSourcesView_Paint);
            this._connInfoPanel.ResumeLayout(false);
            this._connInfoPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        //
        #region MethodsSection

        //Documents Actions Section
        #region DocumentActionsRegion

        private void ClearInfosource()
        {
            // Full reset: clears the combo selection, the connection labels, the buttons and the
            // list, then the data source state through ClearDatasource.
            _currInformationSourceDocument = null;
            _iscombo.Combo.ClearSelection();
            _user.Text = _provider.Text = _database.Text = _server.Text = string.Empty;
            _newDsource.Enabled = _editIsource.Enabled = _removeIsource.Enabled = false;

            _dsources.Items.Clear();
            ClearDatasource();
        }

        private void ClearDatasource()
        {
            // Drops only the data source selection; the information source and the list stay as
            // they are.
            _currDataSourceDocument = null;
            _removeDsource.Enabled = false;
            _editDsource.Enabled = false;
        }

        private void LoadDatasource(DataSourceDocument dsdoc)
        {
            // A null document clears the data source selection instead of loading anything.
            if (dsdoc == null)
            {
                ClearDatasource();
                return;
            }

            // A data source from another information source loads that parent first;
            // LoadInfosource clears the current data source, so it must be assigned after this
            // call.
            if (_currInformationSourceDocument != dsdoc.Parent)
                LoadInfosource(dsdoc.Parent);

            _currDataSourceDocument = dsdoc;
            // Abacus data sources can be neither edited nor removed from this view.
            _editDsource.Enabled = !dsdoc.IsAbacus;
            _removeDsource.Enabled = !dsdoc.IsAbacus;
        }

        private void LoadInfosource(InformationSourceDocument isdoc)
        {
            // A null document resets the whole view through ClearInfosource.
            if (isdoc == null)
            {
                ClearInfosource();
                return;
            }

            // The combo is pointed at the document before the field is set, so both show the same
            // source.
            _iscombo.InfoSource = isdoc;
            _currInformationSourceDocument = isdoc;

            _provider.Text = ProvidersService.GetProviderFriendlyNameDetailed(isdoc);
            // With Windows authentication the user label shows a localized caption instead of a
            // user name.
            if (isdoc.LoginData.UseWindowsAuthentication)
                _user.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ISMView.WindowsAuthentication");
            else
                _user.Text = isdoc.LoginData.User;

            // BeginUpdate pairs with EndUpdate at the end of the method, and there is no return
            // between them, so list redrawing always resumes.
            _dsources.BeginUpdate();
            
            _editIsource.Enabled = _removeIsource.Enabled = true;
            // New data sources cannot be added to an Abacus information source.
            _newDsource.Enabled = !ProvidersService.IsAbacusProvider(isdoc);

            _dsources.Items.Clear();
            ClearDatasource();

            // Server text is this literal unless the source is independent, in which case
            // isdoc.Server is shown.
            string srv = "Local AE";
            string db = isdoc.Database;
            if (ProvidersService.IsAbacusProvider(isdoc))
            {
                // For Abacus the database caption gets branded text, and the value becomes the
                // cloud name of the first child; with no children it stays isdoc.Database. The
                // literal captions below replace the localized text set in the constructor.
                _databaseLbl.Text = BrandStringFormatter.Convert(new string[] { "{0}:", Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia });

                if (isdoc.Children.Count > 0)
                    db = ((DataSourceDocument)isdoc.Children[0]).AbacusData.Cloud.Name;
            }
            else if (ProvidersService.IsFileProvider(isdoc))
                _databaseLbl.Text = "File:";
            else if (ProvidersService.IsWebServiceProvider(isdoc))
                _databaseLbl.Text = "Source:";
            else
                _databaseLbl.Text = "Database:";
            if (isdoc.IsIndependent)
                srv = isdoc.Server;
            _server.Text = srv;
            _database.Text = db;

            // Each data source of the information source gets one row.
            List<DataSourceDocument> dslist = isdoc.Datasources;
            for (int i = 0; i < dslist.Count; i++)
                AddDatasourceToList(dslist[i]);

            _dsources.EndUpdate();
        }

        private void AddDatasourceToList(DataSourceDocument dsdoc)
        {
            Console.WriteLine(dsdoc.DID);
            string physicalName = null;
            // LastModified is read as ticks and shown in local time with the current culture's
            // default format.
            String lastModifed = new DateTime(dsdoc.LastModified).ToLocalTime().ToString();
            String createDate = "-";

            // The creation date stays "-" when the stored ticks equal the current calendar's
            // minimum supported date; with the Gregorian calendar that is 0 ticks, so a value of 0
            // shows "-".
            if (dsdoc.CreationDateTime != CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date.Ticks)
                createDate = new DateTime(dsdoc.CreationDateTime).ToLocalTime().ToString();
            

            // Without a table schema the physical name comes from DataSource even for Abacus; an
            // Abacus source with a schema uses the cloud name and cloud times, which override both
            // dates above; any other source uses the schema's table name.
            if (dsdoc.DataSource.TableSchema == null)
                physicalName = dsdoc.DataSource.PhysicalName;
            else if (dsdoc.IsAbacus)
            {
                physicalName = dsdoc.AbacusData.Cloud.Name;
                lastModifed = dsdoc.AbacusData.Cloud.LastUpdatedTime.ToString();
                createDate = dsdoc.AbacusData.Cloud.CreationTime.ToString();
            }
            else
                physicalName = dsdoc.DataSource.TableSchema.TableName;

           // Cell order matches the column order: title, physical name, created, last modified.
           ListViewItem lvi = new ListViewItem(new string[] { dsdoc.Title, physicalName, createDate, lastModifed });
            // The Tag holds the document itself; selection, removal and reselection in LoadView
            // all find rows by comparing this reference.
            lvi.Tag = dsdoc;
            lvi.ImageIndex = 0;
            _dsources.Items.Add(lvi);
        }

        private void RemoveDatasourceFromList(DataSourceDocument dsdoc)
        {
            // Compares Tags by reference and removes only the first match; when no row matches,
            // nothing changes.
            for (int i = 0; i < _dsources.Items.Count; i++)
            {
                if (_dsources.Items[i].Tag == dsdoc)
                {
                    _dsources.Items.RemoveAt(i);
                    return;
                }
            }
        }

        private void NewDataSource()
        {
            // Needs a current information source, which is passed to the message under the key
            // "IS".
            if (_currInformationSourceDocument == null)
                return;

            MessageParameters mp = Messenger.Instance.GetMessageParameters("ISW_AddDatasource");
            mp.SetValue("IS", _currInformationSourceDocument);
            // The message finishes asynchronously through the callback, which decides whether the
            // view reloads.
            Messenger.Instance.ExecuteMessage(mp, _env, new CommandExecuteFinishedDelegate(NewDataSourceExecuteFinished));
        }

        private void NewDataSourceExecuteFinished(ICommand source, CommandEventArgs e)
        {
            // Reloads only when the result is exactly one DataSourceDocument that is still
            // registered in ApplicationInstance; an empty, null or longer result leaves the view
            // unchanged.
            object[] res = (source as Message).Result;
            if (res == null || res.Length != 1 || !(res[0] is DataSourceDocument) || !ApplicationInstance.Instance.ContainsAppDoc((res[0] as DataSourceDocument).DID))
                return;

            // Loading by the data source id shows its parent and selects the new row.
            LoadView((res[0] as DataSourceDocument).DID);
        }


        private void NewInfoSource()
        {
            // Starts creation with no parameters; the result is checked in
            // NewInfoSourceExecuteFinished.
            MessageParameters mp = Messenger.Instance.GetMessageParameters("ISW_CreateInfosource");
            Messenger.Instance.ExecuteMessage(mp, _env, new CommandExecuteFinishedDelegate(NewInfoSourceExecuteFinished));
        }

        private void NewInfoSourceExecuteFinished(ICommand source, CommandEventArgs e)
        {
            // Same checks as for a new data source: one registered InformationSourceDocument,
            // otherwise the view is left as it is.
            object[] res = (source as Message).Result;
            if (res == null || res.Length != 1 || !(res[0] is InformationSourceDocument) || !ApplicationInstance.Instance.ContainsAppDoc((res[0] as InformationSourceDocument).DID))
                return;

            LoadView((res[0] as InformationSourceDocument).DID);
        }


        private void RemoveDatasource(DataSourceDocument dsdoc)
        {
            if (dsdoc == null)
                return;

            // When this is the only child of its parent, the whole information source is removed
            // instead, e.g. a parent with one data source goes through RemoveInfosource and
            // LoadView.
            if (dsdoc.Parent.Children.Count == 1)
            {
                RemoveInfosource(dsdoc.Parent);
                return;
            }

            // The command comes from the parent document, and the row is removed only when the
            // command reports AlreadyExecuted; otherwise the list is left as it was.
            RemoveDataSourceCommand command = dsdoc.Parent.CreateCommand("ISD.RemoveDataSource") as RemoveDataSourceCommand;
            command.Execute(dsdoc);

            if (command.AlreadyExecuted)
                RemoveDatasourceFromList(dsdoc);
        }

        private void RemoveInfosource(InformationSourceDocument isdoc)
        {
            if (isdoc == null)
                return;

            // The remove command comes from the manager document; on success LoadView with no
            // arguments loads the manager's first remaining information source, or leaves the view
            // empty when there is none.
            RemoveInformationSourceCommand remCommand = (InformationSourceManagerDocument.GetManager().CreateCommand("RemoveInformationSource")) as RemoveInformationSourceCommand;
            remCommand.Execute(isdoc);

            if (remCommand.AlreadyExecuted)
                LoadView();
        }

        private void EditDataSourceDocument(DataSourceDocument dsd)
        {
            if (dsd == null)
                return;

            // The message is sent without a completion callback, and LoadView runs as soon as
            // ExecuteMessage returns, reloading the view by the document id.
            MessageParameters mp = Messenger.Instance.GetMessageParameters("ISW_EditDatasource");
            mp.SetValue("IDS", _currDataSourceDocument);
            Messenger.Instance.ExecuteMessage(mp, _env);

            LoadView(dsd.DID);
        }

        private void EditInformationSource(InformationSourceDocument isdoc)
        {
            if (isdoc == null)
                return;

            // As for data sources, the view is reloaded by id right after the message call.
            MessageParameters mp = Messenger.Instance.GetMessageParameters("ISW_EditInfosource");
            mp.SetValue("IS", _currInformationSourceDocument);
            Messenger.Instance.ExecuteMessage(mp, _env);

            LoadView(isdoc.DID);
        }
        #endregion

        //Context Menu Section
        #region Context Menu Information Section

        private void PopupDataSourceMenu()
        {
            // No menu appears without a selected data source.
            if (_currDataSourceDocument == null)
                return;

            // The synchronize entry is switched off on each popup before the menu is shown
            // relative to the parent control.
            PrismCustomContextMenuItems cmenu = null;
            (_dataSourcesMenu[_SyncSourceKey] as PrismContextMenuItem).Enabled = false;
            cmenu = _dataSourcesMenu;
            GetEnvironment().GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(cmenu, this.Parent);
        }

        private void PopupInfoSourceMenu()
        {
            // No menu appears without a selected information source.
            if (_currInformationSourceDocument == null)
                return;

            PrismCustomContextMenuItems cmenu = null;
            
            // Connect is enabled only while the connection is closed and disconnect only while it
            // is open, so exactly one of the two is enabled.
            cmenu = _infoSourcesMenu;
            (cmenu[_ConnectSourceKey] as PrismContextMenuItem).Enabled = !_currInformationSourceDocument.UalConnection.IsOpen;
            (cmenu[_DisconnectSourceKey] as PrismContextMenuItem).Enabled = _currInformationSourceDocument.UalConnection.IsOpen;

            GetEnvironment().GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(cmenu, this.Parent);
        }
        #endregion

        /// <summary>
        /// args[0], when it is a string, is the id of an information source or data source to show;
        /// any other argument is ignored.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            InformationSourceManagerDocument isd_collec = InformationSourceManagerDocument.GetManager();

            // Clears all state and rebuilds the combo tree first, so sources added or removed
            // since the last load appear.
            ClearInfosource();
            _iscombo.RecreateTree();

            // Picks the id: an explicit string, otherwise the manager's first child; with no
            // children nothing loads and the combo is only repainted. For example, LoadView(5)
            // with two information sources loads the first one.
            string id = null;
            if (args != null && args.Length > 0 && args[0] is string)
                id = (string)args[0];
            else if (isd_collec.Children.Count > 0)
                id = isd_collec.Children[0].DID;
            else if (isd_collec.Children.Count == 0)
                _iscombo.Invalidate();

            // An id that is not registered leaves the view cleared.
            if (id != null && ApplicationInstance.Instance.ContainsAppDoc(id))
            {
                ApplicationDocument doc = ApplicationInstance.Instance.GetAppDoc(id);
                if (doc is InformationSourceDocument)
                    LoadInfosource(doc as InformationSourceDocument);
                else if (doc is DataSourceDocument)
                {
                    // A data source id loads its parent, then marks its row as selected;
                    // LoadDatasource is also called directly, so the current document is set even
                    // if no row matches.
                    DataSourceDocument dsdoc = doc as DataSourceDocument;
                    LoadInfosource(dsdoc.Parent);

                    _dsources.SelectedIndices.Clear();
                    foreach (ListViewItem lvi in _dsources.Items)
                    {
                        if (lvi.Tag == dsdoc)
                            lvi.Selected = true;
                    }
                    LoadDatasource(dsdoc);
                }
            }
            // Always reports success.
            return true;
        }
        #endregion

        //
        #region EventsHandlingSection

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Once hosted, the parent form gets the control colour, and both Escape and Enter
            // press the close button.
            if (Parent != null)
            {
                ParentForm.BackColor = CColors.Control;
                ParentForm.CancelButton = _closeBtn;
                ParentForm.AcceptButton = _closeBtn;
            }
        }

        //UI Events Section
        #region UI_EventsRegion

        private void _iscombo_MouseUp(object sender, MouseEventArgs e)
        {
            // Right-click only; other buttons do nothing here.
            if (e.Button == MouseButtons.Right)
                PopupInfoSourceMenu();
        }

        private void _iscombo_SelectedInfosourceChanged(object sender, EventArgs e)
        {
            // Loads whatever the combo now holds; a null clears the view.
            LoadInfosource(_iscombo.InfoSource);
        }

        private void DataSourceMenuExecuted(object sender, EventArgs e)
        {
            // Menu actions need a selected data source.
            if (_currDataSourceDocument == null)
                return;

            PrismContextMenuItem pcmi = sender as PrismContextMenuItem;
            // Dispatch is by item key; keys other than remove and synchronize do nothing.
            if (pcmi.Key.Equals(_RemoveKey))
            {
                RemoveDatasource(_currDataSourceDocument);
                return;
            }
            if (pcmi.Key.Equals(_SyncSourceKey))
            {
                // The sync command gets this view's environment and ForceSync before it runs.
                SyncDatasourceCommand command = _currDataSourceDocument.CreateCommand("DSD.Sync") as SyncDatasourceCommand;
                command.Env = this.GetEnvironment();
                command.ForceSync = true;
                command.Execute();
            }

        }

        private void InfoSourceMenuExecuted(object sender, EventArgs e)
        {
            // Menu actions need a selected information source.
            if (_currInformationSourceDocument == null)
                return;

            PrismContextMenuItem pcmi = sender as PrismContextMenuItem;
            InformationSourceManagerDocument isd_collec = InformationSourceManagerDocument.GetManager();

            // The remove key deletes the current information source and reloads the view.
            if (pcmi.Key.Equals(_RemoveKey))
            {
                RemoveInfosource(_currInformationSourceDocument);
                return;
            }
        }

        private void _dsources_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one row is selected; no selection clears the data
            // source state.
            if (_dsources.SelectedItems.Count == 0)
            {
                ClearDatasource();
                return;
            }

            // A Tag that is not a DataSourceDocument yields null, which LoadDatasource treats as
            // clearing.
            LoadDatasource(_dsources.SelectedItems[0].Tag as DataSourceDocument);
        }

        private void _dsources_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                PopupDataSourceMenu();
        }

        private void _closeBtn_Click(object sender, EventArgs e)
        {
            // Closes whichever form hosts this view.
            this.FindForm().Close();
        }

        private void _editDsource_Click(object sender, EventArgs e)
        {
            // The edit button is enabled only for a selected data source that is not Abacus.
            EditDataSourceDocument(_currDataSourceDocument);
        }

        private void _editIsource_Click(object sender, EventArgs e)
        {
            EditInformationSource(_currInformationSourceDocument);
        }

        private void _newIsource_Click(object sender, EventArgs e)
        {
            NewInfoSource();
        }

        private void _removeIsource_Click(object sender, EventArgs e)
        {
            // Acts on the current information source; a null does nothing.
            RemoveInfosource(_currInformationSourceDocument);
        }

        private void _newDsource_Click(object sender, EventArgs e)
        {
            NewDataSource();
        }

        private void _removeDsource_Click(object sender, EventArgs e)
        {
            // Removing the last data source removes its information source too, as handled in
            // RemoveDatasource.
            RemoveDatasource(_currDataSourceDocument);
        }
        #endregion

        #endregion

        private void _connInfoPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void InformationSourcesView_Paint(object sender, PaintEventArgs e)
        {
                CommonDrawingFunctions.DrawHorizontalVistaLine(e.Graphics, 4, Width - 6, _connInfoPanel.Bottom + 8);
                CommonDrawingFunctions.DrawHorizontalVistaLine(e.Graphics, 4, Width - 6, _dsources.Bottom + 8);

                // The list has no border of its own, so a border is drawn one pixel outside it;
                // with the list at (6,181) and size 538x130 the rectangle is (5,180,539,131).
                e.Graphics.DrawRectangle(CPens.GetPen(0f, ThemedColors.ControlBorder), this._dsources.Left - 1, this._dsources.Top - 1, this._dsources.Width + 1, this._dsources.Height + 1);

        }


    }
}
