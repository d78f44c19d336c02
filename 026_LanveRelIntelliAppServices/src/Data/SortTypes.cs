namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// nat, asc and desc are the natural, ascending and descending orders.
    /// </summary>
    public enum SortTypes
    {
        nat,        
        asc,
        desc,
        // Names other parts use (023 sort handlers parse these names too).
        Natural = nat, None = nat, AllItems = nat,
        Ascending = asc,
        Descending = desc, Desc = desc
    }
}
