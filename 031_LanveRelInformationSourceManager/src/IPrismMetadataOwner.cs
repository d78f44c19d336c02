/*
 * Owner identified by a DID string that exposes its assignables and accepts metadata updates
 * through MetadataUpdateArgs.
 */
using LanveRel.InformationSourceManager.MetadataRefresh;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager
{
    public interface IPrismMetadataOwner
    {
        void UpdateMetadata(MetadataUpdateArgs args);
        IAssignableEnumerator AssignablesEnumerator { get; }
        string DID { get; }
    }
}
