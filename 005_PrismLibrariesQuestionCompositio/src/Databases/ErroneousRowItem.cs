/*
 * Records one problem found while inserting a row: its location, the value involved, a readable
 * message, and the Behaviour chosen for it, which starts as Skip. The Truncation and InvalidCast
 * factories build the message from the column name and row, and leave database name, table name
 * and value null.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
	public class ErroneousRowItem
	{
		#region Private member variables.
		
		private string databaseName;
		private string tableName;
		private string message;
		private object value;
		private int row;
		private int column;

		private InsertionErrorBehaviour behaviour;
		#endregion

		#region Factory methods (internal).

		/// <summary>
		/// For column Price and row 3 this yields "Column 'Price' Row 3: ", which both factories
		/// use as the message prefix.
		/// </summary>
		private static string BasicString(IDataColumn column, int row)
		{
			return "Column '" + column.Name + "' Row " + row + ": ";
		}

		internal static ErroneousRowItem Truncation(IDataColumn column, int columnIndex, int row, string value)
		{
			string message = BasicString(column, row) + "Value will be truncated: '" + value + "'.";
			return new ErroneousRowItem(null, null, columnIndex, row, null, message);
		}

		internal static ErroneousRowItem InvalidCast(IDataColumn column, int columnIndex, int row, string value, string type)
		{
			// With value "abc" and type "Decimal", the message ends "Cannot convert value 'abc' to
			// type 'Decimal'.".
			string message = BasicString(column, row) + "Cannot convert value '" + value + "' to type '" + type + "'.";
			return new ErroneousRowItem(null, null, columnIndex, row, null, message);
		}
		#endregion
		
		#region Constructor.
		
		internal ErroneousRowItem(string databaseName, string tableName, int column, int row, object value, string message)
		{
			this.databaseName = databaseName;
			this.tableName = tableName;
			this.value = value;
			this.message = message;
			this.row = row;
			this.column = column;

			// Skip holds until a caller assigns Behaviour.
			behaviour = InsertionErrorBehaviour.Skip;
		}
		#endregion

		#region Public read-only properties.

		public string DatabaseName
		{
			get { return databaseName; }
		}

		public string TableName
		{
			get { return tableName; }
		}

		public string Message
		{
			get { return message; }
		}

		public int Row
		{
			get { return row; }
		}

		public int Column
		{
			get { return column; }
		}

		public object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public InsertionErrorBehaviour Behaviour
		{
			get { return behaviour; }
			set { behaviour = value; }
		}
		#endregion
	}
}
