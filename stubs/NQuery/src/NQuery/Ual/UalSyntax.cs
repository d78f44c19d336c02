// Stand-in for NQuery (SQL parser/evaluator library, product fork): parser and evaluator of UAL
// expressions - SQL-style scalar expressions over members ([Sales] or Sales), placeholders and
// parameters (@Year, @[Fiscal Year]), aggregations (SUM([Sales]), ...) and a few scalar functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace NQuery
{
    internal abstract class UalNode
    {
        public abstract void Render(StringBuilder sb, Func<UalNode, string> replace);
    }

    internal sealed class UalLiteral : UalNode
    {
        public object Value;

        public override void Render(StringBuilder sb, Func<UalNode, string> replace)
        {
            if (Value == null) sb.Append("NULL");
            else if (Value is string) sb.Append('\'').Append(((string)Value).Replace("'", "''")).Append('\'');
            else if (Value is bool) sb.Append((bool)Value ? "TRUE" : "FALSE");
            else sb.Append(Convert.ToString(Value, CultureInfo.InvariantCulture));
        }
    }

    internal sealed class UalName : UalNode
    {
        public string Name;
        public bool IsParameter;

        public override void Render(StringBuilder sb, Func<UalNode, string> replace)
        {
            string r = replace(this);
            if (r != null) sb.Append(r);
            else sb.Append(IsParameter ? "@" : string.Empty).Append('[').Append(Name.Replace("]", "]]")).Append(']');
        }
    }

    internal sealed class UalUnary : UalNode
    {
        public string Op;
        public UalNode Operand;

        public override void Render(StringBuilder sb, Func<UalNode, string> replace)
        {
            sb.Append('(').Append(Op == "NOT" ? "NOT " : Op);
            Operand.Render(sb, replace);
            sb.Append(')');
        }
    }

    internal sealed class UalBinary : UalNode
    {
        public string Op;
        public UalNode Left, Right;

        public override void Render(StringBuilder sb, Func<UalNode, string> replace)
        {
            sb.Append('(');
            Left.Render(sb, replace);
            sb.Append(' ').Append(Op).Append(' ');
            Right.Render(sb, replace);
            sb.Append(')');
        }
    }

    internal sealed class UalCall : UalNode
    {
        public string Function;
        public List<UalNode> Args = new List<UalNode>();

        public override void Render(StringBuilder sb, Func<UalNode, string> replace)
        {
            string r = replace(this);
            if (r != null) { sb.Append(r); return; }
            sb.Append(Function).Append('(');
            for (int i = 0; i < Args.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                Args[i].Render(sb, replace);
            }
            sb.Append(')');
        }
    }

    /// <summary>
    /// Recursive-descent parser; precedence from low to high: OR, AND, NOT, comparison, + -, * / %,
    /// unary sign.
    /// </summary>
    internal sealed class UalParser
    {
        readonly List<SqlToken> _tokens = new List<SqlToken>();
        int _pos;

        UalParser(string text)
        {
            foreach (var t in SqlToken.Tokenize(text ?? string.Empty))
                if (t.IsSignificant) _tokens.Add(t);
        }

        public static UalNode Parse(string text)
        {
            var p = new UalParser(text);
            if (p._tokens.Count == 0) throw new CompilationException("The expression is empty.");
            UalNode node = p.ParseOr();
            if (p._pos < p._tokens.Count) throw new CompilationException("Unexpected '" + p._tokens[p._pos].Text + "'.");
            return node;
        }

        SqlToken Peek(int ahead = 0)
        {
            return _pos + ahead < _tokens.Count ? _tokens[_pos + ahead] : null;
        }

        bool IsSymbol(string s)
        {
            var t = Peek();
            return t != null && t.Kind == SqlTokenKind.Symbol && t.Text == s;
        }

        void Expect(string s)
        {
            if (!IsSymbol(s)) throw new CompilationException("'" + s + "' expected" + (Peek() == null ? " at the end." : " before '" + Peek().Text + "'."));
            _pos++;
        }

        UalNode ParseOr()
        {
            UalNode left = ParseAnd();
            while (Peek() != null && Peek().Is("OR")) { _pos++; left = new UalBinary { Op = "OR", Left = left, Right = ParseAnd() }; }
            return left;
        }

        UalNode ParseAnd()
        {
            UalNode left = ParseNot();
            while (Peek() != null && Peek().Is("AND")) { _pos++; left = new UalBinary { Op = "AND", Left = left, Right = ParseNot() }; }
            return left;
        }

        UalNode ParseNot()
        {
            if (Peek() != null && Peek().Is("NOT")) { _pos++; return new UalUnary { Op = "NOT", Operand = ParseNot() }; }
            return ParseComparison();
        }

        UalNode ParseComparison()
        {
            UalNode left = ParseAdditive();
            string op = null;
            if (IsSymbol("=")) op = "=";
            else if (IsSymbol("<") || IsSymbol(">") || IsSymbol("!"))
            {
                op = Peek().Text;
                var next = Peek(1);
                if (next != null && next.Kind == SqlTokenKind.Symbol && (next.Text == "=" || (op == "<" && next.Text == ">")))
                {
                    op += next.Text;
                    _pos++;
                }
                if (op == "!") throw new CompilationException("'!=' expected.");
                if (op == "!=") op = "<>";
            }
            if (op == null) return left;
            _pos++;
            return new UalBinary { Op = op, Left = left, Right = ParseAdditive() };
        }

        UalNode ParseAdditive()
        {
            UalNode left = ParseMultiplicative();
            while (IsSymbol("+") || IsSymbol("-"))
            {
                string op = Peek().Text; _pos++;
                left = new UalBinary { Op = op, Left = left, Right = ParseMultiplicative() };
            }
            return left;
        }

        UalNode ParseMultiplicative()
        {
            UalNode left = ParseUnary();
            while (IsSymbol("*") || IsSymbol("/") || IsSymbol("%"))
            {
                string op = Peek().Text; _pos++;
                left = new UalBinary { Op = op, Left = left, Right = ParseUnary() };
            }
            return left;
        }

        UalNode ParseUnary()
        {
            if (IsSymbol("-") || IsSymbol("+"))
            {
                string op = Peek().Text; _pos++;
                return new UalUnary { Op = op, Operand = ParseUnary() };
            }
            return ParsePrimary();
        }

        UalNode ParsePrimary()
        {
            var t = Peek();
            if (t == null) throw new CompilationException("The expression ends too early.");
            _pos++;
            switch (t.Kind)
            {
                case SqlTokenKind.Number:
                    double d;
                    if (!double.TryParse(t.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                        throw new CompilationException("Invalid number '" + t.Text + "'.");
                    return new UalLiteral { Value = d };
                case SqlTokenKind.String:
                    return new UalLiteral { Value = t.Text.Substring(1, t.Text.Length - 2).Replace("''", "'") };
                case SqlTokenKind.BracketName:
                case SqlTokenKind.QuotedName:
                    return new UalName { Name = t.Name };
                case SqlTokenKind.Word:
                    if (t.Text == "@")
                    {
                        var n = Peek();
                        if (n == null || (n.Kind != SqlTokenKind.BracketName && n.Kind != SqlTokenKind.QuotedName))
                            throw new CompilationException("A parameter name is expected after '@'.");
                        _pos++;
                        return new UalName { Name = n.Name, IsParameter = true };
                    }
                    if (t.Text.StartsWith("@")) return new UalName { Name = t.Text.Substring(1), IsParameter = true };
                    if (t.Is("TRUE")) return new UalLiteral { Value = true };
                    if (t.Is("FALSE")) return new UalLiteral { Value = false };
                    if (t.Is("NULL")) return new UalLiteral { Value = null };
                    if (IsSymbol("("))
                    {
                        _pos++;
                        var call = new UalCall { Function = t.Text.ToUpperInvariant() };
                        if (Peek() != null && Peek().Is("DISTINCT") && call.Function == "COUNT")
                        {
                            _pos++;
                            call.Function = "COUNTDISTINCT";
                        }
                        if (!IsSymbol(")"))
                        {
                            call.Args.Add(ParseOr());
                            while (IsSymbol(",")) { _pos++; call.Args.Add(ParseOr()); }
                        }
                        Expect(")");
                        return call;
                    }
                    return new UalName { Name = t.Text };
                case SqlTokenKind.Symbol:
                    if (t.Text == "(")
                    {
                        UalNode inner = ParseOr();
                        Expect(")");
                        return inner;
                    }
                    break;
            }
            throw new CompilationException("Unexpected '" + t.Text + "'.");
        }
    }

    /// <summary>
    /// Runs a parsed expression; names are looked up by the given function. SQL null rules:
    /// an operand that is null makes arithmetic and comparisons null, and null counts as false.
    /// </summary>
    internal static class UalEvaluator
    {
        internal static readonly HashSet<string> Aggregates = new HashSet<string> { "SUM", "AVG", "MIN", "MAX", "COUNT", "COUNTDISTINCT", "DISTINCTCOUNT", "APPLYSCOPE" };

        internal static readonly HashSet<string> Scalars = new HashSet<string> { "ABS", "ROUND", "FLOOR", "CEILING", "SQRT", "POWER", "EXP", "LOG", "LOG10", "IIF", "ISNULL", "COALESCE", "LEN", "UPPER", "LOWER" };

        public static object Evaluate(UalNode node, Func<UalName, object> lookup)
        {
            var lit = node as UalLiteral;
            if (lit != null) return lit.Value;
            var name = node as UalName;
            if (name != null) return lookup(name);
            var un = node as UalUnary;
            if (un != null)
            {
                object v = Evaluate(un.Operand, lookup);
                if (un.Op == "NOT") return !ToBool(v);
                if (v == null) return null;
                return un.Op == "-" ? -ToDouble(v) : ToDouble(v);
            }
            var bin = node as UalBinary;
            if (bin != null) return EvaluateBinary(bin, lookup);
            return EvaluateCall((UalCall)node, lookup);
        }

        static object EvaluateBinary(UalBinary bin, Func<UalName, object> lookup)
        {
            if (bin.Op == "AND") return ToBool(Evaluate(bin.Left, lookup)) && ToBool(Evaluate(bin.Right, lookup));
            if (bin.Op == "OR") return ToBool(Evaluate(bin.Left, lookup)) || ToBool(Evaluate(bin.Right, lookup));
            object l = Evaluate(bin.Left, lookup), r = Evaluate(bin.Right, lookup);
            if (l == null || r == null) return null;
            switch (bin.Op)
            {
                case "+":
                    if (l is string || r is string) return Convert.ToString(l, CultureInfo.InvariantCulture) + Convert.ToString(r, CultureInfo.InvariantCulture);
                    return ToDouble(l) + ToDouble(r);
                case "-": return ToDouble(l) - ToDouble(r);
                case "*": return ToDouble(l) * ToDouble(r);
                case "/": return ToDouble(l) / ToDouble(r);
                case "%": return ToDouble(l) % ToDouble(r);
            }
            int c = Compare(l, r);
            switch (bin.Op)
            {
                case "=": return c == 0;
                case "<>": return c != 0;
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                default: return c >= 0;
            }
        }

        static object EvaluateCall(UalCall call, Func<UalName, object> lookup)
        {
            if (Aggregates.Contains(call.Function))
                throw new CompilationException(call.Function + " can only be evaluated by the data source it aggregates.");
            var a = call.Args;
            if (call.Function == "IIF")
            {
                CheckArgs(call, 3);
                return ToBool(Evaluate(a[0], lookup)) ? Evaluate(a[1], lookup) : Evaluate(a[2], lookup);
            }
            if (call.Function == "ISNULL" || call.Function == "COALESCE")
            {
                foreach (var arg in a)
                {
                    object v = Evaluate(arg, lookup);
                    if (v != null) return v;
                }
                return null;
            }
            var values = new List<object>();
            foreach (var arg in a) values.Add(Evaluate(arg, lookup));
            if (values.Contains(null)) return null;
            switch (call.Function)
            {
                case "ABS": CheckArgs(call, 1); return Math.Abs(ToDouble(values[0]));
                case "ROUND": return Math.Round(ToDouble(values[0]), values.Count > 1 ? (int)ToDouble(values[1]) : 0, MidpointRounding.AwayFromZero);
                case "FLOOR": CheckArgs(call, 1); return Math.Floor(ToDouble(values[0]));
                case "CEILING": CheckArgs(call, 1); return Math.Ceiling(ToDouble(values[0]));
                case "SQRT": CheckArgs(call, 1); return Math.Sqrt(ToDouble(values[0]));
                case "POWER": CheckArgs(call, 2); return Math.Pow(ToDouble(values[0]), ToDouble(values[1]));
                case "EXP": CheckArgs(call, 1); return Math.Exp(ToDouble(values[0]));
                case "LOG": CheckArgs(call, 1); return Math.Log(ToDouble(values[0]));
                case "LOG10": CheckArgs(call, 1); return Math.Log10(ToDouble(values[0]));
                case "LEN": CheckArgs(call, 1); return (double)Convert.ToString(values[0], CultureInfo.InvariantCulture).Length;
                case "UPPER": CheckArgs(call, 1); return Convert.ToString(values[0], CultureInfo.InvariantCulture).ToUpperInvariant();
                case "LOWER": CheckArgs(call, 1); return Convert.ToString(values[0], CultureInfo.InvariantCulture).ToLowerInvariant();
            }
            throw new CompilationException("Unknown function '" + call.Function + "'.");
        }

        static void CheckArgs(UalCall call, int count)
        {
            if (call.Args.Count != count)
                throw new CompilationException(call.Function + " takes " + count + " argument(s).");
        }

        public static bool ToBool(object v)
        {
            if (v == null) return false;
            if (v is bool) return (bool)v;
            if (v is string) return bool.Parse((string)v);
            return ToDouble(v) != 0;
        }

        public static double ToDouble(object v)
        {
            if (v is string) return double.Parse((string)v, CultureInfo.InvariantCulture);
            return Convert.ToDouble(v, CultureInfo.InvariantCulture);
        }

        static int Compare(object l, object r)
        {
            if (l is string && r is string) return string.Compare((string)l, (string)r, StringComparison.OrdinalIgnoreCase);
            if (l is DateTime && r is DateTime) return ((DateTime)l).CompareTo((DateTime)r);
            if (l is bool && r is bool) return ((bool)l).CompareTo((bool)r);
            return ToDouble(l).CompareTo(ToDouble(r));
        }
    }
}
