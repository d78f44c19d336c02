/*
 * Data square styles; Regular, value 0, is the default, else Hollow.
 */
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public enum DataSquareDrawingStyle
    {
        Regular,
        Hollow
    }
}
