using System.IO;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// This interface represents a a reader/loader of binary sources of Prism documents.
    /// </summary>
    public interface IPDocBinaryReader
    {
        #region Properties

        /// <summary>
        /// Gets the format the reader reads.
        /// </summary>
        PDocFormat SourceFormat { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Loads a Prism document from a binary stream.
        /// </summary>
        /// <param name="stream">The stream in which the binary data of the Prism document is stored.</param>
        /// <returns>A Prism document instance that represents the loaded document.</returns>
        PrismDocument Read(Stream stream);

        #endregion
    }
}
