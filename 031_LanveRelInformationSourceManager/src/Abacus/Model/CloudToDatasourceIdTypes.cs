
/*
 * Cloud ID kinds with values 0, 2 and 3; no member is 1.
 */
namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public enum CloudToDatasourceIdTypes { View_Cloud_Server_Provider, View_Cloud_Provider = 2, View_Cloud }
}
