/*
 * Enumerates the kinds a result item takes: null, assignable, double, string.
 */
namespace LanveRel.IntelliAppServices.Data.Results
{
    public enum ResultItemType
    {
        Null,
        Assignable,
        Double,
        String
    }
}
