/*
 * Keeps a back-color selector menu item in step with the remembered back color in the Viz
 * "RecentlyUsedSettings". The constructor passes the "ChangeBackColor" key to the base class,
 * restores the last color into the item and then builds its image, and each later selection change
 * stores the color back.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items
{
    /// <summary>
    /// Back color selection item
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BackColorItem : ColorSelectorBaseItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="host"></param>
        /// <param name="item"></param>
        public BackColorItem(IMenuManager host, BaseItem item)
            : base(host, item, "ChangeBackColor")
        {
            _item.SelectedColor = ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>(PrismEnvironmentType.Viz, "RecentlyUsedSettings").RecentlyUsedBackColor;
            _item.Image = CreateBitmap(_item);
        }

        /// <summary>
        /// Handles the selected color changed event
        /// </summary>
        /// <param name="appliedColor"></param>
        protected override void OnSelectedColorChanged(Color appliedColor)
        {
            // Writes the item's SelectedColor, not the appliedColor argument, into the same
            // settings entry the constructor reads when it seeds a new item.
            ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>(PrismEnvironmentType.Viz, "RecentlyUsedSettings").RecentlyUsedBackColor = _item.SelectedColor;
        }
    }
}
