/*
 * Builds the tooltip for a date combo. The constructor uses the empty-widget text when the combo
 * has no data source ID or no set; otherwise it uses the overridden GenerateText, and then it sets
 * the title. GenerateText follows the members-combo layout: a Time header with the set
 * description, then the selection. Selected dates are formatted through DateTimeCombo instead of
 * being listed as members.
 */
using System.Text;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;


namespace LanveRel.InformationSharing.Common.Tooltips
{
    public class DateRangeTooltipData : MembersComboTooltipData
    {
        public DateRangeTooltipData(DateComboDocument combo)
        {
            Source = combo;
            // Both the data source ID and the set must be present. GenerateText reads combo.Set
            // with no null check, so this guard keeps it from running on an unbound combo.
            if (string.IsNullOrEmpty(combo.DataSourceDID) || combo.Set == null)
                BodyText = GenerateEmptyWidgetText(combo);
            else
                BodyText  = GenerateText(combo);
            TitleText = GetTitle(combo);
        }
        protected override string GenerateText(IWidget widget)
        {
            DateComboDocument combo = widget as DateComboDocument;
            StringBuilder builder = new StringBuilder();
            // When the combo has a custom tooltip, it replaces the whole generated body, including
            // the background and query info.
            if (!string.IsNullOrEmpty(combo.Tooltip))
            {
                AppendBodyText(builder, combo.Tooltip);
            }
            else
            {
                AppendHeaderText(builder, "Time");
                AppendNewLine(builder);

                AppendBodyStart(builder);
                SetTooltipData.GenerateSetText(combo.Set, builder,false,true);
                AppendBodyEnd(builder);
                AppendNewLine(builder);

                AppendNewLine(builder);
                if (combo.SelectedDates == null || combo.SelectedDates.Length == 0)
                {
                    AppendHeaderText(builder, "No Selection");
                    AppendNewLine(builder);
                }
                else
                {
                    AppendHeaderText(builder, "Selected Members");
                    AppendNewLine(builder);
                    AppendBodyText(builder, DateTimeCombo.GetSelectionText(combo.ComboType, combo.SelectedDates));
                    AppendNewLine(builder);
                }
                GenerateBackgroundText(builder, combo.Inputs);
                GenerateAdditionQueryInfoText(builder, widget);
            }
            return builder.ToString();
        }
    }
}
