/*
 * Writes one table as a "Table" element with its name as an attribute. Three child sections follow
 * in a fixed order: Columns, Rows and Indices. Each entry is handed to a part writer held in a
 * field, together with the shared xtw, so nested output goes into the same XML stream. Header and
 * Version tag this format for the GenericWriter base.
 */
using System;


namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	#region TableWriter

	public class TableWriter : GenericWriter
	{

		#region Constants

		internal const string HEADER  = "A070C2D2017C462eB5F52577CE78B48B";
		internal const string VERSION = "1.2";

		internal const string START_ELEMENT = "Table";
		internal const string ATTR_TABLENAME = "Name";

		internal const string NODE_COLUMNS = "Columns";
		internal const string NODE_ROWS = "Rows";
        internal const string NODE_DATATYPES = "DataTypes";
        internal const string NODE_DATATYPE = "DataType";
        internal const string ATTR_DATATYPENAME = "Name";        
		internal const string NODE_COLUMN = "Column";
		internal const string NODE_ROW = "Row";
		internal const string NODE_INDICES = "Indices";

		#endregion

		#region Member Variables

		// Table parts
		DataColumnWriter	  columnWriter   = new DataColumnWriter();
        /// <summary>
        /// The three part writers are created once with each TableWriter and reused for every table
        /// and entry it writes.
        /// </summary>
        DataRowWriter		  rowWriter		 = new DataRowWriter();
		TableIndexWriter	  indexWriter	 = new TableIndexWriter();

		#endregion

		#region Constructors

		public TableWriter()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// The sections are always written in the order Columns, Rows, Indices. Each section
		/// element is emitted even when its collection is empty.
		/// </summary>
		private void Xml_WriteContent(ITable table)
		{
			// Columns
			xtw.WriteStartElement(NODE_COLUMNS);
			for(int i=0; i<table.DataColumns.Count; i++)
			{
				columnWriter.Write(table.DataColumns[i], xtw);
			}
			xtw.WriteEndElement();

			// Rows
			xtw.WriteStartElement(NODE_ROWS);
			// This rewinds the row cursor before walking it. Without the reset, a cursor left
			// partway through by earlier code would skip the rows it had already passed.
			table.DataRows.Reset();
			while(table.DataRows.MoveNext())
			{
				// One row is written per successful MoveNext, taken from CurrentRow, until the
				// cursor reports no more rows.
				rowWriter.Write(table.DataRows.CurrentRow, xtw);
			}
			xtw.WriteEndElement();
		
			// Indices
			xtw.WriteStartElement(NODE_INDICES);
			for(int i=0; i<table.Indexes.Count; i++)
			{
				indexWriter.Write(table.Indexes[i], xtw);
			}
			xtw.WriteEndElement();


		}

		#endregion

		#region GenericWriter Overrides

			protected override void WriteStartElement(object o)
			{
				xtw.WriteStartElement(START_ELEMENT);
			}

			protected override bool WriteStartElementAttributes(object o)
			{
				if(o == null)
					throw new ArgumentNullException("o");

				if( (o is ITable) == false)
					throw new ArgumentException("Argument 'o' must be an ITable object.");

				Table t = (Table)o;
				// Only the table name goes into an attribute; all other table data is written by
				// WriteContent.
				xtw.WriteAttributeString(ATTR_TABLENAME, t.Name);

				return true;
			}

			protected override void WriteContent(object o)
			{
				if(o == null)
					throw new ArgumentNullException("o");

				if( (o is ITable) == false)
					throw new ArgumentException("Argument 'o' must be an ITable object.");

				ITable t = (ITable)o;
				Xml_WriteContent(t);
			}






		#endregion

		#region Properties

		protected override string Header
		{
			get { return HEADER; }
		}

		protected override string Version
		{
			get { return VERSION; }
		}

		#endregion

	}

	#endregion

}
