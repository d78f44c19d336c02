/*
 * Answers access questions for a shared object by scanning the owner's shares array on each call.
 */
using System.Collections.Generic;
using MongoDB.Bson;
using System.Linq;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
    public class MongoSharedObjectShares : ISharedObjectSharesModel
    {
        /// <summary>
        /// Field of a share document that holds the id the share targets.
        /// </summary>
        public const string ShareTargetID = "tgtid";

        public struct Types
        {
            public const string Owner = "owner";
            public const string Public = "public";
        }

        private MongoSharedObject _owner;

        internal MongoSharedObjectShares(MongoSharedObject owner)
        {
            _owner = owner;
        }

        #region ISharedObjectSharesModel implementation

        /// <summary>
        /// Plain auto-property; it is not read from or written to the shares array.
        /// </summary>
        public IEnumerable<IShareModel> Shares { get; set; }

        public bool CheckAccess(string userid)
        {
            // Grants access if the user owns the object, any share is public, or a share targets
            // the user, checked in that order.
            return _owner.owner == userid || IsPublic() || HasShare(userid);
        }

        public bool IsPublic()
        {
            return _owner.shares.OfType<BsonDocument>().Where(doc => doc["type"].AsString == Types.Public).FirstOrDefault() != null;
        }

        public bool HasShare(string id)
        {
            // A share without a tgtid gets a default instead of throwing; the target's raw value
            // is compared as a string, so an ObjectId target matches its hex form.
            return _owner.shares.OfType<BsonDocument>().Where(doc => doc[ShareTargetID, BsonString.Empty].RawValue.ToString() == id).FirstOrDefault() != null;
        }
        #endregion
    }
}
