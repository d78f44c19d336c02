/*
 * Signals schema differences by storing the given TableSchemaDifferences in the exception's Data
 * dictionary under the key "TableSchema Differences", where handlers can read it back.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class SynchronizeException:Exception
    {
        private string messege = "TableSchema Differences";

        public SynchronizeException(TableSchemaDifferences tableSchemaDifferences)
        {
            Data.Add(messege, tableSchemaDifferences);
        }

    }
}
