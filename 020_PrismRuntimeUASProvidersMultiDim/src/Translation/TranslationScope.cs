using System;


namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
    /// <summary>
    ///     Specifies at which parts of a question is currently translated.
    /// </summary>
    [Flags]
    internal enum TranslationScope : int
    {
        /// <summary>
        ///     Axis members are being translated.
        /// </summary>
        Axis = 0x02,
        /// <summary>
        ///     Only the background question members are translated.
        /// </summary>
        Background = 0x04,
        /// <summary>
        ///     Calculated members are being translated.
        /// </summary>
        CalculatedMember = 0x08,
        /// <summary>
        ///     Only the slicer question member is translated.
        /// </summary>
        Slicer = 0x10,
    }
}
