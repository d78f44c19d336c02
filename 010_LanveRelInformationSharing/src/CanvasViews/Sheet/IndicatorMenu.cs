/*
 * Builds the context menu for an indicator sheet element on top of ElementMenu's Settings and Data
 * groups, and adds an Actions group whose items mostly bind to toolbar commands by key string.
 * Read-only hosts get only the two clipboard copy actions. Editable hosts also get Preferences,
 * the Data Browser, Save to Repository and the inherited lock and header toggles.
 */
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;

using Prism.Runtime.AES.IntelliApp; // for CommandMenuItem only

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.iMenu;



namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    #region IndicatorMenu
    public class IndicatorMenu : ElementMenu
    {
        public IndicatorMenu(IndicatorDocument host) :
            base(host, ElementMenuGroups.Settings | ElementMenuGroups.Data)
        {
            // The Actions group goes to position 0 for read-only hosts and to position 2
            // otherwise.
            VirtualGroup actionsGroup = InsertGroup(host.ReadOnly ? 0 : 2, "Actions");

            if (!host.ReadOnly)
            {
                PrismContextMenuItem itm = new PrismContextMenuItem("Preferences", "EditIndicatorData");
                itm.GetFromToolbarsManager = true;
                itm.IsFirstInGroup = true;
                this.SettingsGroup.Items.Add(itm);
            }

            // Running insert index starting at 1, so the actions keep their listed order after the
            // group's first slot; a read-only host gets the two copy items at 1 and 2.
            int i = 1;

            if (!host.ReadOnly)
            {

                #region Data Browser
                PrismContextMenuItem item = new PrismContextMenuItem("Show the Data Browser...", "EditWidgetData");
                item.GetFromToolbarsManager = true;
                item.RefreshFromCommand = true;
                actionsGroup.Items.Insert(i++, item);
                #endregion
            }

            #region Copy Data to Clipboard
            PrismContextMenuItem mi = new PrismContextMenuItem("Copy Data-Behind", "Widget_CopyDataToClipboard");
            mi.GetFromToolbarsManager = true;
            mi.RefreshFromCommand = true;

            actionsGroup.Items.Insert(i++, mi);
            #endregion

            #region Copy Visual to Clipboard
            mi = new PrismContextMenuItem("Copy as Image", "Widget_CopyVisualToClipboard");
            mi.GetFromToolbarsManager = true;
            mi.RefreshFromCommand = true;
            actionsGroup.Items.Insert(i++, mi);
            #endregion

            if (!host.ReadOnly)
            {
                #region Save to Repository
                // Unlike the other items, this one wraps the host's context command object
                // directly instead of having the toolbars manager look it up by key.
                PrismContextMenuItem save = new CommandMenuItem("Save to Repository", "Saves the Indicator to Repository.", host.ContextCommands["Sheet_SaveWidgetToRepisitory"]);
                save.Image = ResourceExtractor.GetImage("save_to_repository.png");
                save.RefreshFromCommand = true;
                actionsGroup.Items.Insert(i++, save);
                #endregion

                // The inherited lock and header toggles go to positions 1 and 2 of the settings
                // group, after whatever already sits at index 0.
                SettingsGroup.Items.Insert(1, _lockItem);
                SettingsGroup.Items.Insert(2, _showHeaderItem);
            }
        }
    }
    #endregion
}
