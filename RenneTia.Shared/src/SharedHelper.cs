using Prism.Runtime.Base;

namespace RenneTia.Shared
{
    /// <summary>
    /// Locations shared by the server and the providers.
    /// </summary>
    public static class SharedHelper
    {
        /// <summary>
        /// Folder under which provider definition files are kept (e.g. Google\Adwords\...); the
        /// application resources folder, where AdwordsDatabase also creates the Google\Adwords folder.
        /// </summary>
        public static string DefaultDataLocation
        {
            get { return AppStatics.ResourcesFolder; }
        }
    }
}
