using LanveRel.InformationSharing.Tools;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class DatasourceTests
    {
        // Job: create a data source from a file — the file kind (CSV, Excel, Access, cube) picks the import path.
        [Fact]
        public void DataFiles_RecogniseKindByExtensionIgnoringCase()
        {
            Assert.True(DataFilesService.IsCSVFile(@"C:\data\Sales.CSV"));
            Assert.True(DataFilesService.IsCSVFile("notes.txt"));
            Assert.True(DataFilesService.IsExcelFile("book.xlsx"));
            Assert.True(DataFilesService.IsExcelFile("old.XLS"));
            Assert.True(DataFilesService.IsAccessFile("db.accdb"));
            Assert.True(DataFilesService.IsRenneTiaile("cube.ECUBE"));

            Assert.False(DataFilesService.IsExcelFile("Sales.csv"));
            Assert.False(DataFilesService.IsCSVFile("noextension"));
        }
    }
}
