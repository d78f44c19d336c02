using System;

namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// Represents a dimension not found exception
    /// </summary>
    public class DimensionNotFoundException : Exception
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DimensionNotFoundException(string message) : base(message)
        {
        }

        #endregion
    }
}
