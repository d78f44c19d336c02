/*
 * Request to create a named table from a given schema.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlCreateTable
    {


        String TableName { get; }
        ITableSchema TableSchema { get; }


    }
}
