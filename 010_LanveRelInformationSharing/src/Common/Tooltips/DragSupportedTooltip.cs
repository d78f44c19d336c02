/*
 * Tooltips shown while something is dragged over a drop target. DragSupportedTooltip sets the
 * shared behaviour: a rectangle tooltip that ignores mouse-over, is never shown immediately after
 * another tooltip, and switches only to or from a tooltip with the same Source. Each subclass
 * builds its body once in its constructor. The body is a 'Drop on <destination>' header, two new
 * lines, and then a description of what is dragged: a set to be aggregated as a measure, a set, or
 * a list of members.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prism.Runtime.Common.Controls;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Common.Tooltips
{
    public class DragSupportedTooltip : TooltipData
    {
        /// <summary>
        /// Passes an empty string to the base constructor, and subclasses fill BodyText themselves
        /// after it runs.
        /// </summary>
        public DragSupportedTooltip()
            : base(string.Empty)
        {
            this.AllowMouseOver = false;
            this.TooltipType = TooltipType.Rectangle;
        }

        public override bool CanShowImmidiateAfter(TooltipData data)
        {
            return false;
        }

        public override bool CanSwitchFrom(TooltipData data)
        {
            // Both the base rule and the same-Source check must hold, and a null candidate is
            // refused. A drag tooltip therefore hands over only to a tooltip whose Source compares
            // equal to its own.
            return base.CanSwitchFrom(data) && data != null && data.Source == this.Source;
        }

        public override bool CanSwitchTo(TooltipData data)
        {
            return base.CanSwitchTo(data) && data != null && data.Source == this.Source;
        }
    }

    public class DragSetToAggregateTooltip : DragSupportedTooltip
    {
        /// <summary>
        /// Shows only the set caption in bold, not the full set description that
        /// DragSetSupportedTooltip produces.
        /// </summary>
        public DragSetToAggregateTooltip(string destination, Set set)
        {
            StringBuilder builder = new StringBuilder();
            AppendHeaderStart(builder);
            builder.Append("Drop on ");
            builder.Append(destination);
            AppendHeaderEnd(builder);
            AppendNewLine(builder);
            AppendNewLine(builder);

            AppendBodyStart(builder);
            AppendText(builder, "Aggregate ");
            AppendBold(builder, set.Caption);
            AppendText(builder, " as Measure.");
            AppendBodyEnd(builder);
            BodyText = builder.ToString();
        }
    }

    public class DragSetSupportedTooltip : DragSupportedTooltip
    {
        public DragSetSupportedTooltip(string destination, Set set)
        {
            StringBuilder builder = new StringBuilder();
            AppendHeaderStart(builder);
            builder.Append("Drop on ");
            builder.Append(destination);
            AppendHeaderEnd(builder);
            AppendNewLine(builder);
            AppendNewLine(builder);

            AppendBodyStart(builder);
            SetTooltipData.GenerateSetText(set, builder, false, true);
            AppendBodyEnd(builder);
            BodyText = builder.ToString();
        }
    }

    public class DragMembersSupportedTooltip : DragSupportedTooltip
    {
        /// <summary>
        /// The two overloads produce the same layout. This one takes an AssignableDictionary; the
        /// other takes a List&lt;IMember&gt; and passes null as the third argument to
        /// GenerateSingleLineMembersText.
        /// </summary>
        public DragMembersSupportedTooltip(string destination, AssignableDictionary members)
        {
            StringBuilder builder = new StringBuilder();
            AppendHeaderStart(builder);
            builder.Append("Drop on ");
            builder.Append(destination);
            AppendHeaderEnd(builder);
            AppendNewLine(builder);
            AppendNewLine(builder);
            AppendBodyStart(builder);
            SetTooltipData.GenerateSingleLineMembersText(builder, members);
            AppendBodyEnd(builder);
            BodyText = builder.ToString();
        }

        public DragMembersSupportedTooltip(string destination, List<IMember> members)
        {
            StringBuilder builder = new StringBuilder();
            AppendHeaderStart(builder);
            builder.Append("Drop on ");
            builder.Append(destination);
            AppendHeaderEnd(builder);
            AppendNewLine(builder);
            AppendNewLine(builder);
            AppendBodyStart(builder);
            SetTooltipData.GenerateSingleLineMembersText(builder, members, null);
            AppendBodyEnd(builder);
            BodyText = builder.ToString();
        }
    }
}
