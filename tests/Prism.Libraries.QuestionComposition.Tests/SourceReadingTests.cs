/*
 * Covers three areas. A tokenizer subclass splits log-style lines by delimiter definitions, with
 * child tokens inside a comment group and the empty and null input cases. The relationship model
 * links data sources through a shared source and finds join paths through an intermediate one. The
 * Excel2007Database source reports errors both when a file exists but cannot be read as a workbook
 * and when the file is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Xunit;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Job: file and SaaS sources (log lines are split by the CSV tokenizer, as the CloudFront and
    // ZohoCRM readers do), the Excel 2007 source (Excel driven through COM automation) and the
    // data-source model (joins between sources).
    public class SourceReadingTests
    {
        /// <summary>
        /// Declares quoted and bracketed strings, a parenthesised comment and a space separator;
        /// Split exposes the protected GetTokens to the test.
        /// </summary>
        private sealed class LogLineTokenizer : Tokenizer
        {
            protected override List<CSVTokenDef> GetTokenDefinitions()
            {
                return new List<CSVTokenDef>
                {
                    new CSVTokenDef("\"", "\"", CSVTokenDefType.String),
                    new CSVTokenDef("[", "]", CSVTokenDefType.String),
                    new CSVTokenDef("(", ")", CSVTokenDefType.Comment),
                    new CSVTokenDef(' ', CSVTokenDefType.Separator),
                };
            }

            public List<CSVTokenInfo> Split(string line)
            {
                return GetTokens(line);
            }
        }

        [Fact]
        public void LogLineIsSplitIntoFields()
        {
            // Spaces inside quotes, brackets and parentheses do not split, so the line gives four
            // tokens with their delimiters stripped. The comment token's content is split again
            // into the child tokens x and y.
            var tokens = new LogLineTokenizer().Split("2024-01-02 \"GET /a b\" [10/Oct/2024 13:55] (x y)");

            Assert.Equal(new[] { "2024-01-02", "GET /a b", "10/Oct/2024 13:55", "x y" }, tokens.Select(t => t.Value).ToArray());
            Assert.Equal(new[] { "x", "y" }, tokens[3].ChildTokens.Select(t => t.Value).ToArray());
            // Empty input gives no tokens, while null input throws.
            Assert.Empty(new LogLineTokenizer().Split(string.Empty));
            Assert.Throws<ArgumentNullException>(() => new LogLineTokenizer().Split(null));
        }

        [Fact]
        public void RelationshipLinksTwoSources()
        {
            // GetColumns returns a list that can be added to, and the later assertion shows that
            // the added CustomerId is kept on the Orders side.
            var orders = new DataSourceRelationship("Orders", "Customers");
            orders.GetColumns("Orders").Add("CustomerId");
            var regions = new DataSourceRelationship("Regions", "Customers");

            string other;
            // TryGet with one end gives the other end; for a source outside the relationship it
            // returns false and sets the out value to null.
            Assert.True(orders.TryGet("Customers", out other));
            Assert.Equal("Orders", other);
            Assert.False(orders.TryGet("Products", out other));
            Assert.Null(other);
            // Both relationships contain Customers, so that is their common source; a source
            // outside the relationship gets an empty column list.
            Assert.Equal("Customers", orders.GetCommonDataSource(regions));
            Assert.Equal(new[] { "CustomerId" }, orders.GetColumns("Orders"));
            Assert.Empty(orders.GetColumns("Products"));
        }

        [Fact]
        public void RelationshipPathRunsThroughAnIntermediateSource()
        {
            var relationships = new DataSourceRelationshipCollection();
            var ordersCustomers = new DataSourceRelationship("Orders", "Customers");
            var customersRegions = new DataSourceRelationship("Customers", "Regions");
            relationships.Add(ordersCustomers);
            relationships.Add(customersRegions);

            // No single relationship links Orders and Regions, so the path runs through Customers
            // as two links, ordered from the start source.
            DataSourceRelationshipCollection path = relationships.GetPath("Orders", "Regions");

            Assert.Equal(2, path.Count);
            Assert.Same(ordersCustomers, path[0]);
            Assert.Same(customersRegions, path[1]);
        }
    
        [Fact]
        public void Excel2007SourceReportsMissingExcelAsAConnectionError()
        {
            // GetTempFileName creates an empty file, so the file exists but holds no workbook.
            string file = Path.GetTempFileName();
            try
            {
                var source = new Excel2007Database(file, null);
                // Opening only checks the file; Excel is started when the workbook is first read.
                source.OpenConnection();
                // The failure comes when the tables are read, and the underlying error is kept as
                // the inner exception.
                var error = Assert.Throws<DatabaseException>(() => source.GetAllTables(true, false));
                Assert.NotNull(error.InnerException);
                source.CloseConnection();

                // A path that does not exist already fails at OpenConnection, with a different
                // exception type.
                Assert.Throws<MissingDatabaseException>(() => new Excel2007Database(file + ".missing", null).OpenConnection());
            }
            finally
            {
                // Removes the temporary file whether or not the assertions pass.
                File.Delete(file);
            }
        }
    }
}
