/*
 * Five directions, with None meaning that no direction applies.
 */
namespace Prism.Dravovex
{
    public enum Direction
    {
        None,
        RightToLeft,
        LeftToRight,
        TopToBottom,
        BottomToTop
    }
}
