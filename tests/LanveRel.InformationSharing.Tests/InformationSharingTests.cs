/*
 * Tests two document-level pieces that need no running application. NamedStyles holds at most one
 * style per style-type slot and ignores invalid indexes and removals. PrismViewerRights reads its
 * flags from an XML element and writes them back. The rights test reads a literal element, writes
 * it with Serialize and reads that output into a fresh object, so the two halves check each other.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Tools.TemplateStyles;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class NamedStylesTests
    {
        // Job: named styles/themes — one style per slot, kept in title order, cloned with the theme colour.
        [Fact]
        public void NamedStyles_KeepOneStylePerSlot_SortByTitle_AndClone()
        {
            // The colour given to the constructor is the theme colour that Clone must carry over.
            var styles = new NamedStyles(Color.Navy);
            var values = new Style("values");
            var header = new Style("header");
            styles.Add(values, NamedStyle.AVAILBLE_STYLE_TYPES.VALUES);
            styles.Add(header, NamedStyle.AVAILBLE_STYLE_TYPES.HEADER);
            styles.Add(new Style("other"), NamedStyle.AVAILBLE_STYLE_TYPES.HEADER); // slot taken: ignored
            styles.Add(header, NamedStyle.AVAILBLE_STYLE_TYPES.BODY);               // style present: ignored

            // Only the first two Adds took effect, so Count is 2 and the HEADER slot still holds
            // header, not other.
            Assert.Equal(2, styles.Count);
            Assert.Same(header, styles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style);

            // Sort orders by title: "header" precedes "values", so HEADER moves to index 0 and
            // values to index 1.
            styles.Sort();
            Assert.Equal(NamedStyle.AVAILBLE_STYLE_TYPES.HEADER, styles[0].StyleType);
            Assert.Equal(1, styles.IndexOf(values));

            // Clone copies the styles themselves, so the HEADER entry of the copy is a different
            // Style object.
            var copy = styles.Clone();
            Assert.Equal(Color.Navy, copy.ThemeColor);
            Assert.Equal(2, copy.Count);
            Assert.NotSame(header, copy[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style);
        }

        [Fact]
        public void NamedStyles_OutOfRangeIndexAndMissingRemoveAreIgnored()
        {
            var styles = new NamedStyles(Color.Empty);
            styles.Add(new Style("body"), NamedStyle.AVAILBLE_STYLE_TYPES.BODY);

            // Index 5 with one entry answers null rather than throwing. RemoveAt(-1) and removing
            // the empty VALUES slot change nothing, so Count stays 1.
            Assert.Null(styles[5]);
            styles.RemoveAt(-1);
            styles.Remove(NamedStyle.AVAILBLE_STYLE_TYPES.VALUES);
            Assert.Equal(1, styles.Count);

            // Removing the only slot empties the collection, and GetNamedStyle then answers null
            // for that slot.
            styles.Remove(NamedStyle.AVAILBLE_STYLE_TYPES.BODY);
            Assert.True(styles.IsEmpty());
            Assert.Null(styles.GetNamedStyle(NamedStyle.AVAILBLE_STYLE_TYPES.BODY));
        }
    }

    public class PrismViewerRightsTests
    {
        // Job: document rights — viewer rights written to the document and read back.
        [Fact]
        public void ViewerRights_RoundTripThroughXml()
        {
            var rights = new PrismViewerRights();
            // Both "True" and "true" read as true, and attributes absent from the element read as
            // false.
            rights.Deserialize(Reader("<PrismViewerRights AllowThemeChange=\"True\" AllowRenameOfFields=\"true\" />"));
            Assert.True(rights.AllowThemeChange);
            Assert.True(rights.AllowRenameOfFields);
            Assert.False(rights.AllowWidgetFormatting);

            var sw = new StringWriter();
            // Disposing the writer flushes it before sw is read back.
            using (var w = new XmlTextWriter(sw))
                rights.Serialize(w);

            var back = new PrismViewerRights();
            back.Deserialize(Reader(sw.ToString()));
            Assert.True(back.AllowThemeChange);
            Assert.True(back.AllowRenameOfFields);
            Assert.False(back.AllowMembersRemoval);
        }

        [Fact]
        public void ViewerRights_RejectOtherElementAndBadValue()
        {
            // A root element with another name throws some exception, while a value that is not a
            // boolean throws FormatException specifically.
            Assert.ThrowsAny<Exception>(() => new PrismViewerRights().Deserialize(Reader("<Other />")));
            Assert.Throws<FormatException>(() => new PrismViewerRights().Deserialize(Reader("<PrismViewerRights AllowThemeChange=\"yes\" />")));
        }

        /// <summary>
        /// Wraps the string in an XmlTextReader that has not yet been advanced, and hands it to
        /// Deserialize unread.
        /// </summary>
        static XmlTextReader Reader(string xml)
        {
            return new XmlTextReader(new StringReader(xml));
        }
    }
}
