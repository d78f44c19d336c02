namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Interface to give the new capability to define whether an element is enabled or not
    /// to any object. 
    /// </summary>
    /// <remarks>
    /// An enabled object represents an element which could defines a visible property to control whether
    /// or not is visible to the clients.
    /// </remarks>
    public interface IEnabled
    {
        /// <summary>
        /// Gets or sets the value indicating whether this IEnabled object is visible.
        /// </summary>
        bool Enabled
        {
            get;
            set;
        }
    }
}
