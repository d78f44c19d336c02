/*
 * Layout direction, with none = 0 as the default value.
 */
namespace LanveRel.GridServices
{
    public enum LayoutDirection
    {
        none = 0,
        vertical = 1,
        horizontal = 2
    }
}
