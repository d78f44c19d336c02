namespace LanveRel.IntelliAppServices.Parameters
{
    /// <summary>
    /// Indicates types of measure.
    /// </summary>
    public enum IntelliMeasureType : byte
    {
		/// <summary>
		/// Measure is void.
		/// </summary>
        Void = 0x00000000,

        /// <summary>
        /// Atomic efficient measure.
        /// </summary>
        IMeasure,

        /// <summary>
        /// Calculated measure.
        /// </summary>
        Calculated,

        /// <summary>
        /// IMember ofedition measures dimension.
        /// </summary>
        IMember
    }
}
