/*
 * Builds an HttpContext around a given query string and checks the query helpers
 * HasQueryParamValue and IsOpenGraphRedirect.
 */
using System.IO;
using System.Web;
using Xunit;

public class RequestHelperTests
{
	private static HttpContext Context(string query)
	{
		// the site's sections are read before a request gives the domain an application path
		WebSite.Start();
		return new HttpContext(new HttpRequest("default.aspx", "http://127.0.0.1/default.aspx?" + query, query), new HttpResponse(new StringWriter()));
	}

	// Job: request/response helpers (System/Web/HttpRequestExtensions.cs).
	[Fact]
	public void QueryParameterMatchesOnlyTheExpectedValue()
	{
		var context = Context("toolbar=1&print=");
		Assert.True(context.HasQueryParamValue("toolbar", "1", false));
		Assert.False(context.HasQueryParamValue("toolbar", "0", true));
		// With the last argument true, a parameter that is present but empty counts as a match,
		// while a different non-empty value does not.
		Assert.True(context.HasQueryParamValue("print", "1", true));
		Assert.False(context.HasQueryParamValue("missing", "1", false));
	}

	[Fact]
	public void OpenGraphRedirectNeedsExactlyOne()
	{
		Assert.True(Context("ogr=1").IsOpenGraphRedirect());
		// Only the exact value 1 counts; true does not.
		Assert.False(Context("ogr=true").IsOpenGraphRedirect());
		Assert.False(Context("").IsOpenGraphRedirect());
	}
}
