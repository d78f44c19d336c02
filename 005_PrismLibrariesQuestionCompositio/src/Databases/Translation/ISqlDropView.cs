/*
 * Request to drop a view, given by name and schema.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlDropView
    {
        String ViewName { get; }
        String SchemaName { get; }
    }
}
