/*
 * Tests for how a DataTable of DataTableValue cells is written out in three forms: the light JSON
 * writer, the full JSON of DataTableConverter, and the xlsx writer. Each test builds a small table
 * by hand, serializes it, and reads the output back to assert on it, either by parsing it with
 * JObject or by unzipping the xlsx package. Column metadata comes either as a JSON string in the
 * "MD" extended property or as a Caption plus an "HL" flag. The light and xlsx outputs are
 * expected to drop the high-level column, while the full output writes each cell as an object.
 */
using System.Data;
using System.IO;
using System.IO.Compression;
using LanveRel.InformationSourceManager.DataFormatting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Service.Serialization;
using Prism.Service.Widgets.Data;
using Xunit;

namespace Prism.Service.Tests
{
    public class DataTableJsonTests
    {
        [Fact]
        public void TableGoesOutAsMetadataAndRowsWithoutHighLevelColumns()
        {
            var table = new DataTable("t");
            // The column's metadata is a JSON string held in the "MD" extended property, and its
            // title is what the light output copies into "metadata".
            table.Columns.Add("year", typeof(object)).ExtendedProperties["MD"] = "{\"title\":\"Year\"}";
            // Setting isHighLevel to true marks this column as the one the light output must leave
            // out.
            table.Columns.Add("total", typeof(object)).ExtendedProperties["MD"] = "{\"title\":\"Total\",\"isHighLevel\":true}";
            // Each cell carries data and text separately (here 2024 and "2024"), so the assertions
            // can tell which of the two each output used.
            table.Rows.Add(new DataTableValue(2024, "2024", false), new DataTableValue(10, "10", false));

            var light = new StringWriter();
            table.ToLightJson(light);
            var json = JObject.Parse(light.ToString());
            // Only one metadata entry and one cell per row remain, because the "total" column is
            // dropped, and that cell holds the raw data 2024.
            Assert.Single((JArray)json["metadata"]);
            Assert.Equal("Year", (string)json["metadata"][0]["title"]);
            Assert.Equal(2024, (int)json["data"][0][0]);
            Assert.Single((JArray)json["data"][0]);

            // The full converter writes each cell as an object with "text" and "data" fields
            // rather than as a bare value.
            var full = JObject.Parse(JsonConvert.SerializeObject(table, DataTableConverter.Instance));
            Assert.Equal("2024", (string)full["data"][0][0]["text"]);
            Assert.Equal(2024, (int)full["data"][0][0]["data"]);
        }

        [Fact]
        public void CellStyleGoesOutWithItsFontFamily()
        {
            var style = new DataBoundStyle();
            style.SetValue(StyleProperties.FontFamilyNameProperty, "Arial");
            var table = new DataTable("t");
            table.Columns.Add("year", typeof(object)).ExtendedProperties["MD"] = "{\"title\":\"Year\"}";
            // The style travels on the cell as its XML string, which the converter turns into a
            // "style" object keyed by "font-family".
            table.Rows.Add(new DataTableValue(2024, "2024", false) { StyleXml = style.GetXml().ToString() });

            var full = JObject.Parse(JsonConvert.SerializeObject(table, DataTableConverter.Instance));
            Assert.Equal("Arial", (string)full["data"][0][0]["style"]["font-family"]);
        }

        [Fact]
        public void TableGoesOutAsXlsxCaptionsWithoutHighLevelColumns()
        {
            // The slash in the table name is expected to be removed from the sheet name, so the
            // workbook holds "Sales2024".
            var table = new DataTable("Sales/2024");
            table.Columns.Add("year", typeof(object)).Caption = "Year";
            // A high-level column, as the pivot's result marks one.
            table.Columns.Add("total", typeof(object)).ExtendedProperties["HL"] = true;
            // The text "FY 2024" differs from the data 2024, so finding it in the sheet shows that
            // the xlsx writer uses each cell's text.
            table.Rows.Add(new DataTableValue(2024, "FY 2024", false), new DataTableValue(10, "10", false));

            var xlsx = new MemoryStream();
            table.WriteExcel(xlsx);

            // ToArray copies the whole written package into a new stream positioned at 0, which is
            // then opened as a zip archive.
            using (var package = new ZipArchive(new MemoryStream(xlsx.ToArray())))
            {
                string sheet = new StreamReader(package.GetEntry("xl/worksheets/sheet1.xml").Open()).ReadToEnd();
                Assert.Contains("Year", sheet);
                Assert.Contains("FY 2024", sheet);
                // The angle brackets match only element text, so this checks that the high-level
                // column's cell value 10 was not written.
                Assert.DoesNotContain(">10<", sheet);
                Assert.Contains("Sales2024", new StreamReader(package.GetEntry("xl/workbook.xml").Open()).ReadToEnd());
            }
        }
    }
}
