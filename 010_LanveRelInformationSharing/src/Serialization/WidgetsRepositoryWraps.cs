using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Represents collection of <see cref="WidgetRepositoryWrap"/>
    /// </summary>
    public class WidgetsRepositoryWraps : List<WidgetRepositoryWrap>
    {
        #region .ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetsRepositoryWraps"/> class.
        /// </summary>
        public WidgetsRepositoryWraps()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetsRepositoryWraps"/> class from provided files.
        /// </summary>
        /// <param name="files">The source files.</param>
        public WidgetsRepositoryWraps(IEnumerable<IFile> files)
        {
            // Every file must be a valid widget file; one invalid file throws from the wrap
            // constructor and stops the rest.
            AddFromFiles(files);
        }
        #endregion

        #region Public members

        /// <summary>
        /// Gets whether the collection is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// Adds the widgets from provided files.
        /// </summary>
        /// <param name="files">The source files.</param>
        public void AddFromFiles(IEnumerable<IFile> files)
        {
            // The whole sequence throws on null; an empty sequence adds nothing.
            PrismNullArgumentException.VerifyNotNull(files, "files");

            foreach (var file in files)
                Add(new WidgetRepositoryWrap(file));
        }

        /// <summary>
        /// Adds the widget from provided file.
        /// </summary>
        /// <param name="file">The source file.</param>
        public void AddFromFile(IFile file)
        {
            PrismNullArgumentException.VerifyNotNull(file, "file");
            Add(new WidgetRepositoryWrap(file));
        }

        /// <summary>
        /// Sort by caption.
        /// </summary>
        public void SortByCaption()
        {
            // Ordinal-by-culture string compare on Caption; a null caption on the left throws
            // NullReferenceException.
            Sort(delegate(WidgetRepositoryWrap a, WidgetRepositoryWrap b) { return a.Caption.CompareTo(b.Caption); });
        }

        /// <summary>
        /// Gets all widgets with same properties values as specified widget.
        /// </summary>
        /// <param name="widget">The widget.</param>
        public static WidgetsRepositoryWraps GetSiblingsFromLocalRepsitory(WidgetRepositoryWrap widget)
        {
            // A null widget yields an empty collection rather than a repository query.
            return widget == null ? new WidgetsRepositoryWraps() : FromLocalRepsitory(widget.DatasourceId);
        }

        /// <summary>
        /// Gets all widgets with same properties values as specified widget.
        /// </summary>
        /// <param name="document">The widget.</param>
        public static WidgetsRepositoryWraps GetSiblingsFromLocalRepsitory(ElementDocument document)
        {
            // Documents that are not widgets query with a null data source id, which
            // FromLocalRepsitory turns into an empty string.
            string DatasourceId = document is IWidget ? (document as IWidget).DataSourceDID : null;
            return FromLocalRepsitory(DatasourceId);
        }

        /// <summary>
        /// Gets all widgets from local repostiory.
        /// </summary>
        public static WidgetsRepositoryWraps FromLocalRepsitory()
        {
            return FromLocalRepsitory(string.Empty);
        }

        /// <summary>
        /// Gets all widget from local repository.
        /// </summary>
        /// <param name="datasourceId">The data source id.</param>
        public static WidgetsRepositoryWraps FromLocalRepsitory(string datasourceId)
        {
            // Null is mapped to empty so the repository query always gets a string for the
            // DataSourceDID value.
            if (datasourceId == null)
                datasourceId = string.Empty;

            // The property values line up by index with SiblingsPropertyNames: ObjectType first,
            // then DataSourceDID.
            var files = RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Local, WidgetRepositoryWrap.SiblingsPropertyNames, new string[] { WidgetRepositoryWrap.TypeValue, datasourceId });
            return new WidgetsRepositoryWraps(files);
        }
        #endregion
    }
}
