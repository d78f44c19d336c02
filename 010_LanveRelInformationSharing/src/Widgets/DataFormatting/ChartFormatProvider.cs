/*
 * Supplies the chart's data-formatting options to the formatting framework, resolving against the
 * grid document that is linked to the chart. Only measure items get options: a highlight format
 * and a data point format, with background color as the only explicit and style property.
 * CreateInstance builds one named format on demand, and GetSupportedVisualFormats builds both
 * formats with their defaults.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using System.Collections.Generic;

namespace LanveRel.InformationSharing.Widgets.DataFormatting
{
    public class ChartFormatProvider : WidgetFormatProvider<GridDocument>
    {
        /// <summary>
        /// The base works on the linked grid document, not on the chart document itself.
        /// </summary>
        public ChartFormatProvider(ChartDocument doc, WidgetUalRefsProvider refsResolver)
            : base(doc.LinkedGridDocument, refsResolver)
        {

        }

        /// <summary>
        /// Returns null unless the requested type is one of the two chart formats and the metadata
        /// item is a member.
        /// </summary>
        protected override VisualFormat CreateInstance(VisualFormatMetadata visualFormatMetadata, WidgetMetadataFormat widgetMetadataFormat)
        {
            VisualFormat f = null;
            if (visualFormatMetadata.FormatType == typeof(ChartDataPointFormat) && visualFormatMetadata.MetadataItem is IMember)
            {
                f = DataFormattingDefaults.SetDefaultMeasureExplicitFormatConditions(new ChartDataPointFormat(), (IMember)visualFormatMetadata.MetadataItem, base.UalResolver);
            }
            else if (visualFormatMetadata.FormatType == typeof(ChartDataPointHighlightFormat) && visualFormatMetadata.MetadataItem is IMember)
            {
                f = DataFormattingDefaults.SetDefaultMeasureBackgroundColorConditions(new ChartDataPointHighlightFormat(), (IMember)visualFormatMetadata.MetadataItem, base.UalResolver);
            }
            return f;
        }

        protected override IEnumerable<VisualFormatMetadata> GetSupportedVisualFormatsMeadata(WidgetMetadataFormat metadata)
        {

            // The highlight entry is yielded before the data point entry, and other items yield
            // nothing.
            if (metadata.Item is MeasureItem)
            {
                yield return new VisualFormatMetadata(typeof(ChartDataPointHighlightFormat), DataboundProperties.ChartDataPointHighlightFormatName, metadata.Metadata, null);
                yield return new VisualFormatMetadata(typeof(ChartDataPointFormat), DataboundProperties.ChartDataPointFormatName, metadata.Metadata, null);
            }
        }

        /// <summary>
        /// This is a lazy iterator, so each enumeration creates new format objects. It casts
        /// metadata.Metadata to IMember, which throws if a measure item's metadata is not a member.
        /// </summary>
        protected override IEnumerable<VisualFormat> GetSupportedVisualFormats(WidgetMetadataFormat metadata)
        {
            if (metadata.Item is MeasureItem)
            {
                var f = DataFormattingDefaults.SetDefaultMeasureBackgroundColorConditions(new ChartDataPointHighlightFormat(), (IMember)metadata.Metadata, base.UalResolver);
                yield return f;
                var f2 = DataFormattingDefaults.SetDefaultMeasureExplicitFormatConditions(new ChartDataPointFormat(), (IMember)metadata.Metadata, base.UalResolver);
                yield return f2;
            }
        }

        protected override IEnumerable<LanveRel.InformationSourceManager.DataFormatting.StyleProperty> GetSupportedExplicitFormatProperties(WidgetMetadataFormat metadata)
        {
            // A new empty list comes back for items that are not measures, never null.
            List<LanveRel.InformationSourceManager.DataFormatting.StyleProperty> list = new List<LanveRel.InformationSourceManager.DataFormatting.StyleProperty>();
            if (metadata.Item is MeasureItem)
            {
                list.Add(StyleProperties.BackgroundColorProperty);
            }
            return list;
        }

        /// <summary>
        /// This matches the explicit format properties: only background color, and only for measure
        /// items.
        /// </summary>
        protected override IEnumerable<LanveRel.InformationSourceManager.DataFormatting.StyleProperty> GetSupportedStyleProperties(WidgetMetadataFormat metadata)
        {
            List<LanveRel.InformationSourceManager.DataFormatting.StyleProperty> list = new List<LanveRel.InformationSourceManager.DataFormatting.StyleProperty>();
            if (metadata.Item is MeasureItem)
            {
                list.Add(StyleProperties.BackgroundColorProperty);
            }
            return list;
        }
    }
}
