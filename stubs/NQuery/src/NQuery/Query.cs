// Stand-in for NQuery (SQL parser/evaluator library): Query.ExecuteSchemaDataTable - the result
// schema (columns and types, no rows) of a SELECT over the DataTables of a DataContext.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NQuery.Abacus;

namespace NQuery
{
    public class Query
    {
        public Query(string text, DataContext dataContext)
            : this(text, dataContext, null)
        {
        }

        public Query(string text, DataContext dataContext, AbacusMetadata metadata)
        {
            Text = text;
            DataContext = dataContext;
            AbacusMetadata = metadata;
        }

        public string Text { get; set; }

        public DataContext DataContext { get; private set; }

        public AbacusMetadata AbacusMetadata { get; private set; }

        /// <summary>
        /// The columns the SELECT returns, in order: * and t.* expand to the tables' columns, a
        /// column reference keeps its column's type, other expressions get the type they compute.
        /// For a UNION the first SELECT decides. Unknown tables and columns throw.
        /// </summary>
        public DataTable ExecuteSchemaDataTable()
        {
            // Unlike NQuery, which parses and binds the whole query, this stub only scans
            // significant tokens for keywords, parentheses and top-level commas, and never parses
            // WHERE, GROUP BY, HAVING or ORDER BY, so a query NQuery rejects for an error in those
            // clauses still yields a schema here.
            var tokens = SqlToken.Tokenize(Text ?? string.Empty).Where(t => t.IsSignificant).ToList();
            ResultNameMapping.Clear();
            if (DataContext != null)
                DataContext.IsOrdered = Find(tokens, 0, tokens.Count, "ORDER") >= 0;
            return Schema(tokens, 0, tokens.Count, ResultNameMapping);
        }

        /// <summary>
        /// One entry per result column of the last ExecuteSchemaDataTable: the name of the source
        /// column it reads, or ExpressionN for a computed column.
        /// </summary>
        public List<ResultName> ResultNameMapping { get; } = new List<ResultName>();

        public class ResultName
        {
            public ResultName(string originalName, string resultName)
            {
                OriginalName = originalName;
                Name = resultName;
            }

            public string OriginalName { get; private set; }
            public string Name { get; private set; }
        }

        DataTable Schema(List<SqlToken> tokens, int start, int end)
        {
            return Schema(tokens, start, end, null);
        }

        DataTable Schema(List<SqlToken> tokens, int start, int end, List<ResultName> mapping)
        {
            int select = Find(tokens, start, end, "SELECT");
            if (select < 0) throw new CompilationException("SELECT expected.");
            int from = Find(tokens, select + 1, end, "FROM");
            int fromEnd = end;
            foreach (var kw in new[] { "WHERE", "GROUP", "HAVING", "ORDER", "UNION", "EXCEPT", "INTERSECT" })
            {
                int k = Find(tokens, from < 0 ? select + 1 : from + 1, end, kw);
                if (k >= 0 && k < fromEnd) fromEnd = k;
            }
            var tables = from < 0 ? new List<KeyValuePair<string, DataTable>>() : Tables(tokens, from + 1, fromEnd);

            int i = select + 1;
            if (i < end && (tokens[i].Is("DISTINCT") || tokens[i].Is("ALL"))) i++;
            if (i < end && tokens[i].Is("TOP")) i += 2;
            var result = new DataTable("Result");
            foreach (var item in Split(tokens, i, from < 0 ? fromEnd : from))
                AddItem(result, tokens, item.Key, item.Value, tables, mapping);
            return result;
        }

        List<KeyValuePair<string, DataTable>> Tables(List<SqlToken> tokens, int start, int end)
        {
            var tables = new List<KeyValuePair<string, DataTable>>();
            int i = start;
            while (i < end)
            {
                var t = tokens[i];
                if (t.Kind == SqlTokenKind.Symbol && t.Text == "(")
                {
                    int close = Close(tokens, i, end);
                    DataTable derived = Schema(tokens, i + 1, close);
                    i = close + 1;
                    string alias = ReadAlias(tokens, ref i, end);
                    tables.Add(new KeyValuePair<string, DataTable>(alias ?? string.Empty, derived));
                }
                else if (t.IsName && !IsJoinWord(t))
                {
                    string name = t.Name;
                    i++;
                    while (i + 1 < end && tokens[i].Text == "." && tokens[i + 1].IsName) { name = tokens[i + 1].Name; i += 2; }
                    DataTable table = DataContext == null ? null : DataContext.GetTable(name);
                    if (table == null) throw new CompilationException("Unknown table '" + name + "'.");
                    string alias = ReadAlias(tokens, ref i, end);
                    tables.Add(new KeyValuePair<string, DataTable>(alias ?? name, table));
                }
                else if (t.Is("ON"))
                {
                    // skip the join condition up to the next join or comma
                    i++;
                    int depth = 0;
                    while (i < end && (depth > 0 || !(IsJoinWord(tokens[i]) || tokens[i].Text == ",")))
                    {
                        if (tokens[i].Text == "(") depth++;
                        if (tokens[i].Text == ")") depth--;
                        i++;
                    }
                }
                else i++;
            }
            return tables;
        }

        static bool IsJoinWord(SqlToken t)
        {
            return t.Is("JOIN") || t.Is("INNER") || t.Is("LEFT") || t.Is("RIGHT") || t.Is("FULL") || t.Is("OUTER") || t.Is("CROSS") || t.Is("ON");
        }

        static string ReadAlias(List<SqlToken> tokens, ref int i, int end)
        {
            if (i < end && tokens[i].Is("AS")) i++;
            if (i < end && tokens[i].IsName && !IsJoinWord(tokens[i]))
                return tokens[i++].Name;
            return null;
        }

        void AddItem(DataTable result, List<SqlToken> tokens, int start, int end, List<KeyValuePair<string, DataTable>> tables, List<ResultName> mapping)
        {
            int n = end - start;
            if (n == 1 && tokens[start].Text == "*")
            {
                foreach (var t in tables) AddColumns(result, t.Value, mapping);
                return;
            }
            if (n == 3 && tokens[start + 2].Text == "*" && tokens[start + 1].Text == ".")
            {
                var t = tables.FirstOrDefault(x => string.Equals(x.Key, tokens[start].Name, StringComparison.OrdinalIgnoreCase));
                if (t.Value == null) throw new CompilationException("Unknown table '" + tokens[start].Name + "'.");
                AddColumns(result, t.Value, mapping);
                return;
            }
            string alias = null;
            if (n >= 2 && tokens[end - 1].IsName && (tokens[end - 2].Is("AS") || (tokens[end - 2].IsName && !tokens[end - 2].Is("DISTINCT")) || tokens[end - 2].Text == ")"))
            {
                alias = tokens[end - 1].Name;
                end -= tokens[end - 2].Is("AS") ? 2 : 1;
                n = end - start;
            }
            DataColumn column = null;
            if (n == 1 && tokens[start].IsName) column = FindColumn(null, tokens[start].Name, tables);
            else if (n == 3 && tokens[start].IsName && tokens[start + 1].Text == "." && tokens[start + 2].IsName)
                column = FindColumn(tokens[start].Name, tokens[start + 2].Name, tables);
            Type type = column != null ? column.DataType : TypeOf(tokens, start, end, tables);
            string name = alias ?? (column != null ? column.ColumnName : "Column" + (result.Columns.Count + 1));
            result.Columns.Add(Unique(result, name), type);
            if (mapping != null)
                mapping.Add(new ResultName(column != null ? column.ColumnName : "Expression" + (mapping.Count + 1), result.Columns[result.Columns.Count - 1].ColumnName));
        }

        static void AddColumns(DataTable result, DataTable table, List<ResultName> mapping)
        {
            foreach (DataColumn c in table.Columns)
            {
                result.Columns.Add(Unique(result, c.ColumnName), c.DataType);
                if (mapping != null)
                    mapping.Add(new ResultName(c.ColumnName, result.Columns[result.Columns.Count - 1].ColumnName));
            }
        }

        static string Unique(DataTable result, string name)
        {
            string unique = name;
            for (int k = 1; result.Columns.Contains(unique); k++) unique = name + k;
            return unique;
        }

        static DataColumn FindColumn(string tableName, string columnName, List<KeyValuePair<string, DataTable>> tables)
        {
            foreach (var t in tables)
            {
                if (tableName != null && !string.Equals(t.Key, tableName, StringComparison.OrdinalIgnoreCase)) continue;
                if (t.Value.Columns.Contains(columnName)) return t.Value.Columns[columnName];
            }
            throw new CompilationException("Unknown column '" + (tableName == null ? columnName : tableName + "." + columnName) + "'.");
        }

        Type TypeOf(List<SqlToken> tokens, int start, int end, List<KeyValuePair<string, DataTable>> tables)
        {
            var first = tokens[start];
            if (first.Is("COUNT")) return typeof(int);
            if (first.Is("CASE")) return typeof(object);
            if ((first.Is("MIN") || first.Is("MAX")) && end - start == 4 && tokens[start + 2].IsName)
                return FindColumn(null, tokens[start + 2].Name, tables).DataType;
            for (int i = start; i < end; i++)
            {
                var t = tokens[i];
                if (t.Kind == SqlTokenKind.String) return typeof(string);
                if (t.Kind == SqlTokenKind.Symbol && (t.Text == "=" || t.Text == "<" || t.Text == ">")) return typeof(bool);
                if (t.IsName && !(i + 1 < end && tokens[i + 1].Text == "(") && !(i + 1 < end && tokens[i + 1].Text == "."))
                {
                    string table = i >= start + 2 && tokens[i - 1].Text == "." ? tokens[i - 2].Name : null;
                    if (!t.Is("AS") && FindColumn(table, t.Name, tables).DataType == typeof(string)) return typeof(string);
                }
            }
            // A computed item that has no string operand, comparison, COUNT, CASE or simple
            // MIN/MAX column argument is typed double in this stub, even integer arithmetic such
            // as 1 + 2, which NQuery types as Int32.
            return typeof(double);
        }

        static int Find(List<SqlToken> tokens, int start, int end, string word)
        {
            int depth = 0;
            for (int i = start; i < end; i++)
            {
                if (tokens[i].Text == "(") depth++;
                else if (tokens[i].Text == ")") depth--;
                else if (depth == 0 && tokens[i].Is(word)) return i;
            }
            return -1;
        }

        static int Close(List<SqlToken> tokens, int open, int end)
        {
            int depth = 0;
            for (int i = open; i < end; i++)
            {
                if (tokens[i].Text == "(") depth++;
                else if (tokens[i].Text == ")" && --depth == 0) return i;
            }
            throw new CompilationException("')' expected.");
        }

        static IEnumerable<KeyValuePair<int, int>> Split(List<SqlToken> tokens, int start, int end)
        {
            int depth = 0, itemStart = start;
            for (int i = start; i < end; i++)
            {
                if (tokens[i].Text == "(") depth++;
                else if (tokens[i].Text == ")") depth--;
                else if (depth == 0 && tokens[i].Text == ",")
                {
                    yield return new KeyValuePair<int, int>(itemStart, i);
                    itemStart = i + 1;
                }
            }
            if (end > itemStart) yield return new KeyValuePair<int, int>(itemStart, end);
        }
    }
}
