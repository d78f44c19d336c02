/*
 * Tests for CSV-backed user-defined datasets. Each test writes a CSV file and an XML header into a
 * temp folder, loads them through FileDataSetHeader.CreateFromXml and FileDataSet.Create, and
 * registers the result with UDDManager.AddOrUpdate. It then looks the dataset up by panel, and
 * optionally by dimension, and removes it by dataset name at the end. The header lists three
 * columns, of which Region is not exported, and one panel.
 */
using System.IO;
using System.Text.RegularExpressions;
using Prism.Service.UDD;
using Xunit;

namespace Prism.Service.Tests
{
    public class UserDefinedDatasetTests
    {
        /// <summary>
        /// Writes name.csv and name.xml into dir and returns the XML path. The delimiter is
        /// inserted into the header unescaped, and the Key and Value templates are written as they
        /// stand.
        /// </summary>
        static string WriteDataset(string dir, string name, string panel, string csv, string delimiter = ",")
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name + ".csv"), csv);
            string xml = Path.Combine(dir, name + ".xml");
            File.WriteAllText(xml,
                "<DataSet><Format>csv</Format><Key>{0}|{0}\\\\\\{1}</Key><Value>{2}</Value>" +
                "<Delimiter>" + delimiter + "</Delimiter>" +
                "<Columns><C Name=\"Region\" Export=\"false\"/><C Name=\"City\" Export=\"true\"/><C Name=\"Sales\" Export=\"true\"/></Columns>" +
                "<Panels><P>" + panel + "</P></Panels></DataSet>");
            return xml;
        }

        static string TempDir()
        {
            // The "N" format gives a GUID with no hyphens, and each call gets its own folder so
            // tests do not share files.
            return Path.Combine(Path.GetTempPath(), "udd" + System.Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void CsvDatasetLoadsThroughManagerByPanel()
        {
            string dir = TempDir();
            // Each record holds Region, City and Sales, so "North,Oslo,10" is keyed by north and
            // carries the value 10.
            var header = FileDataSetHeader.CreateFromXml(WriteDataset(dir, "sales", "pnlSales",
                "Region,City,Sales\nNorth,Oslo,10\nSouth,Rome,20\n"));
            UDDManager.AddOrUpdate(FileDataSet.Create(header));

            // "PNLSALES" still finds panel pnlSales, so the panel lookup ignores case, and null
            // means no dimension is given.
            IUserDefinedDataSet ds = UDDManager.Get("PNLSALES", null);

            Assert.True(ds.IsLoaded);
            Assert.Equal("20", ds.GetValue("south"));                       // keys are case-insensitive
            Assert.Equal("10", ds.GetValue(new[] { "north", "Oslo" }));     // hierarchical key path
            Assert.Equal("rome", ds.GetValue("South", "City"));             // indexed columns are lower-cased
            Assert.Null(ds.GetValue("South", "Region"));                    // not exported
            // A panel with no registered dataset yields null, not an exception.
            Assert.Null(UDDManager.Get("otherPanel", null));
            // Removal is by dataset name, the file's base name, not by panel.
            UDDManager.Remove("sales");
        }

        [Fact]
        public void DatasetsOfOnePanelAreUnited()
        {
            string dir = TempDir();
            UDDManager.AddOrUpdate(FileDataSet.Create(FileDataSetHeader.CreateFromXml(WriteDataset(dir, "a", "pnlU", "R,C,S\nEast,Oslo,1\n"))));
            UDDManager.AddOrUpdate(FileDataSet.Create(FileDataSetHeader.CreateFromXml(WriteDataset(dir, "b", "pnlU", "R,C,S\nWest,Rome,2\n"))));

            IUserDefinedDataSet ds = UDDManager.Get("pnlU", null);

            // Two datasets on one panel come back as a UnionDataSet, whose lookups reach the rows
            // of both files.
            Assert.IsType<UnionDataSet>(ds);
            Assert.Equal("1", ds.GetValue("east"));
            Assert.Equal("2", ds.GetValue("west"));
            UDDManager.Remove("a");
            UDDManager.Remove("b");
        }

        [Fact]
        public void ShortRowLoadsWithNullFields()
        {
            // The row "North,Oslo" lacks its Sales field but still loads, and City is read from
            // it.
            UDDManager.AddOrUpdate(FileDataSet.Create(FileDataSetHeader.CreateFromXml(WriteDataset(TempDir(), "short", "pnlShort",
                "Region,City,Sales\nNorth,Oslo\n"))));

            IUserDefinedDataSet ds = UDDManager.Get("pnlShort", null);

            Assert.True(ds.IsLoaded);
            Assert.Equal("oslo", ds.GetValue("north", "City"));
            UDDManager.Remove("short");
        }

        [Fact]
        public void HeaderWithoutColumnsLoadsAndKnowsNoColumn()
        {
            string xml = WriteDataset(TempDir(), "nocols", "pnlNoCols", "Region,City,Sales\nNorth,Oslo,10\n");
            // The regex strips the whole Columns element, which fits on one line, so the header
            // keeps no column list.
            File.WriteAllText(xml, Regex.Replace(File.ReadAllText(xml), "<Columns>.*</Columns>", ""));
            var header = FileDataSetHeader.CreateFromXml(xml);

            Assert.Null(header.GetColumn("City"));
            UDDManager.AddOrUpdate(FileDataSet.Create(header));
            // Lookup by key still returns 10 with no column list, while GetColumn above finds
            // nothing.
            Assert.Equal("10", UDDManager.Get("pnlNoCols", null).GetValue("north"));
            UDDManager.Remove("nocols");
        }

        [Fact]
        public void HeaderWithPanelsAndDimensionsNeedsBoth()
        {
            string xml = WriteDataset(TempDir(), "both", "pnlBoth", "Region,City,Sales\nNorth,Oslo,10\n");
            // A Dimensions element naming Region is added next to the panel, so lookups then need
            // both values to match.
            File.WriteAllText(xml, File.ReadAllText(xml).Replace("</DataSet>", "<Dimensions><D>Region</D></Dimensions></DataSet>"));
            UDDManager.AddOrUpdate(FileDataSet.Create(FileDataSetHeader.CreateFromXml(xml)));

            Assert.NotNull(UDDManager.Get("pnlBoth", "Region"));
            // The right dimension on another panel still finds nothing.
            Assert.Null(UDDManager.Get("otherPanel", "Region"));
            UDDManager.Remove("both");
        }

        [Fact]
        public void HeaderRejectsMultiCharacterDelimiter()
        {
            // The two-character delimiter ";;" is rejected when the header is parsed, so
            // CreateFromXml throws InvalidDataException.
            string xml = WriteDataset(TempDir(), "bad", "p", "R,C,S\n", ";;");
            Assert.Throws<InvalidDataException>(() => FileDataSetHeader.CreateFromXml(xml));
        }
    }
}
