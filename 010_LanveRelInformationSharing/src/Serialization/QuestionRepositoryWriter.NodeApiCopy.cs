/*
 * Routes repository writes by the runtime type of the data. Slicers, nodes and techniques each go
 * to their own library writer (QuestionWriter, NodeWriter, TechniqueWriter) with XML as the
 * format. Documents are serialized by PrismDocument onto a writer the caller supplies. Both
 * overloads pass commandUniqueID through unchanged.
 */
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Serialization;
using LanveRel.RepositoryServices;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Serialization
{
    public partial class QuestionRepositoryWriter : IRepositoryWriter
    {
        #region IRepositoryWriter Members
        /// <summary>
        /// Serializes only slicers, nodes and techniques; any other data is ignored. Each call uses
        /// its own writer over an in-memory stream.
        /// </summary>
        public void Write(ISerializableData data, string commandUniqueID)
        {
            // The else-if chain stops at the first matching type test, so an object matching more
            // than one of these types goes to the earliest branch.
            if(data is Slicer)
                QuestionWriter.CreateWriter(data).Serialize(new XmlTextWriter(new System.IO.MemoryStream(), System.Text.Encoding.Unicode), Prism.Libraries.QuestionComposition.Serialization.SerializationTypes.XML, commandUniqueID);
            else if(data is Node)
                NodeWriter.CreateWriter(data).Serialize(new XmlTextWriter(new System.IO.MemoryStream(), System.Text.Encoding.Unicode), Prism.Libraries.QuestionComposition.Serialization.SerializationTypes.XML, commandUniqueID);
            else if(data is Technique)
                TechniqueWriter.CreateWriter(data).Serialize(new XmlTextWriter(new System.IO.MemoryStream(), System.Text.Encoding.Unicode), Prism.Libraries.QuestionComposition.Serialization.SerializationTypes.XML, commandUniqueID);
        }

        /// <summary>
        /// Only documents are written, with their databaseKey value as the id and without history.
        /// </summary>
        public void Write(XmlTextWriter writer, object data, string commandUniqueID)
        {
            // This overload never flushes or closes the writer, so the caller keeps ownership of
            // it.
            if(data is IDocument)
            {
                // An IDocument that is not a PrismDocument makes the cast below yield null, and
                // the Serialize call then throws NullReferenceException.
                IDocument doc = data as IDocument;
                (doc as PrismDocument).Serialize(doc.Read<string>("databaseKey"), false, writer);
            }            
        }
        #endregion
    }
}
