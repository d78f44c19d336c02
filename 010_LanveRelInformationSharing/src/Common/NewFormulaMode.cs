/*
 * Two targets for a new formula: Widget or Repository.
 */
namespace LanveRel.InformationSharing.Common
{
    public enum NewFormulaMode : short
    {
        Widget,
        Repository
    }
}
