using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Xml.Linq;
using Prism.PAS.Configuration;
using Prism.Web;
using Prism.Web.AppServices.Configuration;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Caching;
using Prism.Web.AppServices.Http.Session;
using ValvaRo.Caching;
using ValvaRo.Configuration;

/// <summary>
/// The site as PrismApplication.Start joins it, for in-process tests: Mongo storage (the MongoDB
/// stand-in) from the configuration, the default admin account, an in-memory cache, and requests
/// made as HttpContexts whose user PrismWebModule's authentication step sets.
/// </summary>
public static class WebSite
{
	public const string AdminPassword = "fenbeno";

	static WebSite()
	{
		// The sections are read from the test's configuration file first: once the domain has an
		// application path (FormsAuthentication maps its URLs under it), Mono reads web.config.
		if (SecurityConfigHelper.Handler == null || SystemConfigHelper.Handler == null || ConfigHelper.Handler == null)
		{
			throw new InvalidOperationException("the test configuration lacks the site's sections");
		}
		AppDomain.CurrentDomain.SetData(".appVPath", "/");
		AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
		AppControllers.Init(AppControllers.StorageType.Mongo, ConfigHelper.Handler.ConnectionStrings["mongo"].connectionString);
		if (AppControllers.User.TryGetByName("admin") == null)
		{
			AppControllers.User.CreateDefaultAdminUser("admin", MD5.Hash(AdminPassword));
		}
		AppCache.RegisterServiceType("InMemory", typeof(InMemoryCache));
		AppCache.Load(XElement.Parse("<Cache><CacheServices><Service Name='InMemoryDefault' Provider='InMemory' /></CacheServices><CachedObjects /></Cache>"));
	}

	/// <summary>Joins the site (the storage and the default admin) before a test uses its controllers.</summary>
	public static void Start() { }

	/// <summary>A request to the site, made the current one, signed in by the cookies given.</summary>
	public static TestRequest Request(string verb, string url, string body = null, string cookies = null, string contentType = "application/x-www-form-urlencoded")
	{
		var request = new TestRequest(verb, url, body, cookies, contentType);
		var context = new HttpContext(request);
		context.ApplicationInstance = new HttpApplication();
		HttpContext.Current = context;
		context.User = ActiveSession.BuildPrincipal(context);
		request.Context = context;
		return request;
	}

	/// <summary>A request signed in as the user (through the form login's session start).</summary>
	public static TestRequest SignedIn(string username, string verb = "GET", string url = "http://127.0.0.1/", string body = null)
	{
		var login = Request("GET", "http://127.0.0.1/account/login");
		var user = AppControllers.User.TryGetByName(username);
		ActiveSession.Start(login.Context, username, user.id, false);
		return Request(verb, url, body, login.ResponseCookies());
	}
}

/// <summary>A worker request held in memory: what the client sent and what the site answered.</summary>
public class TestRequest : HttpWorkerRequest
{
	private readonly Uri _url;
	private readonly string _verb;
	private readonly byte[] _body;
	private readonly string _cookies;
	private readonly string _contentType;
	private readonly MemoryStream _output = new MemoryStream();

	public TestRequest(string verb, string url, string body, string cookies, string contentType)
	{
		_verb = verb;
		_url = new Uri(url);
		_body = body == null ? null : Encoding.UTF8.GetBytes(body);
		_cookies = cookies;
		_contentType = contentType;
		Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	}

	public HttpContext Context { get; set; }
	public int Status { get; private set; }
	public Dictionary<string, string> Headers { get; private set; }

	public string Output
	{
		get
		{
			Context.Response.Flush();
			return Encoding.UTF8.GetString(_output.ToArray());
		}
	}

	/// <summary>The cookies the site set, as the client sends them back.</summary>
	public string ResponseCookies()
	{
		var parts = new List<string>();
		foreach (string name in Context.Response.Cookies.AllKeys)
		{
			parts.Add(name + "=" + Context.Response.Cookies[name].Value);
		}
		return string.Join("; ", parts);
	}

	public override string GetUriPath() { return _url.AbsolutePath; }
	public override string GetFilePath() { return _url.AbsolutePath; }
	public override string GetPathInfo() { return string.Empty; }
	public override string GetAppPath() { return "/"; }
	public override string GetAppPathTranslated() { return AppDomain.CurrentDomain.BaseDirectory; }
	public override string GetFilePathTranslated() { return MapPath(_url.AbsolutePath); }
	public override string MapPath(string virtualPath) { return Path.Combine(GetAppPathTranslated(), (virtualPath ?? string.Empty).TrimStart('/')); }
	public override string GetQueryString() { return _url.Query.TrimStart('?'); }
	public override string GetRawUrl() { return _url.PathAndQuery; }
	public override string GetHttpVerbName() { return _verb; }
	public override string GetHttpVersion() { return "HTTP/1.1"; }
	public override string GetRemoteAddress() { return "127.0.0.1"; }
	public override int GetRemotePort() { return 50000; }
	public override string GetLocalAddress() { return "127.0.0.1"; }
	public override int GetLocalPort() { return _url.Port; }
	public override string GetServerName() { return _url.Host; }
	public override string GetKnownRequestHeader(int index)
	{
		if (index == HeaderCookie) return _cookies;
		if (index == HeaderContentLength) return _body == null ? null : _body.Length.ToString();
		if (index == HeaderContentType) return _body == null ? null : _contentType;
		if (index == HeaderHost) return _url.Authority;
		return null;
	}
	public override byte[] GetPreloadedEntityBody() { return _body; }
	public override bool IsEntireEntityBodyIsPreloaded() { return true; }
	public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }
	public override void SendKnownResponseHeader(int index, string value) { Headers[GetKnownResponseHeaderName(index)] = value; }
	public override void SendUnknownResponseHeader(string name, string value) { Headers[name] = value; }
	public override void SendResponseFromMemory(byte[] data, int length) { _output.Write(data, 0, length); }
	public override void SendResponseFromFile(string filename, long offset, long length) { }
	public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
	public override void FlushResponse(bool finalFlush) { }
	public override void EndOfRequest() { }
}
