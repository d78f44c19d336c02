using System;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// This interface represents a a reader/loader of files of the Prism documents.
    /// </summary>
    public interface IPDocFileReader
    {
        #region Properties

        /// <summary>
        /// Gets the format the reader reads.
        /// </summary>
        PDocFormat SourceFormat { get; }

        #endregion

        #region Methods
        
        /// <summary>
        /// Loads a Prism documents from a local file.
        /// </summary>
        /// <param name="pathname">The local path of the file to load.</param>
        /// <returns>A Prism document instance that represents the loaded document.</returns>
        PrismDocument Read(String pathname);

        #endregion
    }
}
