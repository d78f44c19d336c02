/*
 * Checks pivot matrix behaviour: merging two range formats, cloning a level format, reading a
 * pivot layout that holds no slicers, refusing a drop of two slicers, the column panel range's
 * height and a modification's name. Each test builds its own PivotGrid, so none shares grid state
 * with another.
 */
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.DragAndDrop;
using Xunit;

namespace LanveRel.GridServices.Tests
{
    public class MatrixRangesTests
    {
        // A format that changed its borders and its back colour gives its border colour to the
        // merged format.
        [Fact]
        public void Merged_format_keeps_the_border_of_a_format_that_changed_borders_and_more()
        {
            var grid = new PivotGrid();
            // Rank 2 and the Borders | BackColor flags mark this format as the one whose border
            // the merged format should keep.
            var bordered = new MemberRangeFormat(RangeTypes.VerticalMembers) { Style = new Style("a"), Rank = 2,
                Modifications = RangeFormatModification.Borders | RangeFormatModification.BackColor };
            bordered.Style.Border.Color = Color.Red;
            var plain = new MemberRangeFormat(RangeTypes.VerticalMembers) { Style = new Style("b"), Rank = 1 };

            IRangeFormat merged = grid.Appearance.MergeFormats(bordered, plain);

            // The colour is compared by ToArgb because Color.Red is a named colour and the merged
            // border's colour need not be one.
            Assert.Equal(Color.Red.ToArgb(), merged.Style.Border.Color.ToArgb());
        }

        [Fact]
        public void Level_format_clones()
        {
            var format = new LevelRangeFormat("level", "s", "e", new Style("l")) { Rank = 3 };

            var clone = (IRangeFormat)format.Clone();

            Assert.IsType<LevelRangeFormat>(clone);
            Assert.Equal(3, clone.Rank);
        }

        // A pivot layout whose panels hold no Slicers element is read to its end.
        [Fact]
        public void Pivot_layout_without_slicers_is_read()
        {
            var reader = new XmlTextReader(new StringReader("<Pivot><Rows /><Columns /></Pivot>"));
            reader.MoveToContent();
            var layoutReader = new PivotLayoutReader();

            // ReadElement runs on a task with a five-second wait, so a reader that never reaches
            // the end of the Pivot element fails the test instead of hanging the run.
            Assert.True(Task.Run(() => layoutReader.ReadElement(reader)).Wait(5000));
            Assert.Empty(layoutReader.RowSlicerNames);
        }

        // Two slicers dropped on the rows panel are refused, so no drop event is raised.
        [Fact]
        public void Refused_drop_raises_no_drop_event()
        {
            var grid = new PivotGrid();
            bool dropped = false;
            grid.DragDrop += (sender, e) => dropped = true;
            // The drop point is the rows panel's top-left corner, taken from the vertical panel
            // range.
            ReportPoint rows = grid.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical).Panel.Location;

            grid.InitiateDragDrop(new Point(rows.X, rows.Y), CellPositions.Center,
                new DragData(new ISlicer[] { new MemberSlicer(), new MemberSlicer() }));

            // The handler above sets dropped, so its staying false shows that InitiateDragDrop
            // raised no event for the refused pair.
            Assert.False(dropped);
        }

        [Fact]
        public void Column_panel_range_takes_the_panel_empty_height()
        {
            var grid = new PivotGrid();
            PanelRange columns = grid.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

            // In an empty grid, the columns panel range is exactly as tall as the panel's
            // EmptyHeight.
            Assert.Equal(columns.Panel.EmptyHeight, columns.Height);
        }

        [Fact]
        public void Borders_modification_has_its_name()
        {
            Assert.Equal("Borders", RangeFormatModificationCache.GetInstance().ConvertToString(RangeFormatModification.Borders));
        }
    }
}
