/*
 * Match levels, ordered 0 (NoTarget) to 4 (Match), for datasource replacement.
 */
namespace LanveRel.InformationSharing.ViewModels.DatasourceReplacement
{
    public enum CompatibilityType
    {
        NoTarget,
        NoMatch,
        SomeMatch,
        AlmostMatch,
        Match

    }
}
