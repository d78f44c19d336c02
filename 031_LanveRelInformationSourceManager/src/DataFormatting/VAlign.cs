/*
 * Vertical alignment: Top 0, Center 1, Bottom 2 and Stretch 3.
 */
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public enum VAlign { Top, Center, Bottom, Stretch }
}
