/*
 * Carries a dashboard's title, id and existence flag, filled either through its settable
 * properties or all at once by the three-argument constructor.
 */
namespace Prism.Web.Server
{
    public class Dashboard
    {
        #region Constructors
        public Dashboard()
        {
        }

        public Dashboard(string title, int id, bool exists)
        {
            this.title = title;
            this.id = id;
            this.Exists = exists;
        }
        #endregion

        #region Properties

        public bool Exists { get; set; }
        public string title { get; set; }
        public int id { get; set; }

        #endregion
    }
}
