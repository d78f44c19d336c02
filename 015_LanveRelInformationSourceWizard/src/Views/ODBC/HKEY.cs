/*
 * Names registry scopes: none, local machine, current user or all.
 */
namespace LanveRel.InformationSourceWizard.Views.ODBC
{
    public enum HKEY
    {
        None = 0,
        LocalMachine = 1,
        CurrentUser = 2,
        All = 3
    }
}
