/*
 * Event data for a new member range; Member returns the stored range as a MemberRange, the only
 * range type the constructor accepts.
 */
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.GridServices
{
    public class ReportNewMemberRangeEventArgs : ReportNewRangeEventArgs
    {
        public ReportNewMemberRangeEventArgs(MemberRange range, FieldRange field, System.Drawing.Point position)
            : base(range, field, position)
        {
        }
        public MemberRange Member { get { return range as MemberRange; } }
    }
}
