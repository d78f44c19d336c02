using Divan;
namespace ValvaRo.Couch
{
    /// <summary>
    ///  holds the view needed for the query.
    ///  Inherits from <see cref="Divan.CouchQuery">CouchQuery</see>
    ///  </summary>
    public class CouchViewQuery : CouchQuery
    {
        internal CouchViewQuery()
        {
        }

    }
}
