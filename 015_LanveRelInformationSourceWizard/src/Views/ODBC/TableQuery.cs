/*
 * Holds the SELECT query for each table of an ODBC source. TableQueries is a list of TableQuery
 * built from table and schema pairs, with lookup by table name that ignores case and helpers that
 * push a delimiter or query text into one or all entries. Each TableQuery keeps two alternative
 * texts, one generated from a delimiter and one typed by the user, and QueryMode picks which one
 * Query returns. The setters switch the mode themselves, so the last non-empty text assigned
 * decides it, while assigning a Delimiter regenerates the delimited text and leaves the mode
 * alone.
 */
using System;
using System.Collections.Generic;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
	public class TableQueries : List<TableQuery>
	{
		public class TableNameToSchemaTuple
		{
			private string _tableName;
			private string _schemaName;

			public TableNameToSchemaTuple(string tableName, string schemaName)
			{
				_tableName = tableName;
				_schemaName = schemaName;
			}

			public string TableName
			{
				get { return _tableName; }
				set { _tableName = value; }
			}

			public string SchemaName
			{
				get { return _schemaName; }
				set { _schemaName = value; }
			}
		}

		public TableQueries()
			: base()
		{
		}

		public TableQueries(IEnumerable<TableNameToSchemaTuple> tableNameToSchemaTuples)
		{
			foreach(var tuple in tableNameToSchemaTuples)
			{
				this.Add(new TableQuery(tuple.TableName, tuple.SchemaName));
			}
		}

		/// <summary>
		/// Each Delimiter assignment rebuilds that entry's delimited text but keeps its mode, so
		/// User-mode entries still return their typed query.
		/// </summary>
		public void ApplyAll(TableQueryDelimiter delimiter)
		{
			ForEach((tq) => tq.Delimiter = delimiter);
		}

		public void ApplyTable(string tableName, TableQueryDelimiter delimiter)
		{
			var query = this[tableName];
			if (query == null)
				return;

			query.Delimiter = delimiter;
		}

		/// <summary>
		/// This uses the DelimitedDefinedQuery setter, so non-empty text also switches the entry to
		/// Delimited mode. An unknown table name is ignored.
		/// </summary>
		public void ApplyTable(string tableName, string query)
		{
			var currentQuery = this[tableName];
			if (currentQuery == null)
				return;

			currentQuery.DelimitedDefinedQuery = query;
		}

		/// <summary>
		/// Returns the first entry whose name matches ignoring case, e.g. "orders" finds "Orders",
		/// or null when none does.
		/// </summary>
		public TableQuery this[string tableName]
		{
			get { return this.Find((tq) => tq.TableName.Equals(tableName, StringComparison.OrdinalIgnoreCase)); }
		}
	}

	public class TableQuery : ICloneable, IComparable
	{
		#region Constants

		/// <summary>
		/// {0} and {1} are the opening and closing delimiters, {2} the schema and {3} the table;
		/// with brackets, schema dbo and table Orders give SELECT * FROM [dbo].[Orders].
		/// </summary>
		public const string DEFAULT_QUERY_STRUCTURE_WITH_SCHEMA = "SELECT * FROM {0}{2}{1}.{0}{3}{1}";
		public const string DEFAULT_QUERY_STRUCTURE_WITHOUT_SCHEMA = "SELECT * FROM {0}{2}{1}";

		#endregion

		#region Members

		private Mode _mode;
		private string _schemaName;
		private string _name;
		private string _delimitedDefinedQuery;
		private bool _isOverriden;
		private TableQueryDelimiter _delimiter;
		private string _userDefinedQuery;

		#endregion

		#region Constructors

		public TableQuery()
		{
		}

		/// <summary>
		/// The Delimiter assignment already builds the bracketed text. Assigning it again through
		/// the property also sets Delimited mode, since that text always has content.
		/// </summary>
		public TableQuery(string tableName, string schemaName)
			: this()
		{
			this.TableName = tableName;
			this.SchemaName = schemaName;

			this.Delimiter = new TableQueryDelimiter(TableQueryDelimiter.AvailableDelimiter.SquareBrackets);
			this.DelimitedDefinedQuery = GetDefaultQuery(tableName, schemaName);
		}

		/// <summary>
		/// The mode ends as User if userDefinedQuery is non-empty, otherwise Delimited.
		/// </summary>
		public TableQuery(string tableName, string schemaName, string delimitedQuery, string userDefinedQuery)
			: this(tableName, schemaName)
		{
			this.DelimitedDefinedQuery = delimitedQuery;
			this.UserDefinedQuery = userDefinedQuery;
		}
		
		/// <summary>
		/// The Delimiter setter runs last, so a delimiter it sees as different replaces
		/// delimitedQuery with generated text, and a null one empties it.
		/// </summary>
		public TableQuery(string tableName, string schemaName, string delimitedQuery, TableQueryDelimiter delimiter)
			: this(tableName, schemaName, delimitedQuery, string.Empty)
		{
			this.Delimiter = delimiter;
		}

		/// <summary>
		/// Used by Clone. The chained setters may regenerate text or switch mode, so the fields are
		/// written directly to keep the exact texts and mode.
		/// </summary>
		private TableQuery(string tableName, string schemaName, string delimitedQuery, TableQueryDelimiter delimiter, string userDefinedQuery, Mode mode)
			: this(tableName, schemaName, delimitedQuery, delimiter)
		{
			_delimitedDefinedQuery = delimitedQuery;
			_userDefinedQuery = userDefinedQuery;
			_mode = mode;
		}

		#endregion

		#region Public Members

		public string UserDefinedQuery
		{
			get { return _userDefinedQuery; }
			set
			{
				_userDefinedQuery = value;
				
				// auto-set mode
				if (!string.IsNullOrEmpty(_userDefinedQuery))
					QueryMode = Mode.User;
			}
		}

		public Mode QueryMode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		public bool IsDelimited { get { return _mode == Mode.Delimited; } }

		public bool IsUserDefined { get { return _mode == Mode.User; } }
		
		public string TableName
		{
			get { return _name; }
			set { _name = value; }
		}

		public string SchemaName
		{
			get { return _schemaName; }
			set { _schemaName = value; }
		}

		public string Query
		{
			get {
				if (IsUserDefined)
					return UserDefinedQuery;
				else
					return DelimitedDefinedQuery;
			}
		}

		public string DelimitedDefinedQuery
		{
			get
			{
				return _delimitedDefinedQuery;
			}
			set
			{
				// update the delimited query
				_delimitedDefinedQuery = value;
				
				// auto-set mode
				if (!string.IsNullOrEmpty(_delimitedDefinedQuery))
					QueryMode = Mode.Delimited;
			}
		}

		/// <summary>
		/// A null delimiter empties the delimited text and leaves the mode. Any other value
		/// rebuilds the text through the field, also without changing the mode. Assigning the
		/// delimiter already held returns early and keeps delimited text that was set by hand.
		/// </summary>
		public TableQueryDelimiter Delimiter
		{
			get { return _delimiter; }
			set
			{
				if (_delimiter == value)
					return;

				_delimiter = value;

				// clear-out the string
				if (_delimiter == null)
				{
					DelimitedDefinedQuery = string.Empty;
					return;
				}

				_delimitedDefinedQuery = IsSchemaDefined(_schemaName)
				                         	? string.Format(
				                         	  	DEFAULT_QUERY_STRUCTURE_WITH_SCHEMA,
				                         	  	_delimiter.StartingDelimiter,
				                         	  	_delimiter.EndingDelimiter, _schemaName, TableName)
				                         	: string.Format(
				                         	  	DEFAULT_QUERY_STRUCTURE_WITHOUT_SCHEMA,
				                         	  	_delimiter.StartingDelimiter,
				                         	  	_delimiter.EndingDelimiter, TableName);
			}
		}

		#endregion

		#region Static Members

		private static bool IsSchemaDefined(string schemaName)
		{
			return !string.IsNullOrEmpty(schemaName);
		}

		public static string GetDefaultQuery(string tableName, string schemaName)
		{
			return IsSchemaDefined(schemaName)
			       	? string.Format(
			       	  	DEFAULT_QUERY_STRUCTURE_WITH_SCHEMA, 
						"[", "]", schemaName, tableName)
			       	: string.Format(
			       		DEFAULT_QUERY_STRUCTURE_WITHOUT_SCHEMA,
			       		"[", "]", tableName);
		}

		public static string GetQuery(string tableName, string schemaName, TableQueryDelimiter delimiter)
		{
			if (delimiter == null)
                return null;

			return IsSchemaDefined(schemaName)
			       	? string.Format(
			       		DEFAULT_QUERY_STRUCTURE_WITH_SCHEMA,
			       		delimiter.StartingDelimiter,
			       		delimiter.EndingDelimiter, schemaName, tableName)
			       	: string.Format(
			       		DEFAULT_QUERY_STRUCTURE_WITHOUT_SCHEMA,
			       		delimiter.StartingDelimiter,
			       		delimiter.EndingDelimiter, tableName);
		}

		public static TableQueryDelimiter GetDefaultDelimiter()
		{
			return new TableQueryDelimiter(TableQueryDelimiter.AvailableDelimiter.SquareBrackets);
		}

		#endregion

		#region Clone and Compare

		public object Clone()
		{
			return new TableQuery(TableName, SchemaName, DelimitedDefinedQuery,
			                 	  Delimiter == null ? null : (TableQueryDelimiter) Delimiter.Clone(), 
			                 	  UserDefinedQuery, QueryMode);
		}

		/// <summary>
		/// Null, a non-TableQuery or a query in another mode gives 1. Otherwise the active Query
		/// texts decide, so table and schema names count only through that text.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null || !(obj is TableQuery))
				return 1;

			var t = obj as TableQuery;
			if (this.QueryMode != t.QueryMode)
				return 1;

			return Query.CompareTo(t.Query);
		}

		public override bool Equals(object obj)
		{
			return CompareTo(obj) == 0;
		}
		#endregion

		#region Enums

		/// <summary>
		/// Delimited is the zero value, so a TableQuery made with the parameterless constructor
		/// starts in Delimited mode.
		/// </summary>
		public enum Mode
		{
			Delimited,
			User
		}

		#endregion
	}
}
