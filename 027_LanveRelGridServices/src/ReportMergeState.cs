/*
 * Merge states stored as short, numbered in declared order from Start = 0.
 */
namespace LanveRel.GridServices
{
    public enum ReportMergeState : short
    {
        Start,
        Iterator,
        IteratorReader,
        Reader,
        CreateMemberRanges,
        ReaderFinished,
        IteratorFinished,
        Finished
    }
}
