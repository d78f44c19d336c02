using System.IO;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Logger
{
    /// <summary>
    /// A database backed by a file on disk, described by FileDBInfo.
    /// </summary>
    public abstract class FileDB:DBBase
    {
        #region Properties
        /// <summary>
        /// Highlevel property for the info for the database file.
        /// </summary>
        public FileInfo FileDBInfo;
        #endregion
    }
}
