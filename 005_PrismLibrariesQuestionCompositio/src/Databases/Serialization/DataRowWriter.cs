/*
 * Writes a row as a Row element holding an Items element, with one Item or ErroneousItem child for
 * each non-DBNull value, each tagged with its column ordinal. The constants also name the elements
 * DataRowReader expects.
 */
using System;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	public class DataRowWriter : GenericWriter
	{
		internal const string START_ELEMENT	= "Row";
		internal const string NODE_ITEMS	= "Items";
		internal const string ATTR_ITEMCOUNT= "ItemCount";
		internal const string NODE_ITEM		= "Item";
		internal const string ATTR_VALUE	= "Value";
		internal const string ATTR_ISNULL	= "IsNull";
		internal const string ATTR_ORDINAL	= "Ordinal";

		internal const string NODE_ERRONEOUSITEM= "ErroneousItem";
		internal const string ATTR_MESSAGE = "Message";

		public DataRowWriter() : base() {}
		
		protected override void WriteStartElement(object o)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}

		protected override void WriteContent(object o)
		{
			if(o == null)
				throw new ArgumentNullException("o");
			if(!(o is IDataRow))
				throw new ArgumentException("Argument 'o' must be an IDataRow object.");

			DataRow dataRow = (DataRow)o;
			this.xtw.WriteStartElement(NODE_ITEMS);

			for(int i = 0; i < dataRow.ItemCount; i++)
			{
				// A DBNull value produces no child; the reader restores it because it fills every
				// slot with DBNull before reading.
				bool isDbNull = (dataRow[i] == DBNull.Value);
				if(!isDbNull)
				{
					if(dataRow[i] is ErroneousRowItem)
					{
						// For an error item, only the ordinal and message are kept.
						this.xtw.WriteStartElement(NODE_ERRONEOUSITEM);
						this.xtw.WriteAttributeString(ATTR_ORDINAL, i.ToString());
						this.xtw.WriteAttributeString(ATTR_MESSAGE, (dataRow[i] as ErroneousRowItem).Message);
						xtw.WriteEndElement();
					}
					else
					{
						this.xtw.WriteStartElement(NODE_ITEM);
						this.xtw.WriteAttributeString(ATTR_ORDINAL, i.ToString());
						// A DateTime is written as its Ticks so it round-trips exactly. Other
						// values use ToString, which DataRowReader parses back according to the
						// column's SqlDbType.
						if(dataRow[i] is DateTime)
							this.xtw.WriteAttributeString(ATTR_VALUE, ((DateTime)dataRow[i]).Ticks.ToString());
						else
							this.xtw.WriteAttributeString(ATTR_VALUE, dataRow[i].ToString());
						xtw.WriteEndElement();
					}
				}
			}

			this.xtw.WriteEndElement();
		}
	}
}
