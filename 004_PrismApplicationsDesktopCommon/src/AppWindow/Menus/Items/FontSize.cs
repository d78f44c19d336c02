/*
 * Turns a DotNetBar combo box into an editable font-size picker that applies sizes through the
 * contexted "ChangeFontSize" command. The constructor fills the list with preset sizes, hooks the
 * inner control's focus, key and selection events, and registers the command handler. Refresh
 * enables the box from the command's state and shows its NewFontSize. The text present when the
 * box gains focus is kept, and it is restored on losing focus or on bad Enter input. Enter and
 * list selections both go through FontSize_Changed, which executes a clone of the command; the
 * host's IsUpdating flag stops these handlers from re-entering while an update is running.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items
{
    /// <summary>
    /// Font size combo box menu item class
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FontSize : IDynamicItem, IDisposable
    {
        private IMenuManager _host;
        private ComboBoxItem _item;
        /// <summary>
        /// The last text known to be good: it is taken when the box gains focus and again after
        /// each applied change, and it is restored on LostFocus or after invalid Enter input.
        /// </summary>
        private string _valueBackup;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="host"></param>
        /// <param name="item"></param>
        public FontSize(IMenuManager host, BaseItem item)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(item, "item");
            TypeErrorException.CheckType<ComboBoxItem>(item);

            _host = host;
            _item = item as ComboBoxItem;

            // With an empty DisplayMember, the string entries below are shown as they are.
            _item.DisplayMember = string.Empty;

            _item.ComboBoxEx.Tag = item;

            _item.DropDownHeight = 312;
            // The DropDown style lets the user type any text, which is why Enter input is parsed
            // and checked in ComboBoxEx_KeyPress.
            _item.DropDownStyle = ComboBoxStyle.DropDown;
            // The presets are plain strings; FontSize_Changed parses the combo's Text, so a typed
            // value such as "13" is handled the same way as a listed one.
            _item.Items.Add("6");
            _item.Items.Add("8");
            _item.Items.Add("9");
            _item.Items.Add("10");
            _item.Items.Add("11");
            _item.Items.Add("12");
            _item.Items.Add("14");
            _item.Items.Add("16");
            _item.Items.Add("18");
            _item.Items.Add("20");
            _item.Items.Add("22");
            _item.Items.Add("24");
            _item.Items.Add("26");
            _item.Items.Add("28");
            _item.Items.Add("36");
            _item.Items.Add("48");
            _item.Items.Add("56");
            _item.Items.Add("72");
            _item.Items.Add("96");
            // Each row's height is the default font height plus two.
            _item.ItemHeight = DrawingConstants.DefaultFont.Height + 2;

            _item.ComboBoxEx.SelectedValueChanged += new EventHandler(ComboBoxEx_SelectedValueChanged);
            _item.ComboBoxEx.SelectedIndexChanged += new EventHandler(FontSize_Changed);
            _item.ComboBoxEx.KeyDown += new KeyEventHandler(FontSize_KeyDown);
            _item.ComboBoxEx.KeyPress += new KeyPressEventHandler(ComboBoxEx_KeyPress);
            _item.ComboBoxEx.LostFocus += new EventHandler(FontSize_LostFocus);
            _item.ComboBoxEx.GotFocus += new EventHandler(FontSize_GotFocus);

            // Registers the contexted "ChangeFontSize" handler that Refresh and FontSize_Changed
            // later look up through IntelliContext.
            host.Environment.CommandManager.CreateCommandHandler("ChangeFontSize", CommandHandlerType.Contexted);
        }

        #region IDynamicItem Members

        /// <summary>
        /// Gets the item key
        /// </summary>
        /// <value></value>
        public string Key
        {
            get { return "ChangeFontSize"; }
        }

        /// <summary>
        /// Gets the item wrapped item
        /// </summary>
        /// <value></value>
        public BaseItem WrappedItem
        {
            get { return _item; }
        }

        /// <summary>
        /// Gets or sets the enabled state of the item
        /// </summary>
        /// <value></value>
        public bool Enabled
        {
            get { return _item != null && _item.Enabled; }
            set
            {
                if (_item == null) return;
                _item.Enabled = value;
            }
        }

        /// <summary>
        /// Refreshes the state of the item
        /// </summary>
        public void Refresh()
        {
            // The box stays disabled when there is no host or environment, or when no
            // ChangeFontSize command is found in the current context.
            bool isEnabled = false;
            if (_host != null && _host.Environment != null)
            {
                Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand cmd = _host.Environment.IntelliContext.GetContextedCommand(
                        "ChangeFontSize", true) as
                        Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand;

                isEnabled = cmd != null ? cmd.Enabled : false;
            }

            Enabled = isEnabled;
            if (isEnabled)
            {
                // This runs only when the command was found and enabled. If setting Text raises
                // SelectedIndexChanged, FontSize_Changed still returns unless the box has focus,
                // so a refresh does not run the command again.
                _item.ComboBoxEx.Text = (_host.Environment.IntelliContext.GetContextedCommand(
                        "ChangeFontSize", true) as
                        Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand).NewFontSize.
                        ToString();
            }
        }

        #endregion IDynamicItem Members

        #region IDisposable Members

        /// <summary>
        /// Disposes the instance
        /// </summary>
        public void Dispose()
        {
            // Disposes the wrapped combo item, which this class owns; a repeat call finds _item
            // null and only clears _host again.
            if (_item != null)
            {
                _item.ComboBoxEx.SelectedIndexChanged -= new EventHandler(FontSize_Changed);
                _item.ComboBoxEx.KeyDown -= new KeyEventHandler(FontSize_KeyDown);
                _item.ComboBoxEx.LostFocus -= new EventHandler(FontSize_LostFocus);
                _item.ComboBoxEx.GotFocus -= new EventHandler(FontSize_GotFocus);
                _item.Dispose();
                _item = null;
            }

            _host = null;
        }

        #endregion IDisposable Members

        /// <summary>
        /// Handles the control's lost focus event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FontSize_LostFocus(object sender, EventArgs e)
        {
            // While an update is running the text is left alone. Otherwise, an edit not committed
            // with Enter or a selection is discarded: for example, focus with "12", type "13",
            // click away, and the box shows "12" again.
            if (_host.IsUpdating) return;

            _item.ComboBoxEx.Text = _valueBackup;
        }


        private void FontSize_GotFocus(object sender, EventArgs e)
        {
            // Takes the text shown when focus arrives, so LostFocus and invalid Enter input have a
            // value to go back to.
            _valueBackup = _item.ComboBoxEx.Text;
        }

        /// <summary>
        /// Handles the events key press
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxEx_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter is checked; other keys are left to the combo box as normal typing.
            if (e.KeyChar == (char)Keys.Return)
            {
                bool bad = false;

                float ret;
                // Worked cases: "abc" fails to parse and "0" or "-2" are not positive, so each
                // restores the backup; "10.5" is applied. Parsing uses the current culture, so the
                // decimal separator follows the user's settings.
                if (float.TryParse(_item.ComboBoxEx.Text, out ret))
                {
                    // Enter is routed through the same path as a list selection, so the focus and
                    // IsUpdating checks there still apply.
                    if (ret > 0) FontSize_Changed(sender, EventArgs.Empty);
                    else
                    {
                        bad = true;
                    }
                }
                else
                {
                    bad = true;
                }

                if (bad)
                {
                    _item.ComboBoxEx.Text = _valueBackup;
                    return;
                }
            }
        }

        /// <summary>
        /// Handles the key down event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FontSize_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void ComboBoxEx_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the font size change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FontSize_Changed(object sender, EventArgs e)
        {
            float fontSize = 0;

            // Re-entrancy guard: while this method is running the command, nested events see
            // IsUpdating set and return.
            if (_host.IsUpdating)
                return;
            // Text that doesn't parse is ignored here; the check for a positive value is done only
            // on the Enter path.
            if (!float.TryParse(_item.ComboBoxEx.Text, out fontSize))
                return;

            // Only changes made while the combo has focus are applied; text set from code while
            // the box is unfocused never runs the command.
            if (!_item.Focused && !_item.ComboBoxEx.Focused)
                return;

            _host.IsUpdating = true;
            // Updating the backup before executing means the following LostFocus keeps the applied
            // value instead of reverting it.
            _valueBackup = _item.ComboBoxEx.Text;
            // The contexted command is cloned, so the parameter and execution here apply to a
            // copy; the copy gets the raw text as its parameter and the parsed float as its
            // argument, for example "14" and 14f.
            Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand cmd = ((ICloneable)_host.Environment.IntelliContext.GetContextedCommand(
                     "ChangeFontSize", true)).Clone() as Prism.Runtime.AES.IntelliTheme.ChangeFontSizeCommand;
            cmd.CommandParameter = _valueBackup;
            cmd.Execute(fontSize);
            _host.IsUpdating = false;
        }
    }
}
