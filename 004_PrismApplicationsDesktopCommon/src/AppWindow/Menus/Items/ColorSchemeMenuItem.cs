/*
 * Builds a popup of color-scheme choices under an existing ButtonItem and keeps their check marks
 * in step with the studio window setting. Each sub-item carries its command key as its name and an
 * integer scheme value in its Tag. Clicking a sub-item sends its command key through the Messenger
 * to the host environment. Both clicking and opening the popup re-run the check pass, which
 * compares each Tag with the current ColorScheme setting.
 */
using System;
using System.Reflection;
using DevComponents.DotNetBar;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items {
    /// <summary>
    /// A popup menu item that displays the different color schemes available in the application.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ColorSchemeMenuItem : IDynamicItem, IDisposable {
        private IMenuManager _host;
        private ButtonItem _item;

        public ColorSchemeMenuItem(IMenuManager host, BaseItem item) {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(item, "item");
            TypeErrorException.CheckType<ButtonItem>(item);
            _host = host;
            _item = item as ButtonItem;

            _item.SubItems.Add(CreateMenuItem("Blue", "App_SetBlueScheme", 1));
            _item.SubItems.Add(CreateMenuItem("Black", "App_SetBlackScheme", 0));
            _item.SubItems.Add(CreateMenuItem("Silver", "App_SetSilverScheme", 3));

            _item.PopupOpen += BeforePopup;
        }


        /// <summary>
        /// Checks exactly the sub-items whose Tag equals the current setting; for example, a
        /// setting that casts to 3 checks only Silver. Every sub-item must hold an int Tag, which
        /// is true because all of them come from CreateMenuItem.
        /// </summary>
        private void UpdateCheckState() {
            if (_item == null) return;

            int scheme = (int)Settings__StudioWindow.Instance.ColorScheme;
            for (int i = 0; i < _item.SubItems.Count; i++) {
                int schemeVal = (int)_item.SubItems[i].Tag;
                (_item.SubItems[i] as ButtonItem).Checked = scheme == schemeVal;
            }
        }

        private ButtonItem CreateMenuItem(string text, string commandKey, int schemeVal) {
            ButtonItem item = new ButtonItem(commandKey, text);
            // Keeps the popup open after a click, so the check marks updated by SchemeItemClick
            // stay visible.
            item.AutoCollapseOnClick = false;
            item.Tag = schemeVal;
            item.Click += SchemeItemClick;

            return item;
        }

        #region IDynamicItem Members

        /// <summary>
        ///     The name/identifier of this menu item
        /// </summary>
        public string Key {
            get { return "SetScheme"; }
        }

        /// <summary>
        ///     The actual WinForm item that is rendered in the screen.
        /// </summary>
        public BaseItem WrappedItem {
            get {
                return _item;
            }
        }

        /// <summary>
        ///     Gets and sets if this item is enabled or disabled.
        /// </summary>
        public bool Enabled {
            get { return _item != null && _item.Enabled; }
            set {
                if (_item == null) return;
                _item.Enabled = value;
            }
        }

        /// <summary>
        ///     Is called everytime the menu associated to this DynamicItem is updated.
        /// </summary>
        public void Refresh() {
            // Disabled when there is no host or environment, or while the environment's waiting
            // handler is installed.
            Enabled = !(_host == null || _host.Environment == null || _host.Environment.WaitingHandler.Installed);
        }

        public void Dispose() {
            _item.PopupOpen -= BeforePopup;
            _item.Dispose();
            _item = null;
        }

        #endregion


        #region Event Handlers

        private void BeforePopup(object sender, PopupOpenEventArgs e) {
            UpdateCheckState();
        }

        private void SchemeItemClick(object sender, EventArgs e) {
            // The name is the command key passed to the ButtonItem constructor in CreateMenuItem,
            // such as App_SetBlueScheme.
            string key = ((sender as ButtonItem).Name);

            Messenger.Instance.ExecuteMessage(
                Messenger.Instance.GetMessageParameters(key),
                _host.Environment
            );

            // Re-reads the setting after the command runs, so the check mark moves to the chosen
            // scheme.
            UpdateCheckState();
        }

        #endregion
    }
}
