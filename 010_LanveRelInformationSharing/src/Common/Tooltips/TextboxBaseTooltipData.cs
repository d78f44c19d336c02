/*
 * Sets the title from the textbox's title and the body from its own tooltip, or, when that is
 * empty, from a numeric or free-text input hint.
 */
using Prism.Runtime.Common.Controls;
using LanveRel.InformationSharing.Documents.Widgets;

namespace LanveRel.InformationSharing.Common.Tooltips
{
	public class TextboxBaseTooltipData : TooltipData
	{
		public TextboxBaseTooltipData(TextBoxDocumentBase doc)
			: base(string.Empty)
		{
			TitleText = doc.Title;
			if (!string.IsNullOrEmpty(doc.Tooltip))
			{
				BodyText = doc.Tooltip;
				return;
			}

			if (doc is NumericTextBoxDocument)
			{
				BodyText = "Type in a number.";
			}
			else if (doc is StringTextBoxDocument)
			{
				BodyText = "Type in any text.";
			}
		}
	}
}
