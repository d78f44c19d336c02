/*
 * Two concrete color selectors that bind ColorSelectorBaseItem to a command key and remember the
 * last applied color in the studio's recently used settings. Each constructor seeds the picker and
 * its icon from the stored color. Each override writes the applied color back after the command
 * runs.
 */
using System.Drawing;
using System.Reflection;
using DevComponents.DotNetBar;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FontColorItem : ColorSelectorBaseItem{
        public FontColorItem(IMenuManager host, BaseItem item) : base(host, item, "ChangeFontColor") {
            // The color is set before CreateBitmap, so the icon strip shows the remembered font
            // color from the start.
            _item.SelectedColor = ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>(PrismEnvironmentType.Studio, "RecentlyUsedSettings").RecentlyUsedFontColor;
            _item.Image = CreateBitmap(_item);
        }

        protected override void OnSelectedColorChanged(Color appliedColor) {
            // Stores _item.SelectedColor, which equals appliedColor because ItemExecuted passes
            // that same value.
            ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>(PrismEnvironmentType.Studio, "RecentlyUsedSettings").RecentlyUsedFontColor = _item.SelectedColor; 
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BorderColorItem : ColorSelectorBaseItem {
        public BorderColorItem(IMenuManager host, BaseItem item) : base(host, item, "IntelliTheme_SetBorderColor") {
            _item.SelectedColor = ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>(PrismEnvironmentType.Studio, "RecentlyUsedSettings").RecentlyUsedBorderColor;
            _item.Image = CreateBitmap(_item);
        }

        protected override void OnSelectedColorChanged(Color appliedColor)
        {
            ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>(PrismEnvironmentType.Studio, "RecentlyUsedSettings").RecentlyUsedBorderColor = _item.SelectedColor; 
        }
    }
}
