/*
 * Status codes with explicit int values, from None = 0 up to FilteringResults = 5.
 */
namespace LanveRel.GridServices
{
    public enum GridStatusMessage : int
    {
        None = 0,
        Refresh = 1,
        QueryRunningOnServer = 2,
        ProcessingQueryResults = 3,
        SortingResults = 4,
        FilteringResults = 5
    }
}
