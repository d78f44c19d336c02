/*
 * Base for color-picker menu items that apply a chosen color to the active document through a
 * ChangeColorCommand looked up by key. The constructor configures a ColorPickerDropDown and adds a
 * screen-sampling item. Clicking the dropdown, choosing Transparent or sampling with the
 * eyedropper each end in ItemExecuted. ItemExecuted redraws the icon, executes the document's
 * command, records the color and calls the subclass hook. Refresh works the other way: it enables
 * the item from the command's state and, when asked, pulls the command's color back into the
 * picker.
 */
using System;
using System.Drawing;
using System.Reflection;
using DevComponents.DotNetBar;
using LanveRel.InformationSharing.Tools;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using Prism.Dravovex.Controls;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items {
    /// <summary>
    /// Subclasses supply the command key and react to applied colors through
    /// OnSelectedColorChanged.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class ColorSelectorBaseItem : IDynamicItem, IDisposable {
        /// <summary>
        /// Top-left corner of the 16x4 color strip that CreateBitmap paints; (0, 12) puts it on the
        /// bottom four rows of the 16x16 icon.
        /// </summary>
        public static Point BitmapColorRectLocation = new Point(0, 12);
        private const string SHOW_TRANSPARENT_TEXT = "TransTextItem";

        private string _key;
        private IMenuManager _host;
        protected ColorPickerDropDown _item;
        private EyeDropper _eyedropper;
        protected abstract void OnSelectedColorChanged(Color appliedColor);

        public ColorSelectorBaseItem(IMenuManager host, BaseItem item, string key) {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
            TypeErrorException.CheckType<ColorPickerDropDown>(item);

            _eyedropper = new EyeDropper();
            _eyedropper.Selected += EyeDropperSelectedColorChanged;
            _key = key;
            _host = host;
            _item = item as ColorPickerDropDown;
            _item.GlobalItem = true;
            _item.AutoExpandOnClick = false;
            _item.DisplayStandardColors = false;
            _item.ImagePaddingHorizontal = 12;
            _item.ImagePaddingVertical = 0;
            _item.PopupOpen += BeforePopup;

            ButtonItem eyedropperItem = new ButtonItem("EyeDropper", "Get From Screen");
            eyedropperItem.Click += EyeDropper_Execution;
            _item.SubItems.Add(eyedropperItem);
            _item.Click += ItemExecuted;
        }

        /// <summary>
        /// Returns a new 16x16 copy of the dropdown's image with a strip in the selected color, or
        /// a light gray strip with a dark outline for Transparent. The outline is drawn 15x3
        /// because DrawRectangle covers one extra pixel on each axis, so it fits the same 16x4 area
        /// as the fill.
        /// </summary>
        public static Bitmap CreateBitmap(ColorPickerDropDown cpdd) {
            PrismNullArgumentException.VerifyNotNull(cpdd, "cpdd");

            Bitmap bmp = new Bitmap(cpdd.Image, 16, 16);
            using (Graphics g = Graphics.FromImage(bmp)) {
                //colorize
                if (cpdd.SelectedColor != Color.Transparent) {
                    using (SolidBrush brush = new SolidBrush(cpdd.SelectedColor)) {
                        g.FillRectangle(brush, BitmapColorRectLocation.X, BitmapColorRectLocation.Y, 16, 4);
                    }
                }
                else {
                    using (SolidBrush brush = new SolidBrush(Color.LightGray)) {
                        g.FillRectangle(brush, BitmapColorRectLocation.X, BitmapColorRectLocation.Y, 16, 4);
                        g.DrawRectangle(CPens.ControlDark, BitmapColorRectLocation.X, BitmapColorRectLocation.Y, 15, 3);
                    }
                }
            }
            return bmp;
        }

        public string Key {
            get { return _key; }
        }

        public BaseItem WrappedItem {
            get { return _item; }
        }

        public bool Enabled {
            get { return _item != null && _item.Enabled; }
            set {
                if (_item == null) return;
                _item.Enabled = value;
            }
        }

        public void Refresh() {
            if (_host == null) {
                Enabled = false;
                return;
            }

            // The command is looked up by this item's key on the first document that has a
            // context.
            IContext doc = Documents.GetFirstContextedDocument(_host.Environment);

            //gets a change color command on document
            ChangeColorCommand command = null;
            if (doc != null && doc.ContextCommands.ContainsKey(Key)) {
                command = doc.ContextCommands[Key] as ChangeColorCommand;
            }
            Enabled = command != null && command.Enabled;


            // Enabled can only be true here if command is non-null, because Enabled was just set
            // from that test. The picker takes the command's color only when the command asks for
            // it and the color differs, so the bitmap is not rebuilt on every refresh.
            if (Enabled && command.UpdateUIColor && !CColors.Equals(_item.SelectedColor, command.NewColor)) {
                _item.SelectedColor = command.NewColor;
                _item.Image = CreateBitmap(_item);
            }
        }

        public void Dispose() {
            _item.PopupOpen -= BeforePopup;
            _item.SelectedColorChanged -= ItemExecuted;
            _item.Click -= ItemExecuted;
            _item.Dispose();
            _item = null;
            _eyedropper.Dispose();
            _eyedropper = null;
        }

        #region Event Handlers

        /// <summary>
        /// A sampled color goes through the same path as a color picked from the dropdown.
        /// </summary>
        private void EyeDropperSelectedColorChanged(object sender, GenericArgs<Color> args) {
            _item.SelectedColor = args.Args;
            ItemExecuted(sender, EventArgs.Empty);
        }

        private void BeforePopup(object sender, PopupOpenEventArgs e) {
            // The extra items and the recent-color list depend on the MenuTranslator host, so
            // other hosts get the popup unchanged.
            if (!(_host is MenuTranslator)) return;

            ButtonItem eyedropperItem;
            // The checks by name make each insertion happen at most once, and each item goes in
            // before whatever sub-item is currently last.
            if (!_item.SubItems.Contains(SHOW_TRANSPARENT_TEXT)) {
                ButtonItem showTransItem = new ButtonItem(SHOW_TRANSPARENT_TEXT, "Transparent");
                showTransItem.BeginGroup = true;
                showTransItem.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage(this.GetType().Assembly, "Resources.images.toolbar.transparent_16.png");
                showTransItem.Click += Transparent_Execution;
                _item.SubItems.Insert(_item.SubItems.Count - 1, showTransItem);
            }

            if (!_item.SubItems.Contains("EyeDropper")) {
                eyedropperItem = new ButtonItem("EyeDropper", "Pick From Screen"); ;
                eyedropperItem.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage(this.GetType().Assembly, "Resources.images.toolbar.eyedropper_16.png");
                eyedropperItem.Click += EyeDropper_Execution;
                _item.SubItems.Insert(_item.SubItems.Count - 1, eyedropperItem);
            }

            // The last sub-item is cast to ButtonItem and given the more-colors image.
            ButtonItem colorizerItem = (_item.SubItems[_item.SubItems.Count - 1] as ButtonItem);
            colorizerItem.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage(this.GetType().Assembly, "Resources.images.toolbar.morecolors_16.png");
            (_host as MenuTranslator).RecentlyUsedColors.UpdateColors(_item);
        }

        private void EyeDropper_Execution(object sender, EventArgs e) {
            _eyedropper.Start();
        }

        private void Transparent_Execution(object sender, EventArgs e) {
            _item.SelectedColor = Color.Transparent;
            ItemExecuted(sender, e);
        }

        /// <summary>
        /// Does nothing without an environment. The icon is redrawn first, so it shows the new
        /// color even when no document or command is found.
        /// </summary>
        private void ItemExecuted(object sender, EventArgs e) {
            if (_host == null || _host.Environment == null) return;
            _item.Image = CreateBitmap(_item);

            IContext doc = Documents.GetFirstContextedDocument(_host.Environment);
            if (doc == null) {
                return;
            }

            ChangeColorCommand command = null;
            if (doc.ContextCommands.ContainsKey(Key)) {
                // A fresh command is created from the document for each execution instead of
                // reusing the one stored in ContextCommands.
                command = doc.CreateContextCommand(Key) as ChangeColorCommand;
            }

            if(command == null) {
                return;
            }

            command.Execute(_item.SelectedColor);
            MenuTranslator translator = _host as MenuTranslator;
            if (translator != null) {
                // Only MenuTranslator hosts keep a list of recently used colors.
                translator.RecentlyUsedColors.AddColor(_item.SelectedColor);
            }

            OnSelectedColorChanged(_item.SelectedColor);
        }

        #endregion


    }
}
