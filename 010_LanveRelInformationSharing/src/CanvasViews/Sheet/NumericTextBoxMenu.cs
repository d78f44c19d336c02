/*
 * Adds default, minimum and maximum value fields to a numeric widget's text box menu when the host
 * is editable, and writes the parsed numbers into the document's SelectionPanel. Each field turns
 * red or black as you type, depending on whether its text parses as a double. When a field is
 * executed, Update parses it, passes the number to the matching setter and invalidates the
 * widget's view. UpdateItems runs the base refresh and then reloads the three fields from the
 * panel, so they show the stored values each time the menu is shown.
 */
using System;
using System.Drawing;
using DevComponents.DotNetBar;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class NumericTextBoxMenu : TextBoxMenu
    {
        /// <summary>
        /// These three fields are created only for editable hosts and stay null otherwise, which is
        /// why UpdateItems returns early on ReadOnly.
        /// </summary>
        PrismTextboxItem _defClearValue;
        PrismTextboxItem _minValue;
        PrismTextboxItem _maxValue;

        public NumericTextBoxMenu(NumericTextBoxDocument host)
            : base(host)
        {
            AddNumericBoxItems();
        }

        void AddNumericBoxItems()
        {
            // Read-only hosts get none of the numeric fields and none of the settings items added
            // at the end of this method.
            if (_host.ReadOnly)
                return;

            _defClearValue = new PrismTextboxItem("Default Value");
            _defClearValue.IsFirstInGroup = true;
            _defClearValue.AutoCollapsOnClick = false;
            _defClearValue.Tooltip = "Set the default value to be applied when the value is cleared.";
            // The field is recolored on every text change, so invalid input is flagged before
            // Enter is pressed.
            _defClearValue.TextChangedHandler = delegate
            {
                UpdateNumericTextItemForegroundColor(_defClearValue);
            };
            // Execution goes through Update, so text that does not parse is ignored and the panel
            // keeps its old value.
            _defClearValue.ExecutionCallback = delegate
            {
                this.Update(_defClearValue, UpdateDefaultValue);
            };

            _minValue = new PrismTextboxItem("Minimum Value");
            _minValue.Tooltip = "Set the minimum input value allowed. Press ENTER key to apply.";
            _minValue.AutoCollapsOnClick = false;
            _minValue.TextChangedHandler = delegate
            {
                UpdateNumericTextItemForegroundColor(_minValue);
            };
            _minValue.ExecutionCallback = delegate
            {
                this.Update(_minValue, UpdateMinValue);
            };

            _maxValue = new PrismTextboxItem("Maximum Value");
            _maxValue.AutoCollapsOnClick = false;
            _maxValue.Tooltip = "Set the maximum input value allowed. Press ENTER key to apply.";
            _maxValue.TextChangedHandler = delegate
            {
                UpdateNumericTextItemForegroundColor(_maxValue);
            };
            _maxValue.ExecutionCallback = delegate
            {
                this.Update(_maxValue, UpdateMaxValue);
            };

            _maxValue = new PrismTextboxItem("Maximum Value");
            _maxValue.AutoCollapsOnClick = false;
            _maxValue.Tooltip = "Set the maximum input value allowed. Press ENTER key to apply.";
            _maxValue.TextChangedHandler = delegate
            {
                UpdateNumericTextItemForegroundColor(_maxValue);
            };
            _maxValue.ExecutionCallback = delegate
            {
                this.Update(_maxValue, UpdateMaxValue);
            };

            // The order of these adds is the order of the items in the settings group: the three
            // numeric fields sit between _showHeaderItem and _rename.
            SettingsGroup.Items.Add(_isAutoUpdatingItem);
            SettingsGroup.Items.Add(_lockItem);
            SettingsGroup.Items.Add(_showHeaderItem);
            SettingsGroup.Items.Add(_defClearValue);
            SettingsGroup.Items.Add(_minValue);
            SettingsGroup.Items.Add(_maxValue);
            SettingsGroup.Items.Add(_rename);
            SettingsGroup.Items.Add(_editToltip);
        }

        /// <summary>
        /// Parses with double.TryParse under the current culture. For example, "12.5" becomes 12.5,
        /// goes to the callback, and the view is invalidated so it repaints. Text like "abc"
        /// returns at once without calling the callback or repainting.
        /// </summary>
        void Update(PrismTextboxItem item, Action<double> callback)
        {
            double temp = 0;

            if (!double.TryParse(item.Text, out temp))
                return;

            callback(temp);
            ((_host as NumericTextBoxDocument).View as NumericTextboxView).Invalidate();
        }

        void UpdateDefaultValue(double d)
        {
            (_host as NumericTextBoxDocument).SelectionPanel.DefaultReset = d;
            // The text is read back from the panel rather than taken from d, so the field shows
            // whatever the panel actually stored. It is then copied into the underlying
            // TextBoxItem's TextBox so the visible control matches.
            _defClearValue.Text = (_host as NumericTextBoxDocument).SelectionPanel.DefaultReset.ToString();
            (_defClearValue.UIItem as TextBoxItem).TextBox.Text = _defClearValue.Text;
        }

        void UpdateMaxValue(double d)
        {
            (_host as NumericTextBoxDocument).SelectionPanel.MaxValue = d;
            _minValue.Text = (_host as NumericTextBoxDocument).SelectionPanel.MinValue.ToString();
            (_minValue.UIItem as TextBoxItem).TextBox.Text = _minValue.Text;
        }

        void UpdateMinValue(double d)
        {
            (_host as NumericTextBoxDocument).SelectionPanel.MinValue = d;
            _maxValue.Text = (_host as NumericTextBoxDocument).SelectionPanel.MaxValue.ToString();
            (_maxValue.UIItem as TextBoxItem).TextBox.Text = _maxValue.Text;
        }

        /// <summary>
        /// Red marks text that double.TryParse rejects, such as an empty field or "abc"; black
        /// marks text that would be accepted on execution.
        /// </summary>
        void UpdateNumericTextItemForegroundColor(PrismTextboxItem item)
        {
            double temp = 0;

            if (!double.TryParse(item.Text, out temp))
                item.ForeColor = Color.Red;
            else
                item.ForeColor = Color.Black;
        }

        public override void UpdateItems()
        {
            base.UpdateItems();
            // Returning here keeps the code below away from the numeric fields, which are null for
            // read-only hosts.
            if (_host.ReadOnly)
                return;

            var numberTextBoxDoc = _host as NumericTextBoxDocument;
            _minValue.Text = numberTextBoxDoc.SelectionPanel.MinValue.ToString();
            _maxValue.Text = numberTextBoxDoc.SelectionPanel.MaxValue.ToString();
            _defClearValue.Text = numberTextBoxDoc.SelectionPanel.DefaultReset.ToString();
        }
    }
}
