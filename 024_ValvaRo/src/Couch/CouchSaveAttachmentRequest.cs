using System.IO;
using Divan;

namespace ValvaRo.Couch
{
    /// <summary>
    /// implements the interface for saving an attachment
    /// </summary>
    public class CouchSaveAttachmentRequest : ISaveAttachmentRequest
    {
        private ICouchDatabase _db;
        private CouchDocument _doc;
        internal CouchSaveAttachmentRequest(ICouchDatabase db, CouchDocument doc)
        {
            _db = db;
            _doc = doc;
        }

        /// <summary>
        /// Save Attachment
        /// </summary>
        public void SaveAttachment(Stream s, string name, string mimeType)
        {
            // Writes the stream under the given name to the document held by this request.
            _db.WriteAttachment(_doc, name, s, mimeType);
        }
    }
}
