/*
 * Describes a table read that is filtered by comparing one column with an expected value, plus an
 * optional LastSyncDays count. Each setter raises a property-change notice only when the value
 * changes. LastSyncDays and IsLastDaysSynced are linked, so setting one updates and announces
 * both.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    using System.Xml.Serialization;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Databases.Translation;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Base.Serialization;

    public class TableWhereColumnQuery : TableQuery
    {
        public const int INVALID_LAST_DAYS = -111;

        #region Fields (4)

        string _columnName;
        object _expectedValue;
        ComparisonOperator _operator;
        int? _lastSyncDays;

        #endregion Fields

        #region Constructors (4)

        /// <summary>
        /// Defaults to empty table, schema and column names with the EqualTo operator.
        /// </summary>
        public TableWhereColumnQuery()
            : this(string.Empty, string.Empty, string.Empty, ComparisonOperator.EqualTo)
        {
        }

        public TableWhereColumnQuery(string table)
            : this(table, string.Empty, string.Empty, ComparisonOperator.EqualTo)
        {
        }

        public TableWhereColumnQuery(string table, string schema, string column)
            : this(table, schema, column, ComparisonOperator.EqualTo)
        {
        }

        public TableWhereColumnQuery(string table, string schema, string columnName, ComparisonOperator op)
            : base(table, schema)
        {
            Operator = op;
            ColumnName = columnName;
        }

        #endregion Constructors

        #region Properties (5)

        [XmlAttribute]
        public string ColumnName
        {
            get
            {
                return _columnName;
            }

            set
            {
                if (_columnName == value)
                {
                    return;
                }

                _columnName = value;
                RaisePropertyChanged("ColumnName");
            }
        }

        /// <summary>
        /// Typed as object, so its XML form is handled by the ObjectElementInstanciator and
        /// ObjectElementCreator named here.
        /// </summary>
        [CustomXmlElement(typeof(ObjectElementInstanciator), typeof(ObjectElementCreator))]
        public object ExpectedValue
        {
            get
            {
                return _expectedValue;
            }

            set
            {
                // The == here compares object references, so assigning a newly boxed value equal
                // to the current one still counts as a change and raises the notice.
                if (_expectedValue == value)
                {
                    return;
                }

                _expectedValue = value;
                RaisePropertyChanged("ExpectedValue");
            }
        }

        [XmlAttribute]
        public ComparisonOperator Operator
        {
            get
            {
                return _operator;
            }

            set
            {
                if (_operator == value)
                {
                    return;
                }

                _operator = value;
                RaisePropertyChanged("Operator");
            }
        }

        [XmlAttribute]
        public int? LastSyncDays
        {
            get { return _lastSyncDays; }
            set
            {
                // Announces both names because IsLastDaysSynced is computed from this value.
                UpdateOnChangeAndRaise(ref _lastSyncDays, value, new[] { "LastSyncDays", "IsLastDaysSynced" });
            }
        }

        public bool IsLastDaysSynced
        {
            get
            {
                return LastSyncDays != null;
            }
            set
            {
                // Turning it on keeps an existing count (for example, 7 stays 7), and only a null
                // count becomes 1; turning it off clears the count to null.
                if (value)
                {
                    if (LastSyncDays == null)
                    {
                        LastSyncDays = 1;
                    }
                }
                else
                {
                    LastSyncDays = null;
                }
                // Raised on every assignment, even when nothing changed, in addition to any notice
                // from LastSyncDays.
                RaisePropertyChanged("IsLastDaysSynced");
            }
        }
        #endregion Properties
    }
}
