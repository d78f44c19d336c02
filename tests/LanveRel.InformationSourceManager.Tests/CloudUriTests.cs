using LanveRel.InformationSourceManager.Abacus;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class CloudUriTests
    {
        // Job: server client - the cloud and view addresses (GetCloudUri).
        [Fact]
        public void CloudAndViewUri_RoundTrip()
        {
            var uri = new CloudUri("srv", "ann", "pw", "Sales", "Q1");
            // The credentials sit in the path as user:password between the server and the cloud
            // name; the view address adds the view name after the cloud.
            Assert.Equal("cube://srv/ann:pw/Sales", uri.CloudUriString);
            Assert.Equal("view://srv/ann:pw/Sales/Q1", uri.ViewUriString);

            CloudUri view = CloudUri.Parse(uri.ViewUriString);
            Assert.Equal("srv", view.Server);
            Assert.Equal("ann", view.UserName);
            Assert.Equal("pw", view.Password);
            Assert.Equal("Sales", view.CloudName);
            Assert.Equal("Q1", view.ViewName);
        }

        [Fact]
        public void Parse_ShortFormsAndInvalid()
        {
            // Without credentials the cube form still parses, leaving UserName null.
            CloudUri shortCube = CloudUri.Parse("cube://srv/Sales");
            Assert.Equal("Sales", shortCube.CloudName);
            Assert.Null(shortCube.UserName);
            // the two-part form is a cube address only
            Assert.False(CloudUri.Parse("view://srv/Sales").IsValid);
            Assert.False(CloudUri.Parse("no-scheme").IsValid);
            // A CloudUri made from a server and cloud only has no view, so its view address is the
            // empty string.
            Assert.Equal(string.Empty, new CloudUri("srv", "Sales").ViewUriString);
        }
    }
}
