/*
 * Tests SqlToolset, which turns NQuery SQL written against a set of DataTables into physical SQL
 * with renamed tables and columns, and orders tables by the table expressions they depend on. The
 * Table helper builds the inputs, with an optional table expression stored in the table's extended
 * properties. The Toolset helper wraps them in a toolset with "t_" and "c_" prefix converters
 * pushed, so every rename can be seen in the expected strings. Each test builds its own toolset,
 * so no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Abacus.SQL;
using NQuery;
using Prism.Runtime.Base.Tools;
using Xunit;

namespace Abacus.Tests
{
    /// <summary>
    /// Used as a physical name converter: it prepends a fixed text, so "Orders" becomes "t_Orders"
    /// under the table converter.
    /// </summary>
    class Prefix : IStringManipulator
    {
        readonly string _prefix;
        public Prefix(string prefix) { _prefix = prefix; }
        public string Manipulate(string text) { return _prefix + text; }
    }

    public class SqlToolsetTests
    {
        /// <summary>
        /// Columns.Add(string) gives string columns. The expression is stored only when it is
        /// non-null, so a null expression makes a base table with no dependencies.
        /// </summary>
        static DataTable Table(string name, string expression, params string[] columns)
        {
            var table = new DataTable(name);
            foreach (var c in columns) table.Columns.Add(c);
            if (expression != null) table.ExtendedProperties[SqlToolset.ExtendedProperty_TableExpression] = expression;
            return table;
        }

        static SqlToolset Toolset(params DataTable[] tables)
        {
            var toolset = new SqlToolset(tables, new Version(2, 0));
            // The table converter renames FROM and JOIN tables and the column converter renames
            // column identifiers; aliases such as o and c are left as written.
            toolset.PushTablePhysicalNameConverter(new Prefix("t_"));
            toolset.PushColumnPhysicalNameConverter(new Prefix("c_"));
            return toolset;
        }

        [Fact]
        public void GetPhysicalSql_RenamesTablesAndColumns_AndListsDependencies()
        {
            var toolset = Toolset(Table("Orders", null, "Amount", "Customer Id"), Table("Customers", null, "Id", "Name"));
            IEnumerable<KeyValuePair<string, string>> deps;
            // Bracketed and bare names both come out double-quoted and prefixed, while the literal
            // 'A%' stays as written.
            var sql = toolset.GetPhysicalSql(
                "SELECT o.[Amount], c.Name FROM [Orders] o JOIN Customers c ON o.[Customer Id] = c.Id WHERE [Amount] > 5 AND Name LIKE 'A%'", out deps);
            Assert.Equal("SELECT o.\"c_Amount\", c.\"c_Name\" FROM \"t_Orders\" o JOIN \"t_Customers\" c ON o.\"c_Customer Id\" = c.\"c_Id\" WHERE \"c_Amount\" > 5 AND \"c_Name\" LIKE 'A%'", sql);
            // Dependencies come in the order the tables appear and pair each logical name with its
            // physical name, e.g. Orders with t_Orders.
            Assert.Equal(new[] { "Orders", "Customers" }, deps.Select(d => d.Key));
            Assert.Equal("t_Orders", deps.First().Value);

            // Ignored clauses are copied unchanged.
            Assert.Equal("SELECT \"c_Amount\" FROM \"t_Orders\" WHERE [Amount] > 5",
                toolset.GetPhysicalSql("SELECT [Amount] FROM [Orders] WHERE [Amount] > 5", SqlToolset.SqlParts.WHERE));
        }

        [Fact]
        public void GetPhysicalSql_ColumnExpression_AndConverterStack()
        {
            var toolset = Toolset(Table("Orders", null, "Amount"), Table("Rates", null, "Rate"));
            // The column-expression overload takes the owning table, "Orders", so the bare
            // [Amount] resolves there, and the subquery's [Rates] is still renamed to t_Rates.
            Assert.Equal("\"c_Amount\" * (SELECT MAX(\"c_Rate\") FROM \"t_Rates\")",
                toolset.GetPhysicalSql("[Amount] * (SELECT MAX([Rate]) FROM [Rates])", "Orders"));

            // Resetting the column converter and popping the only pushed table converter both
            // leave the default StringTools.GetPhysicalName naming, as the next two asserts
            // expect.
            toolset.ResetColumnPhysicalNameConverter();
            toolset.PopTablePhysicalNameConverter();
            Assert.Equal("\"" + StringTools.GetPhysicalName("Amount") + "\"", toolset.GetPhysicalSql("[Amount]", "Orders"));
            Assert.Equal("SELECT 1 FROM \"" + StringTools.GetPhysicalName("Orders") + "\"", toolset.GetPhysicalSql("SELECT 1 FROM Orders"));
        }

        [Fact]
        public void UnknownTables_AreErrors()
        {
            var orders = Table("Orders", null, "Amount");
            var toolset = Toolset(orders);
            // An unknown table fails NQuery compilation, while asking for dependencies against an
            // empty table list fails with InvalidOperationException instead.
            Assert.Throws<CompilationException>(() => toolset.GetPhysicalSql("SELECT 1 FROM [Missing]"));
            Assert.Throws<InvalidOperationException>(() => toolset.GetDependencyTables("SELECT 1 FROM Orders", new DataTable[0]));
        }

        [Fact]
        public void SortTables_OrdersByDependency()
        {
            var a = Table("A", null, "x");
            var b = Table("B", "SELECT [x] FROM [A]", "x");
            var c = Table("C", "SELECT B.x FROM [B] JOIN [A] ON A.x = B.x", "x");
            var tables = new List<DataTable> { c, b, a };
            var toolset = new SqlToolset(tables, null);
            // For a column expression on C, the result is C itself and not the tables that C's own
            // expression reads.
            Assert.Equal(new[] { c }, toolset.GetColumnExpressionDependencyTables("[x]", "C", tables));

            var result = new List<DataTable>();
            var cycle = new List<DataTable>();
            // From the input order c, b, a, dependencies are put first: A has no expression, B
            // reads A, and C reads both.
            Assert.True(toolset.SortTables(tables, result, cycle));
            Assert.Equal(new[] { a, b, c }, result);
            Assert.Empty(cycle);
        }

        [Fact]
        public void SortTables_ReportsCycle()
        {
            var b = Table("B", "SELECT [x] FROM [C]", "x");
            var c = Table("C", "SELECT [x] FROM [B]", "x");
            var tables = new List<DataTable> { b, c };
            var result = new List<DataTable>();
            var cycle = new List<DataTable>();
            // With a cycle SortTables returns false, yet both tables still reach the result list.
            // The cycle list's order is not fixed, so the test sorts it by name.
            Assert.False(new SqlToolset(tables, null).SortTables(tables, result, cycle));
            Assert.Equal(2, result.Count);
            Assert.Equal(new[] { b, c }, cycle.OrderBy(t => t.TableName));
        }
    }
}
