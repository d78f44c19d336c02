/*
 * Supplies the data-format choices for a grid widget, and only measure items get any. For a
 * measure, it lists seven visual format kinds with display names and builds a default instance of
 * each from the member and UalResolver. It also lists the style properties that explicit formats
 * and styles may set. CreateInstance rebuilds a single default from one listed kind. Items that
 * are not measures get an empty sequence, an empty array, or null from GetSupportedVisualFormats.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets.Grids;
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using System.Collections.Generic;

namespace LanveRel.InformationSharing.Widgets.DataFormatting
{
    /// <summary>
    /// The base class is fixed to GridDocument, so this provider is built for one grid document and
    /// its UAL refs provider.
    /// </summary>
    public class GridFormatProvider : WidgetFormatProvider<GridDocument>
    {
        #region constructors

        public GridFormatProvider(GridDocument doc, WidgetUalRefsProvider refsProvider)
            : base(doc, refsProvider) { }

        #endregion

        #region Overrides

        /// <summary>
        /// Metadata whose item is not an IMember yields null before any format type is checked.
        /// </summary>
        protected override VisualFormat CreateInstance(VisualFormatMetadata visualFormatMetadata, WidgetMetadataFormat widgetMetadataFormat)
        {
            IMember member = visualFormatMetadata.MetadataItem as IMember;
            if (member == null) return null;

            VisualFormat newFormat = null;
            // The format type is matched by exact equality, so a subclass of a listed format type
            // falls through every branch.
            if (visualFormatMetadata.FormatType == typeof(IconPackFormat))
                newFormat = DataFormattingDefaults.GetDefaultIconPackFormat(member, this.UalResolver);
            else if (visualFormatMetadata.FormatType == typeof(PivotCellHighlightFormat))
                newFormat = DataFormattingDefaults.SetDefaultMeasureBackgroundColorConditions(new PivotCellHighlightFormat(), member, this.UalResolver);
            else if (visualFormatMetadata.FormatType == typeof(PivotCellFormat))
                newFormat = DataFormattingDefaults.SetDefaultMeasureExplicitFormatConditions(new PivotCellFormat(), member, this.UalResolver);
            else if (visualFormatMetadata.FormatType == typeof(DataBarFormat))
                newFormat = DataFromattingDefaults.GetDefaultDataBarFormat(member, this.UalResolver);
            else if (visualFormatMetadata.FormatType == typeof(DataCircleFormat))
                newFormat = DataFromattingDefaults.GetDefaultDataCircleFormat(member, this.UalResolver);
            else if (visualFormatMetadata.FormatType == typeof(DataSquareFormat))
                newFormat = DataFromattingDefaults.GetDefaultDataSquareFormat(member, this.UalResolver);
            else if (visualFormatMetadata.FormatType == typeof(NumericMaskFormat))
                newFormat = DataFormattingDefaults.GetDefaultNumericMaskFormat();

            // This is null for any format type other than the seven that
            // GetSupportedVisualFormatsMeadata lists.
            return newFormat;
        }
        /// <summary>
        /// This is an iterator. A measure item gets seven entries, and any other item gets an empty
        /// sequence, not null. Each entry pairs a format type with its resource display name and
        /// the item's metadata.
        /// </summary>
        protected override IEnumerable<VisualFormatMetadata> GetSupportedVisualFormatsMeadata(WidgetMetadataFormat metadata)
        {
            if (metadata.Item is MeasureItem)
            {
                yield return new VisualFormatMetadata(typeof(PivotCellHighlightFormat), DataboundProperties.PivotCellHighlightFormatName, metadata.Metadata, null);
                yield return new VisualFormatMetadata(typeof(PivotCellFormat), DataboundProperties.PivotCellFormatName, metadata.Metadata, null);
                yield return new VisualFormatMetadata(typeof(IconPackFormat), InformationSourceManager.DataFormatting.resources.FormatResources.IconPackFormatName, metadata.Metadata, null);
                yield return new VisualFormatMetadata(typeof(DataBarFormat), DataboundProperties.DataBarFormatName, metadata.Metadata, null);
                yield return new VisualFormatMetadata(typeof(DataCircleFormat), DataboundProperties.DataCircleFormatName, metadata.Metadata, null);
                yield return new VisualFormatMetadata(typeof(DataSquareFormat), DataboundProperties.DataSquareFormatName, metadata.Metadata, null);
                yield return new VisualFormatMetadata(typeof(NumericMaskFormat), InformationSourceManager.DataFormatting.resources.FormatResources.NumericMaskFormatName, metadata.Metadata, null);
            }
        }

        protected override IEnumerable<VisualFormat> GetSupportedVisualFormats(WidgetMetadataFormat metadata)
        {
            // This returns null rather than an empty sequence for items that are not measures.
            if (!(metadata.Item is MeasureItem)) return null;
            // The cast throws InvalidCastException if a measure item's Metadata is not an IMember.
            return GetSupportedVisualFormats((Prism.Libraries.QuestionComposition.Data.IMember)metadata.Metadata);
        }

        /// <summary>
        /// Because this is an iterator, the defaults are built only when enumerated, and every
        /// enumeration creates new format instances. The order matches the metadata list.
        /// </summary>
        private IEnumerable<VisualFormat> GetSupportedVisualFormats(IMember member)
        {
            yield return DataFormattingDefaults.SetDefaultMeasureBackgroundColorConditions(new PivotCellHighlightFormat(), member, this.UalResolver);
            yield return DataFormattingDefaults.SetDefaultMeasureExplicitFormatConditions(new PivotCellFormat(), member, this.UalResolver);
            yield return DataFormattingDefaults.GetDefaultIconPackFormat(member, this.UalResolver);
            yield return DataFromattingDefaults.GetDefaultDataBarFormat(member, this.UalResolver);
            yield return DataFromattingDefaults.GetDefaultDataCircleFormat(member, this.UalResolver);
            yield return DataFromattingDefaults.GetDefaultDataSquareFormat(member, this.UalResolver);
            yield return DataFormattingDefaults.GetDefaultNumericMaskFormat();
        }

        protected override IEnumerable<StyleProperty> GetSupportedExplicitFormatProperties(WidgetMetadataFormat metadata)
        {
            // Items that are not measures get an empty array.
            if (!(metadata.Item is MeasureItem)) return new StyleProperty[] { };
            return GetSupportedExplicitFormatProperties();
        }

        /// <summary>
        /// These six properties are the style list without ImageUri and Image.
        /// </summary>
        private IEnumerable<StyleProperty> GetSupportedExplicitFormatProperties()
        {
            yield return StyleProperties.BackgroundColorProperty;
            yield return StyleProperties.FontFamilyNameProperty;
            yield return StyleProperties.FontSizeProperty;
            yield return StyleProperties.TextStyleProperty;
            yield return StyleProperties.ForegroundColorProperty;
            yield return StyleProperties.NumericMaskProperty;
        }

        protected override IEnumerable<StyleProperty> GetSupportedStyleProperties(WidgetMetadataFormat metadata)
        {
            if (!(metadata.Item is MeasureItem)) return new StyleProperty[] { };
            return GetSupportedStyleProperties();
        }

        /// <summary>
        /// These eight properties are the explicit-format set plus ImageUriProperty and
        /// ImageProperty.
        /// </summary>
        private IEnumerable<StyleProperty> GetSupportedStyleProperties()
        {
            yield return StyleProperties.BackgroundColorProperty;
            yield return StyleProperties.FontFamilyNameProperty;
            yield return StyleProperties.FontSizeProperty;
            yield return StyleProperties.TextStyleProperty;
            yield return StyleProperties.ForegroundColorProperty;
            yield return StyleProperties.ImageUriProperty;
            yield return StyleProperties.ImageProperty;
            yield return StyleProperties.NumericMaskProperty;
        }

        #endregion
    }
}
