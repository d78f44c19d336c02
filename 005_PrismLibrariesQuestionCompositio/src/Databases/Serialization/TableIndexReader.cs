/*
 * Rebuilds a TableIndex from its Name, TableName, IsClustered and IsUnique attributes and from a
 * Columns element, whose Column children DataColumnReader reads in turn. A missing flag attribute
 * reads as false.
 */
using System;
using System.Collections.Specialized;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	public class TableIndexReader : GenericReader
	{
		public TableIndexReader() {}

		protected override Object ReadContent(NameValueCollection startElementAttributes)
		{
			string name			= startElementAttributes["Name"];
			string tableName	= startElementAttributes["TableName"];
			bool isClustered	= Convert.ToBoolean(startElementAttributes["IsClustered"]);
			bool isUnique		= Convert.ToBoolean(startElementAttributes["IsUnique"]);

			TableIndex index = new TableIndex(name, tableName, isClustered, isUnique);

			// An empty Columns element is skipped, leaving the index with no columns.
			if(this.xtr.IsEmptyElement)
				this.xtr.Read();
			else
			{
				this.xtr.ReadStartElement("Columns");
				DataColumnReader columnReader = new DataColumnReader();
				
				while(this.xtr.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					index.Columns.Add((DataColumn)columnReader.Read(this.xtr));
				}
				this.xtr.ReadEndElement();
			}

			return index;
		}
	}
}
