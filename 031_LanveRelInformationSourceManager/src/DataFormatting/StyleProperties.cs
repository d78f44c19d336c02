/*
 * Registers the built-in style properties when this class is first used, one public static field
 * each, pairing a name and value type with display metadata and usually a default value. Each
 * field name is the registered name plus "Property", which is the member StyleProperty.TryGet
 * looks for when a key is not yet in the registry. Register throws on a repeated key, so a second
 * field with the same name and value type would make the first use of this class fail with a
 * TypeInitializationException. Colors are written with full namespaces because System.Drawing and
 * System.Windows.Media are both imported and each defines Color.
 */
using System;
using System.Drawing;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.DataFormatting.resources;
using System.Windows.Media;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public static class StyleProperties
    {
        /// <summary>
        /// Text color as a WPF media color, defaulting to opaque black.
        /// </summary>
        public static readonly StyleProperty ForegroundColorProperty = StyleProperty.Register("ForegroundColor",
            typeof(System.Windows.Media.Color), typeof(StyleProperties),
            new StylePropertyMetadata(PropertyResources.ForegroundColorTitle, PropertyResources.ForegroundColorGroup,
                PropertyResources.ForegroundColorDesc, System.Windows.Media.Colors.Black));

        /// <summary>
        /// Kept as a plain family name string with a fixed default; nothing here checks that the
        /// family exists on the machine.
        /// </summary>
        public static readonly StyleProperty FontFamilyNameProperty = StyleProperty.Register("FontFamilyName",
                                                                          typeof(string), typeof(StyleProperties),
                                                                          new StylePropertyMetadata(
                                                                              PropertyResources.FontFamilyTitle,
                                                                              PropertyResources.FontFamilyGroup,
                                                                              PropertyResources.FontFamilyDesc,
                                                                              "Tahoma"));

        /// <summary>
        /// The default is written as 9.5f so that it is a float, the same as the registered value
        /// type, rather than a double.
        /// </summary>
        public static readonly StyleProperty FontSizeProperty = StyleProperty.Register("FontSize",
                                                                    typeof(float), typeof(StyleProperties),
                                                                    new StylePropertyMetadata(
                                                                        PropertyResources.FontSizeTitle,
                                                                        PropertyResources.FontSizeGroup,
                                                                        PropertyResources.FontSizeDesc,
                                                                        9.5f));

        /// <summary>
        /// Holds a TextStyle enum value, with Regular as the default.
        /// </summary>
        public static readonly StyleProperty TextStyleProperty = StyleProperty.Register("TextStyle",
                                                                     typeof(TextStyle), typeof(StyleProperties),
                                                                     new StylePropertyMetadata(
                                                                         PropertyResources.TextStyleTitle,
                                                                         PropertyResources.TextStyleGroup,
                                                                         PropertyResources.TextStyleDesc,
                                                                         TextStyle.Regular));

        /// <summary>
        /// The number and date masks share the Mask value type and owner, but their names differ,
        /// so their keys differ and both register; each defaults to null.
        /// </summary>
        public static readonly StyleProperty NumericMaskProperty = StyleProperty.Register("NumericMask",
                                                                       typeof(Mask), typeof(StyleProperties),
                                                                       new StylePropertyMetadata(
                                                                           PropertyResources.NumericMaskTitle,
                                                                           PropertyResources.NumericMaskGroup,
                                                                           PropertyResources.NumericMaskDesc,
                                                                           (object)null));

        public static readonly StyleProperty DateTimeMaskProperty = StyleProperty.Register("DateTimeMask",
                                                                        typeof(Mask), typeof(StyleProperties),
                                                                        new StylePropertyMetadata(
                                                                            PropertyResources.DateTimeMaskTitle,
                                                                            PropertyResources.DateTimeMaskGroup,
                                                                            PropertyResources.DateTimeMaskDesc,
                                                                            (object)null));

        /// <summary>
        /// Shares the Mask type with the two masks above, but its title, group and description are
        /// empty strings instead of resource texts.
        /// </summary>
        public static readonly StyleProperty MaskProperty = StyleProperty.Register("Mask", typeof(Mask),
                                                                typeof(StyleProperties),
                                                                new StylePropertyMetadata("", "", "", (object)null));

        /// <summary>
        /// Background defaults to white.
        /// </summary>
        public static readonly StyleProperty BackgroundColorProperty = StyleProperty.Register("BackgroundColor",
            typeof(System.Windows.Media.Color), typeof(StyleProperties),
            new StylePropertyMetadata(PropertyResources.BackgroundColorTitle, PropertyResources.BackgroundColorGroup,
                PropertyResources.BackgroundColorDesc, System.Windows.Media.Colors.White));

        /// <summary>
        /// Border defaults to light gray.
        /// </summary>
        public static readonly StyleProperty BorderColorProperty = StyleProperty.Register("BorderColor",
            typeof(System.Windows.Media.Color), typeof(StyleProperties),
            new StylePropertyMetadata(PropertyResources.BorderColorTitle, PropertyResources.BorderColorGroup,
                PropertyResources.BorderColorDesc, System.Windows.Media.Colors.LightGray));

        /// <summary>
        /// The image properties use the three-argument metadata form and pass no default value.
        /// </summary>
        public static readonly StyleProperty ImageProperty = StyleProperty.Register("Image",
                                                                 typeof (System.Windows.Media.ImageSource),
                                                                 typeof(StyleProperties),
                                                                 new StylePropertyMetadata(
                                                                     PropertyResources.ImageTitle,
                                                                     PropertyResources.ImageGroup,
                                                                     PropertyResources.ImageDesc));

        /// <summary>
        /// Image given by Uri; its name differs from the ImageSource property above, so it gets its
        /// own key.
        /// </summary>
        public static readonly StyleProperty ImageUriProperty = StyleProperty.Register("ImageUri", typeof(Uri),
                                                                  typeof(StyleProperties),
                                                                  new StylePropertyMetadata(
                                                                      PropertyResources.ImageUriTitle,
                                                                      PropertyResources.ImageUriGroup,
                                                                      PropertyResources.ImageUriDesc));

    }
}
