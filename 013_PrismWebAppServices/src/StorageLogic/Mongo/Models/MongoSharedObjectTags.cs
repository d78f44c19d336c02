/*
 * Exposes a shared object's tags array as ObjectId hex strings, reading and writing the owner's
 * array on every call.
 */
using System.Collections.Generic;
using Prism.Runtime.Base.Exceptions;
using System.Linq;
using MongoDB.Bson;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
    public class MongoSharedObjectTags : ISharedObjectTagsModel
    {
        private MongoSharedObject _owner;

        internal MongoSharedObjectTags(MongoSharedObject owner)
        {
            _owner = owner;
        }

        #region ISharedObjectTagsModel implementation

        public void RemoveTag(string id)
        {
            // Removes the first matching ObjectId; the id must parse as an ObjectId.
            _owner.tags.Remove(new BsonObjectId(id));
        }

        public void AddTag(string id)
        {
            // Appends without checking, so the same tag can be added twice.
            _owner.tags.Add(new BsonObjectId(id));
        }

        public IEnumerable<string> Tags
        {
            get
            {
                return _owner.tags.Select(v => v.RawValue.ToString());
            }
            set
            {
                // Replaces the whole array; every string must be a valid ObjectId.
                _owner.tags = new BsonArray(value.Select(t => new BsonObjectId(t)));
            }
        }

        #endregion
    }
}
