/*
 * Wraps a Mongo user document: profile strings, a rules subdocument that drives the permission
 * checks, and the login provider. The permission methods read flags under rules, and the admin
 * flag also grants delete, share and edit. Trim hands out a dynamic copy with the credential
 * fields removed, while the wrapped document keeps them.
 */
using System.Dynamic;
using MongoDB.Bson;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
	public class MongoUser : MongoModelBase, IUserModel
	{
		public MongoUser(BsonDocument document) : base(document)
		{
		}

        /// <summary>
        /// Starts a new user from an empty document with no _id.
        /// </summary>
        public MongoUser() : this(new BsonDocument())
        {
        }

		#region IUserModel implementation

		public string department
		{
			get
			{
				return Get<string>("department");
			}
			set
			{
				this["department"] = value;
			}
		}

		public string jobtitle
		{
			get
			{
				return Get<string>("jobtitle");
			}
			set
			{
				this["jobtitle"] = value;
			}
		}

		public string gender
		{
			get
			{
				return Get<string>("gender");
			}
			set
			{
				this["gender"] = value;
			}
		}

		/// <summary>
		/// Raw rules value as the indexer returns it; IsAdministrator and the Can methods read its
		/// flags.
		/// </summary>
		public object rules
		{
			get
			{
				return this["rules"];
			}
			set
			{
				this["rules"] = value;
			}
		}
        
        public object authentication
        {
            get
            {
                return this["authentication"];
            }
            set
            {
                this["authentication"] = value;
            }
        }

		public string id {
			get {
                // GetValue with a null default gives null when _id is missing; otherwise the
                // stored value must be an ObjectId.
                var result = _document.GetValue("_id", null);
                if (result == null) {
                    return null;
                }
                return result.AsObjectId.ToString();
			}
			set {
				this["_id"] = new BsonObjectId(value);
			}
		}

		public string firstname
		{
			get
			{
				return Get<string>("firstname");
			}
			set
			{
				this["firstname"] = value;
			}
		}

		public string lastname
		{
			get
			{
				return Get<string>("lastname");
			}
			set
			{
				this["lastname"] = value;
			}
		}

		public string username
		{
			get
			{
				return Get<string>("username");
			}
			set
			{
				this["username"] = value;
			}
		}

		public string password
		{
			get
			{
				return Get<string>("password");
			}
			set
			{
				this["password"] = value;
			}
		}

		public string email
		{
			get
			{
				return Get<string>("email");
			}
			set
			{
				this["email"] = value;
			}
		}

		public bool? active
		{
			get
			{
				// A missing value reads as null; a stored boolean unboxes to true or false.
				return Get<bool?>("active");
			}
			set
			{
				this["active"] = value;
			}
		}

		public string lp
		{
			get
			{
                // A user stored without a login provider is a local one: the sign-in checks
                // (LoginAPI, the publish login) ask for "default".
                return Get<string>("lp") ?? "default";
			}
			set
			{
                this["lp"] = value;
			}
		}

        public bool IsAdministrator()
        {
            // Only a result of true counts; false or null both give false.
            return _document.TryGetPropertyChainValue<bool?>("rules", "admin") == true;
        }

        public bool CanDelete()
        {
            // Example: rules {canDelete:false, admin:true} still allows delete through the
            // administrator check.
            return _document.TryGetPropertyChainValue<bool?>("rules", "canDelete") == true || this.IsAdministrator();
        }

        public bool CanShare()
        {
            return _document.TryGetPropertyChainValue<bool?>("rules", "canShare") == true || this.IsAdministrator();
        }

        public bool CanEdit()
        {
            return _document.TryGetPropertyChainValue<bool?>("rules", "canEdit") == true || this.IsAdministrator();
        }

		#endregion

        /// <summary>
        /// Returns a dynamic copy (a dobject, as the other user models give) without the password and
        /// digest fields and leaves the underlying document unchanged.
        /// </summary>
        public object Trim()
        {
            return newd.Activate(_document.ToDynamicObject().RemoveAttributes(TrimmedAttributes));
        }

        public override string ToString()
        {
            // Returns the email, which is null when the user has none.
            return this.email;
        }

        /// <summary>
        /// Fields that Trim removes; a new credential field has to be added here to stay out of the
        /// copy.
        /// </summary>
        protected readonly static string[] TrimmedAttributes = new string[] { "password", "loginattempts", "ismd5password", "passwordrecoverydigest", "accountactivationdigest" };
    }
}
