using System;

namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// The closing entry of a publish session: marks the last log id fetched. It carries no
    /// result of its own, so the iterator matches it but copies nothing from it.
    /// </summary>
    public class PublishSessionLogSummary : PublishSessionEntryBase
    {
        public PublishSessionLogSummary(DateTime startTime, DateTime endTime, int serverID, int rank, int entriesID)
            : base(serverID, entriesID)
        {
            Rank = rank;
            StartTime = startTime;
            EndTime = endTime;
        }

        public override bool IsSiblingsSet { get { return false; } }

        protected override PublishSessionEntryBase GetFirstInSibling()
        {
            return this;
        }
    }
}
