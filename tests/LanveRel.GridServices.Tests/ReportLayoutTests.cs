using System.Collections;
using System.IO;
using System.Xml;
using LanveRel.GridServices;
using Xunit;

namespace LanveRel.GridServices.Tests
{
    public class ReportLayoutTests
    {
        // Saved values: each one comes back at the index it was written under.
        [Fact]
        public void Saved_values_read_back_at_their_index()
        {
            var grid = new PivotGrid();
            var values = new Hashtable();
            for (int i = 0; i < 5; i++)
                values.Add(i, new ValueRange("v" + i));

            string xml = new ValueRangesWriter(values).Serialize();
            new ValueRangesReader(grid).ReadElement(new XmlTextReader(new StringReader(xml)));

            for (int i = 0; i < 5; i++)
                Assert.Equal("v" + i, grid.Matrix.Values[i].UnMaskedValue);
        }

        // A cloned style keeps the settings it is drawn with.
        [Fact]
        public void Cloned_style_keeps_its_settings()
        {
            Style style = new Style("s") { ShowValues = false, ShowIndicators = true, Behavior = Style.StyleBehavior.highlight, Bevel = Style.BevelStyle.Dark, IsReadOnly = true };

            Style clone = (Style)style.Clone();

            Assert.False(clone.ShowValues);
            Assert.True(clone.ShowIndicators);
            Assert.Equal(Style.StyleBehavior.highlight, clone.Behavior);
            Assert.Equal(Style.BevelStyle.Dark, clone.Bevel);
            Assert.True(clone.IsReadOnly);
        }

        // Header rows: removing a field moves the later ones up.
        [Fact]
        public void Removing_a_field_moves_the_later_ones_up()
        {
            var row = new ReportRow(ReportRow.LEVEL_FIELDS_ROW);
            var a = new FieldRange("A", "a");
            var b = new FieldRange("B", "b");
            row.Add(a);
            row.Add(b);

            row.Remove(a);

            Assert.Equal(0, b.Position);
        }

        // Header rows: a cleared row takes a field with an earlier key again.
        [Fact]
        public void Cleared_row_takes_a_field_again()
        {
            var row = new ReportRow(ReportRow.LEVEL_FIELDS_ROW);
            var a = new FieldRange("A", "a");
            row.Add(a);

            row.Clear();
            row.Add(a);

            Assert.Equal(0, row.IndexOf(a));
        }

        // Visible header rows are counted again after the headers are hidden or rows added.
        [Fact]
        public void Visible_row_count_follows_hiding_and_adding()
        {
            var rows = new ReportRowCollection();
            rows.Add(new ReportRow(ReportRow.DIMENSION_FIELDS_ROW));
            Assert.Equal(1, rows.CountVisibleRows);

            rows.Add(new ReportRow(ReportRow.LEVEL_FIELDS_ROW));
            Assert.Equal(2, rows.CountVisibleRows);

            rows.HideHeaders();
            Assert.Equal(0, rows.CountVisibleRows);
        }
    }
}
