/*
 * Builds on TranslationTests.SalesQuestion. The Widget scope is cleared, and the region
 * descendants slicer is replaced by a top-ranking or bottom-percentile slicer that takes it as
 * input and ranks by the Amount measure. The question then runs through the shared SQLite and
 * server helpers.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases.MySQL;
using Prism.Libraries.QuestionComposition.Databases.PostgreSQL;
using Xunit;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Job: the top-N question (the filter view's top ranking) - the regions with the 2 largest sums
    // of Amount over all products - translated and run on SQLite, PostgreSQL and MariaDB.
    public class TopRankingTranslationTests
    {
        /// <summary>
        /// With no product filter the sums are West 7 + 100 = 107, East 10 + 5 = 15 and North 3, so
        /// the top two are East and West, expected in this order.
        /// </summary>
        private static readonly string[] TopTwo = { "East=15", "West=107" };

        private static Query TopTwoQuestion()
        {
            Query question = TranslationTests.SalesQuestion();
            // Clearing the Widget scope is what raises West from 7 to 107 and brings North into
            // the result.
            question.Scope.Clear();
            ISlicer regions = question.Rows[0].Slicers[0];
            IMember amount = (IMember)question.DataSource.MeasureDimensions[0].LastLevel.Members[0];
            var top = new TopRankingSlicer();
            // The existing region slicer becomes the ranking's input, and the ranking slicer that
            // wraps it then takes its place in the rows section.
            top.InputParameter.Assign(regions);
            top.Parameters["Maximum Records To Return"].Assign((StaticNumber)2);
            top.Parameters["By"].Assign(new MeasuredValue(amount));
            question.Rows[0].Slicers.Clear();
            question.Rows[0].Slicers.Add(top);
            return question;
        }

        [Fact]
        public void TopTwoOnSqlite()
        {
            Assert.Equal(TopTwo, TranslationTests.RunOnSqlite(TopTwoQuestion()));
        }

        [Fact]
        public void BottomTwentyPercentOnSqlite()
        {
            Query question = TranslationTests.SalesQuestion();
            question.Scope.Clear();
            IMember amount = (IMember)question.DataSource.MeasureDimensions[0].LastLevel.Members[0];
            var bottom = new BottomPercentileSlicer();
            bottom.InputParameter.Assign(question.Rows[0].Slicers[0]);
            bottom.Parameters["Percentile"].Assign((StaticNumber)20);
            bottom.Parameters["By"].Assign(new MeasuredValue(amount));
            question.Rows[0].Slicers.Clear();
            question.Rows[0].Slicers.Add(bottom);
            // Sums are North 3, East 15 and West 107 of 125; the two smallest make up 14.4%.
            Assert.Equal(new[] { "East=15", "North=3" }, TranslationTests.RunOnSqlite(question));
        }

        [Fact]
        public void TopTwoOnPostgreSql()
        {
            // The question runs through the provider under test, while seeding uses a separate
            // driver connection to the same database.
            var database = new NpgsqlDatabase("localhost:5432", "prism_test", "prism", "prism", false, UalClient.DatabaseManager.PROVIDER_POSTGRESQL);
            var seed = new Npgsql.NpgsqlConnection("Host=localhost;Port=5432;Database=prism_test;Username=prism;Password=prism");
            Assert.Equal(TopTwo, TranslationTests.RunOnServer(database, seed, TopTwoQuestion()));
        }

        [Fact]
        public void TopTwoOnMariaDb()
        {
            var database = new MySQLDatabase("localhost", "prism_test", "prism", "prism");
            var seed = new MySqlConnector.MySqlConnection("Server=localhost;Database=prism_test;User ID=prism;Password=prism");
            Assert.Equal(TopTwo, TranslationTests.RunOnServer(database, seed, TopTwoQuestion()));
        }
    }
}
