/*
 * Selection strategies by what they target, plus All and None.
 */
namespace LanveRel.GridServices
{
    public enum GridSelectionStrategyMode
    {
        Members,
        Fields,
        Values,
        All,
        None
    }
}
