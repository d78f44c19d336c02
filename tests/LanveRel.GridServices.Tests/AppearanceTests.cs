/*
 * Checks grid appearance pieces: AdvancedBorder edge lookup by side flags, the style sets
 * StylesFactory hands out for each grid kind, the XML round trip of a Style through StyleWriter
 * and StyleReader, and how a range format's key and XML name its modification. The serialization
 * tests share one pattern. They write into a StringWriter through an XmlTextWriter and flush it.
 * Then they hand the text to ReadStyle, which positions an XmlTextReader on the root element
 * before StyleReader reads it. Colours are compared by ToArgb so that only the channel values
 * count.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Common.ValueMasks;
using Xunit;

namespace LanveRel.GridServices.Tests
{
    public class BorderTests
    {
        [Fact]
        public void AdvancedBorder_keeps_one_edge_per_requested_side()
        {
            // Left | Top asks for two edges, and each single side becomes an edge whose Type is
            // that one flag.
            AdvancedBorder border = new AdvancedBorder(BorderEdgeType.Left | BorderEdgeType.Top);

            // ContainsEdge takes the combined flags and is true here because both requested sides
            // are present.
            Assert.True(border.ContainsEdge(BorderEdgeType.Left | BorderEdgeType.Top));
            Assert.False(border.ContainsEdge(BorderEdgeType.Right));
            Assert.Equal(BorderEdgeType.Left, border.GetBorderEdge(BorderEdgeType.Left).Type);
            // A side that was not requested has no edge object at all, so the lookup gives null
            // rather than an empty edge.
            Assert.Null(border.GetBorderEdge(BorderEdgeType.Right));
            // a combination is not an edge of its own
            Assert.Null(border.GetBorderEdge(BorderEdgeType.Left | BorderEdgeType.Top));
        }

        [Fact]
        public void Applying_all_replaces_the_default_edge_and_clear_resets_it()
        {
            // A border made without sides starts with a default edge, which applying All then
            // replaces.
            AdvancedBorder border = new AdvancedBorder();
            border.ApplyBorderEdge(BorderEdgeType.All);

            Assert.Equal(BorderEdgeType.All, border.GetBorderEdge(BorderEdgeType.All).Type);
            // Bottom was never applied on its own, yet the lookup finds an edge, so the All edge
            // answers for a single side such as Bottom.
            Assert.NotNull(border.GetBorderEdge(BorderEdgeType.Bottom));

            // ClearEdges leaves no edge behind, not even the default one, so both the lookup and
            // ContainsEdge fail afterwards.
            border.ClearEdges();
            Assert.Null(border.GetBorderEdge(BorderEdgeType.Bottom));
            Assert.False(border.ContainsEdge(BorderEdgeType.Left));
        }
    }

    public class StyleSetTests
    {
        [Fact]
        public void Each_grid_kind_has_its_default_style_set()
        {
            Assert.True(StylesFactory.GetPivotStyles().ContainsKey(StylesFactory.MEMBERRANGE_DEFAULT_STYLE));
            Assert.True(StylesFactory.GetTableStyles().Count > 0);
            Assert.True(StylesFactory.GetListBoxStyles().Count > 0);
            // Assert.Same shows that GetNewPivotStyle hands back the very instance held in the
            // pivot set, not a copy, so changing the returned style changes the set's style.
            Assert.Same(StylesFactory.GetPivotStyles()[StylesFactory.MEMBERRANGE_DEFAULT_STYLE],
                StylesFactory.GetNewPivotStyle(StylesFactory.MEMBERRANGE_DEFAULT_STYLE));
            // An unknown key yields null instead of throwing.
            Assert.Null(StylesFactory.GetNewPivotStyle("no such style"));
        }
    }

    public class StyleSerializationTests
    {
        [Fact]
        public void Style_written_by_StyleWriter_reads_back()
        {
            Style style = StylesFactory.GetDefaultFieldRangeStyle();
            StringWriter sw = new StringWriter();
            // The XmlTextWriter buffers its output, so the Flush below is what makes the
            // StringWriter hold the complete text before it is read back.
            XmlTextWriter xtw = new XmlTextWriter(sw);
            new StyleWriter().Serialize(style, xtw);
            xtw.Flush();

            Style read = ReadStyle(sw.ToString());

            // ToArgb is compared rather than the Color values, since Color equality also weighs
            // whether a colour is a named one, and a colour read from XML need not keep its name.
            Assert.Equal(style.Key, read.Key);
            Assert.Equal(style.ForeColor.ToArgb(), read.ForeColor.ToArgb());
            Assert.Equal(style.BackColor.ToArgb(), read.BackColor.ToArgb());
            Assert.Equal(style.TextFont.Name, read.TextFont.Name);
            Assert.Equal(style.TextFont.Bold, read.TextFont.Bold);
            Assert.Equal(style.TextAlignment, read.TextAlignment);
        }

        [Fact]
        public void A_colour_stored_as_one_hex_attribute_is_read()
        {
            // One attribute holds the whole colour as hex, with or without a leading '#': FF0000
            // reads as red 255, green 0, blue 0, and #00FF00 reads as pure green.
            Style read = ReadStyle("<Style><Colors fore-color=\"FF0000\" back-color=\"#00FF00\"/></Style>");

            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), read.ForeColor.ToArgb());
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), read.BackColor.ToArgb());
        }

        // Border sides, data bars and the negative-number pattern are stored by name: the reader
        // compares the side names ("Left") and parses the others back.
        [Fact]
        public void Borders_data_bar_and_mask_are_written_by_their_names_and_read_back()
        {
            Style style = StylesFactory.GetDefaultFieldRangeStyle();
            // Only the left side gets an edge, so the writer has one border-type to name, and
            // LeftEdge is the edge whose width of 3 must come back.
            style.Border = new AdvancedBorder(BorderEdgeType.Left);
            style.Border.LeftEdge.Width = 3;
            style.ShowDataBars = true;
            style.BarType = BarType.Normal;
            style.BarStyle = BarStyle.Normal;
            style.BarDirection = LayoutDirection.vertical;
            // The number mask carries the PostSignSpace negative pattern, so the pattern's enum
            // name must appear in the XML.
            style.Mask = new NumberMask(new CultureInfo("en-US")) { NegativePattern = NumberNegativePattern.PostSignSpace };
            StringWriter sw = new StringWriter();
            XmlTextWriter xtw = new XmlTextWriter(sw);
            new StyleWriter().Serialize(style, xtw);
            xtw.Flush();
            string xml = sw.ToString();

            // Each setting is matched as literal attribute text, so the enum member names with
            // their exact casing are what the reader has to parse back.
            Assert.Contains("border-type=\"Left\"", xml);
            Assert.Contains("databar-type=\"Normal\"", xml);
            Assert.Contains("databar-style=\"Normal\"", xml);
            Assert.Contains("databar-direction=\"vertical\"", xml);
            Assert.Contains("negativePattern=\"PostSignSpace\"", xml);
            Style read = ReadStyle(xml);
            Assert.Equal(3, read.Border.LeftEdge.Width);
            Assert.Equal(LayoutDirection.vertical, read.BarDirection);
            // The cast relies on Mask being read back as a NumberMask; any other mask type here
            // would throw InvalidCastException.
            Assert.Equal(NumberNegativePattern.PostSignSpace, ((NumberMask)read.Mask).NegativePattern);
        }

        private static Style ReadStyle(string xml)
        {
            XmlTextReader reader = new XmlTextReader(new StringReader(xml));
            // MoveToContent skips any declaration or whitespace, so the reader stands on the Style
            // element when ReadElement begins.
            reader.MoveToContent();
            // ReadElement returns an object, and the cast assumes the root element is a Style.
            return (Style)new StyleReader().ReadElement(reader);
        }
    }

    public class RangeFormatTests
    {
        // Appearance finds a range's format under the range key plus the modification's name
        // from RangeFormatModificationCache ("Any", "FontName", ...); the format's own key and its
        // XML must name the modification and range type the same way.
        [Fact]
        public void Format_key_and_xml_name_the_modification_as_the_lookups_do()
        {
            // Keys are checked against the names the cache supplies rather than against literals,
            // so the test holds whatever those names are.
            RangeFormatModificationCache names = RangeFormatModificationCache.Instance;
            var cases = new[] { System.Tuple.Create(RangeFormatModification.Any, names.Any),
                System.Tuple.Create(RangeFormatModification.FontName, names.FontName),
                System.Tuple.Create(RangeFormatModification.FontStyle, names.FontStyle),
                System.Tuple.Create(RangeFormatModification.Alignment, names.Alignment),
                System.Tuple.Create(RangeFormatModification.Borders, names.Borders) };
            foreach (var modification in cases)
            {
                var format = new MemberRangeFormat(RangeTypes.VerticalMembers) { Modifications = modification.Item1 };
                Assert.Equal("MemberRangeFormat" + modification.Item2, format.Key);
            }

            // A Style is set so the writer has a complete format to write; the checks below look
            // only at the root element's attributes.
            var written = new MemberRangeFormat(RangeTypes.VerticalMembers) { Modifications = RangeFormatModification.Any, Style = new Style("s") };
            StringWriter sw = new StringWriter();
            XmlTextWriter xtw = new XmlTextWriter(sw);
            new RangeFormatWriter().Serialize(written, xtw);
            xtw.Flush();
            XElement xml = XElement.Parse(sw.ToString());
            // The type attribute carries the RangeTypes member name, and the modifications
            // attribute carries the cache's name for Any, matching the key built above.
            Assert.Equal("VerticalMembers", (string)xml.Attribute("type"));
            Assert.Equal(names.Any, (string)xml.Attribute(RangeFormatWriter.MODIFICATIONS_TAG));
        }
    }
}
