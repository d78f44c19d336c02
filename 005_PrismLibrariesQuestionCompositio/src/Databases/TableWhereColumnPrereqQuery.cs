namespace Prism.Libraries.QuestionComposition.Databases
{
    using System;
    using System.Data;
    using System.Xml.Serialization;

    /// <summary>
    /// Asks the local copy (the ElastiCube of <see cref="CloudId"/>) for a known value of one column,
    /// e.g. its maximum, so that a <see cref="TableWhereColumnQuery"/> reads only the rows past it.
    /// </summary>
    public class TableWhereColumnPrereqQuery : TableQuery
    {
        /// <summary>
        /// Rounds a date found in the local copy down to a level and moves it by <see cref="Delta"/>
        /// units of that level, so the next read starts a little earlier.
        /// </summary>
        public class DateTimeCleanUpMethod
        {
            public enum DateTimeLevels
            {
                Year,
                Month,
                Day,
                Hour,
                Minute,
                Second
            }

            public DateTimeCleanUpMethod()
            {
            }

            public DateTimeCleanUpMethod(DateTimeLevels level, int delta)
            {
                Level = level;
                Delta = delta;
            }

            [XmlAttribute]
            public DateTimeLevels Level { get; set; }

            [XmlAttribute]
            public int Delta { get; set; }

            public DateTime CleanUp(DateTime value)
            {
                switch (Level)
                {
                    case DateTimeLevels.Year:
                        return new DateTime(value.Year, 1, 1).AddYears(Delta);
                    case DateTimeLevels.Month:
                        return new DateTime(value.Year, value.Month, 1).AddMonths(Delta);
                    case DateTimeLevels.Day:
                        return value.Date.AddDays(Delta);
                    case DateTimeLevels.Hour:
                        return new DateTime(value.Year, value.Month, value.Day, value.Hour, 0, 0).AddHours(Delta);
                    case DateTimeLevels.Minute:
                        return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0).AddMinutes(Delta);
                    default:
                        return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second).AddSeconds(Delta);
                }
            }
        }

        public TableWhereColumnPrereqQuery()
        {
        }

        public TableWhereColumnPrereqQuery(string table, string cloudId, string columnName)
            : base(table)
        {
            CloudId = cloudId;
            ColumnName = columnName;
        }

        [XmlAttribute]
        public string CloudId { get; set; }

        [XmlAttribute]
        public string ColumnName { get; set; }

        [XmlAttribute]
        public KnownColumnValues ColumnValue { get; set; }

        [XmlAttribute]
        public SqlDbType ColumnType { get; set; }

        [XmlElement]
        public DateTimeCleanUpMethod CleanUpMethod { get; set; }
    }
}
