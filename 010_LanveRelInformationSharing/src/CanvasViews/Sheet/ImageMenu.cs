/*
 * Builds the context menu for an image widget on top of ElementMenu with no predefined groups.
 * Only when the document is editable does it add a settings group with ordering, load image,
 * reload image and tooltip editing entries, plus the base class's lock and show-header items. For
 * a read-only document the menu gets no items of its own. The tooltip entry runs its own callback,
 * which edits the document's markup in a modal editor.
 */
using System.Windows.Forms;


using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;


using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Commands;


using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.SIGrid;
using LanveRel.InformationSharing.Views;

using LanveRel.InformationSharing.CanvasViews;

using LanveRel.InformationSharing.CanvasViews.Sheet.Image;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class ImageMenu : ElementMenu
    {
        public ImageMenu(ImageDocument host)
            : base(host, ElementMenuGroups.None)
        {
            // For read-only documents this whole block is skipped.
            if (!host.ReadOnly)
            {
                VirtualGroup wgMenu = AddGroup(GroupName_Settings);

                PrismContextMenuItem orderMenu = new PrismContextMenuItem("Ordering", "menu:Element_Ordering_Menu");
                // Items flagged GetFromToolbarsManager are tied to the key given as the second
                // constructor argument; the tooltip item sets it to false and supplies its own
                // callback.
                orderMenu.GetFromToolbarsManager = true;

                PrismContextMenuItem loadMenu = new PrismContextMenuItem("Load Image", "IMG_LoadImage");
                loadMenu.GetFromToolbarsManager = true;
                // IsFirstInGroup marks where a new section of the group begins, here before the
                // load entry and the tooltip entry.
                loadMenu.IsFirstInGroup = true;

                PrismContextMenuItem reloadMenu = new PrismContextMenuItem("Reload Image", "IMG_ReloadImage");
                reloadMenu.GetFromToolbarsManager = true;

                PrismContextMenuItem tooltipMenu = new PrismContextMenuItem("Edit Tooltip Text...", "EditTooltip");
                tooltipMenu.GetFromToolbarsManager = false;
                tooltipMenu.IsFirstInGroup = true;
                // The editor opens prefilled with the current markup. Only an OK result writes the
                // edited text back through SetTooltipMarkup; cancelling leaves the markup
                // unchanged.
                tooltipMenu.ExecutionCallback = (sender, e) =>
                {
                    MarkupEditorView.Args args = new MarkupEditorView.Args();
                    args.Text = host.TooltipMarkup;
                    args.FormCaption = "Set Tooltip Text";
                    args.FormSubCaption = "the tooltip will be displayed when the mouse is over the image";

                    if (host.GetEnvironment().FrameManager.ShowFloatingModal(typeof(MarkupEditorView), args).DialogResult == DialogResult.OK)
                    {
                        host.SetTooltipMarkup(args.Text, true);
                    }
                };

                wgMenu.Items.Add(orderMenu);
                wgMenu.Items.Add(loadMenu);
                wgMenu.Items.Add(reloadMenu);
                wgMenu.Items.Add(tooltipMenu);
                // _lockItem and _showHeaderItem come from the ElementMenu base and are appended
                // after this menu's own items.
                wgMenu.Items.Add(_lockItem);
                wgMenu.Items.Add(_showHeaderItem);
            }

        }





    }
}
