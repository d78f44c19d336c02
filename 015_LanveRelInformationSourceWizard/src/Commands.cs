namespace LanveRel.InformationSourceWizard
{
    /// <summary>
    /// Keys of the information-source commands this package creates on documents (written from
    /// its callers; the key is the one ConnectionWizardHandler passes to CreateCommand).
    /// </summary>
    public static class Commands
    {
        public static class CommandsKeys
        {
            public const string UPDATE_CONN_INFO_CMD = "UpdateConnectionInformation";
        }
    }
}
