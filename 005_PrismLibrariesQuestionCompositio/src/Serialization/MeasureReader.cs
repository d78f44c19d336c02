/*
 * Rebuilds a measure from its Measure XML element, as the counterpart of MeasureWriter. A measure
 * the serialization context already holds is returned as is, after its leftover Metadata and Level
 * nodes are skipped. Otherwise the name and caption attributes, the Metadata node and the Level
 * node are read in that order, which is the order the writer uses. An instance already in the
 * session cache is reused, and only a newly built measure is linked to its level, its metadata
 * owner and its visibility. The session and data source name given at construction are also passed
 * on to the Level and AllLevel readers.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Metadata;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Reads a "PrismMeasure" object from an XML file.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Reviewed.")]
    public class MeasureReader : GenericReader
    {
        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
        {
            string uniqueName = startElementAttributes[MeasureWriter.ATTR_UNIQUENAME];

            // A null context turns off reference sharing, so every measure element is then read in
            // full.
            if (context != null && context.ContainsMember(this.dataSourceName, uniqueName))
            {
                // Clear remaining Metadata Node.
                if (xtr.Name.Equals(MeasureWriter.NODE_METADATA) && xtr.NodeType == XmlNodeType.Element) xtr.ReadOuterXml();

                // Clear remaining Level Node.
                if (xtr.Name.Equals(MeasureWriter.NODE_LEVEL) && xtr.NodeType == XmlNodeType.Element) xtr.ReadOuterXml();

                // Existing measure.
                return context.GetMember(this.dataSourceName, uniqueName);
            }

            // Reading the attributes.
            string name = startElementAttributes[MeasureWriter.ATTR_NAME];
            string caption = startElementAttributes[MeasureWriter.ATTR_CAPTION];


            // Reading the MetadataMeasure.
            MetaDataMeasure metadataMeasure = (MetaDataMeasure)base.ReadNode(MeasureWriter.NODE_METADATA, new MetaDataMeasureReader(null), context);

            // Fixed for connection compliance (won't always create a new object).
            DataSource measureDataSource = this.session.Cache.GetDataSource(this.dataSourceName);
            IMember measure;
            bool existing = false;
            // The session cache is consulted before a new Measure is built, so reading the same
            // unique name twice yields one shared object; existing records that the cached measure
            // must not be relinked below.
            if (this.session.Cache.HasMember(measureDataSource, uniqueName))
            {
                measure = this.session.Cache.GetMember(measureDataSource, uniqueName);
                existing = true;
            }
            else
            {
                // The parent level is not known yet here; it is set after the Level node has been
                // read.
                measure = new Measure(measureDataSource, (Level)null, metadataMeasure, name, uniqueName, caption, true);
            }


            // Caching the member.
            if (context != null)
            {
                // Registering the measure before the Level node is read lets any reference to the
                // same unique name met inside that node resolve from the context.
                context.AddMember(measure);
            }


            // Reading the level.
            Level level = (Level)base.ReadNode(MeasureWriter.NODE_LEVEL, context);

            // A measure taken from the session cache keeps its existing level and owner links, so
            // they are made only for a measure built here.
            if (!existing)
            {
                // Linking the member to its level.
                ((Member)measure).SetParentLevel(level);

                // Linking the metadata to its owner.
                metadataMeasure.SetOwner(level.Metadata);

                // Adding to level.
                if (!level.Members.Contains(measure.UniqueID))
                {
                    // The check on the unique ID keeps the level from holding the same measure
                    // twice.
                    level.Members.Add(measure);
                }

                // Setting visibility.
                if (startElementAttributes[MeasureWriter.ATTR_VISIBLE] != null)
                {
                    ((IMeasure)measure).Visible = bool.Parse(startElementAttributes[MeasureWriter.ATTR_VISIBLE]);
                }
                
            }




            return measure;
        }

        protected override GenericReader GetGenericReader(string nodeName)
        {
            // Only Level and AllLevel nodes need readers bound to this session and data source;
            // any other node name falls back to the base lookup.
            if (nodeName == "Level")
            {
                return new LevelReader(this.session, dataSourceName);
            }
            else if (nodeName == "AllLevel")
            {
                return new AllLevelReader(this.session, dataSourceName);
            }
            else
            {
                return base.GetGenericReader(nodeName);
            }
        }



        #region Betatron + Constructors
        protected UalSession session;
        protected string dataSourceName;

        /// <summary>
        /// Both arguments are required, and a null for either throws ArgumentNullException before
        /// any field is set.
        /// </summary>
        public MeasureReader(UalSession session, string dataSourceName)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (dataSourceName == null) throw new ArgumentNullException("dataSourceName");

            this.session = session;
            this.dataSourceName = dataSourceName;
        }
        #endregion


    }

}
