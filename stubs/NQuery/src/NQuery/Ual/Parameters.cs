// Stand-in for NQuery (SQL parser/evaluator library): query parameters and compile errors.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NQuery.Runtime
{
    public class ParameterBinding : Binding
    {
        public ParameterBinding(string name, Type dataType)
            : base(name)
        {
            DataType = dataType;
        }

        public Type DataType { get; private set; }

        public object Value { get; set; }
    }
}

namespace NQuery
{
    using NQuery.Runtime;

    public class ParameterCollection : Collection<ParameterBinding>
    {
        /// <summary>
        /// The parameter of that name (a leading @ and case are ignored), or null.
        /// </summary>
        public ParameterBinding this[string name]
        {
            get
            {
                string key = name.StartsWith("@") ? name.Substring(1) : name;
                foreach (ParameterBinding p in this)
                {
                    string pn = p.Name.StartsWith("@") ? p.Name.Substring(1) : p.Name;
                    if (string.Equals(pn, key, StringComparison.OrdinalIgnoreCase))
                        return p;
                }
                return null;
            }
        }
    }

    public partial class CompilationError
    {
        public CompilationError(string text)
        {
            Text = text;
            SourceRange = SourceRange.None;
        }

        public string Text { get; private set; }
    }

    public class CompilationFailedEventArgs : EventArgs
    {
        public CompilationFailedEventArgs(IList<CompilationError> errors)
        {
            CompilationErrors = new ReadOnlyCollection<CompilationError>(errors);
        }

        public ReadOnlyCollection<CompilationError> CompilationErrors { get; private set; }
    }
}
