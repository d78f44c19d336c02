/*
 * Checks the writer's tag helpers: an open tag drops attributes whose value is empty or null, and
 * a close tag is followed by a space.
 */
using System.IO;
using System.Web.UI;
using Maestro.Server;
using Xunit;

public class TagWriterTests
{
	// Job: HTML tag writer helpers (Extensions.cs).
	[Fact]
	public void OpenTagSkipsEmptyAttributesAndCloseTagEndsWithASpace()
	{
		var w = new StringWriter();
		w.WriteOpenTag("td", new[] { new Pair("class", "cell"), new Pair("title", ""), new Pair("colspan", null) });
		w.Write("x");
		w.WriteCloseTag("td");
		w.WriteOpenTag("tr");
		Assert.Equal("<td class=\"cell\">x</td> <tr>", w.ToString());
	}
}
