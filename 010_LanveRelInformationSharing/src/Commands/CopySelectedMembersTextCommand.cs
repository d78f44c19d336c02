using System.Collections.Generic;

using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// Copies the captions of the members selected in a members list / combo widget to the
	/// clipboard, one per line (attached to MembersListDocument and MembersComboBoxDocument).
	/// </summary>
	[CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager, CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
	public class CopySelectedMembersTextCommand : DocCommand
	{
		public const string Key = "Widget_CopySelectionText";

		public CopySelectedMembersTextCommand(IContext document)
			: base(document)
		{
			SupportUndo = false;
		}

		public CopySelectedMembersTextCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = false;
		}

		public override void ExecutionBody()
		{
			IWidgetV2 widget = Document as IWidgetV2;
			if (widget == null || widget.Data == null || widget.Data.SelectionPanel == null)
				return;
			IntelliValue selection = widget.Data.SelectionPanel.Selection;
			// Only member selections (a tuple of sets) have captions to copy.
			if (selection == null || !selection.IsTuple)
				return;

			List<string> captions = new List<string>();
			foreach (Set set in selection.ValueAsTuple)
				foreach (IMember member in set.Members.Members)
					captions.Add(member.Caption);
			CopyWidgetDataToClipboard.CopyCsvToClipboard(captions);
		}

		public override object Clone()
		{
			return new CopySelectedMembersTextCommand(_document);
		}
	}
}
