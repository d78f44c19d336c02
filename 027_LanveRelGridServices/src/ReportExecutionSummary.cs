namespace LanveRel.GridServices
{
    public enum ReportExecutionSummary : short
    {
        /// <summary>
        /// Values are explicit and not contiguous, so do not treat them as an index.
        /// </summary>
        RefreshFromCache = 0,
        ExecutionSuccess = 1,
        RefreshFromReader = 2,
        ReportEmpty = 3,
        EmptyResultSet = ReportEmpty,
        ReportOutOfSync = 4
    }
}
