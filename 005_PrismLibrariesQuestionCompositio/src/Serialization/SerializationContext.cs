namespace Prism.Libraries.QuestionComposition.Serialization {
    using System;
    using System.Collections;
    using System.Linq;
    using System.Collections.Generic;

    using Data;
    using Data.Slicers;
    using Data.Calculations;
    using Data.Parameterization;
    using Data.Parameterization.Variables;

    using UalClient;

    using Prism.Runtime.Base.Online;
    using Prism.Runtime.Base.Exceptions;


    /// <summary>
    /// Holds a serialization context for deserializing and serializing a dataset. The context holds all metadata objects
    /// which were take part in the deserialization process. The metadata objects are mapping according to their
    /// data sources.
    /// </summary>
    public class SerializationContext {
        #region Private members
        /// <summary>
        /// Each data source maps to an object array whose slots are addressed by these indexes, and
        /// CreateDataSourceHashtable builds the array in exactly this order. Changing one value
        /// without reordering that array makes every accessor read the wrong collection.
        /// </summary>
        private const int DIMENSIONS_INDEX = 0;
        private const int LEVELS_INDEX = 1;
        private const int MEMBERS_INDEX = 2;
        private const int SLICERS_INDEX = 3;
        private const int VARIABLES_INDEX = 4;
        private const int CALCULATED_MEMBERS_INDEX = 5;
        Hashtable dataSources;
        bool handleSlicers, handleCalcuatedMembers;
        bool cloneSlicers = true, cloneCalcuatedMembers = true;
        /// <summary>
        /// Key used for metadata whose parent data source is null, so orphaned dimensions, levels
        /// and members share one bucket instead of failing the lookup. Treat it only as an opaque
        /// key.
        /// </summary>
        private const string EMPTY_DATASOURCE = "7D468A05471D4eb0A698C5241521E1DB";
        #region Methods
        /// <summary>
        /// Builds the six per-source collections in index order. A duplicate name is reported
        /// through ErrorReporting.Assert and the method returns without touching the existing
        /// entry, so callers check Contains first.
        /// </summary>
        private void CreateDataSourceHashtable(string dataSource) {
            Hashtable dimensions, levels, members, slicers, calculatedMembers;
            VariableDictionary variables;
            
            dimensions = new Hashtable();
            levels = new Hashtable();
            members = new Hashtable();
            slicers = new Hashtable();
            variables = new VariableDictionary();
            calculatedMembers = new Hashtable();
            object[] dataSourceDefinition = new object[] { dimensions, levels, members, slicers, variables, calculatedMembers };

            // The array is built before this check, so a duplicate only wastes the allocation and
            // never replaces collections already holding metadata.
            if (!ErrorReporting.Assert(!dataSources.ContainsKey(dataSource), "SerializationContext", "CreateDataSourceHashtable", "DS Already mapped in the SC instance"))
                return;

            dataSources.Add(dataSource, dataSourceDefinition);
        }

        /// <summary>
        /// A placeholder is a key mapped to null. It reserves a name, and ContainsLevelPlaceholder
        /// reports true only while the value stays null. Adding the real level later overwrites it.
        /// </summary>
        internal void AddLevelPlaceholder(string dataSource, string levelName) {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");

            if (levelName == null)
                throw new ArgumentNullException("levelName");

            if (!dataSources.Contains(dataSource))
                CreateDataSourceHashtable(dataSource);

            Hashtable miscMetadata = (dataSources[dataSource] as object[])[LEVELS_INDEX] as Hashtable;
            // A name that already exists, placeholder or real object, is left untouched, so a
            // placeholder never erases a real level.
            if ( !miscMetadata.ContainsKey(levelName)) {
                miscMetadata.Add(levelName, null);
            }        
        }

        internal void AddSlicerPlaceholder(string dataSource, string slicerId) {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");
            
            if (slicerId == null)
                throw new ArgumentNullException("slicerName");

            if (!dataSources.Contains(dataSource))                
                CreateDataSourceHashtable(dataSource);

            Hashtable miscMetadata = (dataSources[dataSource] as object[])[SLICERS_INDEX] as Hashtable;
            if (!miscMetadata.ContainsKey(slicerId))
                miscMetadata.Add(slicerId, null);
        }

        internal void AddCalculatedMemberPlaceholder(string dataSource, string memberName) {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");    
            
            if (memberName == null)
                throw new ArgumentNullException("memberName");   

            if (!dataSources.Contains(dataSource))
                CreateDataSourceHashtable(dataSource);

            Hashtable miscMetadata = (dataSources[dataSource] as object[])[CALCULATED_MEMBERS_INDEX] as Hashtable;
            if (!miscMetadata.ContainsKey(memberName)) {
                miscMetadata.Add(memberName, null);
            }
        }

        internal void AddMemberPlaceholder(string dataSource, string memberName) {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");

            if (memberName == null)
                throw new ArgumentNullException("memberName");    

            if (!dataSources.Contains(dataSource))
                CreateDataSourceHashtable(dataSource);

            Hashtable miscMetadata = (dataSources[dataSource] as object[])[MEMBERS_INDEX] as Hashtable;
            if (!miscMetadata.ContainsKey(memberName)) {
                miscMetadata.Add(memberName, null);
            }
        }

        /// <summary>
        /// True only while the id maps to null. Once AddSlicer stores the real slicer the
        /// placeholder counts as resolved and this returns false, while ContainsSlicer still
        /// returns true.
        /// </summary>
        internal bool ContainsSlicerPlaceholder(string dataSource, string slicerId) {
            if (dataSource == null)
                return false;
            if (slicerId == null)
            {
                return false;
            }

            if(!dataSources.Contains(dataSource))
                return false;

            Hashtable miscMetadata = (dataSources[dataSource] as object[])[SLICERS_INDEX] as Hashtable;
            return miscMetadata.ContainsKey(slicerId) && miscMetadata[slicerId] == null;
        }

        internal bool ContainsLevelPlaceholder(string dataSource, string levelName) {
            if (dataSource == null)
                return false;
            if (levelName == null)
            {
                return false;
            }
            if (!dataSources.Contains(dataSource))
                return false;

            Hashtable miscMetadata = (dataSources[dataSource] as object[])[LEVELS_INDEX] as Hashtable;
            return miscMetadata.ContainsKey(levelName) && miscMetadata[levelName] == null;
        }

        internal bool ContainsCalculatedMemberPlaceholder(string dataSource, string memberName) {
            if (dataSource == null)
                return false;
            if (memberName == null)
            {
                return false;
            }
            if (!dataSources.Contains(dataSource))
                return false;

            Hashtable miscMetadata = (dataSources[dataSource] as object[])[CALCULATED_MEMBERS_INDEX] as Hashtable;
            return miscMetadata.ContainsKey(memberName) && miscMetadata[memberName] == null;
        }

        internal bool ContainsMemberPlaceholder(string dataSource, string memberName) {
            if (dataSource == null)
                return false;
            if (memberName == null)
            {
                return false;
            }
            if (!dataSources.Contains(dataSource))
                return false;

            Hashtable miscMetadata = (dataSources[dataSource] as object[])[MEMBERS_INDEX] as Hashtable;
            return miscMetadata.ContainsKey(memberName) && miscMetadata[memberName] == null;
        }

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Init with no data sources
        /// </summary>
        public SerializationContext(Prism.Libraries.QuestionComposition.UalClient.UalSession session) {
            // Both constructors start with calculated members, slicers and custom-metadata sharing
            // enabled. With sharing off, the calculated-member and slicer adders and getters
            // silently do nothing.
            dataSources = new Hashtable();
            this.handleCalcuatedMembers = true;
            this.handleSlicers = true;
            this.IsSharingCustomMetadata = true;
        }

        /// <summary>
        /// Init with no data sources
        /// </summary>
        public SerializationContext() {
            dataSources = new Hashtable();
            this.handleCalcuatedMembers = true;
            this.handleSlicers = true;
            this.IsSharingCustomMetadata = true;
        }

        /// <summary>
        /// Init SC with a data source
        /// </summary>
        /// <param name="dataSource"></param>
        public SerializationContext(DataSource dataSource)
            : this() {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");

            // A fresh context holds no sources, so this check can only fail if a source was added
            // earlier in construction.
            if (ContainsDataSource(dataSource.Name))
                throw new ArgumentException("Data source already exists.");

            this.AddDataSource(dataSource);

            UalSession.UalDataSourceCache udsc= dataSource.ParentConnection.Session.Cache.GetDataSourceCache(dataSource.Name);

            for (int i = 0; i < dataSource.Dimensions.Count; i++) {
                this.AddDimension(dataSource.Dimensions[i]);

                for (int j = 0; j < dataSource.Dimensions[i].Levels.Count; j++) {
                    this.AddLevel(dataSource.Dimensions[i].Levels[j]);
                }
            }
            
            for (int i = 0; i < dataSource.MeasureDimensions.Count; i++) {
                this.AddDimension(dataSource.MeasureDimensions[i]);

                for (int j = 0; j < dataSource.MeasureDimensions[i].Levels.Count; j++) {
                    this.AddLevel(dataSource.MeasureDimensions[i].Levels[j]);
                }
            }

            // Null entries in the cache are skipped because AddMember throws on null.
            foreach(IMember member in udsc.Members){
                if(member != null)
                    this.AddMember(member);
            }

            foreach(KeyValuePair<string, IMeasure> kvp in udsc.measures){
                if(kvp.Value != null)
                    this.AddMember(kvp.Value);
            }
        }

        #endregion
        
        #region MAPPING METHODS
        /// <summary>
        /// Add data source to the SC with no associative metadata objects
        /// </summary>
        /// <param name="dataSource"></param>
        public void AddDataSource(DataSource dataSource) {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");

            CreateDataSourceHashtable(dataSource.Name);
        }

        /// <summary>
        /// Add dimension to the SC
        /// </summary>
        /// <param name="dimension"></param>
        public void AddDimension(IDimension dimension) {
            if (dimension == null)
                throw new ArgumentNullException("dimension");

            // Keyed by UniqueName, so a later dimension with the same name replaces the earlier
            // one without complaint.
            string sds = dimension.ParentDataSource != null ? dimension.ParentDataSource.Name : EMPTY_DATASOURCE;
            if (!dataSources.Contains(sds))
                CreateDataSourceHashtable(sds);

            Hashtable dimensions = (dataSources[sds] as object[])[DIMENSIONS_INDEX] as Hashtable;
            dimensions[dimension.UniqueName] = dimension;
        }

        public void XXX(DataSource sourceDataSource, DataSource targetDataSource) {
        }

        /// <summary>
        /// Add level to the SC
        /// </summary>
        /// <param name="level"></param>
        public void AddLevel(ILevel level) {
            if (level == null)
                throw new ArgumentNullException("level");

            // The data source is resolved through the parent dimension, which must not be null or
            // this throws NullReferenceException.
            string sds = ((ILevelExpression)level).ParentDimension.ParentDataSource != null ? ((ILevelExpression)level).ParentDimension.ParentDataSource.Name : EMPTY_DATASOURCE;
            if (!dataSources.Contains(sds))
                CreateDataSourceHashtable(sds);

            Hashtable levels = (dataSources[sds] as object[])[LEVELS_INDEX] as Hashtable;

            // Replaces an existing entry, including a null placeholder, with the real level.
            if( !levels.ContainsKey(((IMetadataElement)level).UniqueName) )
                levels.Add(((IMetadataElement)level).UniqueName, level);
            else
                levels[((IMetadataElement)level).UniqueName] = level;
        }

        /// <summary>
        /// Fill the Serialization context with parameters
        /// </summary>
        /// <param name="dsource"></param>
        /// <param name="fillMetadata"></param>
        /// <param name="membersToInit"></param>
        public void AddDataSource(DataSource dsource, bool fillMetadata, IAssignableEnumerator membersToInit) {
            PrismNullArgumentException.VerifyNotNull(dsource, "dsourcE");

            if (!dataSources.ContainsKey(dsource.Name))
                this.AddDataSource(dsource);

            //now to filling specific data
            object[] dsDefinition = (object[])dataSources[dsource.Name];
            Hashtable levels = dsDefinition[LEVELS_INDEX] as Hashtable;
            Hashtable members = dsDefinition[MEMBERS_INDEX] as Hashtable;
            Hashtable calculatedMembers = dsDefinition[CALCULATED_MEMBERS_INDEX] as Hashtable;
            Hashtable dimensions = dsDefinition[DIMENSIONS_INDEX] as Hashtable;
            
            if (fillMetadata) {
                IDimension d;
                for (int i = 0; i < dsource.Dimensions.Count; i++) {
                    d = dsource.Dimensions[i];
                    dimensions[d.UniqueName] = d;

                    // Default and All-level members go through AddMember, so they are filed under
                    // their own parent data source, which may differ from dsource.
                    if (d.DefaultMember != null)
                        this.AddMember(d.DefaultMember);

                    for (int j = 0; j < d.Levels.Count; j++) {
                        levels[((IMetadataElement)d.Levels[j]).UniqueName] = d.Levels[j];
                                
                        // Only an All level with exactly one member is expanded. Other levels
                        // contribute their level object and none of their members.
                        if (d.Levels[j].LevelType == LevelTypes.All_Level && d.Levels[j].Members.Count == 1)
                            this.AddMember(d.Levels[j].Members[0]);
                    }
                }

                IMeasure m;
                for (int i = 0; i < dsource.MeasureDimensions.Count; i++) {
                    d = dsource.MeasureDimensions[i];
                    dimensions[d.UniqueName] = d;

                    if (d.DefaultMember != null)
                        this.AddMember(d.DefaultMember);

                    for (int j = 0; j < d.Levels.Count; j++) {
                        levels[((IMetadataElement)d.Levels[j]).UniqueName] = d.Levels[j];

                        for (int q = 0; q < d.Levels[j].Members.Count; q++) {
                            m = d.Levels[j].Members[q] as IMeasure;
                            if (m != null)
                                this.AddMember(m);
                        }
                    }
                }
            }

            if (membersToInit != null) {
                IMember m;
                for (int i = 0; i < membersToInit.Count; i++) {
                    m = membersToInit[i] as IMember;
                    if (m == null)
                        continue;
                    // Calculated members from membersToInit are stored directly and skip
                    // AddCalculatedMember, so they are kept even when IsSharingCustomMetadata is
                    // false.
                    if (m is CalculatedMember) {
                        calculatedMembers[((IMetadataElement)m).UniqueName] = m;
                    }
                    else {
                        members[((IMetadataElement)m).UniqueName] = m;
                    }
                }
            }
        }

        /// <summary>
        /// Add members to the SC
        /// </summary>
        /// <param name="members"></param>
        public void AddMembers(IAssignableEnumerator members) {
            if (members == null)
                throw new ArgumentNullException("members");

            IMember m;
            for (int i = 0; i < members.Count; i++) {
                m = members[i] as IMember;
                if (m != null)
                    this.AddMember(m);
            }
        }

        /// <summary>
        /// Add member to the SC
        /// </summary>
        /// <param name="member"></param>
        public void AddMember(IMember member) {
            if (member == null)
                throw new ArgumentNullException("member");

            // Calculated members go to their own collection, so GetMember never returns them and
            // they obey IsSharingCustomMetadata.
            if (member is CalculatedMember) {
                this.AddCalculatedMember(member as CalculatedMember);
                return;
            }
            string sds = ((IMetadataElement)member).ParentDataSource != null ? ((IMetadataElement)member).ParentDataSource.Name : EMPTY_DATASOURCE;
            if (!dataSources.Contains(sds))
                CreateDataSourceHashtable(sds);

            Hashtable members = (dataSources[sds] as object[])[MEMBERS_INDEX] as Hashtable;

            members[((IMetadataElement)member).UniqueName] = member;
        }

        /// <summary>
        /// Add calculated member to the SC
        /// </summary>
        /// <param name="calculatedMember"></param>
        public void AddCalculatedMember(CalculatedMember calculatedMember) {
            if (calculatedMember == null)
                throw new ArgumentNullException("calculatedMember");

            // With sharing off the member is dropped silently, no error is raised.
            if (!this.IsSharingCustomMetadata)
                return;

            string sds = calculatedMember.ParentDimension.ParentDataSource != null ? calculatedMember.ParentDimension.ParentDataSource.Name : EMPTY_DATASOURCE;
            if (!dataSources.Contains(sds))
                CreateDataSourceHashtable(sds);

            Hashtable calculatedMembers = (dataSources[sds] as object[])[CALCULATED_MEMBERS_INDEX] as Hashtable;

            calculatedMembers[calculatedMember.UniqueName] = calculatedMember;
        }

        /// <summary>
        /// Add slicer to the SC
        /// </summary>
        /// <param name="slicer"></param>
        public void AddSlicer(ISlicer slicer) {
            if (slicer == null)
                throw new ArgumentNullException("slicer");

            // A slicer has no fallback to the empty-source key, unlike dimensions and members, so
            // a missing data source is an error.
            if (slicer.DataSource == null)
                throw new InvalidOperationException("Cannot Deserialize a slicer without a datasource");

            if (!this.IsSharingCustomMetadata)
                return;

            string sds = slicer.DataSource.Name;
            if (!dataSources.Contains(sds))
                CreateDataSourceHashtable(sds);

            Hashtable slicers = (dataSources[sds] as object[])[SLICERS_INDEX] as Hashtable;

            if (!slicers.ContainsKey(((IAssignable)slicer).UniqueID))
                slicers.Add(((IAssignable)slicer).UniqueID, slicer);
            else
                slicers[((IAssignable)slicer).UniqueID] = slicer;
        }

        /// <summary>
        /// Set a slicer collection to a specific data source. Note that all previous slicers are removed.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="slicers"></param>
        public void SetSlicers(string dataSource, Hashtable slicers) {
            if (slicers == null)
                return;

            if (slicers.Count == 0)
                return;

            if (!this.IsSharingCustomMetadata)
                return;

            if (dataSource == null)
                throw new ArgumentNullException("dataSource");

            if (!dataSources.Contains(dataSource))
                CreateDataSourceHashtable(dataSource);

            (dataSources[dataSource] as object[])[SLICERS_INDEX] = slicers;
        }

        /// <summary>
        /// Replaces the variable dictionary by reference. A null or empty dictionary is ignored
        /// rather than clearing the stored variables.
        /// </summary>
        public void SetVariables(string dataSource, VariableDictionary variables) {
            if (variables == null) 
                return;

            if (variables.Count == 0)
                return;

            if (dataSource == null) 
                throw new ArgumentNullException("dataSource");

            if (!dataSources.Contains(dataSource))
                CreateDataSourceHashtable(dataSource);

            (dataSources[dataSource] as object[])[VARIABLES_INDEX] = variables;
        }

        /// <summary>
        /// Convinience function for aggregators command manipulations
        /// Clear all slicers. Note that the SerializationContext only hides the slicers, no removing them fatally.
        /// </summary>
        public void ClearAllSlicers() {
            // Only the array slot changes while the hashtable is enumerated, so the enumeration
            // stays valid. Tables handed in through SetSlicers are detached, not emptied.
            IDictionaryEnumerator myEnumerator = dataSources.GetEnumerator();
            
            while (myEnumerator.MoveNext()) {
                ((object[])myEnumerator.Value)[SLICERS_INDEX] = new Hashtable();
            }
        }

        /// <summary>
        /// Clear all calculated members. Note that the SerializationContext only hides the slicers, no removing them fatally.
        /// </summary>
        public void ClearAllCalculatedMembers() {
            IDictionaryEnumerator myEnumerator = dataSources.GetEnumerator();
            
            while (myEnumerator.MoveNext()) {
                ((object[])myEnumerator.Value)[CALCULATED_MEMBERS_INDEX] = new Hashtable();
            }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Identify whether a specific data source currently exists on the SC instance
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public bool ContainsDataSource(string dataSource) {
            return dataSources.Contains(dataSource);
        }

        /// <summary>
        /// Identify whether a specific Dimension exists on the SC. Works for both normal and measure dimensions.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="dimensionName"></param>
        /// <returns></returns>
        public bool ContainsDimension(string dataSource, string dimensionName) {
            if (!dataSources.Contains(dataSource))
                return false;

            Hashtable dimensions = (dataSources[dataSource] as object[])[DIMENSIONS_INDEX] as Hashtable;

            return dimensions.Contains(dimensionName);
        }

        /// <summary>
        /// Identify whether a specific Dimension exists on the SC. Works for both normal and measure dimensions.
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public bool ContainsDimension(IDimension dimension) {
            if ((object)dimension == null)
                return false;

            // Throws if the dimension has no parent data source, although AddDimension files such
            // dimensions under the empty-source key.
            return ContainsDimension(dimension.ParentDataSource.Name, dimension.UniqueName);
        }

        /// <summary>
        /// Identify whether a specific Level exists on the SC. Works for both normal and measure levels.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="levelName"></param>
        /// <returns></returns>
        public bool ContainsLevel(string dataSource, string levelName) {
            if (!dataSources.Contains(dataSource))
                return false;

            Hashtable levels = (dataSources[dataSource] as object[])[LEVELS_INDEX] as Hashtable;

            return levels.ContainsKey(levelName);
        }
        
        /// <summary>
        /// Identify whether a specific Level exists on the SC. Works for both normal and measure levels.
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public bool ContainsLevel(ILevel level) {
            if ((object)level == null)
                return false;

            return ContainsLevel(((ILevelExpression)level).ParentDimension.ParentDataSource.Name, ((IMetadataElement)level).UniqueName);
        }

        /// <summary>
        /// Identify whether a specific Member exists on the SC. Works for both normal and measure members.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public bool ContainsMember(string dataSource, string memberName) {
            if (!dataSources.Contains(dataSource))
                return false;

            Hashtable members = (dataSources[dataSource] as object[])[MEMBERS_INDEX] as Hashtable;

            return members.Contains(memberName);
        }

        /// <summary>
        /// Identify whether a specific Member exists on the SC. Works for both normal and measure members.
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public bool ContainsMember(IMember member) {
            if ((object)member == null)
                return false;

            return ContainsMember(((IMemberExpression)member).ParentDimension.ParentDataSource.Name, ((IMetadataElement)member).UniqueName);
        }

        /// <summary>
        /// Indentify whether a specific calculated member (or custom set) exists on the SC's data source.
        /// </summary>
        /// <param name="dataSource">Data source name</param>
        /// <param name="calculatedMemberName">Calculated member (or custom set) unique name.</param>
        /// <returns>True when the calculated member name appears in the current serialiaztion context. Otherwise, false.</returns>
        public bool ContainsCalculatedMember(string dataSource, string calculatedMemberName) {
            // With sharing off this reports false even for calculated members added through the
            // membersToInit path.
            if (!this.IsSharingCustomMetadata)
                return false;
            if (string.IsNullOrEmpty(dataSource)) return false;
            if (string.IsNullOrEmpty(calculatedMemberName)) return false;

            if (!dataSources.Contains(dataSource))
                return false;

            Hashtable calculatedMembers = (dataSources[dataSource] as object[])[CALCULATED_MEMBERS_INDEX] as Hashtable;

            return calculatedMembers.Contains(calculatedMemberName);
        }

        /// <summary>
        /// Indentify whether a specific calculated member (or custom set) exists on the SC's data source.
        /// </summary>
        /// <param name="calculatedMember">Calculated member (or custom set).</param>
        /// <returns>True when the calculated member name appears in the current serialiaztion context. Otherwise, false.</returns>
        public bool ContainsCalculatedMember(CalculatedMember calculatedMember) {
            if ((object)calculatedMember == null) return false;
            return ContainsCalculatedMember(calculatedMember.DataSource.Name, calculatedMember.UniqueName);
        }

        /// <summary>
        /// Indentify whether a specific slicer exists on the SC's data source.
        /// </summary>
        /// <param name="dataSource">Data source name</param>
        /// <param name="slicerId">Slicer unique identifier.</param>
        /// <returns>True when the slicer name appears in the current serialiaztion context. Otherwise, false.</returns>
        public bool ContainsSlicer(string dataSource, string slicerId) {
            if (!this.IsSharingCustomMetadata)
                return false;
            if (string.IsNullOrEmpty(dataSource)) return false;
            if (string.IsNullOrEmpty(slicerId)) return false;

            if (!dataSources.Contains(dataSource))
                return false;

            Hashtable slicers = (dataSources[dataSource] as object[])[SLICERS_INDEX] as Hashtable;

            return slicers.Contains(slicerId);
        }

        /// <summary>
        /// Indentify whether a specific slicer exists on the SC's data source.
        /// </summary>
        /// <param name="slicer">Slicer.</param>
        /// <returns>True when the slicer name appears in the current serialiaztion context. Otherwise, false.</returns>
        public bool ContainsSlicer(ISlicer slicer) {
            if (!this.IsSharingCustomMetadata)
                return false;
            if ((object)slicer == null || slicer.DataSource == null) return false;
            return ContainsSlicer(slicer.DataSource.Name, ((IAssignable)slicer).UniqueID);
        }

        /// <summary>
        /// Get a data source by its name
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public DataSource GetDataSource(string dataSource) {
            // Finds the DataSource object from the first stored dimension, then level, then
            // slicer. Returns null when all three are empty or the name is not registered.
            if (dataSource == null)
                return null;
            if (!dataSources.Contains(dataSource))
                return null;

            DataSource result = null;
            Hashtable dimensions = (dataSources[dataSource] as object[])[DIMENSIONS_INDEX] as Hashtable;
            if (dimensions.Count > 0) {
                // Placeholders are null and OfType skips them, so a table holding only
                // placeholders yields a null FirstOrDefault and the property access throws.
                result = dimensions.Values.OfType<IDimension>().FirstOrDefault().ParentDataSource;
            }
            else {
                Hashtable levels = (dataSources[dataSource] as object[])[LEVELS_INDEX] as Hashtable;
                if (levels.Count > 0) {
                    result = ((IMetadataElement)levels.Values.OfType<ILevel>().FirstOrDefault()).ParentDataSource;
                }
                else {
                    Hashtable slicers = (dataSources[dataSource] as object[])[SLICERS_INDEX] as Hashtable;
                    if (slicers.Count > 0) {
                        result = ((IMetadataElement)slicers.Values.OfType<ISlicer>().FirstOrDefault()).ParentDataSource;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get a dimension by data source and dimension names (work for both dimensions and measure dimensions)
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="dimensionName"></param>
        /// <returns></returns>
        public IDimension GetDimension(string dataSource, string dimensionName) {
            if (!dataSources.Contains(dataSource))
                return null;

            Hashtable dimensions = (dataSources[dataSource] as object[])[DIMENSIONS_INDEX] as Hashtable;
            return dimensions[dimensionName] as IDimension;
        }


        /// <summary>
        /// Get a level by data source and level names (work for both levels and measure levels)
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="levelName"></param>
        /// <returns></returns>
        public ILevel GetLevel(string dataSource, string levelName) {
            if (!dataSources.Contains(dataSource))
                return null;

            Hashtable levels = (dataSources[dataSource] as object[])[LEVELS_INDEX] as Hashtable;
            return levels[levelName] as ILevel;
        }

        /// <summary>
        /// Get a member by data source and member names (work for both members and measures)
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public IMember GetMember(string dataSource, string memberName) {
            if (!dataSources.Contains(dataSource))
                return null;

            Hashtable members = (dataSources[dataSource] as object[])[MEMBERS_INDEX] as Hashtable;
            return members[memberName] as IMember;
        }

        /// <summary>
        /// Get a calculated member (or custom set) by names.
        /// </summary>
        /// <param name="dataSource">Data source name</param>
        /// <param name="calculatedMemberName">Calculated member name.</param>
        /// <returns>A calculated member object when successful; otherwise, null.</returns>
        public IMember GetCalculatedMember(string dataSource, string calculatedMemberName) {
            if (!this.IsSharingCustomMetadata)
                return null;
            if (!dataSources.Contains(dataSource))
                return null;

            Hashtable calculatedMembers = (dataSources[dataSource] as object[])[CALCULATED_MEMBERS_INDEX] as Hashtable;
            CalculatedMember result = calculatedMembers[calculatedMemberName] as CalculatedMember;
            // Callers get a deep clone by default, so changes to the result do not alter the
            // stored calculated member.
            if (cloneCalcuatedMembers && result != null)
                result = result.DeepClone(true);
            return result;
        }

        /// <summary>
        /// Get a slicer by names.
        /// </summary>
        /// <param name="dataSource">Data source name</param>
        /// <param name="slicerId">Slicer unique identifier.</param>
        /// <returns>A slicer object when successful; otherwise, null.</returns>
        public ISlicer GetSlicer(string dataSource, string slicerId) {
            if (!this.IsSharingCustomMetadata)
                return null;
            if (!dataSources.Contains(dataSource))
                return null;

            Hashtable slicers = (dataSources[dataSource] as object[])[SLICERS_INDEX] as Hashtable;
            ISlicer result = slicers[slicerId] as ISlicer;
            if (cloneSlicers && result != null)
                result = result.DeepClone(true);
            return result;
        }

        public VariableDictionary GetVariables(string dataSource) {
            if (!dataSources.Contains(dataSource))
                return null;

            return (dataSources[dataSource] as object[])[VARIABLES_INDEX] as VariableDictionary;
        }

        /// <summary>
        /// Get all slicers by data source name.
        /// </summary>
        /// <param name="dataSource">Data source name</param>
        /// <returns>A slicers hashtable when successful; otherwise, null.</returns>
        public Hashtable GetSlicers(string dataSource) {
            if (!dataSources.Contains(dataSource))
                return null;

            return (dataSources[dataSource] as object[])[SLICERS_INDEX] as Hashtable;
        }

        public bool HandleCalculatedMembers {
            get { return this.handleCalcuatedMembers; }
            // Flipping the flag in either direction clears every source's calculated members.
            // Setting it to its current value keeps them.
            set {
                if (this.handleCalcuatedMembers != value) {
                    IDictionaryEnumerator myEnumerator = dataSources.GetEnumerator();
                    while (myEnumerator.MoveNext()) {
                        (((object[])myEnumerator.Value)[CALCULATED_MEMBERS_INDEX] as Hashtable).Clear();
                    }
                }
                this.handleCalcuatedMembers = value;
            }
        }

        public bool IsSharingCustomMetadata { get; set; }
       
        public bool HandleSlicers {
            get { return this.handleSlicers; }
            set { this.handleSlicers = value; }
        }

        public bool CloneCalculatedMembers {
            get { return this.cloneCalcuatedMembers; }
            set { this.cloneCalcuatedMembers = value; }
        }

        public bool CloneSlicers {
            get { return this.cloneSlicers; }
            set { this.cloneSlicers = value; }
        }
        #endregion
    }
}
