using System.IO;
using System.IO.Compression;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSourceManager.Documents;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    // The grid commands of a pivot on the sum of Amount by Region of a CSV source in the local store.
    public class GridCommandJobTests
    {
        // Job: Export to Excel of a widget writes a workbook with the pivot's cells.
        [Fact]
        public void ExportWidgetToExcel_WritesAWorkbookWithTheCells()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                var export = (ExportQADataToExcelCommand)pivot.CreateContextCommand(ExportQADataToExcelCommand.Key);
                // (without UI the file is not opened in the spreadsheet program)
                export.SupportUI = false;
                string file = Path.Combine(Path.GetTempPath(), pivot.Title + ".xls");
                File.Delete(file);
                SharingApp.Execute(export);
                using (var zip = ZipFile.OpenRead(file))
                using (var sheet = new StreamReader(zip.GetEntry("xl/worksheets/sheet1.xml").Open()))
                {
                    string xml = sheet.ReadToEnd();
                    foreach (string value in new[] { "East", "North", "West", ">15<", ">3<", ">7<" })
                        Assert.Contains(value, xml);
                }
            });
        }
    }
}
