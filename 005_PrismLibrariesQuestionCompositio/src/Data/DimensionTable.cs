/*
 * Maps a dimension table's name to the names of its key column, value column and calendar-part
 * columns. Each column property holds a column name, or null when the table has no such column.
 * Serialization is handed to a new DimensionTableWriter on each call.
 */
using System;
using System.Xml;
using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class DimensionTable : ISerializable
    {
        #region properties
        public string TableName { get; set; }
        public string KeyColumn { get; set; }
        public string ValueColumn { get; set; }
        public string YearsColumn { get; set; }
        public string QuarterColumn { get; set; }
        public string MonthColumn { get; set; }
        public string DayColumn { get; set; }
        public string HourColumn { get; set; }
        public string MinuteColumn { get; set; }
        public string SecondColumn { get; set; }
        public string DayOfWeekColumn { get; set; }
        public string WeekOfYear { get; set; }
        public string YearDateColumn { get; set; }
        public string QuarterDateColumn { get; set; }
        public string MonthDateColumn { get; set; }
        public string DayDateColumn { get; set; }
        #endregion

        #region constructor/destructor
        /// <summary>
        /// Every property ends up null. MinuteColumn is not listed here but is null by default as
        /// an auto-property.
        /// </summary>
        public DimensionTable()
        {
            TableName = null;
            KeyColumn = null;
            ValueColumn = null;
            YearsColumn = null;
            QuarterColumn = null;
            MonthColumn = null;
            DayColumn = null;
            HourColumn = null;
            SecondColumn = null;
            DayOfWeekColumn = null;
            WeekOfYear = null;
            YearDateColumn = null;
            QuarterDateColumn = null;
            MonthDateColumn = null;
            DayDateColumn = null;
        }

        /// <summary>
        /// Only the table, key and value names are set, and every calendar column stays null.
        /// </summary>
        public DimensionTable(string tableName, string keyColumn, string valueColumn)
        {
            TableName = tableName;
            KeyColumn = keyColumn;
            ValueColumn = valueColumn;
        }

        /// <summary>
        /// Copies all sixteen properties one by one, so a property added to the class must also be
        /// added here or copies will lose it.
        /// </summary>
        public DimensionTable(DimensionTable source)
        {
            if (source == null) throw new ArgumentNullException("source");

            TableName = source.TableName;
            KeyColumn = source.KeyColumn;
            ValueColumn = source.ValueColumn;
            YearsColumn = source.YearsColumn;
            QuarterColumn = source.QuarterColumn;
            MonthColumn = source.MonthColumn;
            DayColumn = source.DayColumn;
            HourColumn = source.HourColumn;
            MinuteColumn = source.MinuteColumn;
            SecondColumn = source.SecondColumn;
            DayOfWeekColumn = source.DayOfWeekColumn;
            WeekOfYear = source.WeekOfYear;
            YearDateColumn = source.YearDateColumn;
            QuarterDateColumn = source.QuarterDateColumn;
            MonthDateColumn = source.MonthDateColumn;
            DayDateColumn = source.DayDateColumn;
        }
        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// The string form and the XmlTextWriter form both pass the same context and type to the
        /// writer.
        /// </summary>
        public string Serialize(SerializationContext context, SerializationType type)
        {
            DimensionTableWriter printer = new DimensionTableWriter();
            return printer.Write(this, context, type);
        }

        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            DimensionTableWriter printer = new DimensionTableWriter();
            printer.Write(this, xtw, context, type);
        }

        #endregion
    }
}
