/*
 * Converts a level into its display caption. The constructor points the base converter's
 * ConvertHandler at ResolveCaption, which passes the argument's Value to
 * MetadataCaptions.ResolveLevelCaption.
 */
namespace LanveRel.InformationSourceManager.UI
{
    using LanveRel.InformationSourceManager.Tools;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Runtime.Base;
    using Prism.Dravovex;

    public class LevelCaptionProvider : GenericConverter<ILevel, string>
    {
        public static LevelCaptionProvider Instance = new LevelCaptionProvider();
        public LevelCaptionProvider()
            : base(null, null)
        {
            ConvertHandler = this.ResolveCaption;
        }

        /// <summary>
        /// Resolves the caption.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        private string ResolveCaption(GenericConverterArgs<ILevel> args)
        {
            // This method adds no null check of its own, so a null level is handled only by
            // ResolveLevelCaption.
            return MetadataCaptions.ResolveLevelCaption(args.Value);
        }
    }
}
