/*
 * Supplies the shared sales question and the seeding and run helpers used by the other test
 * classes, and checks translation for each dialect. SalesQuestion builds a definition, data source
 * and query in memory, and Seed recreates the sales table with five fixed rows on any
 * DbConnection. RunOnSqlite executes the question's native SQL on an in-memory database, while
 * RunOnServer seeds over one connection and reads the pivot result through the provider. The
 * static constructor installs the SQLite binding and registers the SQLite database type before any
 * of these members is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases.MySQL;
using Prism.Libraries.QuestionComposition.Databases.PostgreSQL;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.Exceptions;
using Xunit;
using DataColumn = Prism.Libraries.QuestionComposition.Databases.DataColumn;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Job: translate a question to SQL per dialect; the SQLite, PostgreSQL and MySQL translations run
    // on their servers (build.sh starts PostgreSQL and MariaDB on loopback with user prism).
    public class TranslationTests
    {
        /// <summary>
        /// Widget rows only: East is 10 + 5 = 15 and West is 7, while North has no Widget rows and
        /// drops out.
        /// </summary>
        private static readonly string[] ExpectedRows = { "East=15", "West=7" };

        static TranslationTests()
        {
            // Sets the native SQLite binding before any connection is opened.
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
            // Register throws KeyAlreadyExistsException when the provider name is already
            // registered; the exception is swallowed so the existing registration stays in place.
            try { DatabaseManager.Register(DatabaseManager.PROVIDER_SQLITE, typeof(SQLiteDatabase)); }
            catch (KeyAlreadyExistsException) { }
        }

        // Amount summed by region, for the product Widget only.
        internal static Query SalesQuestion()
        {
            // The schema columns match the table that Seed creates, so the translated SQL runs
            // against the seeded rows.
            var schema = new TableSchema() { TableName = "sales" };
            schema.DataColumns.Add(new DataColumn("region", "region", SqlDbType.NVarChar, 40));
            schema.DataColumns.Add(new DataColumn("product", "product", SqlDbType.NVarChar, 40));
            schema.DataColumns.Add(new DataColumn("amount", "amount", SqlDbType.Int, 4));
            var def = new MetaDataDefinition("Sales", "sales", DatabaseManager.PROVIDER_SQLITE, "db", "sales", schema);
            def.CreateDimension("region", "Region", DimensionTypes.Standard).CreateLevel("region", "Region");
            def.CreateDimension("product", "Product", DimensionTypes.Standard).CreateLevel("product", "Product");
            def.CreateDimension("Measures", "Measures", DimensionTypes.Measure)
                .CreateLevel("Measures", "Measures", LevelTypes.Measures_Level).CreateMeasure("amount", "Amount", AggregationTypes.Sum);
            var connection = new UalConnection(DatabaseManager.PROVIDER_SQLITE, "data", "sales", null, null) { Session = new UalSession() };
            var source = new DataSource(connection, def);
            // Region and product are chosen by checking the first dimension's name, not by
            // assuming the dimension order.
            IDimension region = source.Dimensions[0].Name == "Region" ? source.Dimensions[0] : source.Dimensions[1];
            IDimension product = source.Dimensions[0].Name == "Region" ? source.Dimensions[1] : source.Dimensions[0];

            var question = new Query(source);
            var rows = new QuerySection();
            // Rows show every member of the region level, columns hold the single Amount measure,
            // and the scope limits the data to the product Widget.
            rows.Slicers.Add(DescendantsSlicer.Create(region.LastLevel));
            question.Rows.Add(rows);
            var measures = new MemberSlicer(source.MeasureDimensions[0], source.MeasureDimensions[0].LastLevel);
            measures.AddUAL((IMetadataElement)source.MeasureDimensions[0].LastLevel.Members[0]);
            var columns = new QuerySection();
            columns.Slicers.Add(measures);
            question.Columns.Add(columns);
            var widget = new MemberSlicer(product, product.LastLevel);
            widget.AddUAL((IMetadataElement)Member.CreateRegularMember(source, product, "Widget"));
            question.Scope.Add(widget);
            return question;
        }

        /// <summary>
        /// Uses a single command throughout. The table is dropped and recreated so each run starts
        /// from the same five rows, and the insert's parameters are created once and refilled for
        /// each row.
        /// </summary>
        internal static void Seed(DbConnection connection)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = "DROP TABLE IF EXISTS sales";
            command.ExecuteNonQuery();
            command.CommandText = "CREATE TABLE sales (region VARCHAR(40), product VARCHAR(40), amount INTEGER)";
            command.ExecuteNonQuery();
            command.CommandText = "INSERT INTO sales (region, product, amount) VALUES (@region, @product, @amount)";
            var values = new[] { "region", "product", "amount" };
            foreach (string name in values)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@" + name;
                command.Parameters.Add(parameter);
            }
            foreach (object[] row in new[] { new object[] { "East", "Widget", 10 }, new object[] { "East", "Widget", 5 },
                new object[] { "West", "Widget", 7 }, new object[] { "West", "Gadget", 100 }, new object[] { "North", "Gadget", 3 } })
            {
                // The parameters were added in the order region, product, amount, which matches
                // the positions in each row array.
                for (int i = 0; i < row.Length; i++)
                    command.Parameters[i].Value = row[i];
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Seeds over the driver connection and opens the provider, then formats each pivot row as
        /// region=value.
        /// </summary>
        internal static string[] RunOnServer(AnalyticDatabase database, DbConnection seedConnection, Query question)
        {
            // The seed connection is disposed once seeding is done; the query itself runs on the
            // provider's own connection.
            using (seedConnection)
            {
                seedConnection.Open();
                Seed(seedConnection);
            }
            database.OpenConnection();
            try
            {
                IDbReader reader = database.ExecutePivotReader(question);
                var rows = new List<string>();
                while (reader.Read())
                    rows.Add(reader.GetValue(0) + "=" + Convert.ToDecimal(reader.GetValue("__Value__")));
                return rows.ToArray();
            }
            finally
            {
                // Closes the provider connection even when reading fails.
                database.CloseConnection();
            }
        }

        // The question's SQL run on an in-memory SQLite database holding the sales rows.
        internal static string[] RunOnSqlite(Query question)
        {
            // An in-memory database lives only while this connection is open, so seeding and
            // querying must share it.
            using (var connection = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=:memory:"))
            {
                connection.Open();
                Seed(connection);
                DbCommand command = connection.CreateCommand();
                command.CommandText = question.GetNativeQueryString();
                var rows = new List<string>();
                using (DbDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        rows.Add(reader.GetValue(0) + "=" + reader.GetValue(1));
                return rows.ToArray();
            }
        }

        [Fact]
        public void SqliteTranslationRunsOnSqlite()
        {
            Assert.Equal(ExpectedRows, RunOnSqlite(SalesQuestion()));
        }

        [Fact]
        public void ExceptionKeepsTheRestOfItsInputOnSqlite()
        {
            // From holds East and West and Exception holds West, which leaves East; without the
            // scope East still sums to 10 + 5 = 15.
            Query question = SalesQuestion();
            question.Scope.Clear();
            IDimension region = question.Rows[0].Slicers[0].Dimensionality;
            var from = new MemberSlicer(region, region.LastLevel);
            from.AddUAL((IMetadataElement)Member.CreateRegularMember(question.DataSource, region, "East"));
            from.AddUAL((IMetadataElement)Member.CreateRegularMember(question.DataSource, region, "West"));
            var west = new MemberSlicer(region, region.LastLevel);
            west.AddUAL((IMetadataElement)Member.CreateRegularMember(question.DataSource, region, "West"));
            var except = new ExceptionSlicer();
            except.Parameters["From"].Assign(from);
            except.Parameters["Exception"].Assign(west);
            question.Rows[0].Slicers.Clear();
            question.Rows[0].Slicers.Add(except);
            Assert.Equal(new[] { "East=15" }, RunOnSqlite(question));
        }

        [Fact]
        public void SqlitePageSkipsTheOffsetRows()
        {
            Query question = SalesQuestion();
            // With this paging the first row, East, is skipped and one row, West, is returned.
            question.PagingInfo = new PagingInfo(1, 1);
            Assert.Equal(new[] { "West=7" }, RunOnSqlite(question));
        }

        [Fact]
        public void PostgreSqlTranslationRunsOnPostgreSql()
        {
            var database = new NpgsqlDatabase("localhost:5432", "prism_test", "prism", "prism", false, DatabaseManager.PROVIDER_POSTGRESQL);
            var seed = new Npgsql.NpgsqlConnection("Host=localhost;Port=5432;Database=prism_test;Username=prism;Password=prism");
            Assert.Equal(ExpectedRows, RunOnServer(database, seed, SalesQuestion()));
        }

        [Fact]
        public void MySqlTranslationRunsOnMariaDb()
        {
            var database = new MySQLDatabase("localhost", "prism_test", "prism", "prism");
            var seed = new MySqlConnector.MySqlConnection("Server=localhost;Database=prism_test;User ID=prism;Password=prism");
            Assert.Equal(ExpectedRows, RunOnServer(database, seed, SalesQuestion()));
        }

        [Fact]
        public void OtherDialectsGiveTheirSqlText()
        {
            Query question = SalesQuestion();
            var dialects = new AnalyticDatabase[]
            {
                new Databases.SqlServer.SqlServer8Database("h", "d", "u", "p"),
                new Databases.SqlServer2005.SqlServer9Database("h", "d", "u", "p"),
                new Databases.Oracle.OracleDatabase("h", "d", "u", "p"),
                new Databases.Access2007.Access2007Database("h", "d", "u", "p"),
                new Databases.Odbc.OdbcDatabase("DSN=d"),
                new Databases.Abacus.AbacusDatabase("h", "d", "u", "p"),
                new Databases.Hydra.HydraDatabase("d"),
                new Databases.SalesForce.SalesForceDatabase("h", "d", "u", "p", "t"),
                new Databases.QuickBooks.QuickBooksDatabase("h", "d", "u", "p", "3.0"),
            };
            foreach (AnalyticDatabase dialect in dialects)
            {
                // Each dialect only translates here, and its text must begin with SELECT, group
                // its rows and contain the quoted Widget literal.
                string sql = dialect.Translate(question);
                Assert.StartsWith("SELECT ", sql);
                Assert.Contains("GROUP BY", sql);
                Assert.Contains("Widget'", sql);
            }
            // A source queried through its own service has no SQL scripter.
            Assert.Throws<TranslationException>(() => new Databases.QuickBase.QuickBaseDatabase("e", "p", "t", "k").Translate(question));
        }

        [Fact]
        public void AbacusOrderedSelectCopyGivesTheSameSql()
        {
            // Builds a SELECT with no FROM clause, with one column and one descending ORDER BY
            // entry, each a calculated column named region. Clone must then reproduce the same SQL
            // text, including the order direction.
            var factory = Databases.Abacus.Translation.AbacusElementFactory.getMonetElementFactory();
            var select = (Databases.Abacus.Translation.Select)factory.CreateElement("Select");
            // A factory function, so that the column list and the order list each get their own
            // element instance.
            Func<Prism.Runtime.UAS.AbstractLanguage.IElement> region = () =>
            {
                var column = (Databases.Translation.Common.ICalculatedColumn)factory.CreateElement("CalculatedColumn");
                column.Value = factory.CreateElement("StaticStringElement");
                column.Name = "region";
                return column;
            };
            select.Columns.Add(region());
            select.NoFromClause = true;
            select.OrderBy.Add(region());
            select.OrderByDirections.Add(Databases.Translation.OrderByDirection.Desc);

            Assert.Equal(select.StringValue(), ((Databases.Abacus.Translation.Select)select.Clone()).StringValue());
        }
    }
}
