/*
 * Opens a reader over a CSV database after checking that the file still has as many columns as the
 * caller asked for. Run builds an expected table schema from the requested columns. It then reads
 * the file's current schema through a temporary CSVDatabase on the same path and throws
 * ColumnCountMismatchException when the counts differ. Only the counts are compared, not column
 * names or types. On success it opens a CSVDataReader with the expected schema and returns it
 * wrapped in a DatabaseReader, which the caller then owns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.CSV
{
    public class CsvAllQueryRunner : DatabaseQueryRunner<CSVDatabase, DatabaseQuery, IEnumerable<System.Data.DataColumn>, IDataReader>
    {
        #region DatabaseQueryRunner implementation
        public override IDataReader Run(CSVDatabase db, DatabaseQuery q, IEnumerable<System.Data.DataColumn> columns)
        {
            PrismNullArgumentException.VerifyNotNull(columns, "columns");

            // The expected schema uses the file name as both database and table name. Each
            // requested column keeps its name and gets the type group that
            // TableSchemaDifferencesHandler.GetNormalizedTypeGroup returns for its data type.
            TableSchema expected = new TableSchema("CSV", db.Filename, db.Filename, DateTime.Now, DateTime.Now, string.Empty, string.Empty);
            expected.DataColumns.AddRange(columns.Select(c => new DataColumn(c.ColumnName, c.ColumnName, TableSchemaDifferencesHandler.GetNormalizedTypeGroup(c.DataType), 0, 0)));

            // db.ConnectionProperties must be a CSVConnectionProperties; any other type yields
            // null here, and the next line then throws a NullReferenceException.
            CSVConnectionProperties connectionProperties = db.ConnectionProperties as CSVConnectionProperties;

            using (CSVDatabase temp = new CSVDatabase(connectionProperties.Path, null))
            {
                // make sure that table structure was not broken
                // teporary database will use new schema
                temp.CSVSchema = connectionProperties.CSVSchema.Clone();
                temp.UpdateSchema();

                temp.OpenConnection();
                TableSchema current = (TableSchema)temp.GetTableSchema(null);

                // if structure is not the same use option to update
                if (expected.DataColumns.Count < current.DataColumns.Count)
                {
                    // Example: three requested columns against a file that now has four columns
                    // takes this branch. Five requested columns against four takes the branch
                    // below.
                    throw new ColumnCountMismatchException(
						string.Format("Source CSV file has changed has more columns than defined. Expecting {0} columns and source file has {1} columns. Please update table via 'Build''Change Connectivity settings'", expected.DataColumns.Count, current.DataColumns.Count)
                    );
                }
                else if (expected.DataColumns.Count > current.DataColumns.Count)
                {
                    throw new ColumnCountMismatchException(
						string.Format("Source CSV file has changed has less columns than defined. Expecting {0} columns and source file has {1} columns. Please update table via 'Build''Change Connectivity settings'", expected.DataColumns.Count, current.DataColumns.Count)
                    );
                }

                temp.CloseConnection();
            }

            #region Create database reader
            // The reader is built on db's own CSVSchema, not on the clone, which only served the
            // count check. The reader is opened before it is wrapped.
            CSVDataReader txt = new CSVDataReader(db.CSVSchema, db.Filename, Encoding.Default, expected);
            txt.Open();

            DatabaseReader reader = new DatabaseReader(null, txt, db.CSVSchema.Culture, columns.ToArray());
            return reader;
            #endregion
        }
        #endregion
    }
}
