/*
 * Tests publishing a desktop dashboard. NewDashboard builds a two-sheet document. PublishRequest
 * lists its sheets as dashboards and saves the publish history into the document. Migrate converts
 * each sheet's elements through migrators into one package, gzipped when asked, with shared images
 * stored once. Further tests cover HTML escaping of label text and the failure when no migrator
 * takes an element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSharing.Documents;
using Xunit;

namespace Prism.Service.Migration.Tests
{
    public class PublishTests
    {
        // A desktop dashboard built with 010's classes in a headless service environment: sheet
        // "Overview" holds a panel, a label and an image, sheet "Details" the same image.
        static PrismDocument NewDashboard(Bitmap picture)
        {
            // The service app is created and initialized only when none exists yet, so repeated
            // calls reuse it.
            if (ServiceApp.Instance == null)
                new ServiceApp().Init();
            var doc = new PrismDocument(new ServiceEnvironment()) { Title = "Sales" };
            var overview = new SheetDocument("Overview", doc);
            var details = new SheetDocument("Details", doc);
            var panel = new RectangleDocument("Box", overview);
            panel.SetLocation(new Point(100, 60), false);
            var label = new RTBElementDocument("Label", overview) { RTF = "Sales 2024" };
            label.SetLocation(new Point(120, 80), false);
            new ImageDocument("Logo", overview).SetImage(picture, true);
            // Both sheets carry the same bitmap, and the package test relies on this to find a
            // single stored image.
            new ImageDocument("Logo", details).SetImage(picture, true);
            return doc;
        }

        [Fact]
        public void RequestListsSheetsAndKeepsPublishHistoryInTheDocument()
        {
            var doc = NewDashboard(new Bitmap(2, 2));
            var request = new PublishRequest(doc) { Folder = "Team" };

            Assert.Equal(new[] { "Overview", "Details" }, request.Dashboards.Select(d => d.Title));
            Assert.All(request.Dashboards, d => Assert.True(d.IsPublishRequested));

            // The second dashboard is unchecked and set to Merge. SaveToPrismDocument writes these
            // choices, the address, the user and the folder into the document and marks it dirty.
            // A new request on the same document reads them back.
            request.Dashboards[1].IsPublishRequested = false;
            request.Dashboards[1].ConflictMode = PublishDashboard.ConflictModes.Merge;
            request.SaveToPrismDocument("http://localhost:8080", "bob");
            Assert.True(doc.IsDirty);

            var reopened = new PublishRequest(doc);
            Assert.Equal("http://localhost:8080", reopened.History.Address);
            Assert.Equal("bob", reopened.History.User);
            Assert.Equal("Team", reopened.History.Folder);
            Assert.True(reopened.Dashboards[0].IsPublishRequested);
            Assert.False(reopened.Dashboards[1].IsPublishRequested);
            Assert.Equal(PublishDashboard.ConflictModes.Merge, reopened.Dashboards[1].ConflictMode);
        }

        [Fact]
        public void PackageHoldsEachSheetConvertedByItsMigratorsZippedWithImagesOnce()
        {
            var picture = new Bitmap(4, 4);
            picture.SetPixel(1, 1, Color.Red);
            var request = new PublishRequest(NewDashboard(picture)) { Folder = "Team" };
            request.Dashboards[1].IsInConflict = true;
            request.Dashboards[1].ConflictMode = PublishDashboard.ConflictModes.Merge;
            request.Dashboards[0].ConflictMode = PublishDashboard.ConflictModes.Ignore;
            var steps = new List<string>();

            var target = new MemoryStream();
            // The progress callback records each report's node type, or null when there is none.
            // The eighth argument, true here, makes the output gzipped. The next test passes false
            // and loads plain XML.
            request.Migrate(target, r => steps.Add(r.ProgressNode == null ? null : r.ProgressNode.Type), "http://localhost", "bob", "secret", false, null, true, new Version(5, 0));
            var package = XDocument.Load(new GZipStream(new MemoryStream(target.ToArray()), CompressionMode.Decompress)).Root;

            Assert.Equal("bob", (string)package.Attribute("User"));
            var images = package.Element("PublishRequest.Images");
            // Two image elements share one bitmap, so the package stores one image.
            Assert.Equal("1", (string)images.Attribute("count"));
            var sheets = package.Element("PublishRequest.PSMXS").Elements("PSMX").ToList();
            Assert.Equal(new[] { "Overview", "Details" }, sheets.Select(s => (string)s.Attribute("Title")));
            Assert.All(sheets, s => Assert.Equal("Team", (string)s.Attribute("Folder")));
            // The chosen conflict mode is written only for a sheet in conflict.
            Assert.Equal(new[] { "Override", "Merge" }, sheets.Select(s => (string)s.Attribute("ConflictMode")));

            var widgets = sheets[0].Descendants("Elements").Single().Elements().ToList();
            // Rectangle, rich-text and image elements become panel, label and image widgets, in
            // the order they were created.
            Assert.Equal(new[] { "PanelDocument", "LabelDocument", "ImgDocument" }, widgets.Select(w => w.Name.LocalName));
            Assert.Equal("formatting/panel", (string)widgets[0].Attribute("wt"));
            Assert.Contains("\"text\":\"Sales 2024\"", widgets[1].Element("WidgetDocumentX.Options").Value);
            // The image widget refers to the stored image by its hash instead of embedding it.
            Assert.Equal((string)images.Element("Image").Attribute("Hash"), (string)widgets[2].Attribute("hc"));
            Assert.Contains("MIGRATE", steps);
            Assert.Contains("SAVE", steps);
        }

        [Fact]
        public void LabelTextIsEscapedAsHtml()
        {
            var doc = NewDashboard(new Bitmap(2, 2));
            ((SheetDocument)doc.Children[0]).Children.OfType<RTBElementDocument>().Single().RTF = "Costs < Sales & Tax";

            var target = new MemoryStream();
            // A null progress callback is accepted. With compression off, the package is plain
            // XML.
            new PublishRequest(doc).Migrate(target, null, "http://localhost", "bob", "secret", false, null, false, new Version(5, 0));
            var label = XDocument.Load(new MemoryStream(target.ToArray())).Root.Descendants("LabelDocument").Single();
            // "<" and "&" in the label text come out as HTML entities.
            Assert.Contains("\"text\":\"Costs &lt; Sales &amp; Tax\"", label.Element("WidgetDocumentX.Options").Value);
        }

        [Fact]
        public void ElementThatNoMigratorTakesStopsThePublish()
        {
            var doc = NewDashboard(new Bitmap(2, 2));
            // A web LabelDocument placed on the Details sheet has no migrator. Migrate then throws
            // InvalidOperationException wrapping KeyNotFoundException.
            new LabelDocument("Web label", (SheetDocument)doc.Children[1]);

            var error = Assert.Throws<InvalidOperationException>(() =>
                new PublishRequest(doc).Migrate(new MemoryStream(), null, "a", "u", "p", false, null, false, new Version(5, 0)));
            Assert.IsType<KeyNotFoundException>(error.InnerException);
        }
    }
}
