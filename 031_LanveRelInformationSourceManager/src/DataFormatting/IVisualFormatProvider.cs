/*
 * Factory and catalog for visual formats. For a given MetadataFormat it lists the supported
 * formats, their VisualFormatMetadata, and the style and explicit-format properties, and
 * CreateInstance builds a VisualFormat from a VisualFormatMetadata.
 */
using System.Collections;
using System.Collections.Generic;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public interface IVisualFormatProvider
    {
        VisualFormat CreateInstance(VisualFormatMetadata metadata);
        IEnumerable<VisualFormat> GetSupportedVisualFormats(MetadataFormat metadata);
        IEnumerable<StyleProperty> GetSupportedExplicitFormatProperties(MetadataFormat metadata);
        IEnumerable<StyleProperty> GetSupportedStyleProperties(MetadataFormat metadata);
        IEnumerable<VisualFormatMetadata> GetSupportedVisualFormatsMeadata(MetadataFormat metadata);
    }
}
