/*
 * Builds tooltips for members combo boxes and serves as the base for other combo tooltips.
 * GenerateText either shows the combo's custom tooltip text or assembles its own body: a header
 * with the member count, the set description, the current selection, the background inputs and the
 * query info. A combo without a set gets the empty-widget text instead.
 */
using System;
using System.Linq;
using System.Text;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Controls;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;

using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Online;
using LanveRel.IntelliAppServices;
using CD = Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember;

namespace LanveRel.InformationSharing.Common.Tooltips
{
    public class MembersComboTooltipData : WidgetTooltipData
    {
        /// <summary>
        /// Parameterless constructor for subclasses that set Source and the text themselves, as
        /// DateRangeTooltipData does.
        /// </summary>
        protected MembersComboTooltipData()
        {

        }
        protected MembersComboTooltipData(IWidget combo)
            : base(combo)
        {
            PrismNullArgumentException.VerifyNotNull(combo, "combo");
        }
        /// <summary>
        /// Passes the view's ParentDocument to the base as the widget.
        /// </summary>
        public MembersComboTooltipData(MembersComboBoxView combo)
            : base(combo.ParentDocument)
        {
            PrismNullArgumentException.VerifyNotNull(combo, "combo");
        }

        protected override string GenerateText(IWidget widget)
        {
            StringBuilder builder = new StringBuilder();
            MembersComboBoxDocument combo = widget as MembersComboBoxDocument;
            if (!string.IsNullOrEmpty(combo.Tooltip))
            {
                AppendBodyText(builder, combo.Tooltip);
            }
            else
            {
                if (combo.Set == null)
                    return GenerateEmptyWidgetText(widget);
                TooltipData.AppendHeaderStart(builder);
                builder.Append("Items (");
                // check the members capacity for empty member.
                if (combo.Set.Members == null || combo.Set.Members.Parameters[0].IsAssigned == false)
                    builder.Append("No Members");
                else
                {
                    builder.Append(combo.Set.Members.Parameters[0].Value.Count);
                    builder.Append(" Members");
                }

                builder.Append(")");
                AppendHeaderEnd(builder);
                AppendNewLine(builder);

                AppendBodyStart(builder);
                SetTooltipData.GenerateSetText(combo.Set, builder, false, true);
                AppendBodyEnd(builder);

                AppendNewLine(builder);

                AppendNewLine(builder);

                // not display 'No Selection' when control is in query error state.
                if (!combo.InQueryErrorState)
                {
                    if (combo.CurrentSelection == null || combo.CurrentSelection.Count == 0)
                    {
                        AppendHeaderText(builder, "No Selection");
                        AppendNewLine(builder);
                    }
                    else
                    {
                        // When the total is selected and the set has members, the header counts
                        // the whole set instead of the selection. For example, a selection of 1
                        // entry with IsTotalSelected set, in a set whose first parameter holds 12
                        // members, shows 'Selected Members (12 Items)'.
                        int totalItemCount = combo.CurrentSelection.Count;
                        if (combo.IsTotalSelected && combo.Set.HasMembers)
                            totalItemCount = combo.Set.Members.Parameters[0].Value.Count;

                        AppendHeaderStart(builder);
                        builder.Append("Selected Members (");
                        builder.Append(totalItemCount);
                        builder.Append(" Items)");
                        AppendHeaderEnd(builder);

                        AppendBodyStart(builder);
                        AppendNewLine(builder);

                        // IsTotalSelected alone decides on 'All Items', even when the set has no
                        // members and the header kept the selection count.
                        if (combo.IsTotalSelected)
                        {
                            builder.Append("All Items");
                        }
                        else
                        {
                            SetTooltipData.GenerateSingleLineMembersText(builder, combo.CurrentSelection);
                        }
                        AppendBodyEnd(builder);

                        AppendNewLine(builder);
                    }
                }
                // Background inputs and query info are added only when the body is generated; a
                // custom tooltip skips them.
                GenerateBackgroundText(builder, combo.Inputs);
                GenerateAdditionQueryInfoText(builder, widget);
            }

            return builder.ToString();
        }
    }
}
