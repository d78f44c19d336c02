/*
 * Presents a tree of shortcut actions inside the host DataView's data explorer. It has up to three
 * sections: one for the data source currently chosen in the host's combo, a Data Management
 * section with new and manage entries, and a list of recently used data sources. ShowPanel
 * rebuilds the first and last sections on every call, and on the first call also attaches the tree
 * to the host's DataExplorer and hides the search box; HidePanel reverses that. Single left clicks
 * on item nodes call back into the host to connect to or activate a data source, or open external
 * tools. A change to the shared settings list refreshes the recent section only while the panel is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Drawing;
using Prism.Libraries.QuestionComposition;
using Prism.Runtime.Base.Branding;

using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing.Resources;

namespace LanveRel.InformationSharing.Views.MetaDataView
{
    #region EmptyExplorerPanel

    /// <summary>
    /// Custom tree used as a menu: every row is either an orange section title or a clickable item,
    /// and no row can be selected or dragged.
    /// </summary>
    public class EmptyExplorerPanel : CustomTree
    {
        #region Construction

        /// <summary>
        /// Only the Data Management section is attached to the tree here. The selected-source and
        /// recent titles are built now but inserted later by UpdateCurrentDatasourceItem and
        /// ReloadRecentlyUsed, which ShowPanel calls.
        /// </summary>
        internal EmptyExplorerPanel(DataView host)
        {
            _host = host;
            // Selection, drag and drop are switched off so rows behave purely as click targets.
            SelectionType = CustomTreeSelectionTypes.Disabled;
            AllowDragOut = false;
            AllowDrop = false;
            ShowDragIndication = false;
            DisableHorizontalScrolling = true;
            HorizontalNodeMargin = 2;
            DrawBorder = false;
            RowHeight = 22;

            // DataView.Settings is reached through the type, so it is static; Dispose removes this
            // handler so the settings event stops referencing the panel.
            DataView.Settings.RecentlyUsedDatasourcesChanged += new EventHandler(Settings_RecentlyUsedDatasourcesChanged);


            // TreeSmallIconImplementation for all title nodes
            _titlesimp = new TreeSmallIconImplementation();
            // Template for section titles: header font, no hover or selection highlight, no
            // expansion arrow. Nodes receive clones of it, never the template itself.
            _titlesimp.Font = DrawingConstants.DefaultHeaderFont;
            _titlesimp.HighlightWhenMouseOverEntireRow = false;
            _titlesimp.MouseOverHighlightType = NodeHighlightType.None;
            _titlesimp.SelectedStateHighlightType = NodeHighlightType.None;
            _titlesimp.ShowExpansionIndicator = false;
            _titlesimp.ForeColor = Color.FromArgb(255, 102, 0);

            // TreeSmallIconImplementation for each node that's a clickable menu item
            _itemimp = new TreeSmallIconImplementation();
            // Template for clickable rows: the whole row gets a gradient on hover and a hand
            // cursor.
            _itemimp.Font = DrawingConstants.DefaultFont;
            _itemimp.HighlightWhenMouseOverEntireRow = true;
            _itemimp.MouseOverHighlightType = NodeHighlightType.GradientBackground;
            _itemimp.SelectedStateHighlightType = NodeHighlightType.None;
            _itemimp.ForeColor = Color.Black;
            _itemimp.ShowExpansionIndicator = false;
            _itemimp.ShowHandCursor = true;



            // Setup tree

            // 1) Recently Used datasources
            _recentlyUsedTitle = new CustomTreeNode("Recently Used Data Sources");
            // Each node gets its own clone, so the AfterPaint and MouseUp handlers are attached
            // per node.
            _recentlyUsedTitle.Implementation = _titlesimp.Clone() as ICustomTreeNodeImplementation;
            _recentlyUsedTitle.Implementation.AfterPaint += new PaintEventHandler(TitleImplementation_AfterPaint);

            // 2) Selected Datasource
            _selectedDatasourceTitle = new CustomTreeNode("Selected Data source");
            _selectedDatasourceTitle.Implementation = _titlesimp.Clone() as ICustomTreeNodeImplementation;
            _selectedDatasourceTitle.Implementation.AfterPaint += new PaintEventHandler(TitleImplementation_AfterPaint);

            // connect to current node
            _connectToCurrent = new CustomTreeNode(string.Empty);
            // The caption starts empty and is set to "Connect to <title>" by
            // UpdateCurrentDatasourceItem.
            _connectToCurrent.Implementation = _itemimp.Clone() as ICustomTreeNodeImplementation;
            _connectToCurrent.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("arrow_small.png");
            _connectToCurrent.Implementation.MouseUp += new MouseEventHandler((sender, e) =>
            {
                // Each item reacts only to a single left click; right clicks and double clicks are
                // ignored.
                if (e.Button != MouseButtons.Left || e.Clicks != 1)
                    return;

                _host.ConnectToDatasource(_host.DataSourceCombo.CurrentDataSourceDocument);
            });

            // edit current (abacus only)
            _editSelectedRenneTia = new CustomTreeNode(BrandStringFormatter.Convert(new string[] { DataSourceCombo_Resources.EditCloud, Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia }));
            // Not placed in any section here; UpdateCurrentDatasourceItem inserts it only while
            // the current data source IsAbacus.
            _editSelectedRenneTia.Implementation = _itemimp.Clone() as ICustomTreeNodeImplementation;
            _editSelectedRenneTia.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("arrow_small.png");
            _editSelectedRenneTia.Implementation.MouseUp += new MouseEventHandler((sender, e) =>
            {
                if (e.Button != MouseButtons.Left || e.Clicks != 1)
                    return;

                // Reads the current document's AbacusData.Cloud, so it relies on the node being
                // shown only while a current Abacus source exists.
                AbacusTools.OpenElasiCube(LanveRel.InformationSourceManager.Abacus.Service.GetCloudUri(_host.DataSourceCombo.CurrentDataSourceDocument.AbacusData.Cloud).CloudUriString);
            });

            _selectedDatasourceTitle.Nodes.Add(_connectToCurrent);
            // The separator closes the section; the edit node is inserted at index 1, between the
            // connect row and this separator.
            _selectedDatasourceTitle.Nodes.Add(TreeSmallIconImplementation.GetSeperatorItem());

            // 4) Actions
            _actionsTitle = new CustomTreeNode("Data Management");
            _actionsTitle.Implementation = _titlesimp.Clone() as ICustomTreeNodeImplementation;
            _actionsTitle.Implementation.AfterPaint += new PaintEventHandler(TitleImplementation_AfterPaint);

            // a) new
            _newDatasource = new CustomTreeNode(DataSourceCombo_Resources.NewDataSource);
            _newDatasource.Implementation = _itemimp.Clone() as ICustomTreeNodeImplementation;
            _newDatasource.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("arrow_small.png");
            _newDatasource.Implementation.MouseUp += new MouseEventHandler((sender, e) =>
            {
                if (e.Button != MouseButtons.Left || e.Clicks != 1)
                    return;

                // Sends the "ISW_CreateInfosource" message with no arguments and a completion
                // callback that does nothing.
                Messenger.Instance.ExecuteMessage("ISW_CreateInfosource", new CommandExecuteFinishedDelegate((source, eargs) =>
                {
                }), new object[0]);

            });

            // b) manage
            _manageDatasources = new CustomTreeNode(BrandStringFormatter.Convert(new string[] { DataSourceCombo_Resources.ManageRenneTias, Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetias }));
            _manageDatasources.Implementation = _itemimp.Clone() as ICustomTreeNodeImplementation;
            _manageDatasources.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("arrow_small.png");
            _manageDatasources.Implementation.MouseUp += new MouseEventHandler((sender, e) =>
            {
                if (e.Button != MouseButtons.Left || e.Clicks != 1)
                    return;

                AbacusTools.OpenElasiCubeManager();
            });


            _actionsTitle.Nodes.Add(_newDatasource);
            _actionsTitle.Nodes.Add(_manageDatasources);
            _actionsTitle.Nodes.Add(TreeSmallIconImplementation.GetSeperatorItem());


            // 9) Add all to rootNode
            Nodes.Add(_actionsTitle);
            // This section is never removed later, so Nodes always has at least one entry;
            // UpdateCurrentDatasourceItem relies on that when it reads Nodes[0].
            _actionsTitle.Expand();
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// True while ShowPanel has attached the panel to the DataExplorer; this is separate from
        /// Control.Visible.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
        }

        #endregion Properties

        #region Private methods

        /// <summary>
        /// Builds one recent-list row tagged with its document. For an Abacus source the caption
        /// gets the lower-cased server name, for example "Sales (srv01)". Otherwise it gets the
        /// parent title only when that differs ignoring case: "Sales" under "SALES" stays "Sales",
        /// while under "Finance" it becomes "Sales (Finance)".
        /// </summary>
        private CustomTreeNode CreateRecentlyUsedDatasourceNode(DataSourceDocument dsdoc)
        {
            string title = dsdoc.Title;
            if (dsdoc.IsAbacus)
                title = dsdoc.Title + " (" + dsdoc.Parent.Server.ToLower() + ")";
            else if (!dsdoc.Title.Equals(dsdoc.Parent.Title, StringComparison.OrdinalIgnoreCase))
                title = dsdoc.Title + " (" + dsdoc.Parent.Title + ")";

            CustomTreeNode ret = new CustomTreeNode(title);
            ret.Tag = dsdoc;
            ret.Implementation = _itemimp.Clone() as ICustomTreeNodeImplementation;
            ret.Image = ISImages.GetDataSourceImageSmall(dsdoc);
            ret.Implementation.MouseUp += new MouseEventHandler((sender, e) =>
            {
                if (e.Button != MouseButtons.Left || e.Clicks != 1)
                    return;
                if (dsdoc == null)
                    return;

                // An already connected source is only activated; otherwise the host opens a
                // connection first.
                if (dsdoc.IsConnected)
                   _host.ActivateDataSource(dsdoc);
                else
                    _host.ConnectToDatasource(dsdoc);
            });

            return ret;
        }

        /// <summary>
        /// Rebuilds the recent section from the settings list and prunes the settings list as it
        /// goes. Example: list [A, B, C] where B no longer resolves and the current source is D. B
        /// is removed from the settings, rows A and C are added, then D is inserted on top, giving
        /// D, A, C.
        /// </summary>
        private void ReloadRecentlyUsed()
        {
            DataViewSettings settings = DataView.Settings;

            // remove List!
            _recentlyUsedTitle.Nodes.Clear();
            // Detaching and later re-adding puts the section after the others, and leaves it out
            // when it ends up empty.
            Nodes.Remove(_recentlyUsedTitle);

            InformationSourceManagerDocument mdoc = InformationSourceManagerDocument.GetManager();
            int i = 0;

            DataSourceDocument datasource = _host.DataSourceCombo.CurrentDataSourceDocument;
            bool insertDatasourceIfNotExistent = (datasource != null);

            while (i < settings.RecentlyUsedDatasources.Count)
            {
                // i advances only when an entry is kept, because RemoveAt shifts the next entry
                // into slot i.
                DataSourceDocument doc = mdoc.GetDataSource(settings.RecentlyUsedDatasources[i]);

                if (doc == null)
                {
                    // remove list items if the datasource is no longer available
                    settings.RecentlyUsedDatasources.RemoveAt(i);
                }
                else
                {
                    // check existent
                    if (datasource != null && datasource == doc)
                        insertDatasourceIfNotExistent = false;

                    _recentlyUsedTitle.Nodes.Add(CreateRecentlyUsedDatasourceNode(doc));

                    i++;
                }
            }

            // The current data source always appears in the section, at the top, even when the
            // settings list does not contain it.
            if (insertDatasourceIfNotExistent)
                _recentlyUsedTitle.Nodes.Insert(0, CreateRecentlyUsedDatasourceNode(datasource));

            if (_recentlyUsedTitle.HasNodes)
                Nodes.Add(_recentlyUsedTitle);

            _recentlyUsedTitle.Expand();
        }

        /// <summary>
        /// Syncs the selected-source section with the combo's current document. When a document is
        /// current, the section is shown at the top with an updated caption. Otherwise the section
        /// is taken out.
        /// </summary>
        private void UpdateCurrentDatasourceItem()
        {
            // Removing first keeps the edit node from being inserted twice on repeated calls.
            if (_selectedDatasourceTitle.Nodes.Contains(_editSelectedRenneTia))
                _selectedDatasourceTitle.Nodes.Remove(_editSelectedRenneTia);

            if (_host.DataSourceCombo.CurrentDataSourceDocument != null)
            {
                if (_host.DataSourceCombo.CurrentDataSourceDocument.IsAbacus)
                    _selectedDatasourceTitle.Nodes.Insert(1, _editSelectedRenneTia);

                _connectToCurrent.Caption = "Connect to " + _host.DataSourceCombo.CurrentDataSourceDocument.Title;

                // Inserts the section only when it is not already first, so repeated ShowPanel
                // calls do not duplicate it.
                if (Nodes[0] != _selectedDatasourceTitle)
                    Nodes.Insert(0, _selectedDatasourceTitle);

                _selectedDatasourceTitle.Expand();
            }
            else
            {
                // remove item, if one is added
                if (Nodes[0] == _selectedDatasourceTitle)
                    Nodes[0].Remove();
            }
        }

        #endregion Private methods

        #region Framework Methods

        /// <summary>
        /// Can be called while already visible: the contents are refreshed each time, but the
        /// control is attached only once.
        /// </summary>
        internal void ShowPanel()
        {
            // Re-enters on the UI thread, because the tree and the host controls may only be
            // touched there.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ShowPanel));
                return;
            }

            // Batches both rebuilds between BeginUpdate and EndUpdate.
            BeginUpdate();
            UpdateCurrentDatasourceItem();
            ReloadRecentlyUsed();
            EndUpdate();

            if (_isVisible)
                return;

            _isVisible = true;
            _host.DataExplorer.Controls.Add(this);
            // Inset 4 px on each side, so a 300×200 explorer yields a 292×192 panel at (4, 4).
            this.SetBounds(4, 4, _host.DataExplorer.Width - 8, _host.DataExplorer.Height - 8);
            _host.SearchBox.Visible = false;
            BringToFront();
            Visible = true;
        }

        /// <summary>
        /// Returns early when not shown, so extra calls do nothing; otherwise it detaches from the
        /// explorer and restores the search box.
        /// </summary>
        internal void HidePanel()
        {
            if (!_isVisible)
                return;

            if (InvokeRequired)
            {
                Invoke(new NullHandler(HidePanel));
                return;
            }

            _isVisible = false;

            _host.DataExplorer.Controls.Remove(this);
            _host.SearchBox.Visible = true;
            Visible = false;
        }

        #endregion Framework Methods

        #region Overrides

        /// <summary>
        /// Detaches from the static settings event so later list changes no longer reach a disposed
        /// panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                DataView.Settings.RecentlyUsedDatasourcesChanged -= new EventHandler(Settings_RecentlyUsedDatasourcesChanged);
                if (_recentlyUsedTitle != null)
                {
                    _recentlyUsedTitle.Implementation.AfterPaint -= new PaintEventHandler(TitleImplementation_AfterPaint);
                    _recentlyUsedTitle = null;
                }
            }
        }

        #endregion Overrides

        #region EventhandlersS

        /// <summary>
        /// While hidden the reload is skipped, since ShowPanel rebuilds the list anyway.
        /// </summary>
        void Settings_RecentlyUsedDatasourcesChanged(object sender, EventArgs e)
        {
            if (!IsVisible)
                return;
            ReloadRecentlyUsed();
        }

        /// <summary>
        /// Draws a 1 px horizontal gradient rule under each section title, fading from the
        /// tooltip-header colour to transparent.
        /// </summary>
        private void TitleImplementation_AfterPaint(object sender, PaintEventArgs e)
        {
            TreeSmallIconImplementation impl = sender as TreeSmallIconImplementation;

            // The rule starts 4 px right of the node and ends 12 px short of the client width. For
            // Owner.X 10 and width 300 it runs from x 14 to x 288.
            Rectangle rect = new Rectangle(impl.Owner.X + 4, 0,
                CustomClientSize.Width - impl.Owner.X - 16, 1);

            using (LinearGradientBrush brush = new LinearGradientBrush(rect,
                Color.FromArgb(200, CColors.TooltipHeader),
                Color.Transparent, LinearGradientMode.Horizontal))
            using (Pen p = new Pen(brush, 0.0f))
                e.Graphics.DrawLine(p, rect.X, RowHeight - 1, rect.Right, RowHeight - 1);
        }

        #endregion EventhandlersS

        // members
        private bool _isVisible;
        private DataView _host;
        CustomTreeNode _editSelectedRenneTia, _selectedDatasourceTitle,
            _actionsTitle, _recentlyUsedTitle,
            _connectToCurrent, _newDatasource, _manageDatasources;

        TreeSmallIconImplementation _titlesimp, _itemimp;
    }

    #endregion EmptyExplorerPanel
}
