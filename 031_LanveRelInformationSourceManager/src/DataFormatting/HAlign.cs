/*
 * Horizontal alignment: Left 0, Center 1, Right 2 and Stretch 3.
 */
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public enum HAlign { Left, Center, Right, Stretch }
}
