namespace Prism.Service.Management.Resources
{
    /// <summary>
    /// Message formats of the management faults and dashboard error events (the resource class
    /// the callers read; {0}/{1} are the folder, user, data source title and server).
    /// </summary>
    public static class EventStrings
    {
        public static string Error_UnknownFolder
        {
            get { return "The folder '{0}' does not exist."; }
        }

        public static string Error_InvalidRights
        {
            get { return "The user '{0}' does not have the rights for this operation."; }
        }

        public static string Error_InvalidCredentials
        {
            get { return "The user name or password of '{0}' is invalid."; }
        }

        public static string Error_EstablishConnection
        {
            get { return "Could not connect to the data source '{0}' on '{1}'."; }
        }
    }
}
