/*
 * Context menu for a rich-text element document, adding the lock and show-header items to the
 * settings group only when the document is editable.
 */
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class RTBMenu : ElementMenu
    {
        public RTBMenu(RTBElementDocument  host)
            : base(host, ElementMenuGroups.Settings)
        {
            if (!((Document)host).ReadOnly)
            {
                SettingsGroup.Items.Add(_lockItem);
                SettingsGroup.Items.Add(_showHeaderItem);
            }
        }


    }
}
