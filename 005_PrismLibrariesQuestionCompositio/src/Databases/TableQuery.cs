namespace Prism.Libraries.QuestionComposition.Databases
{
    using System.Xml.Serialization;

    /// <summary>
    /// Reads the rows of one source table (optionally in a schema), up to <see cref="RowLimit"/>
    /// rows; a negative limit reads all.
    /// </summary>
    public class TableQuery : DatabaseQuery
    {
        string _table;
        string _schema;

        public TableQuery()
            : this(string.Empty, string.Empty)
        {
        }

        public TableQuery(string table)
            : this(table, string.Empty)
        {
        }

        public TableQuery(string table, string schema)
        {
            _table = table;
            _schema = schema;
        }

        [XmlAttribute]
        public string Table
        {
            get { return _table; }
            set { UpdateOnChangeAndRaise(ref _table, value, "Table"); }
        }

        [XmlAttribute]
        public string Schema
        {
            get { return _schema; }
            set { UpdateOnChangeAndRaise(ref _schema, value, "Schema"); }
        }
    }
}
