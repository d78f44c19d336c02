/*
 * Builds the context menu of a button widget. When the document is editable, the constructor
 * creates Edit Action, Refresh and Edit Tooltip items. Their callbacks open modal views through
 * the environment's frame manager, or call the action directly, and write results back to the
 * document or its action. UpdateDataItem has to run before each display. It rebuilds the Settings
 * group, adds a Parameters group built from the current action, and syncs the lock and header
 * check states with the host.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Menus;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.InformationSharing.Common;
using LanveRel.IntelliAppServices.Views.EditActionView;
using LanveRel.InformationSharing.Views;

using Prism.Runtime.Common;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Controls;
using Prism.Libraries.QuestionComposition.Data;


namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class TextButtonMenu : ElementMenu
    {
        /// <summary>
        /// Name of the group that holds the items IntelliMenuCreator builds for the current action;
        /// UpdateDataItem removes and recreates it each time.
        /// </summary>
        protected const string GroupName_Parameters = "Action Parameters";

        /// <summary>
        /// These items stay null when the host is read-only, because the constructor creates them
        /// only for an editable host.
        /// </summary>
        PrismContextMenuItem _editAction;
        PrismContextMenuItem _editActionToltip;
        PrismContextMenuItem _refreshAction;
        
        public TextButtonMenu(TextButtonDocument host)
            : base(host, ElementMenuGroups.Settings)
        {
            if (!host.ReadOnly)
            {
                _editAction = new PrismContextMenuItem("Edit Action...", "IntelliApp_EditAction");
                _editAction.IsFirstInGroup = true;
                _editAction.ExecutionCallback = (o, e) =>
                {
                    var fm = host.GetEnvironment().FrameManager;
					// The current action is passed as the view's only argument. On OK the first
					// return value replaces it, and a value that is not an ActionBase becomes null
					// through the as cast.
					var r=fm.ShowFloatingModal(typeof(EditActionView), new object[] { host.Action});
                    if  (r.DialogResult==System.Windows.Forms.DialogResult.OK)
                    {
                        host.Action=r.ReturnValues[0] as ActionBase;
                    }
                };

                _refreshAction = new PrismContextMenuItem("Refresh", "IntelliApp_RefreshAction");
                _refreshAction.IsFirstInGroup = true;
                _refreshAction.ExecutionCallback = (o, e) =>
                {
                        host.Action.Refresh();
                };

                _editActionToltip = new PrismContextMenuItem("Edit Tooltip Text...", "EditTooltip");
                _editActionToltip.GetFromToolbarsManager = false;
                _editActionToltip.IsFirstInGroup = false;
                _editActionToltip.ExecutionCallback = new EventHandler(delegate(object sender, EventArgs e)
                {
                    // The dialog receives this args instance, and after OK the text is read back
                    // from args.Text rather than from ReturnValues.
                    var args=new LanveRel.InformationSharing.Views.MarkupEditorView.Args();
                    args.Text = host.Action.Tooltip;
                    args.FormCaption = "Set Tooltip Text";
                    args.FormSubCaption = "the tooltip will be displayed when the mouse is over the Button";
                    
                    var fm = host.GetEnvironment().FrameManager;
					var r=fm.ShowFloatingModal(typeof(MarkupEditorView), new object[] { args });
                    if (r.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        host.Action.Tooltip = args.Text;
                        host.IsDirty = true;
                    }
                });
            }
        }
        public void UpdateDataItem()
        {
            // Settings is removed before the checks below, so if the document, its root or its
            // action is missing, the menu is left with no Settings group.
            RemoveGroup(GroupName_Settings);
            TextButtonDocument d = _host as TextButtonDocument;
            if (d == null) return;
            var root = d.Root;
            if (root == null) return;
            if (d.Action == null) return;
			
			// Past the guards above the action is non-null, so both items end up enabled whenever
			// they exist.
			if (_editAction != null)
			{
				_editAction.Enabled = d.Action != null;
				_refreshAction.Enabled = d.Action != null;
			}

            Prism.Runtime.Common.Menus.VirtualGroup gs = AddGroup(GroupName_Settings);
            RemoveGroup(GroupName_Parameters);
			
			// The Parameters group is removed above and added back only when the creator returns
			// at least one item.
			var viewMenu = root.IntelliApp.IntelliMenuCreator.CreateMenuItems(d.Action);
            if (viewMenu != null && viewMenu.Count > 0)
            {
                var gp=AddGroup(GroupName_Parameters);
                gp.Items.Add(viewMenu);
            }
			
            SettingsGroup.Items.Add(_lockItem);
            SettingsGroup.Items.Add(_showHeaderItem);
            SettingsGroup.Items.Add(_editAction);
            SettingsGroup.Items.Add(_editActionToltip);
            SettingsGroup.Items.Add(_refreshAction);
			

            // Check states are copied from the host on every rebuild so they match the widget's
            // current lock and header settings.
            _lockItem.Checked = _host.IsLocked;
            _showHeaderItem.Checked = _host.IsCanvasHeaderEnabled;
        }

    }
}
