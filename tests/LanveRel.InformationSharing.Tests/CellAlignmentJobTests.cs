/*
 * Builds the shared sales pivot and finds the first header cell that reads East. It selects that
 * cell with the pivot's select-ranges command, then reads the alignment flag on each text-align
 * button in the members document's context commands.
 */
using System.Linq;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSourceManager.Documents;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class CellAlignmentJobTests
    {
        // Job: selecting a pivot header shows its cell alignment on the alignment buttons (a row
        // header cell is aligned middle left: Align Middle and Align Left are pressed).
        [Fact]
        public void SelectingAHeader_PressesTheButtonsOfItsAlignment()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                var m = pivot.Report.Matrix;
                // Scans the matrix one row at a time, left to right, and takes the first
                // MemberRange whose value is East. First throws if there is no such cell, which
                // fails the test.
                var east = Enumerable.Range(0, m.RowCount).SelectMany(r => Enumerable.Range(0, m.ColCount).Select(c => m[r, c])).First(range => range is MemberRange && range.Value == "East");
                var select = (SelectRangesCommand)pivot.CreateContextCommand(SelectRangesCommand.Key);
                select.Ranges = new MatrixRangeCollection { east };
                select.Execute();

                // The buttons come from the members document's context commands, not from the
                // pivot. Each entry is cast to TextAlignCommand so its AlignmentFlag can be read.
                var buttons = pivot.MembersDocument.ContextCommands;
                Assert.False(((TextAlignCommand)buttons[TextAlignTopCommand.Key]).AlignmentFlag);
                Assert.True(((TextAlignCommand)buttons[TextAlignMiddleCommand.Key]).AlignmentFlag);
                Assert.False(((TextAlignCommand)buttons[TextAlignBottomCommand.Key]).AlignmentFlag);
                Assert.True(((TextAlignCommand)buttons[TextAlignLeftCommand.Key]).AlignmentFlag);
            });
        }
    }
}
