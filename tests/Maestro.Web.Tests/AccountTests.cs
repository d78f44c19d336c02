/*
 * Drives the sign-in handlers with built requests. An API login sets a ".prism" cookie, which a
 * later request carries so that CurrentUser and AccountService see admin, and logout expires it. A
 * wrong password sets no cookie and leaves the account call empty. A form login hashes the
 * password with the login page's token and must not work a second time with that token.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Maestro.Web;
using Prism.Web;
using Prism.Web.AppServices.Http.Session;
using Prism.Web.Server;
using Xunit;

public class AccountTests
{
	private static string Read(Stream s)
	{
		return s == null ? null : new StreamReader(s, Encoding.UTF8).ReadToEnd();
	}

	/// <summary>
	/// Reads the value of the element with the given id, written with single-quoted attributes; a
	/// failed match yields an empty string, not null.
	/// </summary>
	private static string Hidden(string html, string id)
	{
		return Regex.Match(html, "id='" + id + "' value='([^']*)'").Groups[1].Value;
	}

	// Jobs: sign in through the API (Login), the current account (AccountService), sign out (Logout).
	[Fact]
	public void AdminSignsInThroughTheApiSeesTheAccountAndSignsOut()
	{
		var login = WebSite.Request("POST", "http://127.0.0.1/login", "{\"username\":\"admin\",\"password\":\"" + WebSite.AdminPassword + "\",\"key\":\"k\"}", null, "application/json");
		new Login().ProcessRequest(login.Context);
		// The response cookies are passed as the cookie header of the later requests, which is how
		// the session follows.
		string cookies = login.ResponseCookies();
		Assert.Contains(".prism=", cookies);

		// Building the request sets the current context that CheckLoggedIn and GetCurrent read.
		var current = WebSite.Request("GET", "http://127.0.0.1/api/account/get", null, cookies);
		Assert.True(CurrentUser.CheckLoggedIn());
		Assert.Equal("admin", CurrentUser.UserName);
		Assert.Contains("\"username\":\"admin\"", Read(new AccountService().GetCurrent()));

		var logout = WebSite.Request("POST", "http://127.0.0.1/logout", "{\"key\":\"k\"}", cookies, "application/json");
		new Logout().ProcessRequest(logout.Context);
		Assert.Contains("\"success\":true", logout.Output);
		// An expiry in the past is what removes the cookie on the client's side.
		Assert.True(logout.Context.Response.Cookies[".prism"].Expires < System.DateTime.Now);
	}

	[Fact]
	public void WrongPasswordStartsNoSessionAndTheAccountNeedsSignIn()
	{
		var login = WebSite.Request("POST", "http://127.0.0.1/login", "{\"username\":\"admin\",\"password\":\"wrong\",\"key\":\"k\"}", null, "application/json");
		new Login().ProcessRequest(login.Context);
		Assert.DoesNotContain(".prism=", login.ResponseCookies());

		WebSite.Request("GET", "http://127.0.0.1/api/account/get");
		Assert.False(CurrentUser.CheckLoggedIn());
		// Without a session the account service answers null instead of a body.
		Assert.Null(new AccountService().GetCurrent());
	}

	// Job: sign in through the form (LoginHttpHandler): the password is hashed with the one-time token the
	// login page carries, and a valid pair starts the session and redirects to the dashboards.
	[Fact]
	public void FormSignInUsesTheOneTimeTokenOnce()
	{
		var page = WebSite.Request("GET", "http://127.0.0.1/account/login");
		LoginUtils.RenderTokens(page.Context);
		string html = page.Output;
		// The signed value is MD5(MD5(password) followed by the page's "slt" value), then "|" and
		// the page's "tstamp" value.
		string signed = MD5.Hash(MD5.Hash(WebSite.AdminPassword) + Hidden(html, "slt")) + "|" + Hidden(html, "tstamp");
		// The signed value holds "|", so it is escaped before going into the form body.
		string form = "u=admin&p=" + System.Uri.EscapeDataString(signed);

		var post = WebSite.Request("POST", "http://127.0.0.1/account/login", form);
		new LoginHttpHandler().ProcessRequest(post.Context);
		// A valid pair answers with a redirect, 302, and sets the session cookie.
		Assert.Equal(302, post.Context.Response.StatusCode);
		Assert.Contains(".prism=", post.ResponseCookies());

		// the token was used up: the same signed password is refused
		var again = WebSite.Request("POST", "http://127.0.0.1/account/login", form);
		// LoginUser is called directly with the same signed value, so the refusal can only come
		// from the token already having been used.
		Assert.Equal(LoginAttemptResult.InvalidCredentials, LoginUtils.LoginUser(again.Context, "admin", signed, false, out _));
	}
}
