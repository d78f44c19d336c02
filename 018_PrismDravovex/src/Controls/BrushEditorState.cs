namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Selects a mode which editor will use.
    /// </summary>
    public enum BrushEditorState
    {
        /// <summary>
        /// Contains a single solid color editor.
        /// </summary>
        Solid,
        /// <summary>
        /// Contains a gradient brush which has an unmutable count of color merging points.
        /// </summary>
        Gradient,
        /// <summary>
        /// Contains an image and scales-to-fit or stretches-in it.
        /// </summary>
        Image,
        /// <summary>
        /// It's aggregates members of the BrushEditorState brush editor states. 
        /// It enables user to choose one which was close to saved.
        /// </summary>
        Favorites
    }
}
