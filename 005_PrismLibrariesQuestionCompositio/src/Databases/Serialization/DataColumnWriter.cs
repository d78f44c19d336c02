/*
 * Writes a column definition as a Column element. Its attributes hold the name, alias, data type
 * as an integer, size, numeric precision and scale, and the attribute flag, followed by an
 * Expression child written by SqlColumnWriter. DataColumnReader reads the same attribute and node
 * names, so changing one here changes the format both sides depend on.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
	public class DataColumnWriter : GenericWriter
	{
		internal const string START_ELEMENT		= "Column";
		internal const string ATTR_NAME			= "Name";
		internal const string ATTR_DATATYPE		= "DataType";
		internal const string ATTR_DATASIZE		= "DataSize";
		internal const string ATTR_NUMERICPRECISION = "NumericPrecision";
		internal const string ATTR_NUMERICSCALE = "NumericScale";
		internal const string ATTR_ALIAS = "Alias";
		internal const string ATTR_ISATTRIBUTE = "IsAttribute";
		internal const string NODE_EXPRESSION = "Expression";

		public DataColumnWriter() : base() {}

		protected override void WriteStartElement(object o)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}		

		protected override bool WriteStartElementAttributes(object o)
		{
			if(o == null) 
				throw new System.ArgumentNullException("o");
			if(!(o is IDataColumn)) 
				throw new System.ArgumentException("Argument 'o' must be an IDataColumn object.");

			IDataColumn column = (IDataColumn)o;

			this.xtw.WriteAttributeString(ATTR_NAME, column.Name);
			this.xtw.WriteAttributeString(ATTR_ALIAS, column.Alias);
			// The type is stored as the enum's integer, for example SqlDbType.Int as 8, and the
			// reader casts it straight back.
			this.xtw.WriteAttributeString(ATTR_DATATYPE, ((int)column.DataType).ToString());
			this.xtw.WriteAttributeString(ATTR_DATASIZE, column.DataSize.ToString());
			this.xtw.WriteAttributeString(ATTR_NUMERICPRECISION, column.NumericPrecision.ToString());
			this.xtw.WriteAttributeString(ATTR_NUMERICSCALE, column.NumericScale.ToString());
			this.xtw.WriteAttributeString(ATTR_ISATTRIBUTE, column.IsAttribute.ToString());

			return true;
		}

		protected override void WriteContent(object o)
		{
			IDataColumn column = (IDataColumn)o;

			// The Expression element is written even when there is no expression, so every Column
			// has this child and the reader's empty-element branch covers the null case.
			this.xtw.WriteStartElement(NODE_EXPRESSION);
			if(column.Expression != null)
			{
				SqlColumnWriter writer = new SqlColumnWriter();
				writer.Write(column.Expression, this.xtw);
			}
			this.xtw.WriteEndElement();
		}
	}
}
