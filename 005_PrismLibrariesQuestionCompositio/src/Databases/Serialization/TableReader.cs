/*
 * Rebuilds a table from three sibling elements in a fixed order, Columns, Rows and Indices, any of
 * which may be empty. Columns must come first because the row reader is built over the table's
 * column dictionary and converts each value by its column's type. ReadTable does the same work on
 * a caller's reader and also consumes the surrounding Table element.
 */
using System.Collections.Specialized;
using System.Xml;
using Prism.Libraries.QuestionComposition.Databases.LocalData;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	public class TableReader : GenericReader
	{
		private string dataSourceName;

		public TableReader(string dataSourceName)
		{
			if(dataSourceName == null)
				throw new System.ArgumentNullException("dataSourceName");
			this.dataSourceName = dataSourceName;
		}

		protected override object ReadContent(NameValueCollection startElementAttributes)
		{
			string name	= startElementAttributes["Name"];

			// The parameterless constructor gives the table a new GUID name.
			Table table = new Table();

			if(this.xtr.IsEmptyElement)
				this.xtr.Read();
			else
			{
				this.xtr.ReadStartElement("Columns");
				DataColumnReader columnReader = new DataColumnReader();
				// Each loop runs until the closing tag of its container, so every nested reader
				// must leave the position just after its own element.
				while(this.xtr.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					table.DataColumns.Add((DataColumn)columnReader.Read(this.xtr));
				}
				this.xtr.ReadEndElement();
			}

			if(this.xtr.IsEmptyElement)
				this.xtr.Read();
			else
			{
				this.xtr.ReadStartElement("Rows");
				// table.DataColumns is the schema's own dictionary, filled just above, so the rows
				// are typed against the columns already read.
				DataRowReader dataRowReader = new DataRowReader(table.DataColumns);
				while(this.xtr.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					table.DataRows.Add((IDataRow)dataRowReader.Read(this.xtr));
				}
				this.xtr.ReadEndElement();
			}

			if(this.xtr.IsEmptyElement)
				this.xtr.Read();
			else
			{
				this.xtr.ReadStartElement("Indices");
				TableIndexReader indexReader = new TableIndexReader();
				while(this.xtr.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					table.Indexes.Add((TableIndex)indexReader.Read(this.xtr));
				}
				this.xtr.ReadEndElement();	
			}

			return table;
		}

		/// <summary>
		/// Unlike ReadContent, this expects the reader on a Table start tag and leaves it past the
		/// matching end tag; a null tableInfo or reader throws.
		/// </summary>
		public ITable ReadTable(EmbeddedTableInfo tableInfo, XmlTextReader reader)
		{
			if(tableInfo == null)
				throw new System.ArgumentNullException("tableInfo");
			if(reader == null)
				throw new System.ArgumentNullException("reader");

			reader.ReadStartElement("Table");

			Table table = new Table();

			if(reader.IsEmptyElement)
				reader.Read();
			else
			{
				reader.ReadStartElement("Columns");
				DataColumnReader columnReader = new DataColumnReader();
				while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					table.DataColumns.Add((DataColumn)columnReader.Read(reader));
				}
				reader.ReadEndElement();
			}

			if(reader.IsEmptyElement)
				reader.Read();
			else
			{
				reader.ReadStartElement("Rows");
				DataRowReader dataRowReader = new DataRowReader(table.DataColumns);
				while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					table.DataRows.Add((IDataRow)dataRowReader.Read(reader));
				}
				reader.ReadEndElement();
			}

			if(reader.IsEmptyElement)
				reader.Read();
			else
			{
				reader.ReadStartElement("Indices");
				TableIndexReader indexReader = new TableIndexReader();
				while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					table.Indexes.Add((TableIndex)indexReader.Read(reader));
				}
				reader.ReadEndElement();	
			}

			// Closes the Table element opened at the start.
			reader.ReadEndElement();			
			
			return table;
		}
	}
}
