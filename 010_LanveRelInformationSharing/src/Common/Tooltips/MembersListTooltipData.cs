/*
 * Builds the hover tooltip for a members-list widget as formatted text. It overrides the generic
 * widget tooltip, so the base constructor's call to GenerateText lands here. A non-empty author
 * tooltip replaces everything else. Otherwise the text runs in this order: a header with the
 * member count, the sets in the list panel, the current selection, background sets from the "BG"
 * panel, and the shared query information.
 */
using System.Linq;
using System.Text;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Controls;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Common.Tooltips
{
	public class MembersListTooltipData : WidgetTooltipData
	{
		#region Constructors

		protected MembersListTooltipData() { }

		public MembersListTooltipData(MembersListDocument doc) : base(doc) { }

		#endregion Constructors

		#region GenerateText

		/// <summary>
		/// The cast assumes the widget is a MembersListDocument, which holds when the base
		/// constructor is reached through the public constructor below.
		/// </summary>
		protected override string GenerateText(IWidget widget)
		{
			var text = new StringBuilder();
			var membersList = ((MembersListDocument)widget);

			if (!string.IsNullOrEmpty(membersList.Tooltip)) {
				AppendBodyText(text, membersList.Tooltip);
				return text.ToString();
			}

			if (membersList.Data.Datasource == null) {
				return GenerateEmptyWidgetText(widget);
			}

			AppendHeaderStart(text);

			var listpanel = membersList.ListPanel;
			var items = membersList.ArrayResult;
			text.Append("Items (");
			// The count comes from the array result, but an empty query result is shown as "No
			// Members" rather than "0 Members".
			if (membersList.Data.QueryResult.IsEmpty)
				text.Append("No Members");
			else {
				text.Append(items.Count);
				text.Append(" Members");
			}
			text.Append(")");
			AppendHeaderEnd(text);

			AppendNewLine(text);
			AppendBodyStart(text);
			foreach (SetItem item in listpanel.Items.OfType<SetItem>()) {
				SetTooltipData.GenerateSetText(item.Set, text, false, true);
				AppendNewLine(text);
			}
			AppendBodyEnd(text);

			AppendNewLine(text);

			// The selection section is left out while the data is in an error state. An
			// empty-member selection and an all-selected state each get a one-line header instead
			// of a member list.
			if (!membersList.Data.IsInErrorState) {
				if (membersList.SelectionPanel.IsEmptyMemberSelected) {
					AppendHeaderText(text, "No Selection");
					AppendNewLine(text);
				}
				else if (membersList.SelectionPanel.IsAllSelected) {
					AppendHeaderText(text, "All Members are selected");
					AppendNewLine(text);
				}
				else {
					var count = membersList.SelectionPanel.SelectedMembers.Count();
					if (membersList.SelectionPanel.IsAllSelected && !membersList.Data.QueryResult.IsEmpty) {
						count = items.Count - (membersList.QueryBuilder.IsShowingSets ? listpanel.Count : 0);
					}

					AppendHeaderStart(text);
					text.Append("Selected Members (");
					text.Append(count);
					text.Append(" Items)");
					AppendHeaderEnd(text);
					AppendBodyStart(text);
					AppendNewLine(text);
					SetTooltipData.GenerateSingleLineMembersText(text, new AssignableDictionary(membersList.SelectionPanel.SelectedMembers.Cast<IAssignable>()));
					AppendBodyEnd(text);
					AppendNewLine(text);
				}
			}

			GenerateBackgroundText(text, membersList
				.Data
				.Panels
				.Get<BgPanel>("BG")
				.Items
				.OfType<SetItem>()
				.Select(item => item.Set));

			GenerateAdditionQueryInfoText(text, widget);
			return text.ToString();
		}

		#endregion GenerateText
	}
}
