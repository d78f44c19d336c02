/*
 * Holds the helpers that the other server tests call (Json, Read and NewUser). It also tests
 * adding, finding, updating and searching users and changing a password through UsersService and
 * the user controller. Service calls made without a signed-in caller are expected to return null
 * or leave data unchanged.
 */
using System.IO;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Text;
using Prism.Web;
using Prism.Web.AppServices;
using Prism.Web.AppServices.StorageLogic;
using Prism.Web.Server;
using Xunit;

public class UsersTests
{
	/// <summary>
	/// Wraps a JSON string as a UTF-8 stream, the form in which the service methods take a request
	/// body.
	/// </summary>
	internal static Stream Json(string s) { return new MemoryStream(Encoding.UTF8.GetBytes(s)); }
	/// <summary>
	/// Returns null for a null stream, which is what the services hand back when they refuse a
	/// caller.
	/// </summary>
	internal static string Read(Stream s) { return s == null ? null : new StreamReader(s, Encoding.UTF8).ReadToEnd(); }

	internal static IUserModel NewUser(string name, string password)
	{
		WebSite.Start();
		var existing = AppControllers.User.TryGetByName(name);
		// Deleting any existing account of that name first keeps repeated runs from hitting the
		// taken-name refusal.
		if (existing != null) AppControllers.User.Delete(existing.id);
		var u = AppControllers.User.Convert(new obj().Set("email", name).Set("username", name).Set("firstname", "Ann").Set("lastname", "Annett"));
		// The password is stored as MD5.Hash output, and MD5.Compare later checks it against plain
		// text.
		u.password = MD5.Hash(password);
		u.active = true;
		return AppControllers.User.AddUser(u);
	}

	// Job: add users. UsersService.Add sits behind the licence check (user limit): without a licence it
	// adds no one; past the check the controller adds and finds the account, and the user updates it.
	[Fact]
	public void AddIsGatedAndAddedUsersAreFoundAndUpdated()
	{
		WebSite.SignedIn("admin");
		int before = AppControllers.User.Count();
		Assert.Null(new UsersService().Add(Json("[{\"email\":\"gate@example.com\",\"password\":\"x\"}]")));
		Assert.Equal(before, AppControllers.User.Count());

		var ann = NewUser("ann@example.com", "secret1");
		Assert.Contains(AppControllers.User.Search("ann", 0, 10), u => u.id == ann.id);

		WebSite.SignedIn("ann@example.com");
		// The update names the account by Id and changes only lastname.
		new UsersService().Update(Json("{\"Id\":\"" + ann.id + "\",\"lastname\":\"Moss\"}"));
		Assert.Equal("Moss", AppControllers.User.TryGet(ann.id).lastname);
	}

	[Fact]
	public void SearchNeedsSignInAndANameIsTakenOnce()
	{
		WebSite.Request("GET", "http://127.0.0.1/api/users/search");
		Assert.Null(new UsersService().Search("a", 0, 10, false));

		NewUser("bob@example.com", "pw");
		var again = AppControllers.User.Convert(new obj().Set("email", "bob@example.com").Set("username", "bob@example.com"));
		again.active = true;
		var ex = Assert.ThrowsAny<WebProtocolException>(() => AppControllers.User.AddUser(again));
		Assert.Equal(HttpStatusCode.BadRequest, ex.StatusCode);
	}

	// The password change (UsersService.ChangePassword) needs a signed-in caller: without one it changes nothing.
	[Fact]
	public void PasswordChangeNeedsASignedInCaller()
	{
		NewUser("cy@example.com", "old-pw");
		WebSite.Request("POST", "http://127.0.0.1/api/users/changepassword");
		new UsersService().ChangePassword(Json("{\"username\":\"cy@example.com\",\"password\":\"new-pw\"}"));
		// Compare still matching the old password shows that the change was refused.
		Assert.True(MD5.Compare("old-pw", AppControllers.User.TryGetByName("cy@example.com").password));
	}
}
