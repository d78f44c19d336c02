/*
 * Reads a Level element into an ILevel. When the element is a bare reference it reuses a level
 * already seen in the context; otherwise it gets or creates the level in the data source. Child
 * elements are expected in the order LevelWriter emits them: an optional MetaData element, then an
 * optional Members element. The level and its parent dimension are added to the context along the
 * way.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Supports reading a serialized Level.
    /// </summary>
    public class LevelReader : GenericReader
    {
        protected UalSession session;
        protected string dataSourceName;

        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
        {
            string uniqueName = startElementAttributes["UniqueName"];
            string parentDimensionUniqueName = startElementAttributes["ParentDimensionUniqueName"];

            // LevelWriter writes ParentDimensionUniqueName only the first time it writes a level,
            // so the attribute's absence marks a reference to a level read earlier.
            if (context != null && context.ContainsLevel(dataSourceName, uniqueName) && parentDimensionUniqueName == null)
                return context.GetLevel(dataSourceName, uniqueName);

            DataSource dataSource = context.GetDataSource(dataSourceName);

            // A missing Ordinal defaults to 1.
            long ordinal = 1;
            string ordinalText = startElementAttributes["Ordinal"];
            if (ordinalText != null)
                ordinal = Convert.ToInt64(ordinalText);

            // Builds metadata for a new level. It reads the MetaData child when the reader stands
            // on one; otherwise it makes default metadata on the dimension's base column with an
            // undetermined level type.
            Func<IDimension, MetaDataLevel> createMetadata = delegate(IDimension dimension)
            {
                if (!xtr.Name.Equals("MetaData"))
                    return new MetaDataLevel(dimension.Metadata, dimension.Metadata.BaseColumn, uniqueName, LevelTypes.Undetermined);

                return (MetaDataLevel)ReadNode("MetaData", new MetaDataLevelReader(dimension.Metadata), context);
            };

            ILevel level = dataSource.GetOrCreateLevel(parentDimensionUniqueName, uniqueName, ordinal, createMetadata);

            // Metadata of an already existing level is read and skipped.
            if (xtr.Name.Equals("MetaData") && xtr.NodeType == XmlNodeType.Element)
                ReadNode("MetaData", new MetaDataLevelReader(level.ParentDimension.Metadata), context);

            // Registering the level lets later bare references to it resolve at the context check
            // above.
            if (!context.ContainsLevel(level))
                context.AddLevel(level);

            if (!context.ContainsDimension(level.ParentDimension))
                context.AddDimension(level.ParentDimension);

            if (xtr.Name == "Members")
            {
                MemberReadOnlyCollection members = new MemberReadOnlyCollection();

                // An empty Members element is only stepped over.
                if (xtr.IsEmptyElement)
                {
                    xtr.Read();
                }
                else
                {
                    xtr.ReadStartElement();
                    MeasureReader measureReader = new MeasureReader(session, dataSourceName);

                    // Each child up to the closing tag is read with one MeasureReader and cast to
                    // IMeasure, which throws for any other type.
                    while (xtr.NodeType != XmlNodeType.EndElement)
                    {
                        members.Add((IMeasure)measureReader.Read(xtr, context));
                    }

                    xtr.ReadEndElement();
                }
            }

            return level;
        }

        /// <summary>
        /// Initializes a new instance of LevelReader.
        /// </summary>
        /// <param name="session">The Ual session to use .</param>
        /// <param name="dataSourceName">The complex source that the serialized Level belongs to.</param>
        public LevelReader(UalSession session, string dataSourceName)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (dataSourceName == null)
                throw new ArgumentNullException("dataSourceName");

            this.session = session;
            this.dataSourceName = dataSourceName;
        }

        /// <summary>
        /// Creates a Level from its serialized form.
        /// </summary>
        public ILevel CreateLevel(string xml)
        {
            if (xml == null)
                throw new ArgumentNullException("xml");

            // The base Read is given a null context.
            return (ILevel)Read(xml, null);
        }
    }
}
