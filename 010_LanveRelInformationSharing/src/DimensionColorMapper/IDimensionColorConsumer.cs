namespace LanveRel.InformationSharing.DimensionColorMapper
{
    /// <summary>
    /// Represents all the objects that uses the dimension color mapper.
    /// Dimension color mapper objects that implement this interface will be notified on changes in ther mapper and will
    /// be able to refresh as needed.
    /// </summary>
    public interface IDimensionColorConsumer
    {
        #region Methods

        /// <summary>
        /// Refreshes the object to its new color settings.
        /// </summary>
        /// <param name="mapper">Original dimension color mapper containing the refreshed color settings.</param>
        void RefershDimensionColor(DimensionColorMapperDocument mapper);

        #endregion
    }
}
