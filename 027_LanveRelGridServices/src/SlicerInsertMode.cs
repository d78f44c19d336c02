/*
 * Insert positions; SlicerDimensionalityCollection treats every value except After as before.
 */
namespace LanveRel.GridServices
{
    public enum SlicerInsertMode
    {
        None,
        Before,
        After,
        Replace,
        BeforeMember,
        AfterMember,
        ReplaceMember
    }
}
