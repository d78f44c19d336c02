/*
 * Builds the title and body text of a tooltip describing a Set, writing everything into a
 * caller-supplied StringBuilder. The constructor searches the set for a dead dimension and then
 * asks GenerateSetText for the multi-line form. GenerateSetText picks one renderer in a fixed
 * order: dead dimension, group, whole dimension, time range, and finally a generic filter. Each
 * renderer has a single-line form and a multi-line form with header and body sections. Member
 * lists are cut short, either by a running character count in single-line form or by a fixed
 * member count in multi-line form.
 */
using System;
using System.Text;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Relationships;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;

namespace LanveRel.InformationSharing.Common.Tooltips {
    public class SetTooltipData : TooltipData {
        /// <summary>
        /// Upper bound on members listed by GenerateMultiLineMembersText; any members past it are
        /// replaced by a notice line.
        /// </summary>
        private const int _MaxMembersToDisplay = 10;
        /// <summary>
        /// Filled only by the drill handler in the constructor and then passed to GenerateSetText,
        /// so that a dead dimension nested inside the set takes over the whole tooltip.
        /// </summary>
        private IDimension _deadDimension;

        public SetTooltipData(Set set)
            : this(set, null) {
        }

        /// <summary>
        /// A non-null relationship only changes the output for group sets, which get an italic "
        /// (Scope)" after their header.
        /// </summary>
        public SetTooltipData(Set set, WidgetToWidgetRelationship relationship)
            : base(set.Caption) {
            PrismNullArgumentException.VerifyNotNull(set, "set");

            StringBuilder summaryText = new StringBuilder();

            // When the set's own dimensionality is dead, no search is needed, because
            // GenerateSetText detects that case from s.Dimensionality. Only the tooltip type is
            // switched to a warning here.
            if (set.Dimensionality.IsDeadDimension) {
                this.TooltipType = TooltipType.Warning;
            }
            else {
                // Each dead dimension visited overwrites the field, so if several are found, the
                // last one visited is the one reported.
                GenericHandler<IDimension> deadDimensionHandler = delegate(IDimension d, object[] args) {
                    if (d.IsDeadDimension) {
                        _deadDimension = d;
                    }
                };
                IAssignableSeeker<IDimension> search = new IAssignableSeeker<IDimension>(deadDimensionHandler, true);
                search.Drill(set);
            }

            // Multi-line form with a margin line; the relationship is forwarded so that group
            // headers can be marked as scope.
            GenerateSetText(set, _deadDimension, summaryText, relationship, true, false);

            this.BodyText = summaryText.ToString();
        }

        /// <summary>
        /// An immediate follow-up tooltip is allowed only when both tooltips share the same Source.
        /// </summary>
        public override bool CanShowImmidiateAfter(TooltipData data) {
            return data != null && data.Source == Source;
        }

        public override bool CanSwitchFrom(TooltipData data) {
            return base.CanSwitchFrom(data) && data != null && data.Source == Source;
        }

        public override bool CanSwitchTo(TooltipData data) {
            return base.CanSwitchTo(data) && data != null && data.Source == Source;
        }

        public static void GenerateSetText(Set s, StringBuilder text, bool addMarginLine, bool singleLine) {
            GenerateSetText(s, text, null, addMarginLine, singleLine);
        }

        /// <summary>
        /// The branches are tested in order and the first match wins, so a dead dimension hides
        /// every other kind of text. The range branch needs a RangeSlicer over a time dimension
        /// that has DateTime members; any other range slicer falls through to the filter text.
        /// </summary>
        public static void GenerateSetText(Set s, IDimension nestedDeadDimension, StringBuilder text, WidgetToWidgetRelationship sourceRelationship, bool addMarginLine, bool singleLine) {
            PrismNullArgumentException.VerifyNotNull(s, "s");
            PrismNullArgumentException.VerifyNotNull(text, "text");

            // Without dimensionality it appends only "Empty" and returns before the single-line
            // suffix is added.
            if (s.Dimensionality == null) {
                ErrorReporting.Assert(false, "SetTooltipData", "GenerateSetText", "No dimensionality");
                text.Append("Empty");
                return;
            }

            // A dead dimension supplied by the caller takes priority; the set's own dimensionality
            // is used only when none was passed in.
            if (nestedDeadDimension == null && s.Dimensionality.IsDeadDimension) {
                nestedDeadDimension = s.Dimensionality;
            }
            
            if (nestedDeadDimension != null) {
                GenerateDeadDimensionText(text, nestedDeadDimension, addMarginLine, singleLine);
            }
            else if (s.IsGroup) {
                GenerateGroupText(text, s, addMarginLine, sourceRelationship, singleLine);
            }
            else if (s.IsDimension) {
                GenerateDimensionText(text, s, addMarginLine, singleLine);
            }
            else if (s.Slicer is RangeSlicer && s.Slicer.Dimensionality != null && s.Slicer.Dimensionality is ITimeDimension && (s.Slicer.Dimensionality as ITimeDimension).HasDateTimeMembers) {
                GenerateRangeText(text, s.Slicer as RangeSlicer, addMarginLine, singleLine);
            }
            else {
                GenerateFilterText(text, s, addMarginLine, singleLine);
            }

            // In single-line mode the dimension caption is always appended in parentheses. For
            // example, a whole-dimension set gives bold "All Members" followed by " (", the
            // caption and ")".
            if (singleLine) {
                text.Append(" (");
                text.Append(MetadataCaptions.ResolveDetailedDimensionCaption(s.Dimensionality));
                text.Append(")");
            }
        }

        public static void GenerateSetText(Set s, StringBuilder text, WidgetToWidgetRelationship sourceRelationship, bool addMarginLine, bool singleLine) {
            GenerateSetText(s, null, text, sourceRelationship, addMarginLine, singleLine);
        }
        
        /// <summary>
        /// The caption argument is used only as the header of the group branch; it falls back to
        /// the set caption when empty. Unlike GenerateSetText, this method does no dead-dimension
        /// check, never lists group members, and accepts a RangeSlicer on any dimension.
        /// </summary>
        public static void GenerateMultilineSetTextWitoutMembers(Set s, string caption, StringBuilder text) {
            PrismNullArgumentException.VerifyNotNull(s, "s");
            PrismNullArgumentException.VerifyNotNull(text, "text");

            if (s.Dimensionality == null) {
                ErrorReporting.Assert(false, "SetTooltipData", "GenerateMultilineSetTextWitoutMembers", "No dimensionality");
                text.Append("Empty");
                return;
            }

            if (string.IsNullOrEmpty(caption)) {
                caption = s.Caption;
            }

            if (s.IsGroup) {
                AppendHeaderText(text, caption);
                AppendNewLine(text);
                AppendNewLine(text);
                AppendBodyStart(text);
                text.Append("Members from ");
                AppendBold(text, MetadataCaptions.ResolveDetailedDimensionCaption(s.Dimensionality));
                text.Append(" Dimension.");
                AppendBodyEnd(text);
            }
            else if (s.IsDimension) {
                GenerateDimensionText(text, s, true, false);
            }
            else if (s.Slicer is RangeSlicer) {
                GenerateRangeText(text, s.Slicer as RangeSlicer, true, false);
            }
            else {
                GenerateFilterText(text, s, true, false);
            }
        }

        public static void GenerateSingleLineMembersText(StringBuilder text, MemberSlicer members) {
            GenerateSingleLineMembersText(text, members, null);
        }

        public static void GenerateSingleLineMembersText(StringBuilder text, AssignableDictionary members) {
            GenerateSingleLineMembersText(text, members, null);
        }

        /// <summary>
        /// Keeps a running character count so that a list of member captions fits on one line. The
        /// postfix length plus 2 is reserved up front. The loop stops at the first caption that
        /// AppendTextToLine will not take.
        /// </summary>
        public static void GenerateSingleLineMembersText(StringBuilder text, MemberSlicer members, string postfix) {
            PrismNullArgumentException.VerifyNotNull(members, "members");
            PrismNullArgumentException.VerifyNotNull(text, "text");

            // A slicer without dimensionality produces no text at all, not even the postfix.
            if (members.Dimensionality == null) {
                return;
            }

            int currentTextLength = 0;

            if (!string.IsNullOrEmpty(postfix)) {
                currentTextLength += postfix.Length + 2;
            }

            // Only the value list of the first parameter is read; entries that are not IMember are
            // skipped.
            ParameterValue pv = members.Parameters[0].Value;
            if (pv.Count == 0) {
                text.Append("No Members..");
            }
            else {
                for (int i = 0; i < pv.Count; i++) {
                    IMember m = pv[i] as IMember;

                    if (m != null) {
                        if (!AppendTextToLine(text, MemberTooltipData.GenerateMemberCaption(m), ref currentTextLength)) {
                            break;
                        }
                        // A separator is added only if another entry follows and the count would
                        // stay below 92. For example, at a count of 90 no comma is written,
                        // because 92 is not below 92.
                        if (i < pv.Count - 1 && currentTextLength + 2 < 92) {
                            text.Append(", ");
                            currentTextLength += 2;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(postfix)) {
                text.Append(" (");
                text.Append(postfix);
                text.Append(")");
            }
        }

        /// <summary>
        /// Same line-budget logic as the slicer overload, except that every member but the last is
        /// always followed by ", ", with no 92 check.
        /// </summary>
        public static void GenerateSingleLineMembersText(StringBuilder text, System.Collections.Generic.List<IMember> members, string postfix) {
            PrismNullArgumentException.VerifyNotNull(members, "members");
            PrismNullArgumentException.VerifyNotNull(text, "text");

            int currentTextLength = 0;

            if (!string.IsNullOrEmpty(postfix)) {
                currentTextLength += postfix.Length + 2;
            }

            if (members.Count == 0) {
                text.Append("No Members..");
            }
            else {
                for (int i = 0; i < members.Count; i++) {
                    if (!AppendTextToLine(text, MemberTooltipData.GenerateMemberCaption(members[i]), ref currentTextLength)) {
                        break;
                    }
                    if (i < members.Count - 1) {
                        text.Append(", ");
                        currentTextLength += 2;
                    }
                }
            }

            if (!string.IsNullOrEmpty(postfix)) {
                text.Append(" (");
                text.Append(postfix);
                text.Append(")");
            }
        }

        /// <summary>
        /// Dictionary entries that are not IMember are skipped without ending the loop; the
        /// separator test still compares against the full entry count.
        /// </summary>
        public static void GenerateSingleLineMembersText(StringBuilder text, AssignableDictionary members, string postfix) {
            PrismNullArgumentException.VerifyNotNull(members, "members");
            PrismNullArgumentException.VerifyNotNull(text, "text");

            int currentTextLength = 0;

            if (!string.IsNullOrEmpty(postfix)) {
                currentTextLength += postfix.Length + 2;
            }

            if (members.Count == 0) {
                text.Append("No Members..");
            }
            else {
                for (int i = 0; i < members.Count; i++) {
                    IMember m = members[i] as IMember;
                    if (m != null) {
                        if (!AppendTextToLine(text, MemberTooltipData.GenerateMemberCaption(m), ref currentTextLength)) {
                            break;
                        }
                        if (i < members.Count - 1) {
                            text.Append(", ");
                            currentTextLength += 2;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(postfix)) {
                text.Append(" (");
                text.Append(postfix);
                text.Append(")");
            }
        }

        /// <summary>
        /// Each member is written on its own line, preceded by a newline. For example, 15 members
        /// give 10 lines, then two newlines and the "Show All Members" notice.
        /// </summary>
        public static void GenerateMultiLineMembersText(StringBuilder text, MemberSlicer members) {
            PrismNullArgumentException.VerifyNotNull(members, "members");
            PrismNullArgumentException.VerifyNotNull(text, "text");

            ParameterValue pv = members.Parameters[0].Value;
            if (pv.Count == 0) {
                text.Append("No Members..");
            }
            else {
                int membersToView = Math.Min(_MaxMembersToDisplay, pv.Count);

                for (int i = 0; i < membersToView; i++) {
                    IMember m = pv[i] as IMember;

                    AppendNewLine(text);
                    AppendText(text, MemberTooltipData.GenerateMemberCaption(m));
                }

                if (membersToView != pv.Count) {
                    AppendNewLine(text);
                    AppendNewLine(text);
                    text.Append("Show All Members.. (Currently unavailable)");
                }
            }
        }

        /// <summary>
        /// A start that is missing or has no caption is written as "...". The " - end" part is left
        /// out only when both ends are present and are the same object. For example, A and B give
        /// "A - B", null and B give "... - B", and A and A give "A".
        /// </summary>
        private static void GenerateRangeText(StringBuilder text, IMember start, IMember end) {
            PrismNullArgumentException.VerifyNotNull(text, "text");

            if (start != null && !string.IsNullOrEmpty(start.Caption)) {
                AppendText(text, start.Caption);
            }
            else {
                text.Append("...");
            }
            if (start == null || end == null || start != end) {
                text.Append(" - ");
                if (end != null && !string.IsNullOrEmpty(end.Caption)) {
                    AppendText(text, end.Caption);
                }
                else {
                    text.Append("...");
                }
            }
        }

        /// <summary>
        /// Uses the dimensionality's ToString as the postfix, so the checks must run before it is
        /// read.
        /// </summary>
        public static void GenerateSingleLineRangeText(StringBuilder text, RangeSlicer range) {
            if (range.Dimensionality == null) {
                ErrorReporting.Assert(false, "SetTooltipData", "GenerateSingleLineRangeText", "No dimensionality");
                text.Append("Empty");
                return;
            }
            
            GenerateSingleLineRangeText(text, range, range.Dimensionality.ToString());
        }

        public static void GenerateSingleLineRangeText(StringBuilder text, RangeSlicer range, string postfix) {
            PrismNullArgumentException.VerifyNotNull(range, "range");
            PrismNullArgumentException.VerifyNotNull(text, "text");

            if (range.Dimensionality == null) {
                ErrorReporting.Assert(false, "SetTooltipData", "GenerateSingleLineRangeText", "No dimensionality");
                text.Append("Empty");
                return;
            }

            IMember startMember = null;
            IMember endMember = null;

            // The bounds are looked up by parameter name. An unassigned bound, or a value that is
            // not an IMember, is left null and shown as "...".
            Parameter startParameter = range.Parameters["Start Member"];
            Parameter endParameter = range.Parameters["End Member"];

            if (startParameter.IsAssigned) {
                startMember = startParameter.Value[0] as IMember;
            }
            if (endParameter.IsAssigned) {
                endMember = endParameter.Value[0] as IMember;
            }

            // With neither bound set, the slicer caption is shown instead. If that caption is
            // empty as well, only the postfix is written.
            if (startMember != null || endMember != null) {
                AppendBoldStart(text);
                GenerateRangeText(text, startMember, endMember);
                AppendBoldEnd(text);
            }
            else if (!string.IsNullOrEmpty(range.Caption)) {
                AppendBold(text, range.Caption);
            }

            if (!string.IsNullOrEmpty(postfix)) {
                text.Append(" (");
                text.Append(postfix);
                text.Append(")");
            }
        }

        /// <summary>
        /// Renders a time-dimension member slicer as a compact "first - last" range when its
        /// members are in date order, and as a member list otherwise. A failed Assert, such as a
        /// dimension that is not time-based or a member without DateTimeInfo, stops the method at
        /// that point.
        /// </summary>
        public static void GenerateSingleLineRangeText(StringBuilder text, MemberSlicer memberslicer, string postfix) {
            PrismNullArgumentException.VerifyNotNull(memberslicer, "memberslicer");
            PrismNullArgumentException.VerifyNotNull(text, "text");

            if (
                !ErrorReporting.Assert(
                    DimensionSettings.IsTimeDimension(memberslicer.Dimensionality),
                    "SetTooltipData",
                    "GenerateSingleLineRangeText",
                    "Invalid dimension: " + memberslicer.Dimensionality.ToString())) {
                return;
            }

            // A null or empty member collection writes nothing, not even the postfix.
            MemberReadOnlyCollection mrd = memberslicer.Members;
            if (mrd == null || mrd.Count == 0) {
                return;
            }

            // Checks that the dates never decrease; equal neighbouring dates still count as in
            // order. For example, Jan, Mar, Feb breaks at Feb because Feb is earlier than Mar.
            bool isCronological = true;
            if (
                !ErrorReporting.Assert(
                    mrd[0].DateTimeInfo != null,
                    "SetTooltipData",
                    "GenerateSingleLineRangeText",
                    "No DateTime Info: " + mrd[0].ParentDimension.DimensionType.ToString())) {
                return;
            }

            DateTime date = mrd[0].DateTimeInfo.AsDateTime;

            for (int i = 1; i < mrd.Count; i++) {
                if (
                    !ErrorReporting.Assert(
                        mrd[i].DateTimeInfo != null,
                        "SetTooltipData",
                        "GenerateSingleLineRangeText",
                        "No DateTime Info: " + mrd[i].ParentDimension.DimensionType.ToString())) {
                    return;
                }

                if (mrd[i].DateTimeInfo.AsDateTime < date) {
                    isCronological = false;
                    break;
                }

                date = mrd[i].DateTimeInfo.AsDateTime;
            }

            // Out-of-order members are listed one by one instead, because a first-to-last range
            // would misstate them.
            if (!isCronological) {
                GenerateSingleLineMembersText(text, memberslicer, postfix);
                return;
            }

            AppendBoldStart(text);
            // Only the two endpoints are shown, so gaps are not visible: Jan, Mar and Jan, Feb,
            // Mar both read "Jan - Mar".
            GenerateRangeText(text, mrd[0], mrd[mrd.Count - 1]);
            AppendBoldEnd(text);

            if (!string.IsNullOrEmpty(postfix)) {
                text.Append(" (");
                text.Append(postfix);
                text.Append(")");
            }
        }

        /// <summary>
        /// In single-line form, custom groups list their members in bold and other groups show only
        /// their bold caption. In multi-line form it writes a header, then either a date range for
        /// time dimensions or a capped member list.
        /// </summary>
        private static void GenerateGroupText(StringBuilder text, Set s, bool addMarginLine, WidgetToWidgetRelationship r, bool singleLine) {
            if (singleLine) {
                if (s.IsCustomGroup) {
                    AppendBoldStart(text);
                    GenerateSingleLineMembersText(text, s.Members, null);
                    AppendBoldEnd(text);                    
                }
                else {
                    GenerateFilterText(text, s, false, true);
                }
            }
            else {
                // The non-custom header always contains " (", so the "N/A" fallback below can only
                // apply to custom groups whose dimension caption is empty.
                string group = s.Caption + " (" + MetadataCaptions.ResolveDetailedDimensionCaption(s.Dimensionality) + ")";

                if (s.IsCustomGroup) {
                    group = MetadataCaptions.ResolveDetailedDimensionCaption(s.Dimensionality);
                }

                if (string.IsNullOrEmpty(group)) {
                    group = "N/A";
                }

                AppendHeaderStart(text);
                AppendText(text, group);
                if (r != null) {
                    AppendItalic(text, " (Scope)");
                }
                AppendHeaderEnd(text);
                if (addMarginLine) {
                    AppendNewLine(text);
                }

                AppendBodyStart(text);

                // Time-dimension groups go through the chronology check, which may produce a range
                // or a one-line member list instead of the multi-line list.
                if (DimensionSettings.IsTimeDimension(s.Dimensionality)) {
                    AppendNewLine(text);
                    GenerateSingleLineRangeText(text, s.Members, null);
                }
                else {
                    GenerateMultiLineMembersText(text, s.Members);
                }

                AppendBodyEnd(text);
            }
        }

        /// <summary>
        /// The addMarginLine and singleLine flags are ignored, so the warning is always multi-line.
        /// In single-line mode, GenerateSetText still adds the dimension suffix after it.
        /// </summary>
        private static void GenerateDeadDimensionText(StringBuilder text, IDimension deadDimension, bool addMarginLine, bool singleLine) {
            if (deadDimension == null) {
                return;
            }

            AppendHeaderText(text, "Missing Column");
            AppendNewLine(text);
            AppendNewLine(text);

            AppendBodyStart(text);
            AppendText(text, "Base column for '");
            AppendBold(text, deadDimension.Caption);
            AppendText(text, "' dimension is missing.");
            AppendBodyEnd(text);
        }

        /// <summary>
        /// The multi-line header uses the set caption, falling back to the detailed dimension
        /// caption. With addMarginLine set there are two newlines before the body instead of one.
        /// </summary>
        private static void GenerateDimensionText(StringBuilder text, Set s, bool addMarginLine, bool singleLine) {
            if (singleLine) {
                AppendBold(text, "All Members");
            }
            else {
                string location = s.Caption;

                if (string.IsNullOrEmpty(location)) {
                    location = MetadataCaptions.ResolveDetailedDimensionCaption(s.Dimensionality);
                }

                AppendHeaderText(text, location);
                AppendNewLine(text);
                if (addMarginLine) {
                    AppendNewLine(text);
                }

                AppendBodyStart(text);
                text.Append("All members from ");
                AppendBold(text, MetadataCaptions.ResolveDetailedDimensionCaption(s.Dimensionality));
                text.Append(" Dimension.");

                AppendBodyEnd(text);
            }
        }

        /// <summary>
        /// In multi-line form the header is the dimensionality's ToString. The range itself comes
        /// from GenerateSingleLineRangeText with no postfix, which already wraps the endpoints in
        /// bold.
        /// </summary>
        private static void GenerateRangeText(StringBuilder text, RangeSlicer slicer, bool addMarginLine, bool singleLine) {
            if (singleLine) {
                AppendBoldStart(text);
                GenerateSingleLineRangeText(text, slicer, null);
                AppendBoldEnd(text);
            }
            else {
                if (!singleLine) {
                    AppendHeaderText(text, slicer.Dimensionality.ToString());
                }
                // Here the optional margin newline comes before the required one, so the body
                // starts after one or two newlines.
                if (addMarginLine) {
                    AppendNewLine(text);
                }
                AppendNewLine(text);

                AppendBodyStart(text);
                GenerateSingleLineRangeText(text, slicer, null);
                AppendBodyEnd(text);
            }
        }

        /// <summary>
        /// In multi-line form the body reads as the slicer's initial title, then " over ", the bold
        /// dimension caption and " Dimension.".
        /// </summary>
        private static void GenerateFilterText(StringBuilder text, Set s, bool addMarginLine, bool singleLine) {
            if (singleLine) {
                AppendBold(text, s.Caption);
            }
            else {
                AppendHeaderText(text, s.Caption);
                AppendNewLine(text);
                if (addMarginLine) {
                    AppendNewLine(text);
                }

                AppendBodyStart(text);
                AppendText(text, SlicerTools.GetSlicerInitTitle(s.Slicer));
                text.Append(" over ");
                AppendBold(text, MetadataCaptions.ResolveDetailedDimensionCaption(s.Dimensionality));
                text.Append(" Dimension.");

                AppendBodyEnd(text);
            }
        }
    }
}
