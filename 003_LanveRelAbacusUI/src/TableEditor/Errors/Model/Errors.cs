/*
 * Models the errors shown in the table editor. ErrorBase holds a description plus an optional
 * one-based position, compilation, generic and runtime errors derive from it, and Errors is an
 * observable list of them. Errors can take a whole NQuery compilation exception, filtering ignored
 * errors and folding one specific parse message into a friendlier one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LanveRel.Abacus.UI.TableEditor.Syntax;
using NQuery.Abacus;

namespace LanveRel.Abacus.UI.TableEditor.Errors.Model
{
    public class ErrorBase
    {
        public ErrorBase(string description)
        {
            Description = description;
            Line = LineNullValue;
            Column = ColumnNullValue;
        }

        public ErrorBase(string description, int line, int column)
        {
            Description = description;
            Line = line;
            Column = column;
        }

        public virtual string Description { get; protected set; }
        public virtual int Line {get; protected set;}
        public virtual int Column { get; protected set; }

        /// <summary>
        /// -1 marks an error with no source position, as set by the description-only constructor.
        /// </summary>
        public const int LineNullValue = -1;
        public const int ColumnNullValue = -1;
    
    }

    public class CompilationError : ErrorBase
    {
        private NQuery.CompilationError _compilationError;
        private AbacusMetadata _mdd;

        public CompilationError(NQuery.CompilationError compilationError) : base(compilationError.Text, compilationError.SourceRange.StartLine + 1, compilationError.SourceRange.StartColumn + 1)
        {
            _compilationError = compilationError;
        }

        /// <summary>
        /// Keeps the original zero-based range so that callers can highlight the exact span, which
        /// Line and Column alone cannot give.
        /// </summary>
        public NQuery.SourceRange ErrorRange { get { return _compilationError.SourceRange; } }
    }

    public class GenericError : ErrorBase
    {
        public GenericError(string description) : base(description) { }
    }

    public class RuntimeError : ErrorBase
    {
        public RuntimeError(string description) : base(description) { }
    }

    public class Errors : ObservableCollection<ErrorBase>
    {

        public Errors() { }

        public Errors(ErrorBase error)
            : base(new List<ErrorBase>() { error }) { }

        public Errors(IEnumerable<ErrorBase> collecion)
            : base(collecion) { }

        public Errors(List<ErrorBase> list)
            : base(list) { }

        public void Add(NQuery.CompilationError compilationError)
        {
            Add(new CompilationError(compilationError));
        }

        public void Add(NQuery.CompilationException compilationException)
        {
            // Non-ignored errors are added as they are. Ignored errors are dropped, except those
            // with the exact text "Found ')' but '<Expression>' expected.". Each such error adds
            // one MissingExpression error with an empty range and its own message, so that error
            // is listed without a position.
            for (int i = 0; i < compilationException.CompilationErrors.Count; i++)
            {
                if (compilationException.CompilationErrors[i].IsIgnored && compilationException.CompilationErrors[i].Text.Equals("Found ')' but '<Expression>' expected.", StringComparison.OrdinalIgnoreCase))
                {
                    //generated from ')' all sytax mistakes might be wrong expression type, but I need to replace them to only one.
                    this.Add(new CompilationError(new NQuery.CompilationError(NQuery.SourceRange.Empty, NQuery.ErrorId.MissingExpression, "Expression must be set to NULL in order to add remarks.")));
                }
                else
                {
                    if (!compilationException.CompilationErrors[i].IsIgnored) this.Add(compilationException.CompilationErrors[i]);
                }
            }
        }
    }
}
