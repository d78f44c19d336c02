// Stand-in for Divan, a CouchDB client library: the document, database and query types that
// ValvaRo.Couch uses.
using System.IO;
using System.Net;

namespace Divan
{
    /// <summary>
    /// A CouchDB document, known by its id and revision.
    /// </summary>
    public class CouchDocument
    {
    }

    /// <summary>
    /// A CouchDB database: reads and writes a document's attachments.
    /// </summary>
    public interface ICouchDatabase
    {
        WebResponse ReadAttachment(CouchDocument document, string attachmentName);

        void WriteAttachment(CouchDocument document, string attachmentName, Stream attachmentData, string mimeType);
    }

    /// <summary>
    /// A query of a CouchDB view.
    /// </summary>
    public class CouchQuery
    {
        public CouchQuery()
        {
        }
    }
}
