using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Branding;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSourceManager.Cache
{
    /// <summary>
    /// Internal cache for stored prism meta data
    /// </summary>
    [ApplicationDocumentInit(Key,"ISM.MetadataCache")]
    public class MetadataCache : ApplicationDocument
    {
        //All objects are stored in the repository file property bag
        //Read/write operations read the properties named with these constants from the documents in the repository

        /// <summary>
        /// The measure tag
        /// </summary>
        public const string MeasureTag = "@measure";

        /// <summary>
        /// The dimensionality type
        /// </summary>
        public const string DimensionalityType = "DimType";

        /// <summary>
        /// The dimensionality key
        /// </summary>
        public const string DimensionalityKey = "Dimensionality";

        /// <summary>
        /// The datasource name key
        /// </summary>
        public const string DatasourceNameKey = "DataSourceName";
        
        /// <summary>
        /// The tag key
        /// </summary>
        public const string TagKey = "Tag";
        
        /// <summary>
        /// The datasource did key
        /// </summary>
        public const string DatasourceDidKey = "DataSourceDID";

        /// <summary>
        /// Dimensionality properties names
        /// </summary>
        public static readonly string[] ObjectsByDimensionalityPropertyNames = new string[] { "ObjectType", DatasourceDidKey, DimensionalityKey };

        /// <summary>
        /// Group properties names
        /// </summary>
        public static readonly string[] GroupPropertyNames = new string[] { "ObjectType", DatasourceDidKey, DimensionalityKey, "IsGroup" };

        /// <summary>
        /// Dimensionality type properties names
        /// </summary>
        public static readonly string[] ObjectsByDimensionalityTypePropertyNames = new string[] { "ObjectType", DatasourceDidKey, DimensionalityType };

        /// <summary>
        /// Datasource properties names
        /// </summary>
        public static readonly string[] ObjectsByDatasourcePropertyNames = new string[] { "ObjectType", DatasourceDidKey };

        /// <summary>
        /// Unique ids properties names
        /// </summary>
        public static readonly string[] ObjectUniqueId = new string[] { "ObjectKey", "ObjectType", DatasourceDidKey, DimensionalityKey };

        /// <summary>
        /// Names properties names
        /// </summary>
        public static readonly string[] ObjectByCaption = new string[] { "ObjectCaption", "ObjectType", DatasourceDidKey, DimensionalityKey };

        /// <summary>
        /// The key              
        /// </summary>
        public const string Key = "ISM.MetadataCache";

        private CachedObjects _masterTable;
        private static MetadataCache _instance;
        private CachedObjectHandler _objectUpdated;
        private CachedObjectHandler _objectAdded;

        #region Construction
        /// <summary>
        /// Constructor
        /// </summary>
        public MetadataCache(Prism.Runtime.AES.ApplicationInstance app)
            : base(app)
        {
            IsCachingEnabled = true;

            _masterTable = new CachedObjects();
            // The static Instance and IsAvailable always reflect the most recently constructed
            // cache. Constructing a second cache redirects Instance to it.
            _instance = this;

            // The cache subscribes to repository removal and update notifications for its whole
            // lifetime. No code here unsubscribes, so the repository keeps this instance
            // reachable.
            RepositoryDocument.GetInstance().ObjectRemoved += new RepositoryFileHandler(MetadataCache_ObjectRemoved);
            RepositoryDocument.GetInstance().ObjectUpdated += new RepositoryFileHandler(MetadataCache_ObjectUpdated);
        }

        /// <summary>
        /// Get the cached object by its key.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <returns>CachedObjectWrap instance if found, otherwise null</returns>
        private CachedObjectWrap GetObjectByKey(string key)
        {
            if (!_masterTable.Contains(key))
            {
                return null;
            }
            return _masterTable[key];
        }

        /// <summary>
        /// Reloads all objects in the cache that match the specified datasource
        /// </summary>
        /// <param name="dsdid"></param>
        private void RefreshMasterTable(string dsdid)
        {
            RepositoryDocument repo = RepositoryDocument.GetInstance();
            IReadOnlyFileDictionary files = repo[RepositoryTypes.Objects].GetFilesByPropertyValues(
                    new string[] { MetadataCache.DatasourceDidKey }, new string[] { dsdid });
            // Each matching file goes through CheckFile, which adds unseen objects and refreshes
            // newer ones. Entries whose files no longer match are left as they are.
            for (int i = 0; i < files.Count; i++)
            {
                CheckFile(files[i]);
            }
        }

        /// <summary>
        /// Updates objects in cache if the file exists on the repository file and has been updated more recently.
        /// Checks should be made prior to accessing on disk properties of the file since current cache principle,
        /// file information is loaded from disk only once.
        /// </summary>
        /// <param name="file">The Prism Repository Document object to check</param>
        /// <returns>Cache Object Wrap if file is up to date or object read from file</returns>
        private CachedObjectWrap CheckFile(IFile file)
        {
            // With caching disabled, every call builds a fresh wrap. It is not stored in the
            // master table and no ObjectAdded or ObjectUpdated event is raised.
            if (!IsCachingEnabled)
            {
                return new CachedObjectWrap(file);
            }

            //thread safe check and update
            lock (this)
            {
                CachedObjectWrap cachedWrap = null;
                string key = RepositoryDocument.GetObjectKey(file);
                if (_masterTable.Contains(key))
                {
                    //update existing
                    cachedWrap = GetObjectByKey(key);
                    // A cached entry is replaced only when the repository copy is strictly newer
                    // than the one already held. Equal timestamps keep the existing wrap, so
                    // repeated lookups of an unchanged file never rebuild the object or raise
                    // ObjectUpdated.
                    if (cachedWrap.LastModified < RepositoryDocument.GetObjectModificationTime(file))
                    {
                        // The wrap is updated in place rather than replaced, so callers already
                        // holding this CachedObjectWrap see the new file contents.
                        cachedWrap.SetFile(file);
                        //notify
                        if (_objectUpdated != null)
                        {
                            // Handlers run while the lock on this cache is still held. A handler
                            // that waits on another thread which also calls into this cache can
                            // therefore block both threads.
                            _objectUpdated(this, new CachedObjectArgs(cachedWrap));
                        }
                    }
                }
                else
                {
                    //add new
                    cachedWrap = new CachedObjectWrap(file);
                    // Entries are added under the key from RepositoryDocument.GetObjectKey, and
                    // GetObjectByKey looks them up with the same key.
                    _masterTable.Add(cachedWrap);
                    //notify
                    if (_objectAdded != null)
                    {
                        // ObjectAdded fires only on the first sighting of a key. Later newer
                        // versions of the same file raise ObjectUpdated instead.
                        _objectAdded(this, new CachedObjectArgs(cachedWrap));
                    }

                }
                return cachedWrap;
            }
        }
        #endregion

        #region Public Events

            /// <summary>
            /// Object cache has been updated
            /// </summary>
            public event CachedObjectHandler ObjectUpdated
            {
                add
                {
                    // The event accessors swap the delegate with a compare-and-exchange loop
                    // rather than a lock. If another thread changes _objectUpdated between the
                    // read and the exchange, CompareExchange returns the newer value, and the loop
                    // retries against it until the swap succeeds.
                    CachedObjectHandler objectUpdated = _objectUpdated;
                    CachedObjectHandler comparand;
                    do
                    {
                        comparand = objectUpdated;
                        CachedObjectHandler value2 = (CachedObjectHandler)Delegate.Combine(comparand, value);
                        objectUpdated = System.Threading.Interlocked.CompareExchange<CachedObjectHandler>(ref _objectUpdated, value2, comparand);
                    }
                    while (objectUpdated != comparand);
                }
                remove
                {
                    CachedObjectHandler objectUpdated = _objectUpdated;
                    CachedObjectHandler comparand;
                    do
                    {
                        comparand = objectUpdated;
                        CachedObjectHandler value2 = (CachedObjectHandler)Delegate.Remove(comparand, value);
                        objectUpdated = System.Threading.Interlocked.CompareExchange<CachedObjectHandler>(ref _objectUpdated, value2, comparand);
                    }
                    while (objectUpdated != comparand);
                }
            }

            /// <summary>
            /// New object has been added to cache
            /// </summary>
            public event CachedObjectHandler ObjectAdded
            {
                add
                {
                    // This uses the same lock-free compare-and-exchange pattern as ObjectUpdated.
                    // Delegate.Combine and Delegate.Remove return new delegates, so the stored
                    // field is never mutated in place.
                    CachedObjectHandler objectAdded = _objectAdded;
                    CachedObjectHandler comparand;
                    do
                    {
                        comparand = objectAdded;
                        CachedObjectHandler value2 = (CachedObjectHandler)Delegate.Combine(comparand, value);
                        objectAdded = System.Threading.Interlocked.CompareExchange<CachedObjectHandler>(ref _objectAdded, value2, comparand);
                    }
                    while (objectAdded != comparand);
                }
                remove
                {
                    CachedObjectHandler objectAdded = _objectAdded;
                    CachedObjectHandler comparand;
                    do
                    {
                        comparand = objectAdded;
                        CachedObjectHandler value2 = (CachedObjectHandler)Delegate.Remove(comparand, value);
                        objectAdded = System.Threading.Interlocked.CompareExchange<CachedObjectHandler>(ref _objectAdded, value2, comparand);
                    }
                    while (objectAdded != comparand);
                }
            }

        #endregion

        #region Public Properties

            /// <summary>
            /// Gets or sets a value indicating whether [is caching enabled].
            /// </summary>
            /// <value><c>true</c> if [is caching enabled]; otherwise, <c>false</c>.</value>
            public bool IsCachingEnabled { get; set; }

            /// <summary>
            /// Identifies whether the metadata cache is loaded or not
            /// </summary>
            public static bool IsAvailable
            {
                get { return _instance != null; }
            }

            /// <summary>
            /// Gets the MetadataCache Instance Document
            /// </summary>
            public static MetadataCache Instance
            {
                get { return _instance; }
            }

        #endregion

        #region Cache Management

            /// <summary>
            /// Updates the cache after a set has been updated and cleared its cache of members
            /// </summary>
            /// <param name="set"></param>
            /// <returns></returns>
            public bool UpdateSet(Set set)
            {
                PrismNullArgumentException.VerifyNotNull(set, "set");

                DataSourceDocument doc = InformationSourceManagerDocument.GetManager().GetDataSource(set.ParentDataSource);
                if (doc == null)
                {
                    throw new InvalidOperationException(BrandStringFormatter.Convert("Datasource not found in {0}: {1}", Brand.Brand_prism, set.ParentDataSource.Name));
                }

                // Members are cleared before the cache update so that the stored set does not keep
                // a stale member list.
                set.ClearMembers();
                // autoAbort is true, so a caption clash makes this return false without prompting
                // the user.
                return UpdateObject(set, set.Dimensionality.UniqueName, doc.DID, true);
            }

            /// <summary>
            /// Will update all calculated members (calc members and measures)
            /// </summary>
            /// <param name="cmembers"></param>
            public void UpdateCalculatedMembers(IEnumerable<CalculatedMember> cmembers)
            {
                PrismNullArgumentException.VerifyNotNull(cmembers, "cmembers");
                foreach (CalculatedMember cm in cmembers)
                {
                    // This passes the data source Tag as the data source id, and null candidates
                    // with checkFileExistance false. As a result, no duplicate-caption check is
                    // made for these members.
                    UpdateObjectCore(cm, cm.ParentDimension.UniqueName, cm.ParentDataSource.Tag, false, null, false);
                }
            }

            /// <summary>
            /// Calls UpdateObjectCore
            /// </summary>
            /// <param name="cmember"></param>
            /// <returns></returns>
            public bool UpdateCalculatedMember(CalculatedMember cmember)
            {
                PrismNullArgumentException.VerifyNotNull(cmember, "cmember");

                DataSourceDocument doc = InformationSourceManagerDocument.GetManager().GetDataSource(cmember.ParentDataSource);
                if (doc == null)
                {
                    throw new InvalidOperationException(BrandStringFormatter.Convert("Datasource not found in {0}: {1}", Brand.Brand_prism, cmember.ParentDataSource.Name));
                }

                // autoAbort is true, so a caption clash with a different object returns false
                // instead of prompting.
                return UpdateObject(cmember, cmember.ParentDimension.UniqueName, doc.DID, true);
            }

            /// <summary>
            /// Updates the cache after an object has been updated.
            /// </summary>
            /// <param name="o">The object to update</param>
            /// <param name="dimensionUniqueName">The dimension unique name.</param>
            /// <param name="datasourcedid">The datasourcedid.</param>
            /// <param name="autoAbort">if true and the file already exists it will abort without storing the object</param>
            /// <returns>true if the object was written, otherwise false</returns>
            public bool UpdateObject(IModifiable o, string dimensionUniqueName, string datasourcedid, bool autoAbort)
            {
                // The candidate duplicates are the objects of the same type on the same dimension
                // and data source, so identical captions in other dimensions are allowed.
                return UpdateObjectCore(o, dimensionUniqueName, datasourcedid, autoAbort, GetWrappedObjectsByDimensionality(o.GetType().ToString(), dimensionUniqueName, datasourcedid), true /*check file existance*/);
            }

            /// <summary>
            /// Updates the object core.
            /// </summary>
            /// <param name="o">The object to update</param>
            /// <param name="dimensionUniqueName">The dimension unique name.</param>
            /// <param name="datasourcedid">The datasourcedid.</param>
            /// <param name="autoAbort">if true and the file already exists it will abort without storing the object</param>
            /// <param name="objects">The objects.</param>
            /// <param name="checkFileExistance">if set to <c>true</c> [check file existance].</param>
            /// <returns></returns>
            private bool UpdateObjectCore(IModifiable o, string dimensionUniqueName, string datasourcedid, bool autoAbort, CachedObjects objects, bool checkFileExistance)
            {
                // The caption, dimension name and data source id must all be non-empty. They
                // become the repository properties that the lookup queries filter on, so an empty
                // one would make the object unreachable by those queries.
                if (o == null)
                {
                    throw Exceptions.NullReference("o");
                }
                if (o.Caption == null || o.Caption.Length == 0)
                {
                    throw Exceptions.NullReference("caption");
                }
                if (dimensionUniqueName == null || dimensionUniqueName.Length == 0)
                {
                    throw Exceptions.NullReference("dimensionUniqueName");
                }
                if (datasourcedid == null || datasourcedid.Length == 0)
                {
                    throw Exceptions.NullReference("datasourcedid");
                }
                bool shouldWrite = true;
                // The duplicate check runs only when a candidate list is supplied.
                // UpdateCalculatedMembers passes null, so bulk updates never prompt and never
                // abort on a caption clash.
                if (checkFileExistance && objects != null)
                {
                    IFile dups = null;
                    //check duplicates
                    for (int i = 0; i < objects.Count; i++)
                    {
                        //Need to be careful of renaming case, where if they rename to a different case we need to allow it
                        if (objects[i].Caption.Equals(o.Caption, StringComparison.OrdinalIgnoreCase) && !o.ObjectKey.Equals(objects[i].Key))
                        {
                            dups = objects[i].File;
                            // Only the first conflicting file is taken. Any further duplicates
                            // stay in the repository.
                            break;
                        }
                    }
                    if (dups != null)
                    {
                        // With autoAbort set, a duplicate caption makes the call return false
                        // without asking the user and without writing anything.
                        if (autoAbort)
                        {
                            return false;
                        }
                        // The user is asked whether to replace the existing object. On
                        // confirmation, the conflicting file is removed before the new object is
                        // written, so at most one of them holds the caption at any time.
                        if (RepositoryUI.ConfirmReplace(Prism.Runtime.AES.ApplicationInstance.Instance.ActiveEnvironment, o.Caption))
                        {
                            RepositoryDocument.GetInstance().RemoveWithoutPrompt(dups);
                        }
                        else
                        {
                            shouldWrite = false;
                        }
                    }
                }
                if (shouldWrite)
                {
                    if (o is Set)
                    {
                        //need to clear the members so that they get repopulated next time
                        ((Set)o).ClearMembers();
                    }

                    // From here on, shouldWrite carries the repository's write result rather than
                    // the user's choice. A failed write therefore returns false.
                    shouldWrite = RepositoryDocument.GetInstance().WriteToRepository(RepositoryTypes.Objects, null, o);
                    //deflect calc mems to the cache, which will eventually be updated
                    if (shouldWrite && o is CalculatedMember)
                    {
                        // After a calculated member is saved, the dimension is looked up first
                        // among the regular dimensions and then among the measure dimensions,
                        // because a calculated measure sits on a measure dimension.
                        DataSourceDocument doc = InformationSourceManagerDocument.GetManager().GetDataSource(datasourcedid);
                        IDimension dimality = doc.DataSource.Dimensions[dimensionUniqueName];
                        if (dimality == null)
                        {
                            dimality = doc.DataSource.MeasureDimensions[dimensionUniqueName];
                        }
                        //need to update the default measure
                        if (dimality != null && dimality.DefaultMember != null && ((IAssignable)dimality.DefaultMember).UniqueID.Equals(o.ObjectKey))
                        {
                            doc.SetDefaultMember(GetObjectByKey(((IModifiable)(CalculatedMember)o).ObjectKey).GetCloneCachedObject() as IMember);
                        }
                    }
                }

                return shouldWrite;
            }

            /// <summary>
            /// Removes a Set from the cache and the Repository File
            /// </summary>
            /// <param name="dsdid"></param>
            /// <param name="dimensionality"></param>
            /// <param name="caption"></param>
            public void RemoveSet(string dsdid, string dimensionality, string caption)
            {
                RepositoryDocument repo = RepositoryDocument.GetInstance();
                List<IFile> file = repo.GetObjects(RepositoryTypes.Objects, ObjectByCaption,
                        new string[] { caption, typeof(Set).ToString(), dsdid, dimensionality });
                // A missing set is a no-op. Every file matching the caption, type, data source and
                // dimension is removed together.
                if (file == null || file.Count == 0)
                {
                    return;
                }

                repo.RemoveWithoutPrompt(file);

            }

        #endregion

        #region Captions: Check duplicates

        /// <summary>
        /// Checks if  the object exists in given environment with the same caption parameter
        /// </summary>
        /// <param name="cmember"></param>
        /// <returns></returns>
        public bool HasObjectWithSameCaption(CalculatedMember cmember)
        {
            PrismNullArgumentException.VerifyNotNull(cmember, "cmember");

            DataSourceDocument doc = InformationSourceManagerDocument.GetManager().GetDataSource(cmember.ParentDataSource);
            if (doc == null)
            {
                throw new InvalidOperationException(BrandStringFormatter.Convert("Datasource not found in {0}: {1}", Brand.Brand_prism, cmember.ParentDataSource.Name));
            }

            CachedObjects objects = GetWrappedObjectsByDimensionality(cmember.GetType().ToString(),
                    cmember.ParentDimension.UniqueName, doc.DID);

            for (int i = 0; i < objects.Count; i++)
            {
                // Unlike UpdateObjectCore, this comparison is case-sensitive. Objects with the
                // caller's own UniqueID are excluded, so an object never conflicts with itself.
                if (objects[i].Caption.Equals(cmember.Caption) && !cmember.UniqueID.Equals(objects[i].Key))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if  the object exists in given environment with the same caption parameter
        /// </summary>
        /// <param name="set"></param>
        /// <returns></returns>
        public bool HasObjectWithSameCaption(Set set)
        {
            PrismNullArgumentException.VerifyNotNull(set, "set");

            DataSourceDocument doc = InformationSourceManagerDocument.GetManager().GetDataSource(set.DataSource);
            if (doc == null)
            {
                throw new InvalidOperationException(BrandStringFormatter.Convert("Datasource not found in {0}: {1}", Brand.Brand_prism, set.DataSource.Name));
            }

            CachedObjects objects = GetWrappedObjectsByDimensionality(set.GetType().ToString(),
                    set.Dimensionality.UniqueName, doc.DID);

            for (int i = 0; i < objects.Count; i++)
            {
                // This is a case-sensitive comparison that excludes the set itself by UniqueID.
                if (objects[i].Caption.Equals(set.Caption) && !set.UniqueID.Equals(objects[i].Key))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Properties storage and retrieval

            /// <summary>
            /// Gets the Datasource for the object
            /// </summary>
            /// <param name="file"></param>
            /// <returns></returns>
            public static string GetObjectDataSource(IFile file)
            {
                if (file == null)
                {
                    throw new NullReferenceException("Non null file");
                }

                string dsd = null;

                if (file.Properties.Contains(DatasourceDidKey))
                {
                    // This returns null when the file has no data source property, rather than
                    // throwing.
                    dsd = file.Properties[DatasourceDidKey].Value;
                }
                return dsd;
            }

            /// <summary>
            /// Gets the dimension for the object
            /// </summary>
            /// <param name="file"></param>
            /// <returns></returns>
            public static string GetObjectDimension(IFile file)
            {
                if (file == null)
                {
                    throw new NullReferenceException("Non null file");
                }

                string dim = null;

                if (file.Properties.Contains(DimensionalityKey))
                {
                    dim = file.Properties[DimensionalityKey].Value;
                }
                return dim;
            }

            /// <summary>
            /// Gets the dimension type for the object, a measure, attribute, or normal dimension
            /// </summary>
            /// <param name="file"></param>
            /// <returns></returns>
            public static DimensionTypes GetObjectDimensionType(IFile file)
            {
                if (file == null)
                {
                    throw new NullReferenceException("Non null file");
                }

                DimensionTypes type = DimensionTypes.Standard;

                if (file.Properties.Contains(DimensionalityType))
                {
                    // The property holds the enum's integer value as text. A missing property
                    // yields Normal, and a non-numeric value makes Int32.Parse throw
                    // FormatException.
                    type = (DimensionTypes)Int32.Parse(file.Properties[DimensionalityType].Value);
                }
                return type;
            }

            /// <summary>
            /// Creates a set collection
            /// </summary>
            /// <param name="files"></param>
            /// <returns></returns>
            private SetCollection CreateSetCollection(List<IFile> files)
            {
                SetCollection sc = new SetCollection(files.Count);
                AddToSetCollection(files, sc);
                return sc;
            }

            private void AddToSetCollection(List<IFile> files, SetCollection sets)
            {
                for (int i = 0; i < files.Count; i++)
                {
                    // Every file passes through CheckFile so that it is cached or refreshed first.
                    // Callers receive clones, so changing a returned set never alters the cached
                    // copy. Files whose object is not a Set are skipped.
                    Set s = CheckFile(files[i]).GetCloneCachedObject() as Set;
                    if (s != null)
                    {
                        sets.Add(s);
                    }
                }
            }

        #endregion

        #region Sets

        /// <summary>
        /// Get all Sets for Dimension
        /// </summary>
        /// <param name="dim"></param>
        /// <returns></returns>
        public SetCollection GetSets(IDimension dim)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            return CreateSetCollection(RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                new string[] { typeof(Set).ToString(), dim.ParentDataSource.Tag, dim.UniqueName }));
        }

        /// <summary>
        /// Gets the groups sorted raw.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public CachedObjects GetGroupsSortedRaw(IDimension dim)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            List<IFile> files = RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, GroupPropertyNames,
                                                                            new string[] {
                                                                                typeof(Set).ToString(),
                                                                                dim.ParentDataSource.Tag,
                                                                                dim.UniqueName,
                                                                                string.Empty
                                                                            });
            // The files are sorted before wrapping, so the returned order follows the caption
            // order.
            RepositoryDocument.SortFilesByCaption(files);
            CachedObjects objects = new CachedObjects(files.Count);
            for (int i = 0; i < files.Count; i++)
            {
                // Raw wraps are returned rather than clones, so callers share the cached
                // instances.
                objects.Add(CheckFile(files[i]));
            }
            return objects;
        }

        /// <summary>
        /// Gets the groups sorted.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public SetCollection GetGroupsSorted(IDimension dim)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            List<IFile> files = RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, GroupPropertyNames,
                                                                            new string[] {
                                                                                typeof(Set).ToString(),
                                                                                dim.ParentDataSource.Tag,
                                                                                dim.UniqueName,
                                                                                string.Empty
                                                                            });
            RepositoryDocument.SortFilesByCaption(files);
            return CreateSetCollection(files);
        }

        /// <summary>
        /// Gets the sets sorted.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public SetCollection GetSetsSorted(IDimension dim)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            List<IFile> files = RepositoryDocument.GetInstance().GetObjects(
                RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                new string[] { typeof(Set).ToString(), 
                    dim.ParentDataSource.Tag, dim.UniqueName  });
            RepositoryDocument.SortFilesByCaption(files);
            return CreateSetCollection(files);
        }

        /// <summary>
        /// Gets the sets for multi level dimension sorted.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <param name="dimToExclude">The dim to exclude.</param>
        /// <returns></returns>
        public SetCollection GetSetsForMultiLevelDimensionSorted(IDimension dim, IDimension dimToExclude)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            RepositoryDocument repo = RepositoryDocument.GetInstance();
            List<IDimension> multilevel = DataSourceDocument.GetLinkedDimensions(dim);
            SetCollection sets = new SetCollection();
            List<IFile> setFiles = new List<IFile>();
            for (int i = 0; i < multilevel.Count; i++)
            {
                // Linked dimensions are compared by reference, and passing null excludes none of
                // them.
                if (multilevel[i] != dimToExclude)
                {
                    setFiles.AddRange(repo.GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                        new string[] { typeof(Set).ToString(), 
                                    multilevel[i].ParentDataSource.Tag, multilevel[i].UniqueName  }));
                }
            }
            // Files from all linked dimensions are merged first and then sorted once, giving a
            // single caption order across dimensions.
            RepositoryDocument.SortFilesByCaption(setFiles);
            AddToSetCollection(setFiles, sets);
            return sets;
        }

        /// <summary>
        /// Gets the sets for multi level dimension.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <param name="dimToExclude">The dim to exclude.</param>
        /// <returns></returns>
        public SetCollection GetSetsForMultiLevelDimension(IDimension dim, IDimension dimToExclude)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            RepositoryDocument repo = RepositoryDocument.GetInstance();
            List<IDimension> multilevel = DataSourceDocument.GetLinkedDimensions(dim);
            SetCollection sets = new SetCollection();
            List<IFile> setFiles = new List<IFile>();
            for (int i = 0; i < multilevel.Count; i++)
            {
                if (multilevel[i] != dimToExclude)
                {
                    setFiles.AddRange(repo.GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                        new string[] { typeof(Set).ToString(), 
                                    multilevel[i].ParentDataSource.Tag, multilevel[i].UniqueName  }));
                }
            }
            AddToSetCollection(setFiles, sets);
            return sets;
        }

        /// <summary>
        /// Gets the captions for sets in dimension.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public List<string> GetSetsCaptions(IDimension dim)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            List<IFile> setFiles = RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                       new string[] { typeof(Set).ToString(), dim.ParentDataSource.Tag, dim.UniqueName });
            return RepositoryDocument.GetCaptions(setFiles);
        }

        #endregion

        #region Datasource Sets

        /// <summary>
        /// Get all Sets for Datasource
        /// </summary>
        /// <param name="dsdid"></param>
        /// <returns></returns>
        public SetCollection GetSets(string dsdid)
        {
            if (dsdid == null)
            {
                throw Exceptions.NullReference("dsdid");
            }
            return CreateSetCollection(RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, ObjectsByDatasourcePropertyNames,
                new string[] { typeof(Set).ToString(), dsdid }));
        }

        /// <summary>
        /// Get all Sets for all Datasources
        /// </summary>
        /// <returns></returns>
        public SetCollection GetSets()
        {
            return CreateSetCollection(RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, RepositoryConstants.ObjectsByType,
                new string[] { typeof(Set).ToString() }));
        }

        #endregion

        #region Calculated Members

        /// <summary>
        /// Creates the member collection.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <returns></returns>
        private MemberCollection CreateMemberCollection(List<IFile> files)
        {
            MemberCollection mc = new MemberCollection(files.Count);
            AddToMembersCollection(files, mc);

            return mc;
        }

        /// <summary>
        /// Gets the calculated members for multi level dimension sorted.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <param name="dimToExclude">The dim to exclude.</param>
        /// <returns></returns>
        public MemberCollection GetCalculatedMembersForMultiLevelDimensionSorted(IDimension dim, IDimension dimToExclude)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            RepositoryDocument repo = RepositoryDocument.GetInstance();
            List<IDimension> multilevel = DataSourceDocument.GetLinkedDimensions(dim);
            List<IFile> cmemberFiles = new List<IFile>();
            MemberCollection mc = new MemberCollection();
            for (int i = 0; i < multilevel.Count; i++)
            {
                if (multilevel[i] != dimToExclude)
                {
                    cmemberFiles.AddRange(repo.GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                      new string[] { typeof(CalculatedMember).ToString(), 
                                    multilevel[i].ParentDataSource.Tag, multilevel[i].UniqueName  }));
                }
            }
            RepositoryDocument.SortFilesByCaption(cmemberFiles);
            AddToMembersCollection(cmemberFiles, mc);
            return mc;
        }

        /// <summary>
        /// Gets the calculated members for multi level dimension.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <param name="dimToExclude">The dim to exclude.</param>
        /// <returns></returns>
        public MemberCollection GetCalculatedMembersForMultiLevelDimension(IDimension dim, IDimension dimToExclude)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            RepositoryDocument repo = RepositoryDocument.GetInstance();
            List<IDimension> multilevel = DataSourceDocument.GetLinkedDimensions(dim);
            MemberCollection mc = new MemberCollection();
            for (int i = 0; i < multilevel.Count; i++)
            {
                if (multilevel[i] != dimToExclude)
                {
                    List<IFile> cmemberFiles = repo.GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                        new string[] { typeof(CalculatedMember).ToString(), 
                                    multilevel[i].ParentDataSource.Tag, multilevel[i].UniqueName  });
                    // Members are appended dimension by dimension in the order of the linked
                    // dimensions, with no sorting.
                    AddToMembersCollection(cmemberFiles, mc);
                }
            }
            return mc;
        }

        /// <summary>
        /// Adds to members collection.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <param name="members">The members.</param>
        private void AddToMembersCollection(List<IFile> files, MemberCollection members)
        {
            for (int i = 0; i < files.Count; i++)
            {
                // Objects that are not a CalculatedMember are dropped, so the result can be
                // shorter than the file list.
                CalculatedMember cm = CheckFile(files[i]).GetCloneCachedObject() as CalculatedMember;
                if (cm != null)
                {
                    members.Add(cm);
                }
            }
        }

        /// <summary>
        /// Gets the calculated members sorted.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public MemberCollection GetCalculatedMembersSorted(IDimension dim)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            List<IFile> files = RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                new string[] { typeof(CalculatedMember).ToString(), dim.ParentDataSource.Tag, dim.UniqueName });
            RepositoryDocument.SortFilesByCaption(files);
            return CreateMemberCollection(files);
        }

        /// <summary>
        /// Get all Calculated Members for a Dimension
        /// </summary>
        /// <param name="dim"></param>
        /// <returns></returns>
        public MemberCollection GetCalculatedMembers(IDimension dim)
        {
            if (dim == null)
            {
                throw Exceptions.NullReference("dim");
            }
            return CreateMemberCollection(RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                new string[] { typeof(CalculatedMember).ToString(), dim.ParentDataSource.Tag, dim.UniqueName }));
        }

        /// <summary>
        /// Get all Calculated Members for Datasource
        /// </summary>
        /// <param name="dsdid"></param>
        /// <returns></returns>
        public MemberCollection GetCalculatedMembers(string dsdid)
        {
            if (dsdid == null)
            {
                throw Exceptions.NullReference("dsdid");
            }

            return CreateMemberCollection(RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, ObjectsByDatasourcePropertyNames,
                new string[] { typeof(CalculatedMember).ToString(), dsdid }));
        }

        /// <summary>
        /// Gets the captions for calculated members for dimensions.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public List<string> GetCalculatedMembersCaptions(IDimension dim)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            List<IFile> cmemberFiles = RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                new string[] { typeof(CalculatedMember).ToString(), dim.ParentDataSource.Tag, dim.UniqueName });
            return RepositoryDocument.GetCaptions(cmemberFiles);
        }
        #endregion

        #region Calculated Measures

        /// <summary>
        /// Gets the calculated measures for specified set of measure dimensions
        /// </summary>
        /// <param name="measureDimension"></param>
        /// <returns></returns>
        public MemberCollection GetCalculatedMeasures(Dimension measureDimension)
        {
            // GetDatasource is dereferenced directly here, so an unknown dimension throws
            // NullReferenceException rather than returning an empty collection.
            return GetCalculatedMeasures(DataSourceDocument.GetDatasource(measureDimension).DID);
        }

        /// <summary>
        /// Gets the wrapped calculated measures.
        /// </summary>
        /// <param name="measureDimension">The measure dimension.</param>
        /// <returns></returns>
        public CachedObjects GetWrappedCalculatedMeasures(IDimension measureDimension)
        {
            DataSourceDocument doc = DataSourceDocument.GetDatasource(measureDimension);
            if (doc == null)
            {
                // An unknown data source yields an empty collection rather than an error.
                return new CachedObjects(0);
            }
            return GetWrappedCalculatedMeasures(doc);
        }

        /// <summary>
        /// Gets the wrapped calculated measures.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <returns></returns>
        public CachedObjects GetWrappedCalculatedMeasures(DataSourceDocument dsdoc)
        {
            if (dsdoc == null)
            {
                return new CachedObjects(0);
            }
            StringDictionary dict = new StringDictionary();
            dict.Add(DatasourceDidKey, dsdoc.DID);
            // Only the first measure dimension is used. A data source without measure dimensions
            // makes this index throw.
            dict.Add(DimensionalityKey, dsdoc.DataSource.MeasureDimensions[0].UniqueID);
            dict.Add("ObjectType", typeof(CalculatedMember).ToString());
            return GetWrappedObjects(dict);
        }

        /// <summary>
        /// Gets the calculated measures.
        /// </summary>
        /// <param name="dsdid">The dsdid.</param>
        /// <returns></returns>
        public MemberCollection GetCalculatedMeasures(string dsdid)
        {
            if (dsdid == null)
            {
                throw Exceptions.NullReference("dsdid");
            }
            List<IFile> rawCalcMeasures = RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, ObjectsByDatasourcePropertyNames,
                new string[] { typeof(CalculatedMember).ToString(), dsdid });

            MemberCollection cmCol = new MemberCollection(rawCalcMeasures.Count);
            for (int i = 0; i < rawCalcMeasures.Count; i++)
            {
                IMember m = CheckFile(rawCalcMeasures[i]).GetCloneCachedObject() as IMember;
                // Of all calculated members in the data source, only those whose parent dimension
                // is Dependent are kept as measures.
                if (m != null && m.ParentDimension.DimensionType == DimensionTypes.Dependent)
                {
                    cmCol.Add(m);
                }
            }
            return cmCol;
        }
        
        public CalculatedMember GetCalculatedMeasure(string dsdid,
            string dimid, string mid)
        {
            PrismNullArgumentException.VerifyNotNull(dsdid, "dsdid");
            PrismNullArgumentException.VerifyNotNull(dimid, "dimid");
            PrismNullArgumentException.VerifyNotNull(mid, "mid");

            CachedObjectWrap wrap = GetWrappedObject(dsdid, typeof(CalculatedMember).ToString(), dimid, mid);

            if (wrap == null)
                return null;

            // This returns the cached object itself rather than a clone, so any change to it
            // affects every caller that reads it from this cache.
            return wrap.Object as CalculatedMember;
        }        

        /// <summary>
        /// Gets the calculated measures (members) sorted inside a CM collection from the IO cache
        /// </summary>
        /// <param name="dsdid">The dsdid.</param>
        /// <returns></returns>
        public MemberCollection GetCalculatedMeasuresSorted(string dsdid)
        {
            if (dsdid == null)
            {
                throw Exceptions.NullReference("dsdid");
            }
            List<IFile> rawCalcMeasures = RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, ObjectsByDatasourcePropertyNames,
                new string[] { typeof(CalculatedMember).ToString(), dsdid });


            // Sorting happens on the file list before filtering, so the kept measures stay in
            // caption order.
            RepositoryDocument.SortFilesByCaption(rawCalcMeasures);
            MemberCollection cmCol = new MemberCollection(rawCalcMeasures.Count);
            for (int i = 0; i < rawCalcMeasures.Count; i++)
            {
                IMember m = CheckFile(rawCalcMeasures[i]).GetCloneCachedObject() as IMember;
                if (m != null && m.ParentDimension.DimensionType == DimensionTypes.Dependent)
                {
                    cmCol.Add(m);
                }
            }
            return cmCol;
        }

        #endregion

        #region Validation

        //These methods are used by metadata objects code

        /// <summary>
        /// Deflects to the cache of unformatted Objects
        /// </summary>
        /// <returns></returns>
        public MemberCollection GetCalculatedMembers()
        {
            return CreateMemberCollection(RepositoryDocument.GetInstance().GetObjects(RepositoryTypes.Objects, 
                RepositoryConstants.ObjectsByType, 
                new string[] { typeof(CalculatedMember).ToString() }));
        }
        #endregion

        static readonly string[] FilterPropertyNames = { "ObjectType", "ObjectKey", "ObjectCaption", "IsGroup", DatasourceDidKey, DimensionalityKey, DimensionalityType, DatasourceNameKey, TagKey };

        /// <summary>
        /// Gets the wrapped objects.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns></returns>
        public CachedObjects GetWrappedObjects(StringDictionary filters)
        {
            // Null or empty filters return an empty collection instead of querying every object.
            if (filters == null || filters.Count == 0)
            {
                return new CachedObjects();
            }

            string[] props = new string[filters.Count];
            string[] values = new string[filters.Count];
            int i = 0;
            // The filter names and values are copied in the same enumeration pass, so props[i] and
            // values[i] always belong to the same entry.
            foreach (DictionaryEntry entry in filters)
            {
                // a StringDictionary gives its keys back in lower case; the repository indexes the names as written
                props[i] = Array.Find(FilterPropertyNames, name => name.ToLowerInvariant() == (string)entry.Key) ?? entry.Key as string;
                values[i] = entry.Value as string;
                i++;
            }
            RepositoryDocument repo = RepositoryDocument.GetInstance();
            List<IFile> files = repo.GetObjects(RepositoryTypes.Objects, props, values);
            CachedObjects objects = new CachedObjects(files.Count);
            for (int j = 0; j < files.Count; j++)
            {
                objects.Add(CheckFile(files[j]));
            }

            return objects;
        }

        /// <summary>
        /// Gets the object instance from the IO cache. Instead loading it from IO each time an object is requested, 
        /// the object is loaded from IO once and cached internally and readonly. If object does not exist in IO, null is returned.
        /// </summary>
        /// <returns>Contained object</returns>
        public CachedObjectWrap GetWrappedObject(IAssignable iass)
        {
            if (iass == null)
            {
                return null;
            }

            string datasourceId = DataSourceDocument.GetDatasourceId(iass);
            if (string.IsNullOrEmpty(datasourceId))
            {
                return null;
            }

            IDimension dimensionality = DataSourceDocument.GetDimensionality(iass);
            if (dimensionality == null)
            {
                return null;
            }

            // A missing data source id or dimensionality yields null rather than an exception.
            return GetWrappedObject(datasourceId, iass.GetType().ToString(), dimensionality.UniqueID, iass.UniqueID);
        }

        /// <summary>
        /// Gets the wrapped object.
        /// </summary>
        /// <param name="datasourceId">The datasource id.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="dimensionalityId">The dimensionality id.</param>
        /// <param name="objectId">The object id.</param>
        /// <returns>Wrapped object from File, null if not found</returns>
        public CachedObjectWrap GetWrappedObject(string datasourceId, string objectType, string dimensionalityId, string objectId)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(datasourceId, "datasourceId");
            PrismNullArgumentException.VerifyNotNullOrEmpty(dimensionalityId, "dimensionalityId");
            PrismNullArgumentException.VerifyNotNullOrEmpty(objectType, "objectType");
            PrismNullArgumentException.VerifyNotNullOrEmpty(objectId, "objectId");

            RepositoryDocument repo = RepositoryDocument.GetInstance();
            List<IFile> files = repo.GetObjects(RepositoryTypes.Objects, ObjectUniqueId, new string[] { objectId, objectType, datasourceId, dimensionalityId });
            if (files == null || files.Count == 0)
            {
                return null;
            }
            // If several files match the unique-id properties, only the first one is returned.
            return GetWrappedObject(files[0]);
        }

        /// <summary>
        /// Gets the wrapped object. Returns null if the file is null.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns></returns>
        public CachedObjectWrap GetWrappedObject(IFile file)
        {
            CachedObjectWrap wrap = null;
            if (file != null)
            {
                wrap = CheckFile(file);
            }
            return wrap;
        }

        /// <summary>
        /// Determines whether [has wrapped objects by dimensionality] [the specified object type].
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="dimensionUniqueName">The dimension unique name.</param>
        /// <param name="dataSourceDocumentID">The data source document ID.</param>
        /// <returns></returns>
        public bool HasWrappedObjectsByDimensionality(string objectType, string dimensionUniqueName, string dataSourceDocumentID)
        {
            if (objectType == null)
            {
                throw Exceptions.NullReference("objectType");
            }
            if (dimensionUniqueName == null)
            {
                throw Exceptions.NullReference("dimensionUniqueName");
            }
            if (dataSourceDocumentID == null)
            {
                throw Exceptions.NullReference("dataSourceDocumentID");
            }
            // This only checks whether matching files exist in the repository, without loading
            // them into the cache.
            return RepositoryDocument.GetInstance().HasObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                new string[] { objectType, dataSourceDocumentID, dimensionUniqueName });
        }

        /// <summary>
        /// Gets the objects by dimensionality.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="dimensionUniqueName">Name of the dimension unique.</param>
        /// <param name="dataSourceDocumentID">The data source document ID.</param>
        /// <returns></returns>
        public CachedObjects GetWrappedObjectsByDimensionality(string objectType, string dimensionUniqueName, string dataSourceDocumentID)
        {
            if (objectType == null)
            {
                throw Exceptions.NullReference("objectType");
            }
            if (dimensionUniqueName == null)
            {
                throw Exceptions.NullReference("dimensionUniqueName");
            }
            if (dataSourceDocumentID == null)
            {
                throw Exceptions.NullReference("dataSourceDocumentID");
            }
            RepositoryDocument repo = RepositoryDocument.GetInstance();
            List<IFile> objectFiles = repo.GetObjects(RepositoryTypes.Objects, ObjectsByDimensionalityPropertyNames,
                new string[] { objectType, dataSourceDocumentID, dimensionUniqueName });
            CachedObjects objs = new CachedObjects(objectFiles.Count);
            for (int i = 0; i < objectFiles.Count; i++)
            {
                objs.Add(CheckFile(objectFiles[i]));
            }
            return objs;
        }

        /// <summary>
        /// Gets the objects by datasource.
        /// </summary>
        /// <param name="dataSourceDocumentID">The data source document ID.</param>
        /// <returns></returns>
        public CachedObjects GetWrappedObjectsByDatasource(string dataSourceDocumentID)
        {
            if (dataSourceDocumentID == null)
            {
                throw Exceptions.NullReference("dataSourceDocumentID");
            }
            RepositoryDocument repo = RepositoryDocument.GetInstance();
            // The query filters on the data source alone, so objects of every type are returned.
            List<IFile> dsdIDfiles = repo.GetObjects(RepositoryTypes.Objects, new string[] { MetadataCache.DatasourceDidKey }, new string[] { dataSourceDocumentID });
            CachedObjects objs = new CachedObjects(dsdIDfiles.Count);
            for (int i = 0; i < dsdIDfiles.Count; i++)
            {
                objs.Add(CheckFile(dsdIDfiles[i]));
            }
            return objs;
        }

        /// <summary>
        /// Gets the objects by datasource.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="dataSourceDocumentID">The data source document ID.</param>
        /// <returns></returns>
        public CachedObjects GetWrappedObjectsByDatasource(string objectType, string dataSourceDocumentID)
        {
            if (objectType == null)
            {
                throw Exceptions.NullReference("objectType");
            }
            if (dataSourceDocumentID == null)
            {
                throw Exceptions.NullReference("dataSourceDocumentID");
            }
            RepositoryDocument repo = RepositoryDocument.GetInstance();
            List<IFile> objectFiles = repo.GetObjects(RepositoryTypes.Objects, ObjectsByDatasourcePropertyNames,
                new string[] {objectType,  dataSourceDocumentID});
            CachedObjects objs = new CachedObjects(objectFiles.Count);
            for (int i = 0; i < objectFiles.Count; i++)
            {
                objs.Add(CheckFile(objectFiles[i]));
            }
            return objs;
        }

        #region ObjectRemoved

        /// <summary>
        /// Handles the ObjectRemoved event of the MetadataCache control by deleting the object from the cache.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LanveRel.RepositoryServices.RepositoryFileArgs"/> instance containing the event data.</param>
        private void MetadataCache_ObjectRemoved(RepositoryDocument sender, RepositoryFileArgs e)
        {
            // The master table is checked here using the repository file's Caption.
            if (_masterTable.Contains(e.File.Caption))
            {
                _masterTable.Remove(e.File.Caption);
            }
        }

        #endregion

        #region ObjectUpdated

        /// <summary>
        /// Handles the ObjectUpdated event of the MetadataCache control by updating the object in the cache.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LanveRel.RepositoryServices.RepositoryFileArgs"/> instance containing the event data.</param>
        private void MetadataCache_ObjectUpdated(RepositoryDocument sender, RepositoryFileArgs e)
        {
            // Only entries already present in the master table are refreshed. A repository update
            // for a file never read through this cache does not load it.
            if (_masterTable.Contains(e.File.Caption))
            {
                // CheckFile replaces the cached object only if the updated file carries a later
                // modification time.
                CheckFile(e.File);
            }
        }

        #endregion
    }
}
