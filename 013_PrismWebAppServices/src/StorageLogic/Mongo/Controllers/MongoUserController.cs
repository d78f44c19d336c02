/*
 * Stores and queries user accounts in the Users collection of a MongoGateway, converting between
 * MongoUser models and BSON documents. Writes use SafeMode and are checked with
 * VerifyResponse_NoError, and Delete and Update also remove the user's id from UserCache. AddUser
 * refuses a duplicate username or email before saving, and CreateDefaultAdminUser builds an active
 * account holding every listed rule and passes it through AddUser.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using MongoDB.Bson;
using MongoDB.Bson.DefaultSerializer;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using Newtonsoft.Json;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.StorageLogic.Mongo.Models;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Controllers
{
    public class MongoUserController : MongoControllerBase, IUserController
    {
        public MongoUserController (MongoGateway gateway) : base(gateway) { }

        private static MongoUser VerifyUserModel(IUserModel user)
        {
            // Only MongoUser exposes the BSON document the collection calls need, so any other
            // implementation is rejected here.
            var mongoUser = user as MongoUser;
            if (mongoUser == null)
            {
                throw new Exception("Expecting MongoUserModel");
            }

            return mongoUser;
        }

        public IUserModel Convert(obj o)
        {
            VerifyArgument_NonNull(o, "o");

            return new MongoUser(o.ToBsonDocument());
        }

        public IUserModel Convert(dobject o)
        {
            return Convert(o.ObjectToDynamic());
        }

        public IUserModel CreateDefaultAdminUser(string username, string password)
        {
            VerifyArgument_NonNullOrEmptyString(username, "username");
            VerifyArgument_NonNullOrEmptyString(password, "password");

            IUserModel admin = new MongoUser();
            admin.username = username;
            admin.password = password;
            // Grants each listed rule, including admin; the anonymous object becomes a BSON
            // document for the rules field.
            admin.rules = new obj(new { 
                user_read = true,
                user_write = true,
                user_admin = true,
                lipsyncappreview = true,
                // the administrator rule IsAdministrator reads
                admin = true
            }).ToBsonDocument();
            admin.active = true;
            admin.email = String.Format("{0}@{1}.com", username, "unknown");
            admin.firstname = username;
            admin.lastname = "unknown";

            // AddUser throws if the username or generated email already exists; active is already
            // true, so no activation digest is stored.
            this.AddUser(admin);

            return admin;
        }

        public IEnumerable<IUserModel> Search(string term, int offset, int count)
        {
            return Get(term, offset, count);
        }

        public IEnumerable<IUserModel> Get(string term, int offset, int count)
        {
            MongoCursor cursor = null;

            // An empty term lists every user; otherwise the term is escaped so characters such as
            // . or * match literally, and matching ignores case.
            if (String.IsNullOrEmpty(term))
            {
                cursor = this.Gateway.Users.FindAllAs<BsonDocument>();
            }
            else
            {
                var regex = new BsonRegularExpression(Regex.Escape(term), "i");

                // Query.Or means a user matches when first name, last name or email contains
                // the term.
                var searchQuery = Query.Or(
                    Query.Matches("firstname", regex),
                    Query.Matches("lastname",  regex),
                    Query.Matches("email",     regex)
                );

                cursor = this.Gateway.Users.FindAs<BsonDocument>(searchQuery);
            }

            // Zero or negative values leave skip or limit unset, e.g. offset 0 and count 0 return
            // every match, while offset 20 and count 10 return the third page of ten.
            if (offset > 0) cursor.SetSkip(offset);
            if (count  > 0) cursor.SetLimit(count);

            var output = new List<IUserModel>();

            // Enumerating the cursor runs the query; results are copied into a list so the caller
            // gets built models.
            foreach (BsonDocument o in cursor.OfType<BsonDocument>())
            {
                output.Add(new MongoUser(o));
            }

            return (output as IEnumerable<IUserModel>);
        }

        public void Delete(string id)
        {
            VerifyArgument_NonNullOrEmptyString(id, "id");

            // new BsonObjectId(id) needs id to be a valid ObjectId string.
            var query = Query.EQ("_id", new BsonObjectId(id));

            var result = Gateway.Users.Remove(query, SafeMode);
            VerifyResponse_NoError(result);
            // remove the user from the cache
            UserCache.Remove(id);
        }

        public int Count()
        {
            return (int)Gateway.Users.Count();
        }

        public void Update(IUserModel user)
        {
            VerifyArgument_NonNull(user, "user");
            VerifyArgument_NonNullOrEmptyString(user.id, "user.id");

            // if the user object isn't an instance of MongoUser
            // then try converting it to a MongoUser
            if (!(user is MongoUser))
            {
                // Other models are converted through their serializable form into BSON so the
                // update can run against a document.
                user = new MongoUser(user.AsSerializable().ObjectToDynamic().ToBsonDocument());
            }

            var underlying = (BsonDocument)VerifyUserModel(user).UnderlyingModel;
            var query      = Query.EQ("_id", underlying["_id"]);

            // do some cleanup from the user object
            // incase this was converted from a MVC model

            BsonElement rules;

            // An empty rules document is dropped so the update is built without a rules field.
            if (underlying.TryGetElement("rules", out rules)
                && rules.Value is BsonDocument
                    && (rules.Value as BsonDocument).ElementCount == 0)
            {
                underlying.Remove("rules");
            }

            var update = MongoQuerying.CreateUpdateBuilder(underlying);

            VerifyResponse_NoError(Gateway.Users.Update(query, update, SafeMode));

            // remove the user from the cache
            UserCache.Remove(user.id);
        }

        public IUserModel AddUser(IUserModel user)
        {
            VerifyArgument_NonNull(user, "user");
            
            // check first
            if(TryGetByName(user.username) != null
                || (!String.IsNullOrEmpty(user.email) && TryGetByEmail(user.email) != null))
            {
                throw new WebProtocolException (
                    System.Net.HttpStatusCode.BadRequest, 
                    String.Format(
                        CommonResources.Error_AlreadyExists,
                        "user")
                );
            }

            // Inactive users with an email get accountactivationdigest set to the encrypted email;
            // a null active counts as inactive.
            if (user.active == null || !user.active.Value)
            {
                if (!String.IsNullOrEmpty(user.email))
                {
                    ((IModel)user)["accountactivationdigest"] = user.email.EncryptData();
                }
            }

            // The driver's Save inserts or replaces by _id; the same model object is returned.
            VerifyResponse_NoError(Gateway.Users.Save(VerifyUserModel(user).UnderlyingModel, SafeMode));
            return user;
        }

        public IUserModel TryGetByEmail(string email)
        {
            VerifyArgument_NonNullOrEmptyString(email, "email");

            // Exact match on the stored email; null means no user was found.
            var userBson = Gateway.Users.FindOne(Query.EQ("email", email));
            if (userBson == null) return null;

            return new MongoUser(userBson);
        }

        public IUserModel TryGetByName(string username)
        {
            VerifyArgument_NonNullOrEmptyString(username, "username");

            var userBson = Gateway.Users.FindOne(Query.EQ("username", username));
            if (userBson == null) return null;

            return new MongoUser(userBson);
        }

        public IUserModel TryGet(string id)
        {
            VerifyArgument_NonNullOrEmptyString(id, "id");

            var userBson = Gateway.Users.FindOne(Query.EQ("_id", new BsonObjectId(id)));
            if (userBson == null) return null;

            return new MongoUser(userBson);
        }
    }
}
