/*
 * Rebuilds a DimensionTable from the attributes DimensionTableWriter writes. The table name, key
 * column and value column go to the constructor, and the date-part and date column names are set
 * through an object initializer. Each value is read as a plain string by the writer's constant
 * attribute name, so the order of attributes on the element does not matter.
 */
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class DimensionTableReader : GenericReader
	{
		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			string tableName = startElementAttributes[DimensionTableWriter.ATTR_TABLE_NAME];
			string keyColumn = startElementAttributes[DimensionTableWriter.ATTR_KEY_COLUMN];
			string valueColumn = startElementAttributes[DimensionTableWriter.ATTR_VALUE_COLUMN];
			// Any attribute absent from the element comes back null from NameValueCollection and
			// is assigned as is, with no default and no validation, so a partial element still
			// loads.
			string yearColumn = startElementAttributes[DimensionTableWriter.ATTR_YEAR_COLUMN];
			string quarterColumn = startElementAttributes[DimensionTableWriter.ATTR_QUARTER_COLUMN];
			string monthColumn = startElementAttributes[DimensionTableWriter.ATTR_MONTH_COLUMN];
			string dayColumn = startElementAttributes[DimensionTableWriter.ATTR_DAY_COLUMN];
			string hourColumn = startElementAttributes[DimensionTableWriter.ATTR_HOUR_COLUMN];
			string minuteColumn = startElementAttributes[DimensionTableWriter.ATTR_MINUTE_COLUMN];
			string secondColumn = startElementAttributes[DimensionTableWriter.ATTR_SECOND_COLUMN];
			string dayOfWeekColumn = startElementAttributes[DimensionTableWriter.ATTR_DAY_OF_WEEK_COLUMN];
			string weekOfYearColumn = startElementAttributes[DimensionTableWriter.ATTR_WEEK_OF_YEAR_COLUMN];
			string yearDateColum = startElementAttributes[DimensionTableWriter.ATTR_YEAR_DATE_COLUMN];
			string quarterDateColumn = startElementAttributes[DimensionTableWriter.ATTR_QUARTER_DATE_COLUMN];
			string monthDateColumn = startElementAttributes[DimensionTableWriter.ATTR_MONTH_DATE_COLUMN];
			string dayDateColumn = startElementAttributes[DimensionTableWriter.ATTR_DAY_DATE_COLUMN];
			// The week-of-year column lands in the property named WeekOfYear, the same property
			// the writer reads.
			return new DimensionTable(tableName, keyColumn, valueColumn)
			{
				YearsColumn		= yearColumn,
				QuarterColumn	= quarterColumn,
				MonthColumn		= monthColumn,
				DayColumn		= dayColumn,
				HourColumn		= hourColumn,
				MinuteColumn	= minuteColumn,
				SecondColumn	= secondColumn,
				DayOfWeekColumn	= dayOfWeekColumn,
				WeekOfYear		= weekOfYearColumn,
				YearDateColumn		= yearDateColum,
				QuarterDateColumn	= quarterDateColumn,
				MonthDateColumn		= monthDateColumn,
				DayDateColumn		= dayDateColumn
			};
		}
	}
}
