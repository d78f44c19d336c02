/*
 * Turns an Items element back into a row, converting each stored string to the .NET type of its
 * column in the container given at construction. Every slot starts as DBNull and is filled only
 * for the Item and ErroneousItem children present, which matches the writer leaving DBNull values
 * out. An empty Items element yields DataRow.Empty instead of a row of DBNull values.
 */
using System;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	public class DataRowReader : GenericReader
	{
		/// <summary>
		/// Column definitions indexed by ordinal; their count sets the row width and their DataType
		/// picks the conversion for each value.
		/// </summary>
		private IDataColumnContainer columns;

		public DataRowReader(IDataColumnContainer columns)
		{
			if(columns == null)
				throw new ArgumentNullException("columns");

			this.columns = columns;
		}

		protected override Object ReadContent(System.Collections.Specialized.NameValueCollection startElementAttributes)
		{
			if(this.xtr.IsEmptyElement)
			{
				this.xtr.ReadStartElement(DataRowWriter.NODE_ITEMS);
				return DataRow.Empty;
			}
			this.xtr.ReadStartElement(DataRowWriter.NODE_ITEMS);

			object[] data = new object[this.columns.Count];
			for(int i = 0; i < data.Length; i++)
				data[i] = DBNull.Value;

			// Children are consumed one at a time until the reader reaches the closing Items tag.
			// Each child's Ordinal must be below the column count, or indexing the array fails.
			while(this.xtr.Name != DataRowWriter.NODE_ITEMS)
			{
				int ordinal = Convert.ToInt32(this.xtr.GetAttribute(DataRowWriter.ATTR_ORDINAL));
				
				if(this.xtr.Name == DataRowWriter.NODE_ERRONEOUSITEM)
				{
					string message = this.xtr.GetAttribute(DataRowWriter.ATTR_MESSAGE);
					// Only the ordinal and message are stored in the XML, so the other parts of
					// the error item are rebuilt as null or -1.
					data[ordinal] = new ErroneousRowItem(null, null, -1, ordinal, null, message);
					this.xtr.ReadStartElement(DataRowWriter.NODE_ERRONEOUSITEM);
				}
				else
				{
					string sValue = this.xtr.GetAttribute(DataRowWriter.ATTR_VALUE);
					
					// Conversion follows the column type: Value "42" becomes a boxed int 42 in an
					// Int column and a long in a BigInt column. DateTime and SmallDateTime values
					// are read as tick counts, as the writer stores them. Any type not listed
					// raises InvalidOperationException.
					if(columns[ordinal].DataType == SqlDbType.BigInt)
						data[ordinal] = Convert.ToInt64(sValue);
					else if(columns[ordinal].DataType == SqlDbType.Bit)
						data[ordinal] = Convert.ToBoolean(sValue);
					else if(columns[ordinal].DataType == SqlDbType.Char)
						data[ordinal] = sValue;
					else if(columns[ordinal].DataType == SqlDbType.DateTime)
						data[ordinal] = new DateTime(Int64.Parse(sValue));
					else if(columns[ordinal].DataType == SqlDbType.Decimal)
						data[ordinal] = Convert.ToDecimal(sValue);
					else if(columns[ordinal].DataType == SqlDbType.Float)
						data[ordinal] = Convert.ToDouble(sValue);
					else if(columns[ordinal].DataType == SqlDbType.Real)
						data[ordinal] = Convert.ToDouble(sValue);
					else if(columns[ordinal].DataType == SqlDbType.Int)
						data[ordinal] = Convert.ToInt32(sValue);
					else if(columns[ordinal].DataType == SqlDbType.Money)
						data[ordinal] = Convert.ToDecimal(sValue);
					else if(columns[ordinal].DataType == SqlDbType.NChar)
						data[ordinal] = sValue;
					else if(columns[ordinal].DataType == SqlDbType.NText)
						data[ordinal] = sValue;
					else if(columns[ordinal].DataType == SqlDbType.NVarChar)
						data[ordinal] = sValue;
					else if(columns[ordinal].DataType == SqlDbType.SmallInt)
						data[ordinal] = Convert.ToInt16(sValue);
					else if(columns[ordinal].DataType == SqlDbType.SmallDateTime)
						data[ordinal] = new DateTime(Int64.Parse(sValue));
					else if(columns[ordinal].DataType == SqlDbType.TinyInt)
						data[ordinal] = Convert.ToByte(sValue);
					else if(columns[ordinal].DataType == SqlDbType.Timestamp)
						data[ordinal] = Convert.ToDateTime(sValue);
					else if(columns[ordinal].DataType == SqlDbType.Text)
						data[ordinal] = sValue;
					else if(columns[ordinal].DataType == SqlDbType.UniqueIdentifier)
						data[ordinal] = new Guid(sValue);
					else if(columns[ordinal].DataType == SqlDbType.VarChar)
						data[ordinal] = sValue;
					else
						throw new InvalidOperationException("Cannot match appropriate SqlDbType member.");

					// The writer gives Item no content, so reading its start element moves to the
					// next sibling or to the closing Items tag.
					this.xtr.ReadStartElement(DataRowWriter.NODE_ITEM);
				}
			}
			this.xtr.ReadEndElement();

			return new DataRow(data);
		}
	}
}
