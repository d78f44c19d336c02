/*
 * Adds string-specific settings to the text box widget menu: trimming of surrounding spaces, the
 * value applied on clear, and a watermark. Each edit writes to the StringTextBoxDocument and
 * invalidates its StringTextboxView so the change is redrawn. For read-only hosts neither the
 * constructor nor UpdateItems touches these items, so their null fields are never dereferenced.
 */
using DevComponents.DotNetBar;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Runtime.Common.Menus;
using LanveRel.Visualization.Canvas.GraphicElements;
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	public class StringTextBoxMenu : TextBoxMenu
	{
		private PrismTextboxItem _waterMark;
		private PrismTextboxItem _defClearValue;
		private PrismContextMenuItem _trimWhiteSpaces;
		public StringTextBoxMenu(StringTextBoxDocument host)
			: base(host)
		{
			AddStringBoxItems();
		}
		private void AddStringBoxItems()
		{
			if (_host.ReadOnly) return;
			_trimWhiteSpaces = new PrismContextMenuItem("Trim White Spaces");
			_trimWhiteSpaces.Tooltip = "Un/Check whether white spaces from the start/end of the input text should be trimmed.";
			_trimWhiteSpaces.IsFirstInGroup = true;
			_trimWhiteSpaces.AutoCollapsOnClick = true;
			_trimWhiteSpaces.IsStateControl = true;
			// Reacts to the checked state itself changing rather than to a click callback, then
			// redraws the view with the new trimming rule.
			_trimWhiteSpaces.CheckedStateChanged += (o, e) =>
			{
				((StringTextBoxDocument)_host).TrimWhiteSpaces = _trimWhiteSpaces.Checked;
				((StringTextboxView)((StringTextBoxDocument)_host).View).Invalidate();
			};
			_defClearValue = new PrismTextboxItem("Default Value");
			_defClearValue.AutoCollapsOnClick = false;
			_defClearValue.Tooltip = "Set the default value to be applied when the value is cleared.";
			_defClearValue.ExecutionCallback = (o, e) =>
			{
				UpdateDefaultValue(_defClearValue.Text);
			};
			_waterMark = new PrismTextboxItem("Water mark");
			_waterMark.AutoCollapsOnClick = false;
			_waterMark.Tooltip = "Set a water-mark to be displayed when no value is set";
			_waterMark.ExecutionCallback = (o, e) =>
			{
				((TextBoxDocumentBase)_host).WaterMark = _waterMark.Text;
				((StringTextboxView)((StringTextBoxDocument)_host).View).Invalidate();
			};
			// The auto-update, lock and header items come from the base menus. Rename and tooltip
			// exist here because TextBoxMenu creates them under the same read-only check.
			SettingsGroup.Items.Add(_isAutoUpdatingItem);
			SettingsGroup.Items.Add(_lockItem);
			SettingsGroup.Items.Add(_showHeaderItem);
			SettingsGroup.Items.Add(_trimWhiteSpaces);
			SettingsGroup.Items.Add(_defClearValue);
			SettingsGroup.Items.Add(_waterMark);
			SettingsGroup.Items.Add(_rename);
			SettingsGroup.Items.Add(_editToltip);
		}
		/// <summary>
		/// Stores the value on the selection panel, then reads it back. The menu item's Text and
		/// the underlying TextBox then show exactly what the panel holds, and the view is redrawn.
		/// </summary>
		private void UpdateDefaultValue(string s)
		{
			((StringTextBoxDocument)_host).SelectionPanel.DefaultReset = s;
			_defClearValue.Text = ((StringTextBoxDocument)_host).SelectionPanel.DefaultReset.ToString();
			((TextBoxItem)_defClearValue.UIItem).TextBox.Text = _defClearValue.Text;
			((StringTextboxView)((StringTextBoxDocument)_host).View).Invalidate();
		}
		public override void UpdateItems()
		{
			base.UpdateItems();
			// Read-only hosts never created these items, so the method stops after the base
			// refresh.
			if (_host.ReadOnly) return;
			StringTextBoxDocument doc = (StringTextBoxDocument)_host as StringTextBoxDocument;
			_trimWhiteSpaces.Checked = doc.TrimWhiteSpaces;
			_defClearValue.Text = doc.SelectionPanel.DefaultReset;
			_waterMark.Text = doc.WaterMark;
		}
	}
}
