// Stand-in for NQuery (NQuery.dll): source positions and error ids of compilation errors, and the
// error list a CompilationException carries (used by 003's SQL editor error list).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NQuery
{
    /// <summary>Zero-based text range of a query: start and end line/column.</summary>
    public struct SourceRange
    {
        public static readonly SourceRange Empty = new SourceRange(0, 0, 0, 0);

        /// <summary>No position in the text (an error found without one).</summary>
        public static readonly SourceRange None = new SourceRange(-1, -1, -1, -1);

        public static bool operator ==(SourceRange a, SourceRange b)
        {
            return a.StartLine == b.StartLine && a.StartColumn == b.StartColumn && a.EndLine == b.EndLine && a.EndColumn == b.EndColumn;
        }

        public static bool operator !=(SourceRange a, SourceRange b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is SourceRange && this == (SourceRange)obj; }

        public override int GetHashCode() { return StartLine ^ (StartColumn << 8) ^ (EndLine << 16) ^ (EndColumn << 24); }

        public SourceRange(int startLine, int startColumn, int endLine, int endColumn)
        {
            StartLine = startLine;
            StartColumn = startColumn;
            EndLine = endLine;
            EndColumn = endColumn;
        }

        public int StartLine { get; private set; }
        public int StartColumn { get; private set; }
        public int EndLine { get; private set; }
        public int EndColumn { get; private set; }
    }

    public enum ErrorId
    {
        None,
        InternalError,
        MissingExpression,
        UnknownIdentifier,
        SyntaxError
    }

    public partial class CompilationError
    {
        public CompilationError(SourceRange sourceRange, ErrorId id, string text)
            : this(text)
        {
            SourceRange = sourceRange;
            Id = id;
        }

        public SourceRange SourceRange { get; private set; }
        public ErrorId Id { get; private set; }

        /// <summary>Errors the parser reports only as a follow-up of another one; lists may leave them out.</summary>
        public bool IsIgnored { get; set; }
    }

    public partial class CompilationException
    {
        public CompilationException(IList<CompilationError> errors)
            : base(errors != null && errors.Count > 0 ? errors[0].Text : "Compilation failed.")
        {
            CompilationErrors = new ReadOnlyCollection<CompilationError>(errors ?? new List<CompilationError>());
        }

        private ReadOnlyCollection<CompilationError> _errors;

        public ReadOnlyCollection<CompilationError> CompilationErrors
        {
            get { return _errors ?? (_errors = new ReadOnlyCollection<CompilationError>(new[] { new CompilationError(Message) })); }
            private set { _errors = value; }
        }
    }
}
