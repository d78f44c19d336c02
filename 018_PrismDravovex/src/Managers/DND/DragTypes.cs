/*
 * Kinds of dragged content, numbered explicitly from Empty at zero to Files at six.
 */
namespace Prism.Dravovex.Managers.DND
{
    public enum DragTypes
    {
        Empty = 0,
        WidgetTemplate = 1,
        Roots = 2,
        Data = 3,
        UnknownData = 4,
        Edge = 5,
        Files = 6
    }
}
