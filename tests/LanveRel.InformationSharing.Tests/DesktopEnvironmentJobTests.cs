using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    // The commands a dashboard attaches in the two environments the desktop program makes: the
    // author window's (Author) and the viewer's (Viewer).
    public class DesktopEnvironmentJobTests
    {
        // Job: a new dashboard in the author window can be saved, exported to PDF and published;
        // saved and opened from the viewer it can be exported to PDF but not published.
        [Fact]
        public void AuthorAttachesPublish_ViewerOnlyExport()
        {
            var app = SharingApp.Start();
            string file = Dashboards.TempFile(".psm");
            try
            {
                app.Run(() =>
                {
                    var doc = Dashboards.New(app.CreateEnvironment(PrismEnvironmentType.Author));
                    Assert.True(doc.ContextCommands.ContainsKey(SavePrismDocumentCommand.Key));
                    Assert.True(doc.ContextCommands.ContainsKey(ExportToPDFCommand.Key));
                    Assert.True(doc.ContextCommands.ContainsKey(PublishCommand.Key));
                    Dashboards.Save(doc, file);

                    var viewed = Dashboards.Open(app.CreateEnvironment(PrismEnvironmentType.Viewer), file);
                    Assert.Equal(PrismEnvironmentType.Viewer, viewed.GetEnvironment().Type);
                    Assert.True(viewed.ContextCommands.ContainsKey(ExportToPDFCommand.Key));
                    Assert.False(viewed.ContextCommands.ContainsKey(PublishCommand.Key));
                });
            }
            finally
            {
                Dashboards.Delete(file);
            }
        }
    }
}
