/*
 * Checks that registering a second client application manifest with a Type that is already
 * registered appends its content to that type's resource instead of replacing it.
 */
using System.Xml.Linq;
using Xunit;

namespace Prism.Web.Tests
{
    public class ManifestTests
    {
        [Fact]
        public void LaterManifestOfTheSameTypeAddsItsSources()
        {
            ClientApplication.Register(new ClientApplicationManifest(new XElementSource(XElement.Parse("<App Type='shared_part'><div>one</div></App>"))));
            ClientApplication.Register(new ClientApplicationManifest(new XElementSource(XElement.Parse("<App Type='shared_part'><div>two</div></App>"))));
            Assert.Equal("<div>one</div><div>two</div>", ClientApplication.GetResource("shared_part"));
        }
    }
}
