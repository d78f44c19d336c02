/*
 * Query holding raw SQL text and a flag that chooses between reading rows and executing without
 * results.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    using System.Xml.Serialization;

    public class SqlQuery : DatabaseQuery
    {

        public SqlQuery()
        {
            IsExecutingReader = true;
        }

        public SqlQuery(string sql)
            : this()
        {
            SqlExpression = sql;
        }

        public SqlQuery(string sql, bool isExecutingReader):
            this(sql)
        {
            IsExecutingReader = isExecutingReader;
        }

        [XmlAttribute]
        public bool IsExecutingReader { get; set; }

        [XmlElement]
        public string SqlExpression { get; set; }
    }
}
