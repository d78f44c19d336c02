using System.Dynamic;
using System.Linq;
using System.Net;
using MongoDB.Bson;
using MongoDB.Driver.Builders;
using Prism.Web.AppServices;
using Prism.Web.AppServices.StorageLogic;
using Prism.Web.AppServices.StorageLogic.Mongo.Controllers;
using Prism.Web.Server;
using Xunit;

public class SharingTests
{
	// Job: share a dashboard with a second user. Sharing with users (SetShares) sits behind the licence's
	// user limit: without a licence it shares with no one. A dashboard whose shares hold the user, as
	// SetShares stores them, lists that user's share (GetShares, with the owner's and the current user's
	// flags) and is listed for that user.
	[Fact]
	public void DashboardSharedWithASecondUserListsTheShare()
	{
		WebSite.Start();
		var admin = AppControllers.User.TryGetByName("admin");
		var folder = AppControllers.SharedObjects.CreateTag(admin.id, "Team");
		var board = AppControllers.SharedObjects.CreateDashboard(admin.id, folder, "dsb-s", "Shared board", DashboardTests.Psmx);
		var sam = UsersTests.NewUser("sam@example.com", "pw");

		WebSite.SignedIn("admin");
		var gate = Assert.ThrowsAny<WebProtocolException>(() => AppControllers.SharedObjects.SetShares(board.id, "dashboard", "private",
			"http://127.0.0.1/", new object[] { new obj().Set("id", sam.id).Set("email", sam.email) }).ToList());
		Assert.Equal(HttpStatusCode.BadRequest, gate.StatusCode);
		Assert.DoesNotContain(AppControllers.SharedObjects.GetShares(board.id), u => u.id == sam.id);

		var gateway = ((MongoControllerBase)AppControllers.SharedObjects).Gateway;
		gateway.Psmxs.Update(Query.EQ("_id", new BsonObjectId(board.id)), Update.Set("shares", new BsonArray(new BsonValue[] {
			new BsonDocument(new[] { new BsonElement("type", "user"), new BsonElement("tgtid", new BsonObjectId(sam.id)) }) })));

		var shares = AppControllers.SharedObjects.GetShares(board.id).ToList();
		Assert.Equal(new[] { "admin", "sam@example.com" }, shares.Select(u => u.username).OrderBy(n => n));
		var owner = (IModel)shares.Single(u => u.id == admin.id);
		Assert.Equal(true, owner["isOwner"]);
		Assert.Equal(true, owner["isCurrent"]);
		Assert.Null(((IModel)shares.Single(u => u.id == sam.id))["isOwner"]);

		WebSite.SignedIn("sam@example.com");
		Assert.Contains("Shared board", UsersTests.Read(new ObjectsService().Get(0, 0, "dashboard", null, null)));
	}
}
