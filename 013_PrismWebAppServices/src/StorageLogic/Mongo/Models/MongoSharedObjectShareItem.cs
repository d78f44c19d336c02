/*
 * Plain share model holding only a settable type string, not tied to any document.
 */
namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
    public class MongoSharedObjectShareItem : IShareModel
    {
        public MongoSharedObjectShareItem()
        {
        }

        public string type
        {
            get; set;
        }
    }
}
