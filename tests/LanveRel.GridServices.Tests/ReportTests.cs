using System.Drawing;
using System.Xml.Linq;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.DragAndDrop;
using Xunit;

namespace LanveRel.GridServices.Tests
{
    public class ReportTests
    {
        // Layout XML: an empty pivot writes its rows and columns panels with empty slicer lists.
        [Fact]
        public void Empty_pivot_layout_writes_both_panels()
        {
            var grid = new PivotGrid();

            string xml = ((ILayoutWriter)new PivotLayoutWriter(grid.Layout)).Serialize();

            XElement pivot = XDocument.Parse(xml).Root.Element("Pivot");
            Assert.False(pivot.Element("Rows").Element("Rows").Element("Slicers").HasElements);
            Assert.False(pivot.Element("Columns").Element("Columns").Element("Slicers").HasElements);
        }

        // Hit-testing: outside any range of the matrix nothing is found.
        [Fact]
        public void Empty_pivot_has_no_range_at_a_position()
        {
            var grid = new PivotGrid();

            Assert.Null(grid.Matrix.FindRangeFromPosition(5, 5));
        }

        // Drag and drop: only one set or one slicer dropped on a cell position can be placed.
        [Fact]
        public void Drop_needs_a_cell_position_and_a_single_slicer()
        {
            var grid = new PivotGrid();
            var one = new DragData(new ISlicer[] { new MemberSlicer() });

            Assert.False(grid.IsDropAllowed(new Point(0, 0), CellPositions.None, one));
            Assert.False(grid.IsDropAllowed(new Point(0, 0), CellPositions.Center, new DragData("text")));
            Assert.False(grid.IsDropAllowed(new Point(0, 0), CellPositions.Center,
                new DragData(new ISlicer[] { new MemberSlicer(), new MemberSlicer() })));
        }
    }
}
