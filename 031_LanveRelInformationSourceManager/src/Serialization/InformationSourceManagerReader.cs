/*
 * Reads an "InformationSourceManager" XML element back into the manager document from GetManager,
 * in the layout InformationSourceManagerWriter produces. ReadElement reads the optional LDT
 * element, then loops over InformationSource elements, creating a document for each and handing it
 * to ReadDataSources. That method calls ReadDataSource until the closing DataSources tag. Each
 * method leaves the reader on the node after the element it consumed, so the next step can test
 * reader.Name.
 */
namespace LanveRel.InformationSourceManager.Serialization
{
    #region Using Directives

    using LanveRel.InformationSourceManager.Abacus;
    using LanveRel.InformationSourceManager.Abacus.Model;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Serialization;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Common.Serialization;
    using Prism.Runtime.Base.Exceptions;
    using System;
    using System.Xml;

    #endregion

    public class InformationSourceManagerReader : AbstractReader
    {
        InformationSourceManagerDocument _owner;
        public InformationSourceManagerReader()
            : base(Guid.NewGuid().ToString()) {
            // The object being read is the manager itself; information sources join it as their
            // documents are constructed.
            objectToRead = _owner = InformationSourceManagerDocument.GetManager();
        }        

        private void ReadDataSource(XmlTextReader reader, InformationSourceDocument parent)
        { 
            // Throws unless the reader is on a DataSourceDocument element; children are then
            // checked in the order DatasourceObject, SyncScope, Datasource.AbacusData.
            if (!reader.Name.Equals("DataSourceDocument"))
                throw DeserializationException.Generate(reader.Name, "DataSourceDocument");

            DatasourceInfo dinfo = new DatasourceInfo(reader);

            reader.Read();
            DataSourceDocument dsdoc = null;
            // A document is created only when a DatasourceObject element is present, and the sync
            // scope and Abacus checks below depend on that document.
            if (reader.Name.Equals("DatasourceObject"))
            {
                reader.Read();                
                // Reads with the parent's connection and a freshly generated context, then tags
                // the datasource with its id.
                DataSourceReader dsr = new DataSourceReader(parent.UalConnection);
                dinfo.Datasource = dsr.Read(reader, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC()) as Prism.Libraries.QuestionComposition.Data.DataSource;
                reader.Read();

                dinfo.Datasource.Tag = dinfo.DID;
                dsdoc = new DataSourceDocument(parent, dinfo);
            }
            
            if(dsdoc != null && reader.Name.Equals("SyncScope"))
                dinfo.SynchronizationInfo.Scope.Deserialize(reader, parent.UalSession, dsdoc);


            // Only the first view of the parsed cloud is kept as the document's Abacus data.
            if (dsdoc != null && reader.Name.Equals("Datasource.AbacusData"))
            {
                reader.Read(); //Abacus.Data.AbacusView
                using (XmlReader xreader = reader.ReadSubtree())
                {
                    Cloud cloud = Cloud.Create(xreader);
                    dsdoc.AbacusData = cloud.Views[0];
                }                
                reader.Read(); //Endof Abacus.Data.AbacusView
                reader.Read(); //Endof Datasource.AbacusData
            }
            // Steps past the DataSourceDocument end tag.
            reader.Read();
            
        }

        private void ReadDataSources(XmlTextReader reader, InformationSourceDocument parent)
        {
            if (!reader.Name.Equals("DataSources"))
                throw DeserializationException.Generate(reader.Name, "DataSources");

            // An empty DataSources element holds no entries and is skipped with one read;
            // otherwise entries are read until its end tag, which is also stepped past.
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (true)
                {
                    if (reader.Name.Equals("DataSources") && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.Read();
                        break;
                    }
                    ReadDataSource(reader, parent);
                }
            }
            else
                reader.Read();
        }

        public override void ReadElement(XmlTextReader reader)
        {
            // Returns without reading anything when not positioned on the manager element.
            if (!reader.Name.Equals("InformationSourceManager"))
                return;

            reader.Read();

            if (reader.Name.Equals("ISM.LDT"))
                _owner.LDT.Deserialize(reader);

            // An empty InformationSources element means the manager has no sources; the reader is
            // left on that element.
            if (reader.Name.Equals("InformationSources") && reader.IsEmptyElement)
                return;//Empty ISManager
            
            reader.Read(); 

            while (true) {
                // The loop ends on the InformationSources end tag, which is stepped past, or on
                // the manager end tag; any other name than InformationSource throws.
                if (reader.Name.Equals("InformationSources") && reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.Read();
                    break;
                }

                if (reader.Name.Equals("InformationSourceManager") && reader.NodeType == XmlNodeType.EndElement)           
                    break;

                if (!reader.Name.Equals("InformationSource"))
                    throw Prism.Runtime.Base.Exceptions.DeserializationException.Generate(reader.Name, "InformationSource");

                // Passing the manager as owner is what attaches the new source to it.
                InformationSourceDocument isdoc = new InformationSourceDocument(_owner, new InfosourceInfo(reader));

                reader.Read();
                ReadDataSources(reader, isdoc);
                // Steps past the InformationSource end tag.
                reader.Read();
            }
            reader.Read();
        }
    }
}
