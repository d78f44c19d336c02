/*
 * Writes question documents to the repository. Write serializes the document's XML under a new
 * session id without history, and CreateObjectProperties stores the data source DID as an object
 * property.
 */
using System;
using System.Xml;

using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Documents;
using LanveRel.RepositoryServices;

using Prism.Runtime.AES.Documents;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
    public partial class QuestionRepositoryWriter : IRepositoryWriter, IWriter
    {
        #region constructors

        public QuestionRepositoryWriter() : base()
        {
        }

        #endregion

        public void Write(object o, XmlTextWriter writer)
        {
            // Throws for anything that is not a QuestionDocument before any XML is written.
            TypeErrorException.CheckType<QuestionDocument>(o);

            QuestionDocumentWriter questionWriter = new QuestionDocumentWriter(Guid.NewGuid().ToString(), o as QuestionDocument);
            questionWriter.ShouldSerializeHistory = false;
            questionWriter.Serialize(writer);
        }

        #region IRepositoryWriter

        public void CreateObjectProperties(object o, IPropertyDictionary props)
        {
            if (!(o is QuestionDocument))
            {
                throw new ArgumentException("Excepting question document");
            }
            QuestionDocument q = o as QuestionDocument;

            // Records the DID of the document returned by DataSourceDocument, not the stored
            // DataSourceDID string.
            props.AddNew("DataSourceDID", q.DataSourceDocument.DID);
        }



        #endregion
    }
}
