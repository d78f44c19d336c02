/*
 * Checks that a cloud with one table of two columns is written by GetXml and rebuilt by
 * Cloud.Create, keeping its name, table, column order and build behavior.
 */
using System.Data;
using System.Linq;
using LanveRel.InformationSourceManager.Abacus.Model;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class CloudModelTests
    {
        // Job: cloud metadata model - tables and columns saved as the cloud XML and read back.
        [Fact]
        public void Cloud_TablesAndColumns_XmlRoundTrip()
        {
            var cloud = new Cloud { Name = "Sales" };
            var table = new Table(cloud, "Orders");
            table.Columns.Add(new Column(table, ColumnType.Base, "Amount", SqlDbType.Decimal));
            table.Columns.Add(new Column(table, ColumnType.Base, "Region", SqlDbType.NVarChar));
            cloud.Tables.Add(table);

            // the table's kind and build behavior are written by name
            var tableXml = cloud.GetXml().Descendants().First(e => e.Attribute("BuildBehavior") != null);
            // The table is left at its default build behavior, which is written as Sync.
            Assert.Equal("Sync", (string)tableXml.Attribute("BuildBehavior"));
            Assert.Equal("Base", (string)tableXml.Attribute("Type"));

            // The XML goes through its string form, so the copy is built from parsed text.
            Cloud copy = Cloud.Create(cloud.GetXml().ToString());
            Assert.Equal("Sales", copy.Name);
            Table orders = copy.Tables.Single();
            Assert.Equal("Orders", orders.Name);
            // Names compare as an ordered array, so the copy must keep the order the columns were
            // added in.
            Assert.Equal(new[] { "Amount", "Region" }, orders.Columns.Select(c => c.Name).ToArray());
            Assert.Equal(TableBuildBehavior.Sync, orders.BuildBehavior);
        }
    }
}
