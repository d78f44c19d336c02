/*
 * Data circle styles; Regular, value 0, is the default.
 */
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public enum DataCircleDrawingStyle
    {
        Regular,
        Hollow
    }
}
