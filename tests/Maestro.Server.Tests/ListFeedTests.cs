/*
 * Fills the dashboard service's storage with a 150-member list result under one token and widget
 * key, then renders it through ListQueryResultRenderer with a filter and checks the JSON page it
 * writes. The stored result and the render call must use the same token and widget id, or the
 * renderer has nothing to read.
 */
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using LanveRel.IntelliAppServices.Data.Results;
using Maestro.Server;
using Prism.Service;
using Xunit;

public class ListFeedTests
{
	// A page of a list widget's members, kept by the dashboard service per dashboard token.
	static string Page(string filter, params string[] selected)
	{
		// The "000" format pads every index to three digits, so the names run from "City 000" to
		// "City 149".
		var members = Enumerable.Range(0, 150).Select(i => new LightArrayItem("City " + i.ToString("000"), null, null)).ToArray();
		// The key is built from "tok-l" and "w-list", the same pair Render is given next.
		ServiceStorage.SetWidgetQueryResult(ServiceStorage.GetWidgetQueryResultKey("tok-l", "w-list"),
			new LightArrayResult { Items = members, SelectedItems = selected, SelectedDataItems = selected });
		var output = new MemoryStream();
		new ListQueryResultRenderer().Render(output, "tok-l", "dsb-l", "w-list", new obj().Set("filter", filter).Set("NumberOfItems", 0));
		return Encoding.UTF8.GetString(output.ToArray());
	}

	[Fact]
	public void ListPageEndsTheTypedMatchesAndKeepsARepeatedSelection()
	{
		WebSite.Start();
		// The filter is typed in lower case, and the page must still end its matches.
		Assert.Contains("\"EndOfItems\":true", Page("city 14", "City 140"));
		// "City 120" is passed twice, and it must still come back marked selected.
		Assert.Contains("{\"text\":\"City 120\",\"value\":\"City 120\",\"selected\":true}", Page(null, "City 120", "City 120"));
	}
}
