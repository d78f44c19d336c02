using System.IO;
using Divan;

namespace ValvaRo.Couch
{
    ///  <summary>
    ///  contains the server response
    ///  </summary>
    public class CouchGetAttachmentResponse : IGetAttachmentResponse
    {
        private ICouchDatabase _db;
        private CouchDocument _doc;
        internal CouchGetAttachmentResponse(ICouchDatabase db, CouchDocument doc)
        {
            _db = db;
            _doc = doc;
        }

        /// <summary>
        ///  the method to get the attachment
        ///  </summary>
        ///  <param name="name">the name of the attachment</param>
        ///  <returns>the file named as a stream</returns>
        public Stream GetAttachment(string name)
        {
            // The caller owns the returned stream and must dispose it so the HTTP response is
            // released.
            return _db.ReadAttachment(_doc, name).GetResponseStream();
        }
    }
}
