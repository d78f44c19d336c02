/*
 * Two merge actions, Drill = 0 and Insert = 1, stored as short.
 */
namespace LanveRel.GridServices
{
    public enum ReportMergeAction : short
    {
        Drill,
        Insert
    }
}
