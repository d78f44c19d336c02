/*
 * Reads back a whole table written by XmlTableWriter. Read consumes the DbReader start tag, and
 * ReadSchema builds the TableSchema from the Schema element and its Cols and Idxs children.
 * ReadRows supplies the rows, the schema and rows are combined into a DbTable, and the DbReader
 * end tag is consumed before that table is returned.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	public partial class XmlTableReader
	{
		private XmlTextReader xtr;

		private TableSchema ReadSchema()
		{
			if(this.xtr.Name != XmlTableWriter.N_SCHEMA)
				throw new InvalidOperationException("Expecting node '" + XmlTableWriter.N_SCHEMA + "' but encountered '" + this.xtr.Name + "'.");
			string pn = this.xtr.GetAttribute(XmlTableWriter.A_PROVIDERNAME);
			string dn = this.xtr.GetAttribute(XmlTableWriter.A_DATABASENAME);
			string tn = this.xtr.GetAttribute(XmlTableWriter.A_TABLENAME);
			string sn = this.xtr.GetAttribute(XmlTableWriter.A_SCHEMANAME);
			string desc = this.xtr.GetAttribute(XmlTableWriter.A_DESC);
            // Unlike TableSchemaReader, dates use long.Parse, so a missing CDATE or MDATE throws
            // ArgumentNullException and a non-numeric one throws FormatException.
            DateTime createdOn = new DateTime(long.Parse(this.xtr.GetAttribute(XmlTableWriter.A_CREATEDON)));
            DateTime lastModified = new DateTime(long.Parse(this.xtr.GetAttribute(XmlTableWriter.A_LASTMODIFIED)));
            TableSchema ts = new TableSchema(pn, dn, tn, lastModified, createdOn, desc, sn);
            // Attributes are read while the reader is positioned on Schema; only then is its start
            // tag consumed.
            this.xtr.ReadStartElement();
			if(this.xtr.IsEmptyElement)
				this.xtr.ReadStartElement(XmlTableWriter.N_COLUMNS);
			else
			{
				this.xtr.ReadStartElement(XmlTableWriter.N_COLUMNS);
				DataColumnReader dcr = new DataColumnReader();
				while(this.xtr.NodeType != XmlNodeType.EndElement)
				{
					DataColumn dc = (DataColumn)dcr.Read(this.xtr);
					ts.DataColumns.Add(dc);
				}
				this.xtr.ReadEndElement();
			}
			if(this.xtr.IsEmptyElement)
				this.xtr.ReadStartElement(XmlTableWriter.N_INDEXES);
			else
			{
				this.xtr.ReadStartElement(XmlTableWriter.N_INDEXES);
				TableIndexReader tir = new TableIndexReader();
				while(this.xtr.NodeType != XmlNodeType.EndElement)
				{
					TableIndex ti = (TableIndex)tir.Read(this.xtr);
					ts.Indexes.Add(ti);
				}
				this.xtr.ReadEndElement();
			}
			// Closes Schema; this element has no Props child, matching what
			// XmlTableWriter.WriteSchema writes.
			this.xtr.ReadEndElement();
			return ts;
		}

		public XmlTableReader(XmlTextReader xtr)
		{
			if(xtr == null)
				throw new ArgumentNullException("xtr");
			this.xtr = xtr;
		}

		public IDbReader Read()
		{
			// Read start element. 
			this.xtr.ReadStartElement(XmlTableWriter.ROOT);
			// Create a db table.
			TableSchema ts = ReadSchema();
			// Rows follow Schema inside DbReader, so they must be read before the end tag below.
			DataRowCollection drc = this.ReadRows();
			DbTable dbt = new DbTable(ts);
			dbt.Rows.AddRange(drc);
			// Read end element.
			this.xtr.ReadEndElement();
			return dbt;
		}
	}
}
