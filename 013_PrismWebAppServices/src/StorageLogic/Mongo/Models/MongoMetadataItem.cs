/*
 * Wraps a shared-object Mongo document for a metadata item. It adds the string attributes ual,
 * jaql, dsdid and dim, read and written straight through the base indexer, on top of the tags,
 * shares and common fields that MongoSharedObject ensures.
 */
namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
    public class MongoMetadataItem : MongoSharedObject, IMetadataItemModel
    {
        /// <summary>
        /// The base constructor adds empty tags and shares arrays when the document lacks them.
        /// </summary>
        public MongoMetadataItem(MongoDB.Bson.BsonDocument document) : base(document)
        {
        }

        #region IMetadataItemModel implementation

        public string ual
        {
            get
            {
                return Get<string>("ual");
            }
            set
            {
                this["ual"] = value;
            }
        }

        public string jaql
        {
            get
            {
                return Get<string>("jaql");
            }
            set
            {
                this["jaql"] = value;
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

        public string dim
        {
            get
            {
                return Get<string>("dim");
            }
            set
            {
                this["dim"] = value;
            }
        }

        #endregion
    }
}
