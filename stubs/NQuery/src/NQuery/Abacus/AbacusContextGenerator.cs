// Stand-in for NQuery.Abacus (the product's NQuery extension): rewrites a logical SELECT to physical names.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prism.Runtime.Base.Tools;

namespace NQuery.Abacus
{
    /// <summary>
    /// Parses a SELECT (with joins, subqueries and UNIONs) against a DataContext, replaces the
    /// table and column names it resolves by "physical" names from the two converters, and lists
    /// the tables read. Clauses in ignoredParts (and subqueries inside them) are copied unchanged.
    /// </summary>
    public class AbacusContextGenerator
    {
        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "GROUP", "BY", "HAVING", "ORDER", "AS", "AND", "OR", "NOT", "JOIN", "INNER",
            "LEFT", "RIGHT", "OUTER", "FULL", "CROSS", "ON", "CASE", "WHEN", "THEN", "ELSE", "END", "IS", "NULL",
            "IN", "LIKE", "BETWEEN", "DISTINCT", "TOP", "ASC", "DESC", "UNION", "ALL", "EXISTS", "TRUE", "FALSE",
            "EXCEPT", "INTERSECT", "LIMIT", "OFFSET"
        };

        readonly DataContext _dataContext;
        readonly IStringManipulator _tableConverter;
        readonly IStringManipulator _columnConverter;

        public AbacusContextGenerator(Query query, IStringManipulator tableConverter, IStringManipulator columnConverter)
            : this(query.DataContext, tableConverter, columnConverter)
        {
        }

        public AbacusContextGenerator(DataContext dataContext, IStringManipulator tableConverter, IStringManipulator columnConverter)
        {
            _dataContext = dataContext;
            _tableConverter = tableConverter;
            _columnConverter = columnConverter;
        }

        sealed class Block
        {
            public Block Parent;
            public readonly List<TableRef> Tables = new List<TableRef>();
        }

        sealed class TableRef
        {
            public DataTable Table;     // null for a derived table (subquery in FROM)
            public string Alias;
        }

        sealed class Frame
        {
            public Block Block;
            public int Depth;
            public AbacusMetadata.SqlParts Clause;
            public bool ParentIgnored;
        }

        public AbacusMetadata Generate(string sql, AbacusMetadata.SqlParts ignoredParts = AbacusMetadata.SqlParts.None)
        {
            var tokens = SqlToken.Tokenize(sql ?? string.Empty);
            int n = tokens.Count;
            var blockOf = new Block[n];
            var ignored = new bool[n];
            var tableOf = new TableRef[n];   // set on table-name tokens in FROM
            var isAlias = new bool[n];
            var involved = new List<TableRef>();

            // Pass 1: split into query blocks and clauses, collect the FROM tables of each block.
            var frames = new Stack<Frame>();
            var cur = new Frame { Block = new Block() };
            SqlToken prev = null;
            TableRef expectAlias = null;
            for (int i = 0; i < n; i++)
            {
                var t = tokens[i];
                if (t.IsSignificant)
                {
                    if (expectAlias != null && t.Is("AS"))
                    {
                        // alias follows
                    }
                    else if (expectAlias != null && t.IsName && !IsKeyword(t))
                    {
                        expectAlias.Alias = t.Name;
                        isAlias[i] = true;
                        expectAlias = null;
                    }
                    else
                    {
                        expectAlias = null;
                        if (t.Text == "(")
                        {
                            if (NextSignificant(tokens, i) is SqlToken next && next.Is("SELECT"))
                            {
                                Mark(cur, i, blockOf, ignored, ignoredParts);
                                frames.Push(cur);
                                cur = new Frame { Block = new Block { Parent = cur.Block }, ParentIgnored = ignored[i] };
                                prev = t;
                                continue;
                            }
                            cur.Depth++;
                        }
                        else if (t.Text == ")")
                        {
                            if (cur.Depth == 0 && frames.Count > 0)
                            {
                                cur = frames.Pop();
                                if (cur.Depth == 0 && cur.Clause == AbacusMetadata.SqlParts.FromClause)
                                {
                                    expectAlias = new TableRef();
                                    cur.Block.Tables.Add(expectAlias);
                                }
                            }
                            else if (cur.Depth == 0)
                            {
                                throw new CompilationException("Unbalanced ')' in query.");
                            }
                            else
                            {
                                cur.Depth--;
                            }
                        }
                        else if (cur.Depth == 0 && t.Kind == SqlTokenKind.Word)
                        {
                            if (t.Is("SELECT"))
                            {
                                // A second SELECT at the same level (after UNION) is a new block.
                                if (cur.Clause != AbacusMetadata.SqlParts.None)
                                {
                                    cur.Block = new Block { Parent = cur.Block.Parent };
                                }
                                cur.Clause = AbacusMetadata.SqlParts.SelectClause;
                            }
                            else if (t.Is("FROM")) cur.Clause = AbacusMetadata.SqlParts.FromClause;
                            else if (t.Is("WHERE")) cur.Clause = AbacusMetadata.SqlParts.WhereClause;
                            else if (t.Is("GROUP")) cur.Clause = AbacusMetadata.SqlParts.GroupByClause;
                            else if (t.Is("HAVING")) cur.Clause = AbacusMetadata.SqlParts.HavingClause;
                            else if (t.Is("ORDER")) cur.Clause = AbacusMetadata.SqlParts.OrderByClause;
                        }

                        if (t.IsName && !IsKeyword(t) && cur.Depth == 0 && cur.Clause == AbacusMetadata.SqlParts.FromClause &&
                            prev != null && (prev.Is("FROM") || prev.Is("JOIN") || prev.Text == ","))
                        {
                            var table = _dataContext == null ? null : _dataContext.GetTable(t.Name);
                            if (table == null)
                            {
                                throw new CompilationException(string.Format("Table '{0}' does not exist.", t.Name));
                            }
                            var tableRef = new TableRef { Table = table };
                            cur.Block.Tables.Add(tableRef);
                            involved.Add(tableRef);
                            tableOf[i] = tableRef;
                            expectAlias = tableRef;
                        }
                    }
                    prev = t;
                }
                Mark(cur, i, blockOf, ignored, ignoredParts);
            }
            if (frames.Count > 0)
            {
                throw new CompilationException("Missing ')' in query.");
            }

            // Pass 2: replace the names that resolve, now that every block knows its tables.
            var output = new StringBuilder();
            for (int i = 0; i < n; i++)
            {
                var t = tokens[i];
                string text = t.Text;
                if (!ignored[i] && t.IsName && !isAlias[i] && !IsKeyword(t))
                {
                    if (tableOf[i] != null)
                    {
                        text = Quote(_tableConverter.Manipulate(tableOf[i].Table.TableName));
                    }
                    else
                    {
                        text = Resolve(tokens, i, blockOf[i]) ?? text;
                    }
                }
                output.Append(text);
            }

            var tables = involved
                .GroupBy(r => r.Table.TableName, StringComparer.OrdinalIgnoreCase)
                .Select(g => new KeyValuePair<string, string>(g.First().Table.TableName, _tableConverter.Manipulate(g.First().Table.TableName)))
                .ToList();
            return new AbacusMetadata(output.ToString(), tables);
        }

        /// <summary>
        /// The physical text of a name outside FROM: a qualifier naming a table, or a column of a
        /// table in scope; null to leave it as written (aliases, functions, unknown names).
        /// </summary>
        string Resolve(List<SqlToken> tokens, int i, Block block)
        {
            var t = tokens[i];
            var next = NextSignificant(tokens, i);
            int p = PreviousSignificantIndex(tokens, i);
            var previous = p < 0 ? null : tokens[p];
            if (t.Kind == SqlTokenKind.Word && next != null && next.Text == "(") return null;
            if (previous != null && previous.Is("AS")) return null;

            if (next != null && next.Text == ".")
            {
                var qualified = FindByQualifier(t.Name, block);
                return qualified != null && qualified.Alias == null && qualified.Table != null
                    ? Quote(_tableConverter.Manipulate(qualified.Table.TableName))
                    : null;
            }

            if (previous != null && previous.Text == ".")
            {
                int q = PreviousSignificantIndex(tokens, p);
                var owner = q < 0 || !tokens[q].IsName ? null : FindByQualifier(tokens[q].Name, block);
                return owner == null ? null : ColumnName(owner.Table, t.Name);
            }

            for (var b = block; b != null; b = b.Parent)
            {
                foreach (var r in b.Tables)
                {
                    var name = ColumnName(r.Table, t.Name);
                    if (name != null) return name;
                }
            }
            return null;
        }

        string ColumnName(DataTable table, string name)
        {
            if (table == null || !table.Columns.Contains(name)) return null;
            return Quote(_columnConverter.Manipulate(table.Columns[name].ColumnName));
        }

        static TableRef FindByQualifier(string name, Block block)
        {
            for (var b = block; b != null; b = b.Parent)
            {
                var r = b.Tables.FirstOrDefault(x => string.Equals(x.Alias, name, StringComparison.OrdinalIgnoreCase))
                        ?? b.Tables.FirstOrDefault(x => x.Alias == null && x.Table != null &&
                                                        string.Equals(x.Table.TableName, name, StringComparison.OrdinalIgnoreCase));
                if (r != null) return r;
            }
            return null;
        }

        static void Mark(Frame frame, int i, Block[] blockOf, bool[] ignored, AbacusMetadata.SqlParts ignoredParts)
        {
            blockOf[i] = frame.Block;
            ignored[i] = frame.ParentIgnored ||
                         (frame.Clause != AbacusMetadata.SqlParts.None && (frame.Clause & ignoredParts) == frame.Clause);
        }

        static bool IsKeyword(SqlToken t)
        {
            return t.Kind == SqlTokenKind.Word && Keywords.Contains(t.Text);
        }

        static SqlToken NextSignificant(List<SqlToken> tokens, int i)
        {
            for (int j = i + 1; j < tokens.Count; j++)
                if (tokens[j].IsSignificant) return tokens[j];
            return null;
        }

        static int PreviousSignificantIndex(List<SqlToken> tokens, int i)
        {
            for (int j = i - 1; j >= 0; j--)
                if (tokens[j].IsSignificant) return j;
            return -1;
        }

        static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
