/*
 * Converts a data source document into its display caption. The constructor points the base
 * converter's ConvertHandler at ResolveCaption, which passes the argument's Value to the static
 * Resolve, so converter calls and direct Resolve calls give the same text.
 */
namespace LanveRel.InformationSourceManager.UI
{
    using LanveRel.InformationSourceManager.Documents;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Runtime.Base;
    using Prism.Dravovex;

    public class DatasourceCaptionProvider : GenericConverter<DataSourceDocument, string>
    {
        public static DatasourceCaptionProvider Instance = new DatasourceCaptionProvider();
        public DatasourceCaptionProvider() : base(null, null)
        {
            ConvertHandler = this.ResolveCaption;
        }

        /// <summary>
        /// Resolve the specified dsd.
        /// </summary>
        /// <param name="dsd">The dsd.</param>
        /// <returns></returns>
        public static string Resolve(DataSourceDocument dsd)
        {
            // With no document the caption is an empty string, not null.
            if (dsd == null)
            {
                return string.Empty;
            }

            return dsd.Title;
        }

        /// <summary>
        /// Resolves the caption.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        private string ResolveCaption(GenericConverterArgs<DataSourceDocument> args)
        {
            return Resolve(args.Value);
        }
    }
}
