namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Visual effect applied when disabled.
    /// </summary>
    public enum DisabledEffect
    {
        /// <summary>
        /// Remain the same, regardless of disablement.
        /// </summary>
        None,
        /// <summary>
        /// Fade-ish out effect.
        /// </summary>
        White,
        /// <summary>
        /// Fade-ish out effect.
        /// </summary>
        Water
    }
}
