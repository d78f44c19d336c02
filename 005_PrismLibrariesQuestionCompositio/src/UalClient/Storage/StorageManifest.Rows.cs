using System;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.UalClient.Storage
{
	public partial class StorageManifest
	{
		/// <summary>
		/// Appends one row to the manifest table; the items follow the order of DataColumns.
		/// </summary>
		public void InsertRow(object[] items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			Table table = new Table(this.name);
			table.DataColumns.AddRange(this.DataColumns);
			table.DataRows.Add(items);
			this.database.AppendTable(table);
		}

		/// <summary>
		/// Rows of the manifest table whose column equals the value. One condition is given, so
		/// the operator is NotAnOperator.
		/// </summary>
		public IDataRowEnumerator SelectRows(string[] columnNames, object[] values, BooleanOperator booleanOperator)
		{
			if (columnNames == null)
				throw new ArgumentNullException("columnNames");
			if (values == null)
				throw new ArgumentNullException("values");
			if (columnNames.Length != 1 || values.Length != 1 || booleanOperator != BooleanOperator.NotAnOperator)
				throw new NotSupportedException("The manifest is filtered by one column.");

			return this.database.SelectRows(this.name, columnNames[0], values[0]).DataRows;
		}
	}
}
