namespace Prism.Libraries.QuestionComposition.Databases
{
    using System.Xml.Serialization;
    using Prism.Runtime.Base.ObjectModel;

    /// <summary>
    /// Base of every query a database runs through <see cref="IDatabase.Query"/>; the runner is
    /// chosen by the query's type (see <see cref="DatabaseQueryManager"/>).
    /// </summary>
    public abstract class DatabaseQuery : XmlAble
    {
        DatabaseQuery _prereqQuery;
        long _rowLimit = -1;

        /// <summary>
        /// A query to run first (e.g. on the local copy) whose answer this query depends on; null
        /// when there is none.
        /// </summary>
        [XmlElement]
        public DatabaseQuery PrereqQuery
        {
            get { return _prereqQuery; }
            set { UpdateOnChangeAndRaise(ref _prereqQuery, value, "PrereqQuery"); }
        }

        /// <summary>
        /// The most rows the query reads; a negative limit reads all.
        /// </summary>
        [XmlAttribute]
        public long RowLimit
        {
            get { return _rowLimit; }
            set { UpdateOnChangeAndRaise(ref _rowLimit, value, "RowLimit"); }
        }
    }
}
