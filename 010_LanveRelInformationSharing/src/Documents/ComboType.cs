/*
 * Whether a combo allows one selected item or many.
 */
namespace LanveRel.InformationSharing.Documents
{
    public enum ComboType
    {
        SingleSelection = 1,
        MultiSelection = 2,
    }
}
