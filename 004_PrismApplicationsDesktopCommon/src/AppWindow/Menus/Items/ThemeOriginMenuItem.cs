/*
 * Wraps a DotNetBar colour-picker drop-down as a dynamic menu item that sets the origin colour of
 * the theme on the currently contexted themed object. The constructor configures the drop-down,
 * seeds it with the recently used theme colour from settings, and hooks the popup,
 * selection-change and click events. Refresh enables the item only when a themed object is in
 * context and neither command handling nor the context is restricted, and it redraws the swatch
 * from that theme's origin. Picking or clicking runs the context's update-origin command with the
 * chosen colour and stores that colour as the recently used one.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items
{
 
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class ThemeOriginMenuItem : IDynamicItem, IDisposable
    {
        private IMenuManager _host;
        private ColorPickerDropDown _item;
        /// <exception cref="Prism.Runtime.Base.Exceptions.PrismNullArgumentException"> Host or item null</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public ThemeOriginMenuItem(IMenuManager host, BaseItem item)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(item, "item");
            // CheckType rejects anything that is not a ColorPickerDropDown, so the as-cast on the
            // next lines yields a non-null item.
            TypeErrorException.CheckType<ColorPickerDropDown>(item);
            _host = host;
            _item = item as ColorPickerDropDown;
            _item.GlobalItem = true;
            _item.AutoExpandOnClick = false;
            _item.DisplayStandardColors = false;
            _item.ImagePaddingHorizontal = 12;
            _item.ImagePaddingVertical = 0;
            // The same string serves as Key and as the command name that ItemExecuted creates.
            _item.Name = "IntelliTheme_UpdateOrigin";
            _item.SelectedColor = ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>(PrismEnvironmentType.Desktop, "RecentlyUsedSettings").RecentlyUsedThemeColor;
            // Default text and tooltip are filled in only when the caller left them empty.
            // CreateMenuItem already supplies the text, so in that case only the tooltip is set
            // here.
            if (item.Text.Length == 0)
            {
                item.Text = "Color Scheme";
            }
            if (item.Tooltip.Length == 0)
            {
                item.Tooltip = "Change the Widget's <b>Color scheme</b>";
            }
            _item.PopupOpen += BeforePopup;
            // Both selection change and click run ItemExecuted, so a plain click applies the
            // currently selected colour again.
            _item.SelectedColorChanged += ItemExecuted;
            _item.Click += ItemExecuted;
            _item.Image = CreateBitmap(_item.SelectedColor);
        }
        internal static ColorPickerDropDown CreateMenuItem(MenuTranslator host)
        {
            ColorPickerDropDown colorPickerDropDown = new ColorPickerDropDown("IntelliTheme_UpdateOrigin", "Color Scheme");
            // The instance is not stored. It stays reachable through the handlers it attached to
            // the returned drop-down.
            new ThemeOriginMenuItem(host, colorPickerDropDown);
            return colorPickerDropDown;
        }
        internal static Image CreateBitmap(Color color)
        {
            // Draws a 16×16 icon holding a colour bar that starts at y = 5, filled with the given
            // colour and outlined with the ControlDark pen. The caller owns the returned bitmap.
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                using (SolidBrush brush = new SolidBrush(color))
                {
                    graphics.FillRectangle(brush, 0, 5, 15, 8);
                }
                graphics.DrawRectangle(CPens.ControlDark, 0, 5, 15, 8);
            }
            return bitmap;
        }
        public string Key
        {
            get
            {
                return "IntelliTheme_UpdateOrigin";
            }
        }
        public BaseItem WrappedItem
        {
            get
            {
                return _item;
            }
        }
        public bool Enabled
        {
            get
            {
                // Reports false once Dispose has cleared _item. The setter ignores writes in that
                // state.
                return _item != null && _item.Enabled;
            }
            set
            {
                if (_item == null)
                {
                    return;
                }
                _item.Enabled = value;
            }
        }
        public void Refresh()
        {
            IThemed themed = null;
            if (_host != null && _host.Environment != null)
            {
                themed = _host.Environment.IntelliContext.ContextedThemed;
            }
            // Enabled requires all three conditions: a themed object in context, command handlers
            // not all disabled, and a context that is not restricted.
            Enabled = (themed != null) && !_host.Environment.CommandManager.AllHandlersDisabled && !_host.Environment.IntelliContext.IsRestrictedContext;
            if (themed != null)
            {
                // The swatch follows the contexted theme's origin, not the colour last picked in
                // the drop-down.
                _item.Image = CreateBitmap(themed.Theme.Origin);
            }
        }
        #region Event Handlers
        private void BeforePopup(object sender, PopupOpenEventArgs e)
        {
            // Only a MenuTranslator host carries a recently-used colour list. With any other host
            // the popup opens unchanged.
            if (_host is MenuTranslator)
            {
                (_host as MenuTranslator).RecentlyUsedColors.UpdateColors(_item);
            }
        }
        private void ItemExecuted(object sender, EventArgs e)
        {
            if (_host == null || _host.Environment == null)
            {
                return;
            }
            // The themed context is looked up again on every execution rather than taken from
            // Refresh, so the colour goes to whichever themed object is currently contexted.
            IThemed themed = _host.Environment.IntelliContext.ContextedThemed;
            if (themed == null)
            {
                return;
            }
            // The swatch is redrawn before the command runs, so it shows the picked colour.
            _item.Image = CreateBitmap(_item.SelectedColor);
            // A new command is created from the themed object's context on each execution and
            // receives the selected colour.
            UpdateThemeOriginCommand command = ((IContext)themed).CreateContextCommand("IntelliTheme_UpdateOrigin") as UpdateThemeOriginCommand;
            command.Execute(_item.SelectedColor);
            // Saving the colour makes the next constructed item start with it as SelectedColor.
            ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>(PrismEnvironmentType.Desktop, "RecentlyUsedSettings").RecentlyUsedThemeColor = _item.SelectedColor;
        }
        /// <inheritDoc></inheritDoc>
        public void Dispose()
        {
            // Removes all three subscriptions made in the constructor before disposing the
            // drop-down. _item is null afterwards, which Enabled relies on.
            _item.PopupOpen -= BeforePopup;
            _item.SelectedColorChanged -= ItemExecuted;
            _item.Click -= ItemExecuted;
            _item.Dispose();

            _item = null;
        }
        #endregion
    }
}
