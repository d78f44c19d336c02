/*
 * Checks that a panel widget's background colour, set through ChangeBackColorCommand, reaches the
 * fill of its RectangleView. On the shared SharingApp thread, the test registers the panel's
 * manifest if none exists and adds a panel to the first sheet of a new dashboard. It then shows
 * the panel on the canvas, executes the colour command and compares the view's main colour.
 */
using System.Drawing;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.AES.IntelliTheme;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class PanelColourJobTests
    {
        // Job: a panel's background colour picked from the toolbar (ChangeBackColor) is the colour
        // its view fills the panel with.
        [Fact]
        public void PanelBackColour_IsTheColourItsViewFills()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                // The lock and the null check register the manifest at most once per process,
                // since every test shares one app and another test may already have registered it.
                lock (typeof(HierarchyFactory))
                    if (HierarchyFactory.GetManifest(typeof(RectangleDocument)) == null)
                    {
                        // as the desktop program's HierarchyManifest (004) registers the panel
                        var manifest = new LmntManifest(typeof(RectangleDocument), typeof(SheetDocument), typeof(RectangleDocumentWriter), typeof(RectangleDocumentReader), "RectangleDocument", da: true);
                        // Appearance 0, named Panel with a 296x296 size, is drawn by
                        // RectangleView; the view cast below relies on this.
                        manifest.AddAppearance(new LmntVisualManifest(typeof(RectangleView), 0, "Panel", new Size(296, 296)));
                        HierarchyFactory.Register(manifest);
                    }
                // Children[0] is the new dashboard's first sheet, and the panel is added with
                // appearance 0.
                var panel = Dashboards.AddWidget<RectangleDocument>((SheetDocument)ViewJobTests.NewDashboard(app).Children[0], 0);
                var view = (RectangleView)ViewJobTests.ShowOnCanvas(panel);

                var colour = (ChangeBackColorCommand)panel.CreateContextCommand(ChangeBackColorCommand.Key);
                // The colour is set before execution. SharingApp.Execute runs the command and
                // pumps messages until it is no longer running.
                colour.SetColor(Color.FromArgb(255, 200, 30, 40));
                SharingApp.Execute(colour);

                // The colours are compared with ToArgb because Color equality also compares names,
                // so a named colour would not equal its FromArgb twin.
                Assert.Equal(Color.FromArgb(255, 200, 30, 40).ToArgb(), view.BodyDef.MainColor.ToArgb());
            });
        }
    }
}
