/*
 * Tests the grid engine's row and column collections directly, with null passed as owner, and the
 * quick-find matcher; none of this needs a display, so there is no guard.
 */
using System.Collections.Generic;
using LanveRel.Visualization.CustomControls.QuickFind;
using LanveRel.Visualization.SIGrid;
using Xunit;

namespace LanveRel.Visualization.Tests
{
    // Job: virtual grid widget (row layout and hit testing of the grid engine).
    public class GridRowsTests
    {
        [Fact]
        public void RowsLayOutTopsAndHitTestByPoint()
        {
            var rows = new RowInfo.RowInfoCollection(null);
            var added = new List<IndexRangeEventArgs>();
            rows.RowsAdded += (s, e) => added.Add(e);
            // Inserting three rows at index 0 raises RowsAdded once with Count 3, and with default
            // heights the bottom is three row heights.
            rows.InsertRange(0, 3);
            Assert.Equal(3, added[0].Count);
            Assert.Equal(3 * CanvasGrid.DEFAULT_ROW_HEIGHT, rows.Bottom);

            // Shrinking row 0 to 10 pixels moves row 1's top to 10, so y = 15 falls in row 1.
            rows[0].Height = 10;
            Assert.Equal(10, rows[1].Top);
            Assert.Equal(1, rows.RowAtPoint(15, true));
            // outside the rows: the nearest row when fitting to the grid, else -1
            Assert.Equal(2, rows.RowAtPoint(500, true));
            // y = -5 lies above the first row, so fitting to the grid gives row 0.
            Assert.Equal(0, rows.RowAtPoint(-5, true));
            Assert.Equal(-1, rows.RowAtPoint(500, false));
        }

        [Fact]
        public void TopsWaitWhileAutoCalculateIsOff()
        {
            var cols = new ColumnInfo.ColumnInfoCollection(null);
            cols.InsertRange(0, 2);
            // With AutoCalculateLeft off, widening column 0 to 40 leaves column 1's left at the
            // default column width; switching it back on recomputes it to 40.
            cols.AutoCalculateLeft = false;
            cols[0].Width = 40;
            Assert.Equal(CanvasGrid.DEFAULT_COL_WIDTH, cols[1].Left);
            cols.AutoCalculateLeft = true;
            Assert.Equal(40, cols[1].Left);
            // Removing column 1 leaves column 0 alone, so the right edge equals its width, 40.
            cols.RemoveRange(1, 1);
            Assert.Equal(40, cols.Right);
        }
    }

    // Job: type-ahead drop-down finder.
    public class QuickFindTests
    {
        [Fact]
        public void FinderMatchesCaseInsensitivePartsAndStopsWhenCanceled()
        {
            var finder = new QFFinder(null);
            finder.Add("Sales North", 1, null);
            finder.Add("Net sales", 2, null);
            finder.Add("Costs", 3, null);

            bool canceled = false;
            // "SALES" matches "Sales North" and "Net sales" whatever the case or position, giving
            // keys 1 and 2 in insertion order; an empty text matches all three entries.
            var found = finder.Find("SALES", ref canceled);
            Assert.Equal(new object[] { 1, 2 }, found.ConvertAll(i => i.Key).ToArray());
            Assert.Equal(3, finder.Find("", ref canceled).Count);

            // With canceled already true the search returns nothing, even for "s", which all three
            // captions contain.
            canceled = true;
            Assert.Empty(finder.Find("s", ref canceled));
        }
    }
}
