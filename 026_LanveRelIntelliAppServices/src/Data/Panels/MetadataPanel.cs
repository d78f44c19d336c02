using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data.Panels
{
    /// <summary>
    /// A panel that accepts sets, slicers and measure members. Slicers are wrapped in a new Set.
    /// </summary>
    public class MetadataPanel : DataPanel
    {

        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="host"></param>
        public MetadataPanel(WidgetData host)
            : base(host)
        { }

        public MetadataPanel(WidgetData host, string id, int? minItems, int? maxItems)
            : base(host, id, minItems, maxItems)
        { }

        #endregion

        /// <summary>
        /// Creates the item.
        /// </summary>
        /// <param name="assignable"></param>
        /// <returns></returns>
        public override DataPanelItem CreateItem(IAssignable assignable)
        {
            // The order of checks matters, so a Set is tested before ISlicer. Any other type,
            // including non-measure members, yields null.
            if (assignable is Set)
                return new SetItem(this, assignable as Set);

            if (assignable is ISlicer)
                return new SetItem(this, new Set(assignable as ISlicer));

            // Only members whose parent dimension is a measure dimension become MeasureItem.
            // Reading ParentDimension assumes it is not null.
            if (assignable is IMember && ((IMember)assignable).ParentDimension.DimensionType == DimensionTypes.Measure)
                return new MeasureItem(this, assignable as IMember);

            return null;
        }

        /// <summary>
        /// Determines whether [is supported] [the specified assignable].
        /// </summary>
        /// <param name="assignable">The assignable.</param>
        /// <returns>
        ///   <c>true</c> if [is supported] [the specified assignable]; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsSupported(IAssignable assignable)
        {
            // Uses the same type rules as CreateItem, so a supported assignable always produces an
            // item.
            if (!(assignable is Set) && !(assignable is ISlicer))
            {
                if (!(assignable is IMember && ((IMember)assignable).ParentDimension.DimensionType == DimensionTypes.Measure))
                    return false;
            }

            var asgnDatasource = LanveRel.InformationSourceManager.Documents.DataSourceDocument.GetDatasource(assignable);
            var panelDatasource = Host.Datasource;
            // The datasource is compared by reference. When the host has no datasource, any
            // datasource is accepted.
            if (panelDatasource != null && asgnDatasource != panelDatasource)
                return false;

            return true;
        }

        /// <summary>
        /// Deserializes the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="ssid">The SSID.</param>
        public override void Deserialize(System.Xml.XmlTextReader reader, System.Collections.Generic.Dictionary<string, string> attributes, string ssid)
        {
            base.Deserialize(reader, attributes, ssid);
        }

        /// <summary>
        /// Retrieves atributes of data panel to be serialized.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        public override void GetAttributes(System.Collections.Generic.Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
        }

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="ssid">The SSID.</param>
        public override void Serialize(System.Xml.XmlTextWriter writer, string ssid)
        {
            base.Serialize(writer, ssid);
        }
    }
}
