namespace Prism.Web.Server
{
    /// <summary>
    /// The result that is returned from the folder dashboard service
    /// </summary>
    public class FoldersDashboardsServiceResult
    {
        /// <summary>
        /// Extended info about the current user (full name, image, etc)
        /// </summary>
        public string UserExtendedInfo { get; set; }

        public string FolderTitle { get; set; }
        public int FolderId { get; set; }        
        public bool CanEdit { get; set; }        
        public bool IsAdministrator { get; set; }
        public bool Exists { get; set; }
        public bool IsAuthorized { get; set; }
        public Dashboard[] Dashboards { get; set; }

        /// <summary>
        /// Creates a folder dashboard service result that is invalid
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        public static FoldersDashboardsServiceResult CreateInvalid(int folderId)
        {
            return new FoldersDashboardsServiceResult
            {
                FolderId = folderId,
                CanEdit = false,
                Exists = false,
                IsAuthorized = true
            };
        }
    }
}
