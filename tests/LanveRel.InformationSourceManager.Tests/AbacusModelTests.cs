/*
 * Tests two parts of the cube model. Adding a text column to a table gives the cloud a dimension
 * table for that column, and the column's default drop plan then drops that table. A build log fed
 * a failing entry reports it among its failures.
 */
using System.Data;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Execution;
using LanveRel.InformationSourceManager.Abacus.Model;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class AbacusModelTests
    {
        // Job: cube editing - dropping a text column plans the drop of its dimension table.
        [Fact]
        public void DropColumn_DropsItsDimensionTable()
        {
            var cloud = new Cloud { Name = "Sales" };
            var table = new Table(cloud, "Orders");
            cloud.Tables.Add(table);
            var region = new Column(table, ColumnType.Base, "Region", SqlDbType.NVarChar);
            table.Columns.Add(region);
            // The cloud's dimension tables are looked up by column; adding an NVarChar base column
            // is enough here for one to exist.
            DimensionTable dimTable = cloud.DimensionTables[region];
            Assert.NotNull(dimTable);

            // Single with the cast checks that the default plan holds exactly one item and that it
            // is a dimension-table drop.
            var drop = (DropDimensionTableExecutionItem)DropColumnExecutionItem.CreateDefault(region).Items.Single();
            Assert.Equal(dimTable.Name, drop.DimensionTableName);
        }

        // Job: build log - a build whose first log is a failure reports that failure.
        [Fact]
        public void BuildLog_FirstEntryFailed_HasFailures()
        {
            var entries = new PublishSessionLogEntriesIterator(new Cloud { Name = "Sales" });
            entries.AddEntry(new PublishSessionLogEntry(
                XElement.Parse("<Log State=\"Failure\"><Title>Connecting</Title><Level>2</Level><ID>1</ID></Log>"), 1));

            // The Failure state in the log XML alone makes HasFailures true, and the entry's Title
            // is read from its Title element.
            Assert.True(entries.HasFailures);
            Assert.Equal("Connecting", entries.FailedEntries.Cast<PublishSessionLogEntry>().Single().Title);
        }
    }
}
