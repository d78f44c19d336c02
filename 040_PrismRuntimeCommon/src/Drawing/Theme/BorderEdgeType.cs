namespace Prism.Runtime.Common.Drawing.Theme
{
    /// <summary>
    /// Edge style of a theme border definition.
    /// </summary>
    public enum BorderEdgeType
    {
        None,
        Normal,
        Thick,
        Box
    }
}
