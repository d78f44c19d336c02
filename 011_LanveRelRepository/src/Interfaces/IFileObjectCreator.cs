using System.IO;
using LanveRel.Repository.Common;

namespace LanveRel.Repository.Interfaces
{
    /// <summary>
    /// Defines an object capable to instantiate intern objects to be placed inside the file.
    /// </summary>
    public interface IFileObjectCreator
    {
        /// <summary>
        /// Creates a new object from .Net serialized format placed in the input file.
        /// </summary>
        /// <returns>An object created from .Net serialized format.</returns>
        object CreateObject(Stream objectStream);
    }//end IFileObjectCreator interface
}// end LanveRel.Repository.Interfaces namespace
