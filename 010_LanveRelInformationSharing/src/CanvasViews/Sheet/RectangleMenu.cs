/*
 * Builds a rectangle's context menu with only the Settings group, adding the inherited lock and
 * header toggles when the host is editable.
 */
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    #region RectangleMenu
    public class RectangleMenu : ElementMenu
    {
        public RectangleMenu(Documents.RectangleDocument host)
            : base(host, ElementMenuGroups.Settings)
        {
            if (!host.ReadOnly)
            {
                this.SettingsGroup.Items.Add(_lockItem);
                this.SettingsGroup.Items.Add(_showHeaderItem);
            }
        }
    }
    #endregion
}
