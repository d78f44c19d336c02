/*
 * Rebuilds a Set from a repository file the same way the calculated-member reader does. The
 * DataSourceDID and DataSourceName properties written by SetRepositoryWriter find the data source
 * document, whose parent's UalSession and the source name feed a SetReader. The XML is read with a
 * context generated for that data source, and LastModified comes from the file's modification
 * time. No Tag property is read.
 */
using System;

using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;

using LanveRel.InformationSourceManager.Documents;

using Prism.Runtime.Base.Exceptions;           

using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Serialization;
using System.Xml;

namespace LanveRel.InformationSourceManager.RepositorySerialization
{
    public class SetRepositoryReader : IRepositoryReader
    {
        public SetRepositoryReader()
        { 
        }

        /// <summary>
        /// Missing properties fail with ErrorInitiatingReader before the data source lookup and
        /// before the file is opened.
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

            SetReader reader = new SetReader(session, dataSourceName);
            
            Set s = null;

            System.IO.Stream st = file.BeginRead();
            using (XmlTextReader r = new XmlTextReader(st))
            {
                r.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
                // Places the reader on the file's first node before SetReader starts.
                r.Read();

                s = reader.Read(r, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(dataSourceDocument.DataSource)) as Set;
                s.LastModified = RepositoryDocument.GetObjectModificationTime(file);
            }
            // EndRead receives the stream that BeginRead returned.
            file.EndRead(st);

            return s;
        }

    }
}
