/*
 * Rebuilds a calculated member from a repository file. The DataSourceDID and DataSourceName file
 * properties, stored by CalculatedMemberRepositoryWriter.CreateObjectProperties, locate the data
 * source document through the manager. Its parent's UalSession and the source name feed a
 * CalculatedMemberReader, which parses the XML with a serialization context generated for that
 * data source. The result is stamped with the file's modification time and, if present, its Tag
 * property.
 */
using System;

using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;

using LanveRel.InformationSourceManager.Documents;

using Prism.Runtime.Base.Exceptions;           

using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Calculations;    


namespace LanveRel.InformationSourceManager.RepositorySerialization
{
    public class CalculatedMemberRepositoryReader : IRepositoryReader
    {

        public CalculatedMemberRepositoryReader()
        {
        }

        /// <summary>
        /// Both properties are checked before any lookup, so a file missing either one fails with
        /// ErrorInitiatingReader before the file is opened.
        /// </summary>
        public object CreateObject(IFile file, params object[] parameters)
        {
            if (!file.Properties.Contains("DataSourceDID"))
            {
                throw new ErrorInitiatingReader(this.GetType(), "Expecting data source did file property");
            }
            if (!file.Properties.Contains("DataSourceName"))
            {
                throw new ErrorInitiatingReader(this.GetType(), "Expecting data source name file property");
            }

            //get dataSource object
            string did = file.Properties["DataSourceDID"].Value;
            DataSourceDocument dataSourceDocument = InformationSourceManagerDocument.GetManager().GetDataSource(did);

            UalSession session = dataSourceDocument.Parent.UalSession;
            string dataSourceName = file.Properties["DataSourceName"].Value;

            CalculatedMemberReader reader = new CalculatedMemberReader(session, dataSourceName);

            CalculatedMember m = null;
            
            System.IO.Stream s = file.BeginRead();
            using (System.Xml.XmlTextReader r = new System.Xml.XmlTextReader(s))
            {
                // Only significant whitespace is reported, and Read places the reader on the first
                // node before CalculatedMemberReader takes over.
                r.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
                r.Read();

                m = reader.Read(r, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(dataSourceDocument.DataSource)) as CalculatedMember;
                // LastModified comes from the repository's record for the file, not from the XML.
                m.LastModified = RepositoryDocument.GetObjectModificationTime(file);

                if (file.Properties.Contains("Tag")) { m.Tag = file.Properties["Tag"].Value; }
            }
            // EndRead gets the same stream BeginRead returned, after the XML reader is disposed.
            file.EndRead(s);

            return m;
        }

    }

}
