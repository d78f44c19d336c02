/*
 * Whether a number is read as a percent or a plain number.
 */
namespace LanveRel.InformationSharing.Documents
{
    public enum NumericType
    {
        Precent = 0,
        Number = 1
    }
}
