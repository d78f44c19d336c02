/*
 * Builds the context menu of a text search widget, created with both a Settings group and a Data
 * group. For a read-only document the constructor returns at once, so no items are added here and
 * _searchType stays null. For an editable document it adds Rename, Edit Tooltip and Show Find
 * Button items, plus a search type submenu whose choice is written to the document. UpdateItems
 * shows the Data group's items only while the document has a data source, then marks the current
 * search type.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSharing.Commands;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Views;

using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class TextSearchMenu : ElementMenu
    {
        TextSearchTypesMenu _searchType;
        PrismContextMenuItem _rename;
        PrismContextMenuItem _editToltip;

        public TextSearchMenu(TextSearchDocument host)
            : base(host, ElementMenuGroups.Settings|ElementMenuGroups.Data)
        {
            if (host.ReadOnly)
                return;


            // This item has no callback here; it is filled in through the toolbars manager using
            // its key.
            PrismContextMenuItem _widgetShowFind = new PrismContextMenuItem("Show Find Button", "TS_ShowFindButton");
            _widgetShowFind.GetFromToolbarsManager = true;
            _widgetShowFind.IsFirstInGroup = true;


            _rename = new PrismContextMenuItem("Rename...", "RenameWidget");
            _rename.IsFirstInGroup = true;
            _rename.ExecutionCallback = (o, e) =>
            {
                // The current title is passed in; on OK the first return value is given to the
                // document's Document_Rename command.
                RenameViewArgs args = new RenameViewArgs(host.Title, "Change widget title", "Rename Widget", null);

                var fm = host.GetEnvironment().FrameManager;

				var r=fm.ShowFloatingModal(typeof(RenameView), new object[]{ args });
                if (r.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // The command comes from the document by name and is run with the new title as
                    // its argument.
                    Prism.Runtime.AES.Commands.RenameDocumentCommand comm = host.CreateContextCommand("Document_Rename") as Prism.Runtime.AES.Commands.RenameDocumentCommand;
                    comm.Execute((string)r.ReturnValues[0]);
                }
            };

            _editToltip = new PrismContextMenuItem("Edit Tooltip Text...", "EditTooltip");
            _editToltip.GetFromToolbarsManager = false;
            _editToltip.IsFirstInGroup = false;
            _editToltip.ExecutionCallback = new EventHandler(delegate(object sender, EventArgs e)
            {
                 // The dialog receives this args instance, and after OK the text is read back from
                 // args.Text rather than from ReturnValues.
                 LanveRel.InformationSharing.Views.MarkupEditorView.Args args = new LanveRel.InformationSharing.Views.MarkupEditorView.Args();
                 args.Text = host.Tooltip;
                 args.FormCaption = "Set Tooltip Text";
                 args.FormSubCaption = "the tooltip will be displayed over the [i] item";
                 
                var fm = host.GetEnvironment().FrameManager;
				var r=fm.ShowFloatingModal(typeof(MarkupEditorView), new object[] { args });
                if (r.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    host.Tooltip= args.Text;
                    // The document is marked changed once the new tooltip is stored.
                    host.IsDirty = true;
                }   
            });

            SettingsGroup.Items.Add(_lockItem);
            SettingsGroup.Items.Add(_showHeaderItem);
            SettingsGroup.Items.Add(_rename);
            SettingsGroup.Items.Add(_editToltip);
            SettingsGroup.Items.Add(_widgetShowFind);

			
            // The submenu calls HandleSearchTypeChanged with the chosen type.
            _searchType = new TextSearchTypesMenu(HandleSearchTypeChanged);
            SettingsGroup.Items.Add(_searchType);
        }

        

        /// <summary>
        /// Writes the chosen search type straight to the host document.
        /// </summary>
        void HandleSearchTypeChanged( TextSearchType t)
        {
            (_host as TextSearchDocument).SearchType = t;
        }
        public override void UpdateItems()
        {
            base.UpdateItems();
            // Data items are visible only while a data source document is set; otherwise every
            // item in the group is hidden.
            if ((_host as TextSearchDocument).DataSourceDocument != null)
            {
                if (!DataGroup.Items.IsEmpty)
                {
                    foreach (PrismContextMenuItem i in DataGroup.Items)
                    {
                        i.Visible = true;
                    }
                }
            }
            else
            {
                if (!DataGroup.Items.IsEmpty)
                {
                    foreach (PrismContextMenuItem i in DataGroup.Items)
                    {
                        i.Visible = false;
                    }
                }
            }

            UpdateSearchTypeItems();
        }


        internal void UpdateSearchTypeItems()
        {
            // _searchType is null when the host was read-only at construction, so the sync is
            // skipped then.
            if (_searchType == null || _host == null)
            {
                return;
            }

            // Marks the document's current search type in the submenu, then enables the submenu.
            _searchType.UpdateItems((_host as TextSearchDocument).SearchType);
            _searchType.Enabled = true;
        }
    }

}
