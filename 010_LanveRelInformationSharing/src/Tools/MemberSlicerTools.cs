using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.InformationSharing.Tools
{
    /// <summary>
    /// Provides functionality for members slicer creation.
    /// </summary>
    public static class MemberSlicerTools
    {
        /// <summary>
        /// Creates a MemberSlicer instance from the list of <see cref="MemberRange"/> objects.
        /// </summary>
        /// <param name="ranges">The list of member ranges.</param>
        public static MemberSlicer Create(MatrixRangeCollection ranges)
        {
            if (ranges == null || ranges.Count == 0)
            {
                return new MemberSlicer();
            }

            MemberSlicer slicer = new MemberSlicer();
            IMember member = null;
            // Every member goes into one parameter, so all selections are expected to share a
            // dimension.
            ParameterValue Value = slicer.Parameters["Members Of The Same Dimension"].Value;
            for (int index = 0; (index < ranges.Count); index++)
            {
                if (ranges[index] is MemberRange)
                {
                    member = (ranges[index] as MemberRange).Member;
                    // Empty members are skipped so blank grid cells do not become filter values.
                    if (member != null && !(member is EmptyMember))
                        Value.Append(member);
                }
            }

            // No dimensionality means no usable member was appended, so a fresh empty slicer is
            // returned instead.
            if (slicer.Dimensionality == null)
                return new MemberSlicer();

            slicer.Caption = Set.GenerateCaption(slicer);
            return slicer;
        }

        /// <summary>
        /// Creates a MemberSlicer instance from the list of <see cref="IMember"/> objects.
        /// </summary>
        /// <param name="members">The list of members.</param>
        public static MemberSlicer Create(System.Collections.Generic.List<IMember> members)
        {
            if (members == null || members.Count == 0)
            {
                return new MemberSlicer();
            }

            MemberSlicer slicer = new MemberSlicer();
            ParameterValue Value = slicer.Parameters["Members Of The Same Dimension"].Value;
            for (int index = 0; (index < members.Count); index++)
            {
                // Unlike the range overload, nulls and empty members are appended without
                // filtering.
                Value.Append(members[index]);
            }
            slicer.Caption = Set.GenerateCaption(slicer);
            return slicer;
        }

        /// <summary>
        /// Creates a MemberSlicer instance from the array of <see cref="IMember"/> objects.
        /// </summary>
        /// <param name="members">The array of members.</param>
        public static MemberSlicer Create(IMember[] members)
        {
            if (members == null || members.Length == 0)
            {
                return new MemberSlicer();
            }

            MemberSlicer slicer = new MemberSlicer();
            ParameterValue Value = slicer.Parameters["Members Of The Same Dimension"].Value;
            for (int index = 0; (index < members.Length); index++)
            {
                Value.Append(members[index]);
            }
            slicer.Caption = Set.GenerateCaption(slicer);
            return slicer;
        }
    }
}
