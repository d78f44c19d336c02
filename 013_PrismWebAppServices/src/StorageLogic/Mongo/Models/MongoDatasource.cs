/*
 * Wraps a Mongo data source document, reading and writing its xml, dsdid and title strings and its
 * _id through the base indexer.
 */
using MongoDB.Bson;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
    public class MongoDatasource : MongoModelBase, IDataSourceModel
    {
        public MongoDatasource(BsonDocument document) : base(document)
        {
        }

        public string xml
        {
            get
            {
                return Get<string>("xml");
            }
            set
            {
                this["xml"] = value;
            }
        }

        public string dsdid
        {
            get
            {
                return Get<string>("dsdid");
            }
            set
            {
                this["dsdid"] = value;
            }
        }

        public string title
        {
            get
            {
                return Get<string>("title");
            }
            set
            {
                this["title"] = value;
            }
        }

        /// <summary>
        /// Exposes _id as its hex string; the value stored there has to be an ObjectId, or
        /// AsObjectId throws.
        /// </summary>
        public string id {
            get {
                var result = _document["_id"];
                if (result == null) {
                    return null;
                }
                return result.AsObjectId.ToString();
            }
            set {
                // The setter parses the string into an ObjectId, so it must be a valid ObjectId
                // string.
                this["_id"] = new BsonObjectId(value);
            }
        }
    }
}
