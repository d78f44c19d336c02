// Stand-in for NQuery (SQL parser/evaluator library): the lexer behind AbacusContextGenerator.
using System;
using System.Collections.Generic;

namespace NQuery
{
    internal enum SqlTokenKind { Space, Comment, String, Number, Word, BracketName, QuotedName, Symbol }

    internal sealed class SqlToken
    {
        public SqlTokenKind Kind;
        public string Text;

        public bool IsName { get { return Kind == SqlTokenKind.Word || Kind == SqlTokenKind.BracketName || Kind == SqlTokenKind.QuotedName; } }

        public bool IsSignificant { get { return Kind != SqlTokenKind.Space && Kind != SqlTokenKind.Comment; } }

        /// <summary>
        /// The name without its [] or "" quotes; "]]" and "\"\"" stand for one quote character.
        /// </summary>
        public string Name
        {
            get
            {
                if (Kind == SqlTokenKind.BracketName) return Text.Substring(1, Text.Length - 2).Replace("]]", "]");
                if (Kind == SqlTokenKind.QuotedName) return Text.Substring(1, Text.Length - 2).Replace("\"\"", "\"");
                return Text;
            }
        }

        public bool Is(string word)
        {
            return Kind == SqlTokenKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        }

        public static List<SqlToken> Tokenize(string sql)
        {
            var tokens = new List<SqlToken>();
            int i = 0;
            while (i < sql.Length)
            {
                int start = i;
                char c = sql[i];
                SqlTokenKind kind;
                if (char.IsWhiteSpace(c))
                {
                    kind = SqlTokenKind.Space;
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                }
                else if (c == '-' && At(sql, i, "--"))
                {
                    kind = SqlTokenKind.Comment;
                    while (i < sql.Length && sql[i] != '\n') i++;
                }
                else if (c == '/' && At(sql, i, "/*"))
                {
                    kind = SqlTokenKind.Comment;
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    if (end < 0) throw new CompilationException("Unterminated comment.");
                    i = end + 2;
                }
                else if (c == '\'' || c == '"' || c == '[')
                {
                    kind = c == '\'' ? SqlTokenKind.String : c == '"' ? SqlTokenKind.QuotedName : SqlTokenKind.BracketName;
                    char close = c == '[' ? ']' : c;
                    i++;
                    while (true)
                    {
                        if (i >= sql.Length) throw new CompilationException("Unterminated " + (c == '\'' ? "string" : "name") + " at position " + start + ".");
                        if (sql[i] == close)
                        {
                            // A doubled closing character is an escaped one.
                            if (i + 1 < sql.Length && sql[i + 1] == close) { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                }
                else if (char.IsDigit(c))
                {
                    kind = SqlTokenKind.Number;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '.')) i++;
                }
                else if (char.IsLetter(c) || c == '_' || c == '@')
                {
                    kind = SqlTokenKind.Word;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@')) i++;
                }
                else
                {
                    kind = SqlTokenKind.Symbol;
                    i++;
                }
                tokens.Add(new SqlToken { Kind = kind, Text = sql.Substring(start, i - start) });
            }
            return tokens;
        }

        static bool At(string s, int i, string what)
        {
            return string.CompareOrdinal(s, i, what, 0, what.Length) == 0;
        }
    }
}
