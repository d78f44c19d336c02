/*
 * Request to drop an index by its name.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlDropIndex
    {
        String IndexName { get; }
    }
}
