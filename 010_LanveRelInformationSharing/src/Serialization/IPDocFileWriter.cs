using System;
using System.IO;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// This interface represents a writer/saver of files of the Prism documents.
    /// </summary>
    public interface IPDocFileWriter
    {
        #region Methods

        /// <summary>
        /// Saves the document to its destination.
        /// </summary>
        void Write();

        /// <summary>
        /// Saves the document to a a specified local file.
        /// </summary>
        /// <param name="pathname">The local path of the file to save.</param>
        void Write(String pathname);

        /// <summary>
        /// Saves the document to a specified stream.
        /// </summary>
        /// <param name="stream">The stream to save the document to.</param>
        void Write(Stream stream);

        /// <summary>
        /// Saves the document temporarily to a a specified local file.
        /// </summary>
        /// <param name="pathname">The local path of the file to save.</param>
        void WriteTemporary(String pathname);

        #endregion
    }
}
