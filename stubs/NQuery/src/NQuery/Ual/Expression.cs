// Stand-in for NQuery (SQL parser/evaluator library, product fork): Evaluatable and Expression<T>,
// the UAL expression the LanveRel.InformationSourceManager evaluators edit, rewrite and run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using NQuery.Abacus;
using NQuery.Runtime;

namespace NQuery
{
    /// <summary>
    /// A text compiled against a DataContext each time it is set (empty text is not compiled).
    /// </summary>
    public abstract class Evaluatable
    {
        string _text = string.Empty;
        readonly ParameterCollection _parameters = new ParameterCollection();

        protected Evaluatable(DataContext dataContext)
        {
            DataContext = dataContext;
        }

        /// <summary>
        /// In this stub DataContext is set only by the constructor and DataContextChanged is never
        /// raised, unlike NQuery's Evaluatable, where DataContext can be set afterwards and setting
        /// it raises DataContextChanged.
        /// </summary>
        public DataContext DataContext { get; private set; }

        public ParameterCollection Parameters
        {
            get { return _parameters; }
        }

        public event EventHandler<EventArgs> CompilationSucceeded;
        /// <summary>Raised when DataContext changes (it is set once, in the constructor).</summary>
#pragma warning disable 67
        public event EventHandler<EventArgs> DataContextChanged;
#pragma warning restore 67
        public event EventHandler<CompilationFailedEventArgs> CompilationFailed;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                if (_text.Trim().Length == 0)
                    return;
                var errors = new List<CompilationError>();
                try
                {
                    string unused;
                    Bind(UalParser.Parse(_text), errors, out unused);
                }
                catch (CompilationException ex)
                {
                    errors.Add(new CompilationError(ex.Message));
                }
                if (errors.Count == 0)
                {
                    if (CompilationSucceeded != null) CompilationSucceeded(this, EventArgs.Empty);
                }
                else if (CompilationFailed != null)
                {
                    CompilationFailed(this, new CompilationFailedEventArgs(errors));
                }
            }
        }

        /// <summary>
        /// Resolves every name of the tree against the context and returns the members used, in
        /// order of first use; calculations become bindings named calc0, calc1, ... The rewritten
        /// text names each member, placeholder and calculation as a parameter.
        /// </summary>
        internal List<MemberBinding> Bind(UalNode root, List<CompilationError> errors, out string evaluationText)
        {
            var used = new List<MemberBinding>();
            var calcs = new Dictionary<string, CalculatedBinding>();
            var replacements = new Dictionary<UalNode, string>();
            BindNode(root, used, calcs, replacements, errors);
            var sb = new StringBuilder();
            root.Render(sb, n => { string r; return replacements.TryGetValue(n, out r) ? r : null; });
            evaluationText = sb.ToString();
            return used;
        }

        static string AsParameter(string name)
        {
            return "@[" + name.Replace("]", "]]") + "]";
        }

        void BindNode(UalNode node, List<MemberBinding> used, Dictionary<string, CalculatedBinding> calcs,
            Dictionary<UalNode, string> replacements, List<CompilationError> errors)
        {
            var name = node as UalName;
            if (name != null)
            {
                MemberBinding b = Resolve(name);
                if (b != null)
                {
                    if (!used.Contains(b)) used.Add(b);
                    replacements[node] = AsParameter(b.Name);
                }
                else if (Parameters[name.Name] == null)
                {
                    errors.Add(new CompilationError((name.IsParameter ? "Unknown placeholder '@" : "Unknown member '") + name.Name + "'."));
                }
                return;
            }
            var call = node as UalCall;
            if (call != null && UalEvaluator.Aggregates.Contains(call.Function))
            {
                var memberName = call.Args.Count > 0 ? call.Args[0] as UalName : null;
                MemberBinding member = memberName != null && !memberName.IsParameter ? Resolve(memberName) : null;
                if (member == null)
                {
                    errors.Add(new CompilationError(call.Function + " needs a member as its first argument."));
                    return;
                }
                var scope = new List<PlaceholderBinding>();
                foreach (var arg in call.Args.Skip(1))
                {
                    var p = arg as UalName;
                    var pb = p != null && p.IsParameter ? Resolve(p) as PlaceholderBinding : null;
                    if (pb == null)
                    {
                        errors.Add(new CompilationError(call.Function + " takes only placeholders after its member."));
                        return;
                    }
                    scope.Add(pb);
                }
                string key = call.Function + "|" + member.Name + "|" + string.Join("|", scope.Select(s => s.Name).ToArray());
                CalculatedBinding calc;
                if (!calcs.TryGetValue(key, out calc))
                {
                    calc = CreateCalculation(call.Function, "calc" + calcs.Count, member);
                    calc.Scope.AddRange(scope);
                    calcs.Add(key, calc);
                    used.Add(calc);
                }
                replacements[node] = AsParameter(calc.UniqueName);
                return;
            }
            if (call != null)
            {
                if (!UalEvaluator.Scalars.Contains(call.Function))
                    errors.Add(new CompilationError("Unknown function '" + call.Function + "'."));
                foreach (var arg in call.Args) BindNode(arg, used, calcs, replacements, errors);
                return;
            }
            var un = node as UalUnary;
            if (un != null)
            {
                BindNode(un.Operand, used, calcs, replacements, errors);
                return;
            }
            var bin = node as UalBinary;
            if (bin != null)
            {
                BindNode(bin.Left, used, calcs, replacements, errors);
                BindNode(bin.Right, used, calcs, replacements, errors);
            }
        }

        static CalculatedBinding CreateCalculation(string function, string uniqueName, MemberBinding member)
        {
            switch (function)
            {
                case "SUM": return new SumCalculatedBinding(uniqueName, member);
                case "AVG": return new AvgCalculatedBinding(uniqueName, member);
                case "MIN": return new MinCalculatedBinding(uniqueName, member);
                case "MAX": return new MaxCalculatedBinding(uniqueName, member);
                case "COUNT": return new CountCalculatedBinding(uniqueName, member);
                case "APPLYSCOPE": return new ApplyScopeCalculatedBinding(uniqueName, member);
                default: return new DistinctCountCalculatedBinding(uniqueName, member);
            }
        }

        /// <summary>
        /// A member by name (exact case first), a calculation of the context, or for @names a
        /// placeholder (with or without its @); null when the context has none.
        /// </summary>
        MemberBinding Resolve(UalName name)
        {
            if (DataContext == null) return null;
            if (name.IsParameter)
            {
                return DataContext.Placeholders.FirstOrDefault(p => p.Name == name.Name || p.Name == "@" + name.Name)
                    ?? DataContext.Placeholders.FirstOrDefault(p => string.Equals(p.Name.TrimStart('@'), name.Name, StringComparison.OrdinalIgnoreCase));
            }
            return DataContext.Members.FirstOrDefault(m => m.Name == name.Name)
                ?? DataContext.Members.FirstOrDefault(m => string.Equals(m.Name, name.Name, StringComparison.OrdinalIgnoreCase))
                ?? (MemberBinding)DataContext.Calculations.FirstOrDefault(c => string.Equals(c.Name, name.Name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// The names an expression uses, found without a context: members, and placeholders
    /// (named with their @) typed by how the expression uses them.
    /// </summary>
    public class CompilationContext
    {
        public class PlaceholderReference
        {
            public string Name { get; internal set; }
            public Type Type { get; internal set; }
        }

        public CompilationContext()
        {
            Members = new List<MemberBinding>();
            Placeholders = new List<PlaceholderReference>();
        }

        public List<MemberBinding> Members { get; private set; }

        public List<PlaceholderReference> Placeholders { get; private set; }
    }

    public class Expression<T> : Evaluatable
    {
        public Expression(DataContext dataContext, AbacusMetadata metadata)
            : base(dataContext)
        {
            AbacusMetadata = metadata;
        }

        public AbacusMetadata AbacusMetadata { get; private set; }

        /// <summary>
        /// Compiles the text against the context: the members, placeholders and calculations it
        /// uses, and the text rewritten to read each of them as a parameter.
        /// </summary>
        public List<MemberBinding> GenerateContext(out string evaluationText)
        {
            var errors = new List<CompilationError>();
            var used = Bind(UalParser.Parse(Text), errors, out evaluationText);
            if (errors.Count > 0)
                throw new CompilationException(errors[0].Text);
            return used;
        }

        /// <summary>
        /// Compiles the text against the context; throws CompilationException with every error found.
        /// </summary>
        public void EnsureCompiled()
        {
            var errors = new List<CompilationError>();
            string unused;
            Bind(UalParser.Parse(Text), errors, out unused);
            if (errors.Count > 0)
                throw new CompilationException(errors);
        }

        public CompilationContext GenerateCompilationContext()
        {
            var result = new CompilationContext();
            Collect(UalParser.Parse(Text), result, null);
            return result;
        }

        static void Collect(UalNode node, CompilationContext result, Type expected)
        {
            var name = node as UalName;
            if (name != null)
            {
                if (name.IsParameter)
                {
                    var existing = result.Placeholders.FirstOrDefault(p => p.Name == "@" + name.Name);
                    if (existing == null)
                        result.Placeholders.Add(new CompilationContext.PlaceholderReference { Name = "@" + name.Name, Type = expected ?? typeof(object) });
                    else if (existing.Type == typeof(object) && expected != null)
                        existing.Type = expected;
                }
                else if (!result.Members.Any(m => m.Name == name.Name))
                {
                    result.Members.Add(new MeasureBinding(name.Name, null));
                }
                return;
            }
            var un = node as UalUnary;
            if (un != null)
            {
                Collect(un.Operand, result, un.Op == "NOT" ? typeof(bool) : typeof(double));
                return;
            }
            var bin = node as UalBinary;
            if (bin != null)
            {
                Type operand;
                if (bin.Op == "AND" || bin.Op == "OR") operand = typeof(bool);
                else if (bin.Op == "-" || bin.Op == "*" || bin.Op == "/" || bin.Op == "%") operand = typeof(double);
                else operand = TypeOf(bin.Left) ?? TypeOf(bin.Right) ?? (bin.Op == "+" ? typeof(double) : null);
                Collect(bin.Left, result, operand);
                Collect(bin.Right, result, operand);
                return;
            }
            var call = node as UalCall;
            if (call != null)
                foreach (var arg in call.Args) Collect(arg, result, null);
        }

        static Type TypeOf(UalNode node)
        {
            var lit = node as UalLiteral;
            if (lit != null) return lit.Value == null ? null : lit.Value.GetType();
            var name = node as UalName;
            if (name != null) return name.IsParameter ? null : typeof(double);
            var bin = node as UalBinary;
            if (bin != null)
            {
                if (bin.Op == "+") return TypeOf(bin.Left) ?? TypeOf(bin.Right);
                return (bin.Op == "-" || bin.Op == "*" || bin.Op == "/" || bin.Op == "%") ? typeof(double) : typeof(bool);
            }
            var un = node as UalUnary;
            if (un != null) return un.Op == "NOT" ? typeof(bool) : typeof(double);
            return typeof(double);
        }

        /// <summary>
        /// Runs the text with the parameter values; every name it uses must be a parameter.
        /// </summary>
        public T Evaluate()
        {
            object value = UalEvaluator.Evaluate(UalParser.Parse(Text), n =>
            {
                var p = Parameters[n.Name];
                if (p == null)
                    throw new CompilationException("No value for '" + n.Name + "'.");
                return p.Value;
            });
            if (value == null)
                return default(T);
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsInstanceOfType(value))
                return (T)value;
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
