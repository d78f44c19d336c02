/*
 * Writes a DimensionTable as one DimensionTable element whose attributes carry the table name, key
 * and value columns, and the names of its date-part and date columns. DimensionTableReader maps
 * each attribute back to the same property, using these constants for the attribute names on both
 * sides.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class DimensionTableWriter : GenericWriter
	{
		#region Consts
		/// <summary>
		/// Changing any of these strings changes the saved format, and documents written with the
		/// old names would no longer map onto the properties when read back.
		/// </summary>
		internal const string START_ELEMENT					= "DimensionTable";
		internal const string ATTR_TABLE_NAME				= "TableName";
		internal const string ATTR_KEY_COLUMN				= "KeyColumn";
		internal const string ATTR_VALUE_COLUMN				= "ValueColumn";
										
		/// <summary>
		/// Date-part columns; the reader sets them through property setters rather than the
		/// constructor and accepts them as null.
		/// </summary>
		internal const string ATTR_YEAR_COLUMN				= "YearColumn";
		internal const string ATTR_QUARTER_COLUMN			= "QuarterColumn";
		internal const string ATTR_MONTH_COLUMN				= "MonthColumn";
		internal const string ATTR_DAY_COLUMN				= "DayColumn";
		internal const string ATTR_HOUR_COLUMN				= "HourColumn";
		internal const string ATTR_MINUTE_COLUMN			= "MinuteColumn";
		internal const string ATTR_SECOND_COLUMN			= "SecondColumn";
		internal const string ATTR_DAY_OF_WEEK_COLUMN		= "DayOfWeekColumn";
		internal const string ATTR_WEEK_OF_YEAR_COLUMN		= "WeekOfYearColumn";
		internal const string ATTR_YEAR_DATE_COLUMN			= "YearDateColumn";
		internal const string ATTR_QUARTER_DATE_COLUMN		= "QuarterDateColumn";
		internal const string ATTR_MONTH_DATE_COLUMN		= "MonthDateColumn";
		internal const string ATTR_DAY_DATE_COLUMN			= "DayDateColumn";
		#endregion

		#region Methods
		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}

		protected override bool WriteStartElementAttributes(object o,
			SerializationContext context, SerializationType type)
		{
			// The cast throws InvalidCastException for any object other than a DimensionTable.
			DimensionTable dt = (DimensionTable)o;

			// All sixteen attributes are written on every call, null or not, in this order; the
			// reader looks them up by name, so the order itself carries no meaning.
			xtw.WriteAttributeString(ATTR_TABLE_NAME,				dt.TableName);
			xtw.WriteAttributeString(ATTR_KEY_COLUMN,				dt.KeyColumn);
			xtw.WriteAttributeString(ATTR_VALUE_COLUMN,				dt.ValueColumn);
			xtw.WriteAttributeString(ATTR_YEAR_COLUMN,				dt.YearsColumn);
			xtw.WriteAttributeString(ATTR_QUARTER_COLUMN,			dt.QuarterColumn);
			xtw.WriteAttributeString(ATTR_MONTH_COLUMN,				dt.MonthColumn);
			xtw.WriteAttributeString(ATTR_DAY_COLUMN,				dt.DayColumn);
			xtw.WriteAttributeString(ATTR_HOUR_COLUMN,				dt.HourColumn);
			xtw.WriteAttributeString(ATTR_MINUTE_COLUMN,			dt.MinuteColumn);
			xtw.WriteAttributeString(ATTR_SECOND_COLUMN,			dt.SecondColumn);
			xtw.WriteAttributeString(ATTR_DAY_OF_WEEK_COLUMN,		dt.DayOfWeekColumn);
			xtw.WriteAttributeString(ATTR_WEEK_OF_YEAR_COLUMN,		dt.WeekOfYear);
			xtw.WriteAttributeString(ATTR_YEAR_DATE_COLUMN,			dt.YearDateColumn);
			xtw.WriteAttributeString(ATTR_QUARTER_DATE_COLUMN,		dt.QuarterDateColumn);
			xtw.WriteAttributeString(ATTR_MONTH_DATE_COLUMN,		dt.MonthDateColumn);
			xtw.WriteAttributeString(ATTR_DAY_DATE_COLUMN,			dt.DayDateColumn);
			return true;
		}
		#endregion
	}
}
