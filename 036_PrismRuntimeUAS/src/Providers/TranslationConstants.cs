/*
 * Shared string markers used in translation: prefixes for dummy and generating members, and a
 * separator between main and input slicers.
 */
namespace Prism.Runtime.UAS.Providers
{
    public class TranslationConstants
    {
        public static readonly string DummyMember = "dummy:";
        public static readonly string GeneratingMember = "generating:";
        public static readonly string MainSlicerInputSlicerSeparator = "%%%";
    }
}
