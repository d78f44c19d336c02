namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Animation types, which determines a starting/ending scenario.
    /// </summary>
    public enum AnimationTypes
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Default,
        /// <summary>
        /// Soft animation.
        /// </summary>
        Ease
    }
}
