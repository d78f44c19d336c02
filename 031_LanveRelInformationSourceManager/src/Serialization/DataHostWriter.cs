/*
 * Writes the data source documents of a data host, or a given array of them, as a "Datasources"
 * element whose count attribute tells the reader how many entries follow. Each entry holds the
 * data source info, an InformationSource element with the parent's info and login data, then the
 * Abacus cloud XML when there is any. The datasource object is written when there is no Abacus
 * data or SerializeDatasourceObject is set, using members cached in the consumers map when one
 * exists.
 */
namespace LanveRel.InformationSourceManager.Serialization
{
    #region Using Directives

    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Serialization;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Common.Serialization;
    using Prism.Runtime.Base.Exceptions;
    using System;
    using System.Linq;
    using System.Xml;

    #endregion	
    public class DataHostWriter : AbstractWriter
    {
        /// <summary>
        /// Set only by the host constructor; stays null with the array constructor, which makes
        /// serialization use an empty member dictionary.
        /// </summary>
        ISMStorage.ConsumersMap _consumers = null;
        DataSourceDocument[] _dsdocs;

        /// <summary>
        /// Throws on a null host, then takes the data sources from a consumers map built for that
        /// host, with or without member cache serialization.
        /// </summary>
        public DataHostWriter(string ssid, IDataHost host, bool serializeMemberCache) :
            base(ssid, InformationSourceManagerDocument.GetManager())
        {
            if (host == null)
            {
                throw Exceptions.NullReference("host");
            }
            base.StartElement = "InformationSources";
            _consumers = new ISMStorage.ConsumersMap(host, serializeMemberCache);
            _dsdocs = _consumers.Datasources.ToArray();
        }        

        /// <summary>
        /// Passes a new GUID as the SSID and writes exactly the array given, with no consumers map.
        /// </summary>
        public DataHostWriter(DataSourceDocument[] dsdocs)
            : base(Guid.NewGuid().ToString(), InformationSourceManagerDocument.GetManager()) {
            PrismNullArgumentException.VerifyNotNull(dsdocs, "dsdocs");
            base.StartElement = "InformationSources";
            _dsdocs = dsdocs;
        }

        public ISMStorage.ConsumersMap ConsumersMap
        {
            get { return _consumers; }
        }

        /// <summary>
        /// When false, data sources that have Abacus data are written only as Abacus XML, and the
        /// reader rebuilds them from it.
        /// </summary>
        public bool SerializeDatasourceObject { get; set; }

        protected override void serializeObject(XmlTextWriter writer)
        {
            InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();
            
            writer.WriteStartElement("Datasources");
            // The count is the array length, which the reader parses to know how many entries to
            // read.
            writer.WriteAttributeString("count", _dsdocs.Length.ToString(Culture.PrismDefaultCulture));

            AssignableDictionary cached;

            foreach (DataSourceDocument dsdoc in _dsdocs)
            {
                writer.WriteStartElement("DataSourceDocument");
                
                dsdoc.DSINFO.Serialize(writer);
                writer.WriteStartElement("InformationSource");
                dsdoc.Parent.ISDATA.Serialize(writer);
                dsdoc.Parent.LoginData.Serialize(writer);
                writer.WriteEndElement();               

                //serialize abacus data
                if (dsdoc.AbacusData != null)
                {
                    // Only the view's cloud is written; the reader parses it and keeps the first
                    // view.
                    writer.WriteStartElement("Datasource.AbacusData");
                    dsdoc.AbacusData
                        .Cloud.GetXml().WriteTo(writer);
                    writer.WriteEndElement();
                }
                if (dsdoc.AbacusData == null || this.SerializeDatasourceObject) {
                    //serialize datasource object
                    writer.WriteStartElement("DatasourceObject");
                    // Reset for each entry so one data source never gets another's cached members.
                    cached = null;
                    if (_consumers != null) {
                        cached = _consumers.GetCachedMembers(dsdoc.DID);
                    }
                    else {
                        cached = new AssignableDictionary();
                    }
                    // Uses the context registered in SCMAP for this SSID and data source id, omits
                    // embedded data and declares metadata.
                    new DataSourceWriter(cached) { SerializeEmbeddedData = false, SerializeMetadataDeclaration = true }
                        .Write(dsdoc.DataSource, writer, ism.SCMAP.Get(base.SSID, dsdoc.DID), SerializationType.Definition);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }
}
