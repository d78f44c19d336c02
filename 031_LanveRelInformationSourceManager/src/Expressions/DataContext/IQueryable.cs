/*
 * Exposes an NQuery Evaluatable query along with events for compilation success and compilation
 * failure.
 */
using System;
using NQuery;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    public interface IQueryable
    {
        Evaluatable Query { get; }
        event EventHandler CompilationSuceeded;
        event EventHandler CompilationFailed;
    }
}
