/*
 * Deserializes a question document from a repository file. The caller must pass exactly one
 * argument, the PrismDocument that will own it. QuestionDocumentReader reads the XML under a new
 * session id without history, and the result's LastModified comes from the file's modification
 * time.
 */
using System;
using System.IO;
using System.Xml;


using LanveRel.InformationSharing.Documents;
using LanveRel.RepositoryServices;


using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using LanveRel.Repository.Interfaces;

namespace LanveRel.InformationSharing.Serialization
{
    public partial class QuestionRepositoryReader : IRepositoryReader
    {
        public QuestionRepositoryReader()
        {
        }

        #region IRepositoryReader
        public object CreateObject(IFile file, params object[] parameters)
        {
            PrismDocument parentDocument = null;

            // Any other argument list leaves parentDocument null, and the method throws.
            if (parameters.Length == 1 && parameters[0] is PrismDocument)
            {
                parentDocument = parameters[0] as PrismDocument;
            }

            if (parentDocument == null)
            {
                throw new NullReferenceException("null reference parent document passed as argument, Cannot deserialize a question without a parent document!");
            }

            QuestionDocumentReader reader = new QuestionDocumentReader(Guid.NewGuid().ToString(), parentDocument.GetEnvironment(), parentDocument);
            reader.IsDeserializeHistory = false;

            QuestionDocument qdoc = null;
            Stream stm = file.BeginRead();
            using (XmlTextReader xtr = new XmlTextReader(stm))
            {
                xtr.WhitespaceHandling = WhitespaceHandling.Significant;
                // With no resolver, external references in the XML are not fetched.
                xtr.XmlResolver = null;

                // this is necessary for backwards compatibility 
                xtr.Read();
                reader.ReadElement(xtr);

                qdoc = reader.ObjectToRead as QuestionDocument;
                // Stamps the document with the file's modification time.
                qdoc.LastModified = RepositoryDocument.GetObjectModificationTime(file);
            }
            // The stream from BeginRead is handed back through EndRead once the XML reader has
            // been disposed.
            file.EndRead(stm);
                        
            return qdoc;
        }
        #endregion
    }
}
