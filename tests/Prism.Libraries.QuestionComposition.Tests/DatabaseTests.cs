/*
 * Tests the provider registry in `DatabaseManager` and behaviour of individual databases. These
 * cover the disconnected-query error, loopback server names, text formatting of dates, column
 * replacement in a schema and row XML round trips. They also cover SQL generation under a comma
 * culture and password hiding. Registrations are kept in static state across tests, so each test
 * registers its own provider name. The MySQL test needs a reachable server on localhost with the
 * `prism_test` database, and the SQLite test works on a throwaway file.
 */
using System;
using System.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases.MySQL;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.Exceptions;
using Xunit;
using DataColumn = Prism.Libraries.QuestionComposition.Databases.DataColumn;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Job: register and resolve database providers; run queries on a source.
    public class DatabaseTests
    {
        [Fact]
        public void RegisteredProviderResolvesToItsDatabase()
        {
            // A name unused by other tests is chosen because a repeated registration throws.
            DatabaseManager.Register("TestSqlServerA", typeof(SqlServer8Database));
            var cp = new DatabaseConnectionProperties("TestSqlServerA", "127.0.0.1", "Sales", "u", "p", null);

            Assert.Equal(typeof(SqlServer8Database), DatabaseManager.GetDatabaseType(cp));
            // The instance is created from the connection properties and takes its database name
            // from them.
            var db = DatabaseManager.GetDatabase(cp);
            Assert.IsType<SqlServer8Database>(db);
            Assert.Equal("Sales", db.DatabaseName);
        }

        [Fact]
        public void RegistrationErrors()
        {
            DatabaseManager.Register("TestSqlServerB", typeof(SqlServer8Database));
            // Names are case-insensitive, so this is a second registration of the same provider.
            Assert.Throws<KeyAlreadyExistsException>(() => DatabaseManager.Register("testsqlserverb", typeof(SqlServer8Database)));
            // A type that is not a database is refused at registration.
            Assert.Throws<TypeErrorException>(() => DatabaseManager.Register("TestNotADatabase", typeof(string)));
            // Resolving a provider name that was never registered throws `ArgumentException`.
            Assert.Throws<ArgumentException>(() => DatabaseManager.GetDatabaseType(
                new DatabaseConnectionProperties("TestUnknownProvider", "127.0.0.1", "x", "u", "p", null)));
        }

        [Fact]
        public void QueryOnDisconnectedDatabaseFails()
        {
            var db = new SqlServer8Database("127.0.0.1", "Sales", "u", "p");
            Assert.False(db.IsConnected);
            // `OpenConnection` was never called, so the query fails with the disconnected-database
            // exception.
            Assert.Throws<DisconnectedDatabaseException>(() => db.Query(new SqlQuery("SELECT 1"), null));
        }

        [Fact]
        public void LocalAbacusServerWithPortUsesTheLoopbackAddress()
        {
            // The machine's own name with port 810 is expected to resolve to the loopback address.
            var db = new Databases.Abacus.AbacusDatabase(Environment.MachineName + ":810", "Sales", "u", "p");
            Assert.Equal("127.0.0.1", db.ServerName);
        }

        [Fact]
        public void DateReadAsTextKeepsItsMinutes()
        {
            var source = new DataTable();
            source.Columns.Add("sold", typeof(DateTime));
            source.Rows.Add(new DateTime(2024, 3, 5, 14, 7, 9));
            var target = new[] { new System.Data.DataColumn("sold", typeof(string)) };
            // The source column is a `DateTime`, but the target column is a string, so the reader
            // converts the value to text.
            IDataReader reader = new DatabaseReader(null, source.CreateDataReader(), System.Globalization.CultureInfo.InvariantCulture, target);
            Assert.True(reader.Read());
            // The format keeps the minutes 07 apart from the month 03 and shows seconds with three
            // decimal places.
            Assert.Equal("2024-03-05 14:07:09.000", reader.GetString(0));
        }

        [Fact]
        public void ColumnSetAtAnIndexTakesTheOldKeysPlace()
        {
            var columns = new TableSchema() { TableName = "sales" }.DataColumns;
            columns.Add(new DataColumn("sold", "sold", SqlDbType.SmallDateTime, 4));
            columns.Add(new DataColumn("product", "product", SqlDbType.NVarChar, 40));

            // Replacing index 0 drops the "sold" key and gives its index to "region". "product"
            // keeps index 1.
            columns[0] = new DataColumn("region", "region", SqlDbType.NVarChar, 40);

            Assert.Equal(0, columns.IndexOf("region"));
            Assert.False(columns.Contains("sold"));
            Assert.Equal(1, columns.IndexOf("product"));
        }

        [Fact]
        public void SmallDateTimeRowReadsBack()
        {
            var schema = new TableSchema() { TableName = "sales" };
            schema.DataColumns.Add(new DataColumn("sold", "sold", SqlDbType.SmallDateTime, 4));
            // Seconds are zero because smalldatetime holds values to the minute.
            var sold = new DateTime(2024, 3, 5, 14, 7, 0);
            string xml = new Databases.Serialization.DataRowWriter().Write(new Databases.DataRow(new object[] { sold }));
            // The reader needs the column schema to turn the XML back into typed values.
            var row = (IDataRow)new Databases.Serialization.DataRowReader((IDataColumnContainer)schema.DataColumns).Read(xml);
            Assert.Equal(sold, row[0]);
        }

        [Fact]
        public void InsertKeepsDecimalPointsUnderACommaCulture()
        {
            var schema = new TableSchema() { TableName = "prices" };
            schema.DataColumns.Add(new DataColumn("product", "product", SqlDbType.NVarChar, 40));
            schema.DataColumns.Add(new DataColumn("price", "price", SqlDbType.Float, 8));
            schema.DataColumns.Add(new DataColumn("tax", "tax", SqlDbType.Decimal, 9));
            var row = new Databases.DataRow(new object[] { "Widget", 2.5, 1.25m });
            var db = new Databases.PostgreSQL.NpgsqlDatabase("localhost:5432", "prism_test", "prism", "prism", false, DatabaseManager.PROVIDER_POSTGRESQL);
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma, yet the script must still use points (2.5 and
            // 1.25).
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("INSERT INTO [prices] VALUES ('Widget', 2.5, 1.25)", db.GetSqlScripter().GenerateScript("prices", schema, row));
            }
            finally
            {
                // The thread's culture is restored even when the assertion fails, so later tests
                // on the thread keep their culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PublicInfoHidesALowercasePassword()
        {
            var cp = new ConnectionStringConnectionProperties("TestOdbc", "Server=db1;password=secret", "t", null);
            // The password key is lowercase, yet its value must still be hidden from the public
            // info.
            Assert.DoesNotContain("secret", cp.GetConnectionPublicInfo());
        }

        [Fact]
        public void MySqlTableIsReadAndUpdatedToNull()
        {
            using (var seed = new MySqlConnector.MySqlConnection("Server=localhost;Database=prism_test;User ID=prism;Password=prism"))
            {
                seed.Open();
                // The table is reseeded before each run, so the row counts below hold on every
                // run.
                TranslationTests.Seed(seed);
            }
            var db = new MySQLDatabase("localhost", "prism_test", "prism", "prism");
            db.OpenConnection();
            try
            {
                // Column "product" is set to null in the rows whose region is "North".
                db.UpdateRows("sales", "product", null, "region", "North");
                ITable table = db.GetRawTable("sales");
                int rows = 0, nulls = 0;
                while (table.DataRows.MoveNext())
                {
                    rows++;
                    // A null counts whether the reader gives a null reference or `DBNull.Value`.
                    if (table.DataRows.CurrentRow[1] == null || table.DataRows.CurrentRow[1] == DBNull.Value)
                        nulls++;
                }
                // After the update all five rows are still present, and exactly one has a null in
                // column 1.
                Assert.Equal(5, rows);
                Assert.Equal(1, nulls);
            }
            finally
            {
                // The connection is closed even when an assertion fails.
                db.CloseConnection();
            }
        }

        [Fact]
        public void SqliteTableTakesADefaultIndex()
        {
            // A GUID file name in the temp folder keeps runs apart. The file is deleted after the
            // connection is closed.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".db");
            var db = new SQLiteDatabase(file, "s", "d", null, null);
            db.OpenConnection();
            try
            {
                var table = new Table("sales");
                table.DataColumns.Add(new DataColumn("region", "region", SqlDbType.NVarChar, 40));
                table.DataRows.Add(new object[] { "East" });
                // An index made with the short constructor is flagged clustered.
                var index = new TableIndex("IX_sales_region", "sales");
                index.Columns.Add(table.DataColumns["region"]);
                table.Indexes.Add(index);
                // The table is created with its single row and its index, and `TableExists`
                // confirms the creation.
                db.AppendTable(table);
                Assert.True(db.TableExists("sales"));
            }
            finally
            {
                db.CloseConnection();
                System.IO.File.Delete(file);
            }
        }
    }
}
