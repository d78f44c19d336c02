/*
 * Base wrapper for Mongo documents that can be tagged and shared, adding common fields (type, ids,
 * title, dates, usage count) to MongoModelBase. Its constructor makes sure "tags" and "shares"
 * arrays exist. The MongoSharedObjectTags and MongoSharedObjectShares helpers it builds hold only
 * a back reference and read those arrays through the internal tags and shares properties on each
 * call. Id-like fields are stored as ObjectIds and exposed as hex strings, dates as BSON
 * date-times, and usageCount as a 64-bit integer.
 */
using System;
using System.Linq;
using Prism.Runtime.Base.Exceptions;
using MongoDB.Bson;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
    public class MongoSharedObject : MongoModelBase, ISharedObjectModel
    {
        private MongoSharedObjectShares _shares;
        private MongoSharedObjectTags _tags;

        public MongoSharedObject(BsonDocument document)
            : base(document)
        {
            // The helpers read the arrays only when used, so building them before the arrays are
            // added is fine.
            _tags = new MongoSharedObjectTags(this);
            _shares = new MongoSharedObjectShares(this);

            // Existing tag and share arrays are kept; only missing ones are created empty.
            if (document.Contains("tags") == false)
            {
                document["tags"] = new BsonArray();
            }

            if (document.Contains("shares") == false)
            {
                document["shares"] = new BsonArray();
            }
        }

        public string type
        {
            get
            {
                return Get<string>("type");
            }
            set
            {
                this["type"] = value;
            }
        }

        public string id
        {
            get
            {
                // Returns the _id as a hex string; a stored _id that is not an ObjectId makes
                // AsObjectId throw.
                var result = _document["_id"];
                if (result == null)
                {
                    return null;
                }
                return result.AsObjectId.ToString();
            }
            set
            {
                // The setters of id, user, owner and source parse the string into an ObjectId, so
                // each value must be a valid ObjectId string.
                this["_id"] = new BsonObjectId(value);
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

        public string desc
        {
            get
            {
                return Get<string>("desc");
            }
            set
            {
                this["desc"] = value;
            }
        }

        public string did
        {
            get
            {
                return Get<string>("did");
            }
            set
            {
                this["did"] = value;
            }
        }

        public string user
        {
            get
            {
                var result = _document["user"];
                if (result == null)
                {
                    return null;
                }
                return result.AsObjectId.ToString();
            }
            set
            {
                this["user"] = new BsonObjectId(value);
            }
        }

        public string owner
        {
            get
            {
                // Unlike id and user, a missing owner falls back to BSON null and reads as null;
                // source works the same way.
                var result = _document.GetValue("owner", BsonNull.Value);
                if (result.IsBsonNull)
                {
                    return null;
                }

                return result.AsObjectId.ToString();
            }
            set
            {
                this["owner"] = new BsonObjectId(value);
            }
        }

        public string source
        {
            get
            {
                var result = _document.GetValue("source", BsonNull.Value);
                if (result.IsBsonNull)
                {
                    return null;
                }

                return result.AsObjectId.ToString();
            }
            set
            {
                this["source"] = new BsonObjectId(value);
            }
        }

        public DateTime created
        {
            get
            {
                return Get<DateTime>("created");
            }
            set
            {
                // Stored as a BSON date-time; reading a missing date throws, because Get<DateTime>
                // cannot unbox null.
                this["created"] = new BsonDateTime(value);
            }
        }

        public DateTime lastUpdated
        {
            get
            {
                return Get<DateTime>("lastUpdated");
            }
            set
            {
                this["lastUpdated"] = new BsonDateTime(value);
            }
        }

        public DateTime lastUsed
        {
            get
            {
                return Get<DateTime>("lastUsed");
            }
            set
            {
                this["lastUsed"] = new BsonDateTime(value);
            }
        }

        public long usageCount
        {
            get
            {
                // Written as a 64-bit integer; the read unboxes to Int64, so a missing count, or
                // one stored as a 32-bit integer, throws.
                return Get<Int64>("usageCount");
            }
            set
            {
                this["usageCount"] = new BsonInt64(value);
            }
        }

        /// <summary>
        /// This is internal because index is returned (a mongo implementation detail that no other
        /// shared object implementation should know).
        /// </summary>
        internal BsonArray tags
        {
            get
            {
                // AsBsonArray throws if "tags" holds another BSON type; the constructor makes sure
                // the key exists.
                return _document["tags"].AsBsonArray;
            }
            set
            {
                PrismNullArgumentException.VerifyNotNull(value, "tags");
                // Replaces the whole array; null is rejected.
                _document["tags"] = value;
            }
        }

        public ISharedObjectTagsModel Tags
        {
            get
            {
                // Returns the same helper on every call, and it always sees the current tags
                // array.
                return _tags;
            }
        }

        /// <summary>
        /// This is internal because id is returned (a mongo implementation detail that no other
        /// shared object implementation should know).
        /// </summary>
        internal BsonArray shares
        {
            get
            {
                // Share entries are BSON documents, which MongoSharedObjectShares reads by their
                // "type" and "tgtid" fields.
                return _document["shares"].AsBsonArray;
            }
            set
            {
                PrismNullArgumentException.VerifyNotNull(value, "shares");
                _document["shares"] = value;
            }
        }

        public ISharedObjectSharesModel Shares
        {
            get
            {
                return _shares;
            }
        }
    }
}
