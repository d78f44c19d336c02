/*
 * Lists three sort type values, nat, asc and desc, numbered 0 to 2.
 */
namespace LanveRel.IntelliAppServices.Data
{
    public enum SortTypes
    {
        nat,        
        asc,
        desc
    }
}
