/*
 * Two converters turn an IDimension into a caption string, and each one offers a shared static
 * Instance. Each constructor passes null twice to the GenericConverter base and then sets
 * ConvertHandler to its own ResolveCaption. That method hands args.Value to a MetadataCaptions
 * resolver: the detailed one for DimensionDetailedCaptionProvider and the plain one for
 * DimensionCaptionProvider.
 */
namespace LanveRel.InformationSourceManager.UI
{
    public class DimensionDetailedCaptionProvider : Prism.Dravovex.GenericConverter<Prism.Libraries.QuestionComposition.Data.IDimension, string>
    {
        public static DimensionDetailedCaptionProvider Instance = new DimensionDetailedCaptionProvider();

        public DimensionDetailedCaptionProvider() : base(null, null)
        {
            // The handler is set here because both arguments given to the base are null.
            ConvertHandler = ResolveCaption;
        }

        private string ResolveCaption(Prism.Dravovex.GenericConverterArgs<Prism.Libraries.QuestionComposition.Data.IDimension> args)
        {
            return LanveRel.InformationSourceManager.Tools.MetadataCaptions.ResolveDetailedDimensionCaption(args.Value);
        }
    }



    public class DimensionCaptionProvider : Prism.Dravovex.GenericConverter<Prism.Libraries.QuestionComposition.Data.IDimension, string>
    {
        public static DimensionCaptionProvider Instance = new DimensionCaptionProvider();

        public DimensionCaptionProvider() : base(null, null)
        {
            // This is the same wiring as in DimensionDetailedCaptionProvider, but it leads to the
            // plain caption resolver.
            ConvertHandler = ResolveCaption;
        }

        private string ResolveCaption(Prism.Dravovex.GenericConverterArgs<Prism.Libraries.QuestionComposition.Data.IDimension> args)
        {
            return LanveRel.InformationSourceManager.Tools.MetadataCaptions.ResolveDimensionCaption(args.Value);
        }
    }
}
