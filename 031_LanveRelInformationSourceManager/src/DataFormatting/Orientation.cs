/*
 * Layout direction: Horizontal is 0 and Vertical is 1.
 */
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public enum Orientation { Horizontal, Vertical }
}
