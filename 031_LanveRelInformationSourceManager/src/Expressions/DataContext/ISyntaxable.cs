/*
 * Exposes an NQuery Evaluatable query together with a Functions object from the Syntax namespace.
 */
using NQuery;
using LanveRel.InformationSourceManager.Expressions.Syntax;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    public interface ISyntaxable
    {
        Evaluatable Query { get; }
        Functions Functions { get; }
    }
}
