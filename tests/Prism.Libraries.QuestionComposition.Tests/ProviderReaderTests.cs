/*
 * Checks that provider tables come out as IDataReader rows. A two-row Table built by hand is read
 * through a command's reader, loaded into a DataTable, and fed to a reporting reader through a
 * subclass that returns the table in place of a fetched one. The last test checks the wrapped
 * error raised when the native engine cannot be opened.
 */
using System.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Hydra;
using Prism.Libraries.QuestionComposition.Databases.QuickBooks;
using Prism.Libraries.QuestionComposition.Databases.Zendesk;
using Xunit;
using DataColumn = Prism.Libraries.QuestionComposition.Databases.DataColumn;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Job: file and SaaS sources (Zendesk, QuickBooks) hand their rows out as data readers.
    public class ProviderReaderTests
    {
        /// <summary>
        /// Two columns and the rows Acme 10 and Bolt 20; this is the fixture for the reader tests.
        /// </summary>
        private static Table SalesTable()
        {
            var table = new Table();
            table.DataColumns.Add(new DataColumn("Customer", "Customer", SqlDbType.NVarChar, 100));
            table.DataColumns.Add(new DataColumn("Amount", "Amount", SqlDbType.Int, 0));
            table.DataRows.Add(new object[] { "Acme", 10 });
            table.DataRows.Add(new object[] { "Bolt", 20 });
            return table;
        }

        [Fact]
        public void ZendeskCommandReadsItsViewRows()
        {
            IDataReader reader = new ZendeskCommand(SalesTable()).ExecuteReader();
            Assert.IsType<ZendeskDataReader>(reader);
            Assert.True(reader.Read());
            Assert.Equal("Acme", reader.GetValue(0));
            Assert.True(reader.Read());
            // Values come back both by ordinal and by column name, and the third Read returns
            // false because only two rows exist.
            Assert.Equal(20, reader["Amount"]);
            Assert.False(reader.Read());
        }

        [Fact]
        public void TableLoadsIntoADataTable()
        {
            var loaded = new DataTable();
            // Loading through the IDataReader cast must bring over both columns and both rows with
            // their values.
            loaded.Load((IDataReader)SalesTable());
            Assert.Equal(2, loaded.Columns.Count);
            Assert.Equal(2, loaded.Rows.Count);
            Assert.Equal("Bolt", loaded.Rows[1]["Customer"]);
            Assert.Equal(20, loaded.Rows[1]["Amount"]);
        }

        private class OfflineQuickBooks : QuickBooksDatabase
        {
            /// <summary>
            /// GetRawTable is overridden to return the fixture, so the reader gets its rows
            /// whatever table name it asks for.
            /// </summary>
            public OfflineQuickBooks() : base("127.0.0.1", "Company", "u", "p", "3.0") { }
            public override Table GetRawTable(string tableName) { return SalesTable(); }
        }

        [Fact]
        public void QuickBooksReportKeepsRequestedColumnsInOrder()
        {
            var columns = new[] { new System.Data.DataColumn("Amount"), new System.Data.DataColumn("Customer"), new System.Data.DataColumn("Missing") };
            // The requested columns are in a different order from the table and include one it
            // lacks. Amount maps to ordinal 0 and Customer to 1, while Missing yields null rather
            // than an error.
            var reader = new QuickBooksDataReader(null, "Invoices", null, new TableSchema(), columns, new OfflineQuickBooks());

            Assert.True(reader.Read());
            Assert.Equal(10, reader.GetValue(0));
            Assert.Equal("Acme", reader.GetValue(1));
            Assert.Null(reader.GetValue(2));
            Assert.True(reader.Read());
            Assert.Equal("Bolt", reader.GetValue(1));
            Assert.False(reader.Read());
        }
    

        [Fact]
        public void HydraConnectionReportsTheEngineError()
        {
            // The native Hydra engine is not installed here: opening fails with its message inside.
            var ex = Assert.Throws<System.Exception>(() => new HydraConnection("warehouse").Open());
            // Assert.Throws requires exactly System.Exception here, not a subclass of it.
            Assert.Equal("Error Connecting to warehouse", ex.Message);
            Assert.False(string.IsNullOrEmpty(ex.InnerException.Message));
        }
    }
}
