using System.Drawing;
using System.IO;
using System.Xml;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Serialization;
using Prism.Runtime.Base;
using Xunit;

namespace LanveRel.GridServices.Tests
{
    public class BorderTests
    {
        [Fact]
        public void AdvancedBorder_keeps_one_edge_per_requested_side()
        {
            AdvancedBorder border = new AdvancedBorder(BorderEdgeType.left | BorderEdgeType.top);

            Assert.True(border.ContainsEdge(BorderEdgeType.left | BorderEdgeType.top));
            Assert.False(border.ContainsEdge(BorderEdgeType.right));
            Assert.Equal(BorderEdgeType.left, border.GetBorderEdge(BorderEdgeType.left).Type);
            Assert.Null(border.GetBorderEdge(BorderEdgeType.right));
            // a combination is not an edge of its own
            Assert.Null(border.GetBorderEdge(BorderEdgeType.left | BorderEdgeType.top));
        }

        [Fact]
        public void Applying_all_replaces_the_default_edge_and_clear_resets_it()
        {
            AdvancedBorder border = new AdvancedBorder();
            border.ApplyBorderEdge(BorderEdgeType.all);

            Assert.Equal(BorderEdgeType.all, border.GetBorderEdge(BorderEdgeType.all).Type);
            Assert.NotNull(border.GetBorderEdge(BorderEdgeType.bottom));

            border.ClearEdges();
            Assert.Null(border.GetBorderEdge(BorderEdgeType.bottom));
            Assert.False(border.ContainsEdge(BorderEdgeType.left));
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
            Assert.Same(StylesFactory.GetPivotStyles()[StylesFactory.MEMBERRANGE_DEFAULT_STYLE],
                StylesFactory.GetNewPivotStyle(StylesFactory.MEMBERRANGE_DEFAULT_STYLE));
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
            XmlTextWriter xtw = new XmlTextWriter(sw);
            new StyleWriter().Serialize(style, xtw);
            xtw.Flush();

            Style read = ReadStyle(sw.ToString());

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
            Style read = ReadStyle("<Style><Colors fore-color=\"FF0000\" back-color=\"#00FF00\"/></Style>");

            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), read.ForeColor.ToArgb());
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), read.BackColor.ToArgb());
        }

        private static Style ReadStyle(string xml)
        {
            XmlTextReader reader = new XmlTextReader(new StringReader(xml));
            reader.MoveToContent();
            return (Style)new StyleReader().ReadElement(reader);
        }
    }
}
