/*
 * Request to create the table index it carries.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlCreateIndex
    {
        ITableIndex Index { get; }
    }
}
