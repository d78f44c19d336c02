using LanveRel.InformationSharing.Documents;
using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Provides repository file reader, which allows creation of <see cref="WidgetRepositoryWrap"/>
    /// object based on file.
    /// </summary>
    public class WidgetRepositoryWrapReader : IRepositoryReader
    {
        #region IRepositoryReader Members

        /// <summary>
        /// Creates the object of <see cref="WidgetRepositoryWrap"/> type from provided file.
        /// </summary>
        /// <param name="file">The source file.</param>
        /// <param name="parameters">The parameters.</param>
        public object CreateObject(IFile file, params object[] parameters)
        {
            return new WidgetRepositoryWrap(file);
        }

        #endregion
    }
}
