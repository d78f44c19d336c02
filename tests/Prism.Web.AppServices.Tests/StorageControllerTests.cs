using System;
using System.Dynamic;
using System.Linq;
using System.Net;
using MongoDB.Bson;
using MongoDB.Driver;
using Prism.Web.AppServices.StorageLogic;
using Prism.Web.AppServices.StorageLogic.Mongo;
using Prism.Web.AppServices.StorageLogic.Mongo.Controllers;
using Xunit;

public class StorageControllerTests
{
	private static MongoGateway Gateway()
	{
		return new MongoGateway(MongoServer.Create("mongodb://127.0.0.1/appservices-tests-" + Guid.NewGuid().ToString("N")));
	}

	private static IUserModel AddUser(MongoUserController users, string username, string email, string firstname)
	{
		var u = users.Convert(new obj().Set("username", username).Set("email", email).Set("firstname", firstname).Set("lastname", "Moss"));
		u.active = true;
		return users.AddUser(u);
	}

	// Job: user search (MongoUserController): a term found in the first name alone finds the user.
	[Fact]
	public void UserSearchFindsATermInTheFirstNameAlone()
	{
		var users = new MongoUserController(Gateway());
		AddUser(users, "dana", "d@example.com", "Dana");
		Assert.Equal(new[] { "dana" }, users.Search("dana", 0, 10).Select(u => u.username));
	}

	// Job: add users (MongoUserController): a user name is taken once, whatever the new email.
	[Fact]
	public void AddingATakenUserNameIsRefused()
	{
		var users = new MongoUserController(Gateway());
		AddUser(users, "dana", "d@example.com", "Dana");
		var ex = Assert.ThrowsAny<WebProtocolException>(() => AddUser(users, "dana", "other@example.com", "Dana"));
		Assert.Equal(HttpStatusCode.BadRequest, ex.StatusCode);
		Assert.Equal(1, users.Count());
	}

	// Job: sharing (MongoSharedObjectsController): a tag shared with a user lets that user in.
	[Fact]
	public void TagAccessFollowsTheUsersShare()
	{
		var gateway = Gateway();
		ObjectId ann = ObjectId.GenerateNewId(), tag = ObjectId.GenerateNewId();
		gateway.Tags.Insert(new BsonDocument { { "_id", tag }, { "owner", ObjectId.GenerateNewId() }, { "type", "tag" }, { "tags", new BsonArray() },
			{ "shares", new BsonArray { new BsonDocument { { "type", "user" }, { "tgtid", ann } } } } });
		var controller = new MongoSharedObjectsController(gateway);
		Assert.True(controller.CheckTagAccess(ann.ToString(), tag.ToString()));
		Assert.False(controller.CheckTagAccess(ObjectId.GenerateNewId().ToString(), tag.ToString()));
	}

	// Job: user dashboards (MongoUserDashboardController): deleting a user's copy of a shared
	// dashboard removes the copy and its widgets. The copy is stored as GetDashboard stores it:
	// found by user and source, its widgets tagged with the shared dashboard's and the copy's ids.
	[Fact]
	public void DeletingAUserDashboardRemovesTheCopyAndItsWidgets()
	{
		var gateway = Gateway();
		ObjectId user = ObjectId.GenerateNewId(), shared = ObjectId.GenerateNewId(), copy = ObjectId.GenerateNewId();
		gateway.UserPsmxs.Insert(new BsonDocument { { "_id", copy }, { "user", user }, { "source", shared }, { "tags", new BsonArray() } });
		gateway.UserPsmxWidgets.Insert(new BsonDocument { { "_id", ObjectId.GenerateNewId() }, { "user", user }, { "source", ObjectId.GenerateNewId() },
			{ "tags", new BsonArray { shared, copy } } });
		new MongoUserDashboardController(gateway).DeleteUserDashboard(user.ToString(), shared.ToString());
		Assert.Equal(0, gateway.UserPsmxs.Count());
		Assert.Equal(0, gateway.UserPsmxWidgets.Count());
	}

	// Job: user dashboards (MongoUserDashboardController): a stored copy with no layout yet opens
	// with a canvas layout.
	[Fact]
	public void AUserDashboardWithoutALayoutOpensOnACanvas()
	{
		var gateway = Gateway();
		ObjectId user = ObjectId.GenerateNewId(), shared = ObjectId.GenerateNewId();
		gateway.UserPsmxs.Insert(new BsonDocument { { "_id", ObjectId.GenerateNewId() }, { "user", user }, { "source", shared }, { "tags", new BsonArray() } });
		var dashboard = new MongoUserDashboardController(gateway).GetDashboard(user.ToString(), shared.ToString(), false);
		Assert.Equal("canvas", dashboard.Layout.type);
	}
}
