namespace LanveRel.GridServices
{
    public enum ReportExecutionSummary : short
    {
        /// <summary>
        /// Values are explicit and not contiguous, so do not treat them as an index.
        /// </summary>
        RefreshFromCache = 0,
        RefreshFromReader = 2,
        // a report's normal finish (Report.InitiateReportExecutionFinished), as the event args' default
        ExecutionSuccess = RefreshFromReader,
        ReportEmpty = 3,
        EmptyResultSet = ReportEmpty,
        ReportOutOfSync = 4
    }
}
