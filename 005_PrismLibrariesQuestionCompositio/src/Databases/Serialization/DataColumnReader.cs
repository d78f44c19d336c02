/*
 * Rebuilds a column definition from a Column element, the reverse of DataColumnWriter. Name,
 * alias, type, size, precision, scale and the attribute flag come from the start-element
 * attributes, and an optional SQL column expression comes from a nested Expression element.
 * Missing or unparsable precision, scale and IsAttribute values fall back to 0, 0 and false.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using Prism.Libraries.QuestionComposition.Databases.Translation.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	public class DataColumnReader : GenericReader
	{
		public DataColumnReader() {}

		protected override object ReadContent(NameValueCollection startElementAttributes)
		{
			string name					= startElementAttributes[DataColumnWriter.ATTR_NAME];
			string alias				= startElementAttributes[DataColumnWriter.ATTR_ALIAS];
			SqlDbType dataType			= (SqlDbType)Convert.ToInt32(startElementAttributes[DataColumnWriter.ATTR_DATATYPE]);
			int dataSize				= Convert.ToInt32(startElementAttributes[DataColumnWriter.ATTR_DATASIZE]);
			int precision;				
			if(!int.TryParse(startElementAttributes[DataColumnWriter.ATTR_NUMERICPRECISION], out precision))
				precision = 0;
			int scale;					
			if(!int.TryParse(startElementAttributes[DataColumnWriter.ATTR_NUMERICSCALE], out scale))
				scale = 0;
			bool isAttribute;			
			if(!bool.TryParse(startElementAttributes[DataColumnWriter.ATTR_ISATTRIBUTE], out isAttribute))
				isAttribute = false;

			DataColumn column;
			// Precision and scale are used only when scale is positive; otherwise the size
			// constructor is chosen, so a Decimal with precision 18 and scale 0 is rebuilt from
			// its DataSize alone.
			if(scale > 0)
				column = new DataColumn(name, alias, dataType, precision, scale);
			else
				column = new DataColumn(name, alias, dataType, dataSize);
			column.IsAttribute = isAttribute;

			// The writer always emits an Expression element, empty when there is no expression,
			// and both forms are consumed here so the reader moves past the column's content.
			if(this.xtr.Name == DataColumnWriter.NODE_EXPRESSION)
			{
				if(!this.xtr.IsEmptyElement)
				{
					this.xtr.ReadStartElement();
					// Read the expression.

					Prism.Libraries.QuestionComposition.Databases.Translation.Serialization.SqlColumnReader sqlColumnReader = new SqlColumnReader();
					column.Expression = (Prism.Libraries.QuestionComposition.Databases.Translation.ISqlColumn)sqlColumnReader.Read(this.xtr);

					this.xtr.ReadEndElement();
				}
				else
					this.xtr.ReadStartElement();
			}

			return column;
		}
	}
}
