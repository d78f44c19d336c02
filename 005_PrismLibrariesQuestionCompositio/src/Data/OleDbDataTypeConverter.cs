using System;


namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// A helper class for converting OleDb data type values into
	/// DataTypes values.  Alternatively, the conversion can be
	/// considered to be a mapping from the OleDb DBTYPE_ constants provided at
	/// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/oledb/htm/oledbconst_data_types.asp
	/// By convention, DBTYPE_ is replaced by OleDbDataType.
	/// </summary>
	internal class OleDbDataTypeConverter
	{
		/// <summary>
		/// Converts the specified OleDbDataType to a DataTypes value
		/// </summary>
		/// <param name="oleDbDataType">oleDbDataType</param>
		/// <returns>DataTypes</returns>
		public static DataTypes Convert(int oleDbDataType)
		{
			// Check integer types
			if (oleDbDataType == 12/*Variant*/)
				return DataTypes.Variant;
			else if (oleDbDataType == 6/*Currency*/)
				return DataTypes.Currency;
			else if (oleDbDataType == 2/*SmallInt*/ ||
				oleDbDataType == 3/*Integer*/ ||
				oleDbDataType == 17/*UnsignedTinyInt*/ ||
				oleDbDataType == 16/*TinyInt*/ ||
				oleDbDataType == 18/*UnsignedSmallInt*/ ||
				oleDbDataType == 19/*UnsignedInt*/ ||
				oleDbDataType == 20/*BigInt*/ ||
				oleDbDataType == 21/*UnsignedBigInt*/)
				return DataTypes.Integer;
			else if (oleDbDataType == 4/*Single*/ ||
				oleDbDataType == 5/*Double*/ ||
				oleDbDataType == 14/*Decimal*/)
				return DataTypes.Decimal;
			else if (oleDbDataType == 11/*Boolean*/)
				return DataTypes.Boolean;
			else if (oleDbDataType == 8/*BStr*/||
				oleDbDataType == 129/*Char*/||
				oleDbDataType == 130/*WChar*/) {
				// BStr, Char and WChar all map to String, so the converter does not tell fixed
				// width from variable length or ANSI from Unicode text.
				return DataTypes.String;
			}
			else if (oleDbDataType == 7/*Date*/ || oleDbDataType == 133/*DBDate*/)
				return DataTypes.Date;
			else if (oleDbDataType == 134/*DBTtime*/)
				return DataTypes.Time;

			// Any code not listed above, including combinations with flag bits such as arrays or
			// by-reference types, falls through to Unknown rather than throwing.
			return DataTypes.Unknown;
		}
	}
}
