/*
 * Defines the formats a members-list widget offers: a highlight format, an explicit per-item
 * format and a numeric mask. GetSupportedVisualFormatsMeadata describes the three types with their
 * resource names. CreateInstance builds one of them from such a description, first resolving the
 * measure it applies to and then filling defaults through DataFormattingDefaults and UalResolver.
 * GetSupportedVisualFormats yields the same three defaults directly. The two style-property
 * methods list an identical set of six properties.
 */
using System.Collections.Generic;
using System.Linq;

using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Widgets.DataFormatting
{
    public class ListFormatProvider : WidgetFormatProvider<MembersListDocument>
    {
        public ListFormatProvider(MembersListDocument doc, WidgetUalRefsProvider refsProvider)
            : base(doc, refsProvider)
        {
        }

        protected override VisualFormat CreateInstance(VisualFormatMetadata visualFormatMetadata,
            WidgetMetadataFormat widgetMetadataFormat)
        {
            VisualFormat format = null;
            IMember measure = null;

            // A member carried by the metadata takes priority. Otherwise the first measure in the
            // widget's MEASURES panel is used.
            if (visualFormatMetadata.MetadataItem is IMember)
            {
                measure = (IMember)visualFormatMetadata.MetadataItem;
            }
            else
            {
                // FirstOrDefault gives null when the panel holds no MeasureItem, and that null
                // measure is then passed to the defaults below.
                measure = ((DataPanel)Widget.Data.Panels.Get<MeasuresPanel>("MEASURES"))
                                    .Items
                                    .OfType<MeasureItem>()
                                    .Select(item => item.Measure)
                                    .FirstOrDefault();
            }

            // This compares exact types, so a subclass of these formats, or any other FormatType,
            // matches no branch and null is returned.
            if (visualFormatMetadata.FormatType == typeof(ListItemHighlightFormat))
            {
                format =
                    DataFormattingDefaults.SetDefaultMeasureBackgroundColorConditions(
                    new ListItemHighlightFormat(), measure, UalResolver);
            }
            else if (visualFormatMetadata.FormatType == typeof(ListItemFormat))
            {
                format =
                    DataFormattingDefaults.SetDefaultMeasureExplicitFormatConditions(
                    new ListItemFormat(), measure, UalResolver);
            }
            else if (visualFormatMetadata.FormatType == typeof(NumericMaskFormat))
            {
                // The numeric mask default does not depend on the measure resolved above.
                format =
                    DataFormattingDefaults.GetDefaultNumericMaskFormat();
            }

            return format;
        }
        
        protected override IEnumerable<VisualFormatMetadata> GetSupportedVisualFormatsMeadata(WidgetMetadataFormat metadata)
        {
            // Yields the same three types, in the same order, as GetSupportedVisualFormats.
            yield return new VisualFormatMetadata(
                typeof(ListItemHighlightFormat),
                Resources.DataboundProperties.ListItemHighlightFormatName,
                metadata.Metadata, null);

            yield return new VisualFormatMetadata(
                typeof(ListItemFormat),
                Resources.DataboundProperties.ListItemFormatName,
                metadata.Metadata, null);

            yield return new VisualFormatMetadata(
                typeof(NumericMaskFormat),
                LanveRel.InformationSourceManager.DataFormatting.resources.FormatResources.NumericMaskFormatName,
                metadata.Metadata, null);
        }

        protected override IEnumerable<VisualFormat> GetSupportedVisualFormats(WidgetMetadataFormat metadata)
        {
            IMember measure = null;

            // A measure is taken only for measure items. In every other case the defaults receive
            // a null measure.
            if (metadata.Item is MeasureItem)
            {
                measure = (IMember)metadata.Metadata;
            }

            // The method is an iterator, so each enumeration creates new format instances instead
            // of reusing earlier ones.
            yield return
                DataFormattingDefaults.SetDefaultMeasureBackgroundColorConditions(
                new ListItemHighlightFormat(), measure, UalResolver);

            yield return
                DataFormattingDefaults.SetDefaultMeasureExplicitFormatConditions(
                new ListItemFormat(), measure, UalResolver);

            yield return
                DataFormattingDefaults.GetDefaultNumericMaskFormat();
        }
        protected override IEnumerable<StyleProperty> GetSupportedExplicitFormatProperties(WidgetMetadataFormat metadata)
        {
            // This list matches GetSupportedStyleProperties entry for entry, so both must be
            // edited together to keep explicit formats and styles offering the same properties.
            yield return StyleProperties.BackgroundColorProperty;
            yield return StyleProperties.FontFamilyNameProperty;
            yield return StyleProperties.FontSizeProperty;
            yield return StyleProperties.TextStyleProperty;
            yield return StyleProperties.ForegroundColorProperty;
            yield return StyleProperties.NumericMaskProperty;
        }

        protected override IEnumerable<StyleProperty>
            GetSupportedStyleProperties(WidgetMetadataFormat metadata)
        {
            yield return StyleProperties.BackgroundColorProperty;
            yield return StyleProperties.FontFamilyNameProperty;
            yield return StyleProperties.FontSizeProperty;
            yield return StyleProperties.TextStyleProperty;
            yield return StyleProperties.ForegroundColorProperty;
            yield return StyleProperties.NumericMaskProperty;
        }
    }
}
