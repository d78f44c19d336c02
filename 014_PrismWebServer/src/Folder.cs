/*
 * Carries a folder's title, id and publisher flag as settable properties.
 */
namespace Prism.Web.Server
{
    public class Folder
    {
        #region Properties
        public string Title { get; set; }
        public int Id { get; set; }
        public bool IsPublisher { get; set; }

        #endregion
    }
}
