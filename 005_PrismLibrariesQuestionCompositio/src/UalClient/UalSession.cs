/*
 * Caches analytic metadata for each session: every UalSession owns one UalMetadataCache, which
 * maps a data source name to a UalDataSourceCache with separate ConcurrentDictionary maps for
 * members, measures, levels and dimensions. A data source must be registered with New before Put,
 * GetMember, TryGetMember, TryGetMeasure, GetLevel, GetDimension or GetDataSource is used for it.
 * Those go through GetCache, which throws ArgumentException for an unknown name, while the Has*
 * methods and IsCached return false instead. Every insert uses GetOrAdd, so the first object
 * stored under a key is kept. Creating and removing data source caches is serialized by a lock,
 * while lookups and inserts rely on the concurrent dictionaries alone.
 */
#region USING DIRECTIVES 

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;

#endregion

namespace Prism.Libraries.QuestionComposition.UalClient
{
    public class UalSession 
    {
        #region INTERNAL FIELDS

        private UalConnection connection;
        private UalMetadataCache cache;
        #endregion
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public UalSession()
        {
            this.connection = null;
            // Each session builds its own cache, so metadata added through one session's Cache is
            // not seen by another session.
            this.cache = new UalMetadataCache();
        }

        /// <summary>
        /// Gets the metadata cache of this session. 
        /// </summary>
        public UalMetadataCache Cache
        {
            get
            {
                return this.cache;
            }
        }

        #region INTERNAL METHODS

        /// <summary>
        /// Gets the members that belong to a specific data source.
        /// </summary>
        /// <param name="datasource">The data source.</param>
        /// <returns>The members that belong to <see cref="datasource"/>.</returns>
        public System.Collections.Generic.IEnumerable<Prism.Libraries.QuestionComposition.Data.IMember> GetMembers(DataSource datasource)
        {
            // Throws for a null data source, and GetDataSourceCache throws ArgumentException when
            // New was never called for datasource.Name. The result comes from the members map
            // only, so measures, which Put stores separately, are not included.
            PrismNullArgumentException.VerifyNotNull(datasource, "datasource");
            return this.cache.GetDataSourceCache(datasource.Name).Members;
        }

        #endregion


        #region INNER CLASSES

        /// <summary>
        /// Represents a metadata cache of a single <see cref="datasource"/>.
        /// </summary>
        public class UalDataSourceCache
        {
            #region FIELDS

            /// <summary>
            /// Holds the data source that this instance is a metadata cache for.
            /// </summary>
            internal DataSource dataSource;

            /// <summary>
            /// Holds the cached members.
            /// </summary>
            private System.Collections.Concurrent.ConcurrentDictionary<string, IMember> members;

            /// <summary>
            /// Holds the cached measures.
            /// </summary>
            internal System.Collections.Concurrent.ConcurrentDictionary<string, IMeasure> measures;
            /// <summary>
            /// Holds the cached levels.
            /// </summary>
            internal System.Collections.Concurrent.ConcurrentDictionary<string, ILevel> levels;

            /// <summary>
            /// Holds the cached dimensions.
            /// </summary>
            internal System.Collections.Concurrent.ConcurrentDictionary<string, IDimension> dimensions;
            #endregion

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="dataSource">The data source represented by this instance.</param>
            public UalDataSourceCache(DataSource dataSource)
            {
                if (dataSource == null)
                {
                    throw new ArgumentNullException("dataSource");
                }
                this.dataSource = dataSource;
                // Members and measures live in different maps: UalMetadataCache.Put sends IMeasure
                // instances to measures and every other member to members.
                this.members = new ConcurrentDictionary<string,IMember>();
                this.measures = new ConcurrentDictionary<string,IMeasure>();
                this.levels = new ConcurrentDictionary<string, ILevel>();
                this.dimensions = new ConcurrentDictionary<string,IDimension>();
            }

            #region INTERNAL PROPERTIES

            /// <summary>
            /// Gets the data source that this instance caches metadata for.
            /// </summary>
            public DataSource DataSource
            {
                get { return dataSource; }
            }

            #endregion

            #region INTERNAL METHODS

            public bool ContainsMember(string uniqueName)
            {
                // Looks up by the key AddMember used, which is the member's UniqueID, not its
                // UniqueName.
                return this.members.ContainsKey(uniqueName);
            }

            public bool TryGetMember(string uniqueName, out IMember member)
            {
                return this.members.TryGetValue(uniqueName, out member);
            }


            /// <summary>
            /// Adds a member to this cache.
            /// </summary>
            /// <param name="m">The member to add. If <see cref="m"/> is <see langword="null"/>,
            /// the method behave like a no-op.</param>
            internal void AddMember(IMember m)
            {
                if (m == null)
                {
                    return;
                }
                // GetOrAdd keeps the first member stored for a UniqueID and ignores later ones
                // with the same id; a null UniqueID makes ConcurrentDictionary throw
                // ArgumentNullException.
                this.members.GetOrAdd(m.UniqueID, m);
            }

            /// <summary>
            /// Removes a member with a specific name from this cache.
            /// </summary>
            /// <param name="uniqueName">The name of the member to remove.</param>
            internal void RemoveMember(string uniqueName)
            {
                IMember m;
                // A missing name is a no-op, and the removed member is discarded.
                this.members.TryRemove(uniqueName, out m);
            }

            /// <summary>
            /// Gets the members of this cache.
            /// </summary>
            internal IEnumerable<IMember> Members
            {
                // ConcurrentDictionary.Values returns a point-in-time copy, so callers can
                // enumerate it while other threads add or remove members.
                get { return this.members.Values; }
            }

            #endregion
        }


        /// <summary>
        /// Represents a metadata cache handling multiple <see cref="UalDataSourceCache">data sources</see>.
        /// </summary>
        public class UalMetadataCache
        {
            #region FIELDS

            /// <summary>
            /// Holds the data sources that metadata are cached for.
            /// </summary>
            private ConcurrentDictionary<string, UalDataSourceCache> cachedDataSources;

            #endregion

            #region INTERNAL METHODS
            
            /// <summary>
            /// The Enforce*Existence helpers resolve the data source cache and throw
            /// InvalidOperationException unless the item's presence equals exists: with exists
            /// true, a missing name throws; with exists false, a present name throws. GetCache
            /// throws first if the data source itself has no cache.
            /// </summary>
            private UalDataSourceCache EnforceMemberExistence(string dataSource, string name, bool exists)
            {      
                UalDataSourceCache cache = this.GetCache(dataSource);                
                IMember m;

                if (cache.TryGetMember(name, out m) != exists)
                    throw new InvalidOperationException("Existence check for member '" + name + "' failed.");

                return cache;
            }


            private UalDataSourceCache EnforceMeasureExistence(string dataSource, string name, bool exists)
            {
                UalDataSourceCache cache = this.GetCache(dataSource);
                IMeasure m;
                if (cache.measures.TryGetValue(name, out m) != exists)
                    throw new InvalidOperationException("Existence check for measure '" + name + "' failed.");
                return cache;
            }

            private UalDataSourceCache EnforceLevelExistence(string dataSource, string name, bool exists)
            {
                UalDataSourceCache cache = this.GetCache(dataSource);

                ILevel l;

                if (cache.levels.TryGetValue(name, out l) != exists)
                    throw new InvalidOperationException("Existence check for level '" + name + "' failed.");

                return cache;
            }

            private UalDataSourceCache EnforceDimensionExistence(string dataSource, string name, bool exists)
            {
                UalDataSourceCache cache = this.GetCache(dataSource);

                IDimension d;
                if (cache.dimensions.TryGetValue(name, out d) != exists)
                    throw new InvalidOperationException("Existence check for dimension '" + name + "' failed.");

                return cache;
            }
            #endregion

            #region PRIVATE METHODS

            /// <summary>
            /// Gets the cache of a data source.
            /// </summary>
            /// <returns>The cache linked to <paramref name="dataSource"/>.</returns>
            private UalDataSourceCache GetCache(string dataSource)
            {
                // Unlike the Has* methods, this throws rather than returning null:
                // ArgumentNullException for a null name and ArgumentException for a name never
                // passed to New. The Put and Get* methods below rely on this.
                if (dataSource == null)
                {
                    throw new ArgumentNullException("dataSource");
                }
                UalDataSourceCache cache;
                if (!this.cachedDataSources.TryGetValue(dataSource, out cache))
                {
                    throw new ArgumentException("Cache does not exist for data source '" + dataSource + "'.");
                }
                return cache;
            }

            #endregion
            /// <summary>
            /// lock used to create new elemens to the cache
            /// </summary>
            private System.Object datasourceLock = new System.Object();

            /// <summary>
            /// Constructor
            /// </summary>
            public UalMetadataCache()
            {
                this.cachedDataSources = new ConcurrentDictionary<string, UalDataSourceCache>();
            }

            #region INTERNAL METHODS

            /// <summary>
            /// Removes the cache for <see cref="dataSource"/>.
            /// </summary>
            /// <param name="dataSource">The data source.</param>
            public void Remove(DataSource dataSource)
            {
                // A null data source and a name with no cache are both no-ops; the removed cache
                // is discarded.
                if (dataSource == null)
                {
                    return;
                }

                UalDataSourceCache dataSourceCache;
                lock (this.datasourceLock)
                {
                    this.cachedDataSources.TryRemove(dataSource.Name, out dataSourceCache);
                }
            }

            /// <summary>
            /// Updates a cache.
            /// </summary>
            /// <param name="dataSource">The data source of the cache to update.</param>
            /// <param name="metadata">The metadata to update.</param>
            public void Update(DataSource dataSource, IAssignableEnumerator metadata)
            {
                // Adds each IMember entry in metadata that HasMember does not already report,
                // scanning by index from 0 to Count - 1. Other entries are skipped, and a null
                // metadata is a no-op. HasMember checks the entry's UniqueID against both the
                // members and measures maps.
                if (dataSource == null)
                {
                    throw new ArgumentNullException("dataSource");
                }
                if (metadata == null)
                {
                    return;
                }
                int count = metadata.Count;
                for (int i = 0; i < count; ++i)
                {
                    IAssignable current = metadata[i];

                    if (current is IMember && !this.HasMember(dataSource, current.UniqueID))
                    {
                        // Put files the member under its own ParentDataSource.Name, not under the
                        // dataSource argument, and throws ArgumentException if that name has no
                        // cache.
                        this.Put(current as IMember);
                    }
                }
            }
            #endregion

            #region INTERNAL METHODS

            /// <summary>
            /// Creates a new cache for <paramref name="dataSource"/>.
            /// </summary>
            /// <param name="dataSource">The data source.</param>
            public void New(DataSource dataSource)
            {
                // Builds a new UalDataSourceCache, but GetOrAdd keeps any existing one for the
                // same name, so calling New twice does not clear cached metadata. A null
                // dataSource throws ArgumentNullException from the UalDataSourceCache constructor
                // before Name is read.
                UalDataSourceCache dataSourceCache;
                lock (this.datasourceLock)
                {
                    dataSourceCache = new UalDataSourceCache(dataSource);
                    this.cachedDataSources.GetOrAdd(dataSource.Name, dataSourceCache);
                }
            }

            /// <summary>
            /// Determines whether a cache exists for <paramref name="dataSource"/>.
            /// </summary>
            /// <param name="dataSource">The data source.</param>
            /// <returns>true if a cache exists for <paramref name="dataSource"/>, otherwise false.</returns>
            public bool IsCached(string dataSource)
            {
                // Null gives false rather than the ArgumentNullException that ContainsKey would
                // throw.
                if (dataSource == null)
                {
                    return false;
                }
                return this.cachedDataSources.ContainsKey(dataSource);
            }


            /// <summary>
            /// Adds a Member to the cache.
            /// </summary>
            /// <param name="member">The member.</param>
            public void Put(IMember member)
            {
                if (member == null)
                {
                    throw new ArgumentNullException("member");
                }
                // A null ParentDataSource throws NullReferenceException here, before any map is
                // touched.
                UalDataSourceCache cache = this.GetCache(member.ParentDataSource.Name);

                // Measures are keyed by UniqueName in the measures map; other members go through
                // AddMember and are keyed by UniqueID.
                if (member is IMeasure)
                {
                    cache.measures.GetOrAdd(member.UniqueName, member as IMeasure);
                }
                else
                {
                    cache.AddMember(member);
                }
            }

            public void Put(IDimension dimension)
            {
                if (dimension == null)
                {
                    throw new ArgumentNullException("dimension");
                }
                UalDataSourceCache cache = this.GetCache(dimension.ParentDataSource.Name);
                // As with members, the first dimension stored under a UniqueName is kept and later
                // ones are ignored.
                cache.dimensions.GetOrAdd(dimension.UniqueName, dimension);
            }

            public void Put(ILevel level)
            {
                if (level == null)
                {
                    throw new ArgumentNullException("level");
                }
                UalDataSourceCache cache = this.GetCache(level.ParentDataSource.Name);
                cache.levels.GetOrAdd(level.UniqueName, level);
            }
            /// <summary>
            /// Determines whether there is a member with a specific name in the cache for <paramref
            /// name="dataSource"/>.
            /// </summary>
            /// <param name="dataSource">The data source.</param>
            /// <param name="name">The name of the member.</param>
            /// <returns>true if there is a member cached for <paramref name="dataSource"/> with the name
            /// <paramref name="name"/>, otherwise false.</returns>
            public bool HasMember(DataSource dataSource, string name)
            {
                // A null data source counts as not found rather than as an error.
                if (dataSource == null)
                {
                    return false;
                }
                return this.HasMember(dataSource.Name, name);            
            }

            public bool HasMember(string dataSourceName, string memberName)
            {
                if(dataSourceName == null || memberName == null)
                {
                    return false;
                }
                // An unknown data source returns false here instead of throwing, as GetCache
                // would.
                if (!this.cachedDataSources.ContainsKey(dataSourceName))
                {
                    return false;
                }
                UalDataSourceCache dataSource = this.cachedDataSources[dataSourceName];

                // True if the name is a key in either the members map (keyed by UniqueID) or the
                // measures map (keyed by UniqueName).
                return dataSource.ContainsMember(memberName) || dataSource.measures.ContainsKey(memberName);
            }

            public bool HasLevel(DataSource dataSource, string name)
            {
                if (dataSource == null)
                {
                    return false;
                }
                return this.HasLevel(dataSource.Name, name);
            }

            public bool HasLevel(string dataSourceName, string levelName)
            {
                if (dataSourceName == null || levelName == null)
                {
                    return false;
                }
                if (!this.cachedDataSources.ContainsKey(dataSourceName))
                {
                    return false;
                }
                UalDataSourceCache dataSource = this.cachedDataSources[dataSourceName];
                return dataSource.levels.ContainsKey(levelName);
            }

            public bool HasDimension(DataSource dataSource, string name)
            {
                if (dataSource == null)
                {
                    return false;
                }
                return this.HasDimension(dataSource.Name, name);
            }

            public bool HasDimension(string dataSourceName, string dimensionName)
            {
                if (dataSourceName == null || dimensionName == null)
                {
                    return false;
                }
                if (!this.cachedDataSources.ContainsKey(dataSourceName))
                {
                    return false;
                }
                UalDataSourceCache dataSource = this.cachedDataSources[dataSourceName];
                return dataSource.dimensions.ContainsKey(dimensionName);
            }


            public IMember GetMember(DataSource dataSource, string name)
            {
                if (dataSource == null)
                {
                    return null;
                }
                return this.GetMember(dataSource.Name, name);
            }

            /// <summary>
            /// Returns null for a null name and throws through GetCache for an uncached data
            /// source. Otherwise it checks members before measures and returns null when neither
            /// has the name.
            /// </summary>
            public IMember GetMember(string dataSourceName, string memberName)
            {
                if (dataSourceName == null)
                {
                    return null;
                }
                if (memberName == null)
                {
                    return null;
                }
                UalDataSourceCache dataSource = this.GetCache(dataSourceName);
                IMember m;
                if (dataSource.TryGetMember(memberName, out m))
                {
                    return m;
                }
                IMeasure me;
                if (dataSource.measures.TryGetValue(memberName, out me))
                {
                    return me;
                }
                return null;
            }

            /// <summary>
            /// Unlike GetMember, this searches only the members map, so a measure name gives false;
            /// member is set to null before any early return.
            /// </summary>
            public bool TryGetMember(string dataSourceName, string memberName, out IMember member)
            {
                member = null;
                if (dataSourceName == null || memberName == null)
                {
                    return false;
                }
                UalDataSourceCache dataSource = this.GetCache(dataSourceName);
                return dataSource.TryGetMember(memberName, out member);
            }

            /// <summary>
            /// Same shape as TryGetMember, but it reads only the measures map.
            /// </summary>
            public bool TryGetMeasure(string dataSourceName, string memberName, out IMeasure measure)
            {
                measure = null;
                if (dataSourceName == null || memberName == null)
                {
                    return false;
                }
                UalDataSourceCache dataSource = this.GetCache(dataSourceName);
                return dataSource.measures.TryGetValue(memberName, out measure);
            }


            public ILevel GetLevel(DataSource dataSource, string name)
            {
                if (dataSource == null)
                {
                    return null;
                }
                return this.GetLevel(dataSource.Name, name);
            }

            /// <summary>
            /// A missing level throws InvalidOperationException from EnforceLevelExistence rather
            /// than returning null; null is returned only for null arguments.
            /// </summary>
            public ILevel GetLevel(string dataSourceName, string levelName)
            {
                if (dataSourceName == null)
                {
                    return null;
                }
                if (levelName == null)
                {
                    return null;
                }
                UalDataSourceCache dataSource = this.EnforceLevelExistence(dataSourceName, levelName, true);
                return dataSource.levels[levelName];
            }

            public IDimension GetDimension(DataSource dataSource, string name)
            {
                if (dataSource == null)
                {
                    return null;
                }
                return this.GetDimension(dataSource.Name, name);
            }

            /// <summary>
            /// Same pattern as GetLevel: null arguments give null, and an unknown dimension name
            /// throws InvalidOperationException.
            /// </summary>
            public IDimension GetDimension(string dataSourceName, string dimensionName)
            {
                if (dataSourceName == null)
                {
                    return null;
                }
                if (dimensionName == null)
                {
                    return null;
                }
                UalDataSourceCache dataSource = this.EnforceDimensionExistence(dataSourceName, dimensionName, true);
                return dataSource.dimensions[dimensionName];
            }

            /// <summary>
            /// Gets a datasource by name in the cache.
            /// </summary>
            /// <param name="name">The name of the data source.</param>
            /// <returns>The data source with the name <paramref name="name"/>.</returns>
            public DataSource GetDataSource(string name)
            {
                // Returns the DataSource object that was given to New; a null or unknown name
                // throws from GetCache.
                UalDataSourceCache cache = this.GetCache(name);
                return cache.DataSource;
            }

            /// <summary>
            /// Exposes the per-data-source cache with the same throwing behaviour as GetCache.
            /// </summary>
            public UalDataSourceCache GetDataSourceCache(string dataSourceName)
            {
                return this.GetCache(dataSourceName);
            }

            #endregion

        }
        #endregion

    }
}
