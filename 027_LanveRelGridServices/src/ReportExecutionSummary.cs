namespace LanveRel.GridServices
{
    public enum ReportExecutionSummary : short
    {
        /// <summary>
        /// Values are explicit and not contiguous, so do not treat them as an index.
        /// </summary>
        RefreshFromCache = 0,
        RefreshFromReader = 2,
        ReportEmpty = 3,
        ReportOutOfSync = 4
    }
}
