/*
 * Writes the manager document given to the constructor as an "InformationSourceManager" element:
 * its LDT data, then an InformationSources element with one InformationSource per child, each
 * holding the source's info and a DataSources list. Each data source is written as its info, a
 * DatasourceObject definition, its sync scope and, if present, the Abacus cloud XML, the order
 * InformationSourceManagerReader checks for.
 */
namespace LanveRel.InformationSourceManager.Serialization
{
    #region Using Directives

    using LanveRel.InformationSourceManager.Abacus.Model;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Serialization;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Common.Serialization;
    using System;
    using System.Xml;

    #endregion    
    public class InformationSourceManagerWriter : AbstractWriter
    {
        public InformationSourceManagerWriter(InformationSourceManagerDocument ISManager)
            :base(Guid.NewGuid().ToString(), ISManager)
        {
            // Root element name that the reader's ReadElement requires before reading anything.
            base.StartElement = "InformationSourceManager";
        }

        #region Private Methods

        private void SerializeDatasource(XmlTextWriter xtw, DataSourceDocument dsdoc)
        {
            xtw.WriteStartElement("DataSourceDocument");
            dsdoc.DSINFO.Serialize(xtw);
            xtw.WriteStartElement("DatasourceObject");

            // Writes definitions only, without embedded data or metadata declarations, in a
            // freshly generated context.
            new DataSourceWriter()
            {
                SerializeEmbeddedData = false,
                SerializeMetadataDeclaration = false
            }
            .Write(dsdoc.DataSource, xtw, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(), SerializationType.Definition);


            xtw.WriteEndElement();
            // The sync scope follows the DatasourceObject element, which is where the reader looks
            // for it.
            dsdoc.SynchronizationInfo.Scope.Serialize(xtw);
            if (dsdoc.AbacusData != null)
            {
                xtw.WriteStartElement("Datasource.AbacusData");
                dsdoc.AbacusData
                    .Cloud.GetXml().WriteTo(xtw);
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();
        }

        private void SerializeDatasources(XmlTextWriter xtw, InformationSourceDocument isdoc)
        {
            DataSourceDocument dsdoc;
            xtw.WriteStartElement("DataSources");
            // Children are written in index order, each cast with as to DataSourceDocument.
            for (int i = 0; i < isdoc.Children.Count; i++)
            {
                dsdoc = isdoc.Children[i] as DataSourceDocument;
                SerializeDatasource(xtw, dsdoc);
            }
            xtw.WriteEndElement();
        }

        #endregion

        #region Overrides

        protected override void serializeObject(XmlTextWriter xtw)
        {            
            // The object to write is the manager passed to the constructor.
            InformationSourceManagerDocument isMgr =
                    base.ObjectToWrite as InformationSourceManagerDocument;
            // LDT comes first because the reader checks for it before InformationSources.
            isMgr.LDT.Serialize(xtw);
            xtw.WriteStartElement("InformationSources");
            {
                InformationSourceDocument isdoc;
                for (int i = 0; i < isMgr.Children.Count; i++)
                {
                    isdoc = isMgr.Children[i] as InformationSourceDocument;
                    xtw.WriteStartElement("InformationSource");

                    isdoc.ISDATA.Serialize(xtw);
                    SerializeDatasources(xtw, isdoc);
                    xtw.WriteEndElement();
                }
            }
            xtw.WriteEndElement();
        }

        #endregion
    }
}
