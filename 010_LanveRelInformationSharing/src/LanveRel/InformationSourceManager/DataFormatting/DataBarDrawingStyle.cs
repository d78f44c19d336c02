/*
 * Data bar styles: regular, or transparent at its start or end.
 */
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public enum DataBarDrawingStyle
    {
        Regular,
        TransparentStart,
        TransparentEnd
    }
}
