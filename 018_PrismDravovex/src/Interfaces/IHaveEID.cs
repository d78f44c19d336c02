namespace Prism.Dravovex.Interfaces
{
    /// <summary>
    /// Layer that have a property with an element's unique ID.
    /// </summary>
    public interface IHaveEID
    {
        /// <summary>
        /// The element's unique ID as a string.
        /// </summary>
        string EID { get; }
    }
}
