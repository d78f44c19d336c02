/*
 * Builds the rich-text body of a tooltip for a member. The constructor picks one text generator by
 * checking, in order, for a dead dimension, then a calculated member (formula or aggregation),
 * then a measure, and otherwise uses a plain member line. Each generator writes into a
 * StringBuilder through the base TooltipData append helpers, and the result is stored in BodyText.
 * The display overrides let this tooltip follow or replace another only when both share the same
 * Source. The public static helpers format captions and formulas so they can be reused elsewhere.
 */
namespace LanveRel.InformationSharing.Common.Tooltips
{
    using System.Text;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Runtime.Base.Exceptions;
    using Runtime.Common.Controls;
    using Prism.Libraries.QuestionComposition.Tools;

    public class MemberTooltipData : TooltipData
    {
        public MemberTooltipData(IMember member)
            : base(member.Caption)
        {

            PrismNullArgumentException.VerifyNotNull(member, "member");
            
            bool isDeadMember = false;
            IDimension deadDimension = null;
            IAssignableSeeker<IDimension> seeker;

            // The delegate keeps whichever dimension it is handed whose IsDeadDimension is true.
            // If several are dead, the last one handed over is the one named in the tooltip text.
            seeker = new IAssignableSeeker<IDimension>(delegate(IDimension d, object[] args)
            {
                if (d.IsDeadDimension)
                {
                    deadDimension = d;
                }
            }, true);
            seeker.Drill(member);

            // The dead check comes before the type checks, so a dead member gets the error tooltip
            // even when it is calculated or a measure.
            isDeadMember = (deadDimension != null);

            // if dimension or dependent dimensions are dead, let the tooltip know
            if (isDeadMember)
            {
                TooltipType = TooltipType.Error;
                BodyText = GenerateDeadText(deadDimension, member);
            }
            else if (member is CalculatedMember)
            {
                // CalculatedMember is tested before IMeasure, so a calculated member always gets
                // formula or aggregation text. Under a Measure dimension it shows its formula;
                // under any other dimension it shows its aggregation type and slicer.
                if ((member as CalculatedMember).ParentDimension.DimensionType == DimensionTypes.Measure)
                {
                    BodyText = GenerateCalcMeasureText(member as CalculatedMember);
                }
                else
                {
                    BodyText = GenerateAggText(member as CalculatedMember);
                }
            }
            else if (member is IMeasure)
            {
                BodyText = GenerateMeasureText(member as IMeasure);
            }
            else
            {
                BodyText = GenerateMemberText(member);
            }
        }

        #region Display Logic

        public override bool CanShowImmidiateAfter(TooltipData data)
        {
            // A null argument yields false. Otherwise the follow-up is allowed only when both
            // tooltips share the same Source.
            return (data != null) ? data.Source == Source : false;
        }

        public override bool CanSwitchFrom(TooltipData data)
        {
            // Because && binds tighter than ?:, this is true only when the base allows it, data is
            // non-null and both tooltips share the same Source.
            return base.CanSwitchFrom(data) && (data != null) ? data.Source == Source : false;
        }

        public override bool CanSwitchTo(TooltipData data)
        {
            return base.CanSwitchTo(data) && (data != null) ? data.Source == Source : false;
        }
        #endregion

        #region Static Method
        /// <summary>
        /// Unlike GenerateMemberText, this writes no body start or end wrappers and ends with a new
        /// line, so repeated calls list members one per line.
        /// </summary>
        public static void AppendMemberSingleLine(StringBuilder text, IMember member)
        {
            PrismNullArgumentException.VerifyNotNull(text, "text");
            PrismNullArgumentException.VerifyNotNull(member, "member");

            AppendBold(text, GenerateMemberCaption(member));
            text.Append(" (");
            text.Append(member.ParentDimension.Caption);
            text.Append(")");
            AppendNewLine(text);
        }
        #endregion

        #region Shared Static Methods

        /// <summary>
        /// Generate a caption with potential date formating. Not thread safe.
        /// </summary>
        public static string GenerateMemberCaption(IMember member)
        {
            PrismNullArgumentException.VerifyNotNull(member, "member");

            string result = member.Caption;
            // Only day-level time dimensions get a prefix: the weekday name of the member's date
            // goes in front, as in "Monday, " followed by the caption. Other members with date
            // info keep the bare caption.
            if (member.HasDateTimeInfo)
            {
                if (member.ParentDimension.LastLevel.LevelType == LevelTypes.Time_Days)
                {
                    result = member.DateTimeInfo.AsDateTime.DayOfWeek + ", " + member.Caption;
                }
                else
                {
                    result = member.Caption;
                }
            }
            // A null or empty caption becomes "N/A". When the weekday prefix was added, the result
            // is never empty.
            if (string.IsNullOrEmpty(result))
            {
                result = "N/A";
            }
            return result;
        }

        /// <summary>
        /// Generates formula as one line and append it to the tooltip.
        /// </summary>
        public static void GenerateSingleLineCalcMeasureText(StringBuilder text, CalculatedMember calc)
        {
            PrismNullArgumentException.VerifyNotNull(text, "text");
            PrismNullArgumentException.VerifyNotNull(calc, "calc");
            // No new line is appended, so the formula stays on the caller's current line.
            text.Append(" = ");
            AppendText(text, calc.Formula.FormulaString);
        }

        #endregion

        #region Instance Helpers
        private string GenerateMeasureText(IMeasure measure)
        {
            StringBuilder text = new StringBuilder();
            AppendBodyStart(text);
            AppendBold(text, measure.Caption);
            AppendBodyEnd(text);

            return text.ToString();
        }

        /// <summary>
        /// Produces the caption, with the weekday prefix where it applies, followed by
        /// "(&lt;dimension caption&gt; Dimension)", all inside one body block.
        /// </summary>
        private string GenerateMemberText(IMember member)
        {
            StringBuilder text = new StringBuilder();
            AppendBodyStart(text);
            AppendBold(text, GenerateMemberCaption(member));
            text.Append(" (");
            AppendText(text, member.ParentDimension.Caption);
            text.Append(" Dimension)");
            AppendBodyEnd(text);

            return text.ToString();
        }

        /// <summary>
        /// Generate the missing dimension description. 
        /// </summary>
        private string GenerateDeadText(IDimension d, IMember m)
        {
            // Header and body are separated by two new lines. The body names the dead dimension
            // found in the constructor, not the member itself.
            StringBuilder text = new StringBuilder();
            AppendHeaderText(text, "Missing Column");
            AppendNewLine(text);
            AppendNewLine(text);

            AppendBodyStart(text);
            AppendText(text, "Base column for '");
            AppendBold(text, d.Caption);
            AppendText(text, "' dimension is missing.");
            AppendBodyEnd(text);

            return text.ToString();
        }

        /// <summary>
        /// Append measure formula to the description.
        /// </summary>
        private string GenerateCalcMeasureText(CalculatedMember calc)
        {
            // The caption goes in the header and the formula string follows "=" in the body, with
            // two new lines between them.
            StringBuilder text = new StringBuilder();
            AppendHeaderStart(text);
            AppendText(text, calc.Caption);
            AppendHeaderEnd(text);
            AppendNewLine(text);
            AppendNewLine(text);

            AppendBodyStart(text);
            text.Append("=");
            AppendText(text, calc.Formula.FormulaString);
            AppendBodyEnd(text);

            return text.ToString();
        }

        /// <summary>
        /// Describe the aggregation type and the aggregated slicer.
        /// </summary>
        private string GenerateAggText(CalculatedMember agg)
        {
            // Reads as the AggregationType name, then " Aggregation on ", then the slicer caption
            // in bold.
            StringBuilder text = new StringBuilder();
            AppendBodyStart(text);
            text.Append(agg.AggregationType.ToString());
            text.Append(" Aggregation on ");
            AppendBold(text, agg.AggregatedSlicer.Caption);
            AppendBodyEnd(text);

            return text.ToString();
        }
        #endregion
    }
}
