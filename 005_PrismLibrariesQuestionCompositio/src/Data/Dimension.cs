/*
 * Represents one dimension of a data source, built from a MetaDataDimension whose caption, base
 * column, visibility and lookup settings it reads and writes back. Its levels are created lazily
 * on the first read of Levels, under the data source's SyncRoot. A non-measure dimension gets an
 * All level first, and then every dimension gets one level per metadata level; each level is
 * reused from the session cache when a level with the same unique name is already there. The
 * constructors put the dimension into that session cache (the first two only when addToCache is
 * true), and the one taking ready-made levels also registers its metadata with the data source.
 * The class also creates calculated members and measures on request, serializes through
 * DimensionWriter, and presents itself by its unique name as an expression and a dictionary key.
 */
using Prism.Libraries.QuestionComposition.UalClient;
using System;
using System.Text;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases;

using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Collections;


namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// IDimension implementation.
	/// </summary>
    public class Dimension : DimensionBase, IDimension, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, IDimensionInfo, IDictionaryElement
	{
		#region Event Handlers
        private void OnNewDefaultMember(IMember member) {
            this.defaultMember = member;
        }
		#endregion

		#region Fields
		private MetaDataDimension metadata;
		private bool isReal;
		/// <summary>
		/// Raised while CreateLevelsFromMetadata fills a new collection. It is volatile so other
		/// threads see it, and Levels uses it to send readers into the lock instead of handing them
		/// a half-built collection.
		/// </summary>
		private volatile bool levelsPending;
		#endregion

		#region Constructors
		private Dimension(DataSource dataSource) {
            if (dataSource == null) {
				throw new ArgumentNullException("dataSource");
			}

			this.defaultMember = null;
			this.dataSource    = dataSource;
			this.isReal	       = false;
		}

		internal Dimension(DataSource dataSource, MetaDataDimension metadata, bool addToCache) : this(dataSource) 
		{
			if (metadata == null) {
				throw new ArgumentNullException("metadata");
			}
			
			// A unique name stored in the metadata wins; otherwise the data source derives one
			// from the metadata.
			this.uniqueName    = (!string.IsNullOrEmpty(metadata.UniqueName)) ? metadata.UniqueName : this.dataSource.CreateDimensionUniqueName(metadata);
			
			this.name              = metadata.BaseColumn;
			this.caption           = metadata.Caption;
			this.dimensionType     = metadata.DimensionType;
			this.baseColumn        = metadata.BaseColumn;
			this.metadata          = (MetaDataDimension)metadata;

			this.isNumeric			= metadata.IsNumeric;
			this.isReal				= metadata.IsRealDimension;
			this.visible           = metadata.IsVisible;

			// Computed last because GetHierarchyName reads BaseColumn and the parent data source,
			// and both are set before this point.
			this.hierarchy         = this.GetHierarchyName();

			if(addToCache) 
			{
				this.ParentDataSource.ParentConnection.Session.Cache.Put(this);
			}
		}

		internal Dimension(DataSource dataSource, MetaDataDimension metadata, string uniqueName, bool addToCache) : this(dataSource, metadata, addToCache) {
			// Runs after the chained constructor, so any cache entry made there was put before
			// this unique name replaced the derived one.
			this.uniqueName  = uniqueName;
		}

		/// <summary>
		/// Takes an already built level collection, so Levels never rebuilds it from metadata.
		/// isReal is not read from the metadata here and stays false, and visible keeps its default
		/// of true, while IsNumeric still answers from the metadata.
		/// </summary>
		internal Dimension(DataSource dataSource, LevelReadOnlyCollection levels, string uniqueName, MetaDataDimension metadata) : this(dataSource) {
			if(uniqueName == null) {
				throw new ArgumentNullException("uniqueName");
			}

            if (levels == null) {
                throw new ArgumentNullException("levels");
            }

			if(metadata == null) {
				throw new ArgumentNullException("metadata");
			}

			this.name              = metadata.BaseColumn;
			this.caption           = metadata.Caption;
			this.baseColumn        = metadata.BaseColumn;
			this.uniqueName        = uniqueName;
			this.dimensionType     = metadata.DimensionType;
			this.metadata          = metadata;
			this.levels            = levels;

			this.hierarchy         = this.GetHierarchyName();

			// Registers the metadata with the data source if it is missing. Measure dimensions are
			// looked up by base column, and the others by the metadata key as a string.
			if (this.DimensionType == DimensionTypes.Measure)
			{
				if (!this.dataSource.MetadataDefinition.MeasureDimensions.Contains(metadata.BaseColumn))
					this.dataSource.MetadataDefinition.MeasureDimensions.Add((MetaDataDimension)metadata);
			}
			else
			{
                if (!this.dataSource.MetadataDefinition.Dimensions.Contains(metadata.Key.ToString())) 
                    this.dataSource.MetadataDefinition.Dimensions.Add(metadata);
			}
            
            this.dataSource.ParentConnection.Session.Cache.Put(this);
		}
		#endregion

		#region Core implementation
        /// <summary>
        /// The All level's unique name is derived from the dimension's unique name, and a cached
        /// level with that name is reused. Otherwise a new AllLevel takes the current level count
        /// as its ordinal, which is 0 when CreateLevelsFromMetadata calls this first.
        /// </summary>
        private void AddAllLevel() {
            ILevel all = null;
            string uniqueName = AllLevel.CreateUniqueName(this.UniqueName);
            UalSession session = this.dataSource.ParentConnection.Session;
            if (session.Cache.HasLevel(this.dataSource, uniqueName)) {
                all = session.Cache.GetLevel(this.dataSource, uniqueName);
            }
            else {
                all = new AllLevel(this, this.levels.Count);
            }
            this.levels.Add(all);
		}

        private void AddRegularLevel(MetaDataLevel mdlevel) {
            string uniqueName = mdlevel.UniqueName;
            // Without a unique name in the metadata, a measure dimension's level is named
            // "MeasureLevel" and other levels get a name from the data source. A name already in
            // the collection is skipped, so repeated metadata levels add nothing.
            if (string.IsNullOrEmpty(uniqueName))
            {
                if (this.DimensionType == DimensionTypes.Measure)
                    uniqueName = "MeasureLevel";
                else
                    uniqueName = this.dataSource.CreateLevelUniqueName(mdlevel);
            }
            if (this.levels.Contains(uniqueName)) 
				return;
            UalSession session = this.dataSource.ParentConnection.Session;
            ILevel level;
            if (!session.Cache.HasLevel(this.dataSource, uniqueName)) {
                // The ordinal is the position the level will take. With the All level in slot 0,
                // the first regular level gets 1 and the next 2; in a measure dimension the first
                // gets 0.
                long ordinal = this.levels.Count;
                level = new Level(this, ordinal, mdlevel, true);
            }
            else {
                level = session.Cache.GetLevel(this.dataSource, uniqueName);
            }
            this.levels.Add(level);
        }

		private void CreateLevelsFromMetadata()
		{
            // The flag is raised before the new empty collection is stored in the field. A reader
            // that finds the unfinished collection is therefore sent into the lock.
            this.levelsPending = true;
            this.levels = new LevelReadOnlyCollection();

            if (this.DimensionType != DimensionTypes.Measure) {
            	this.AddAllLevel();
            }
            // Every dimension type takes the default branch, which adds one regular level per
            // metadata level in metadata order.
            switch(this.dimensionType) {
                default:
                    for (int i = 0; i < this.Metadata.Levels.Count; i++) {
                        MetaDataLevel mdlevel = this.Metadata.Levels[i];
                        this.AddRegularLevel(mdlevel);
                    }
                    break;
            }
            this.levelsPending = false;
		}

		/// <summary>
		/// Derives the hierarchy name from the base column's schema entry. It returns null when
		/// there is no table schema or no such column, the column alias for relational sources,
		/// and, for OLAP sources, the first dot-separated part of the column name with its brackets
		/// removed.
		/// </summary>
		private string GetHierarchyName() {
			if (this.ParentDataSource.TableSchema == null)
				return null;

			if (!this.ParentDataSource.TableSchema.DataColumns.Contains(this.BaseColumn))
				return null;

			IDataColumn column = this.ParentDataSource.TableSchema.DataColumns[this.BaseColumn];
			StringBuilder sb = new StringBuilder();
			if (this.ParentDataSource.ParentConnection.IsOlap)
			{
				//name = [product].[Product Family].&[Food].[Deli]

				string name = column.Name;
				// With the example above, the first part "[product]" becomes "product".
				string[] nameArray = name.Split('.');
				string hierarchyName = nameArray[0];
				for (int i = 0; i<hierarchyName.Length; i++)
				{
					char c = hierarchyName[i];
					switch (c)
					{
							case '[':
							break;

							case ']':
							break;

						default:
							sb.Append(c);
							break;
					}
				}
				
			}
			else
			{
				sb.Append(column.Alias);
			}
			
			return sb.ToString();
		}
		#endregion

		#region Object overrides
        public Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateCalculatedMember(string caption)
		{
			// Levels[0] is the All level for non-measure dimensions, so the member is placed
			// there; reading Levels also builds the levels if needed.
			return this.CreateCalculatedMember(caption, this.Levels[0]);
		}

        public Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember CreateCalculatedMember(string caption, ILevel parentLevel) {
			if (parentLevel == null) {
				throw new ArgumentNullException("parentLevel");
			}

			if (((Prism.Libraries.QuestionComposition.Data.Calculations.ILevelExpression)parentLevel).ParentDimension != this) {
				throw new InvalidOperationException("Level does not belong to this dimension.");
			}

			return new CalculatedMember(parentLevel, caption);
		}

		public IMeasure CreateMeasure(string caption, AggregationTypes aggregation) {
			if (caption == null) {
				throw new ArgumentNullException("caption");
			}

			// Non-numeric dimensions can only be counted, so only Count and DistinctCount pass;
			// numeric dimensions accept any aggregation.
			if (!this.IsNumeric && aggregation != AggregationTypes.Count && aggregation != AggregationTypes.DistinctCount) {
				throw new InvalidOperationException("Illegal aggregation for non-numeric dimension.");
			}

			// The measure is not added to this dimension. It goes into the last level of the data
			// source's first measure dimension, and its metadata is created on that level's
			// metadata from this dimension's base column.
			IDimension measures = this.ParentDataSource.MeasureDimensions[0];
            Level level = measures.LastLevel as Level;

			MetaDataLevel mdlevel = (MetaDataLevel)level.Metadata;
			MetaDataMeasure mdmeasure = mdlevel.CreateMeasure(this.BaseColumn, caption, aggregation);

            IMeasure measure = new Measure(this.ParentDataSource, level, mdmeasure, true);
            level.Members.Add(measure);

			return measure;
		}
		#endregion

		#region Properties
		#region Public Properties
		public bool IsMultiLevel {
			// True only with more than two levels: All, Year and Month make 3. A non-measure
			// dimension with one regular level has 2 and is not multi-level.
			get { return this.Levels.Count > 2; }
		}

		public bool IsRealDimension {
			get { return this.isReal; }
			internal set { this.isReal = value; }
		}

		public override LevelReadOnlyCollection Levels {
			get {
				// Double-checked: the unlocked test skips the lock once levels exist and no build
				// is running. Inside the lock only a null field triggers a build, so a thread that
				// waited on a running build returns the finished collection.
				if (this.levels == null || this.levelsPending) {
                    lock (this.dataSource.SyncRoot) {
                        if (this.levels == null) {
                            this.CreateLevelsFromMetadata();
                        }
                    }
                }
				return this.levels;
			}
		}

		public override IMember DefaultMember	{
			get {
                // On the first read, the first member of the first level becomes the default. If
                // there are no levels or that level has no members, null is returned and the check
                // is repeated on the next read.
                if (this.defaultMember == null && this.Levels.Count > 0 && this.Levels[0].Members.Count > 0) {
                    lock (this.dataSource.SyncRoot) {
                        if (this.defaultMember == null) {
                            this.defaultMember = this.Levels[0].Members[0];
                        }
                    }
                }
				return (IMember)this.defaultMember;
			}
		}

		public override string LookupTable {
			get { return this.metadata.LookupTable; }
			set { this.metadata.LookupTable = value; }
		}

		public override string LookupJoinColumn {
			get { return this.metadata.LookupJoinColumn; }
			set { this.metadata.LookupJoinColumn = value; }
		}

		public override string LookupResultColumn {
			get { return this.metadata.LookupResultColumn; }
			set { this.metadata.LookupResultColumn = value; }
		}

		public override bool IsNumeric {
            // Answers from the metadata, not from the isNumeric field.
            get { return this.metadata.IsNumeric; }
        }

		public int Ordinal { 
			get { return this.ordinal; } 
			internal set { this.ordinal = value; } 
		}

		public MetaDataDimension Metadata {
			get { return this.metadata; }
			internal set {
				if(value == null) {
					throw new ArgumentNullException("value");
				}
				// Copies visibility, caption and base column from the new metadata. Name, unique
				// name and hierarchy keep their earlier values.
				this.visible    = value.IsVisible;
				this.caption    = value.Caption;
				this.baseColumn = value.BaseColumn;
				this.metadata   = value;
			}
		}

		/// <summary>
		/// Gets/Sets the user specified caption to refer to this dimension.
		/// </summary>
		public override string Caption {
			get { return base.Caption; }
			set { 
				// Written to both the field and the metadata, so the metadata carries the same
				// caption.
				this.caption = value;
				this.metadata.Caption = value;
			}
		}

		public override string BaseColumn {
			get { return this.baseColumn; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value");
				}
				this.baseColumn = value;
			}
		}

		public virtual bool Visible {
			get {
				return this.visible;
			}

			set {
				this.visible = value;
				this.metadata.IsVisible = value;
			}
		}
		#endregion
		#endregion

		#region IAssignable
		ParameterValueTypes IAssignable.GetValueType() {
			// The flags are combined, so this dimension can be assigned where either a dimension
			// or a dimension expression is expected.
			return ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression;
		}

		string IAssignable.UniqueID {
			get { return this.UniqueName; }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Returns this same instance, so every clone shares the dimension's state.
		/// </summary>
		IAssignable IAssignable.DeepClone() {
			return this;
		}

		IAssignable IAssignable.DeepClone(bool keepID) {
			return this;
		}
		#endregion

		#region Parameterization
		public override OwnerParameterReadOnlyCollection OwnerParameters {
			get {
				return base.OwnerParameters;
			}
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Serialize
		/// </summary>
		/// <param name="context"></param>
		/// <param name="type"></param>
		/// <returns></returns>
        public virtual string Serialize(SerializationContext context, SerializationType type) {
            DimensionWriter writer = new DimensionWriter();

            return writer.Write(this, context, type);
		}

		/// <summary>
		/// Serialize
		/// </summary>
		/// <param name="xtw"></param>
		/// <param name="context"></param>
		/// <param name="type"></param>
		public virtual void Serialize(System.Xml.XmlTextWriter xtw, SerializationContext context, SerializationType type) {
			DimensionWriter writer = new DimensionWriter();
			writer.Write(this, xtw, context, type);
		}
		#endregion

		#region RSS UI Converter
		object IDictionaryElement.Key
		{
			get { return this.UniqueName; }
		}

		string IDimensionInfo.Name
		{
			get { return this.Name; }
		}

		string IDimensionInfo.BaseColumn
		{
			get { return this.BaseColumn; }
		}

		string IDimensionInfo.LookupTable
		{
			get { return this.LookupTable; }
		}

		string IDimensionInfo.LookupJoinColumn
		{
			get { return this.LookupJoinColumn; }
		}

		string IDimensionInfo.LookupResultColumn
		{
			get { return this.LookupResultColumn; }
		}

		LevelInfoDictionary IDimensionInfo.Levels
		{
			get {
				// A new dictionary is built on each read and the All level is left out, so for a
				// non-measure dimension it holds only the regular levels.
				LevelInfoDictionary levels = new LevelInfoDictionary();
				for (int i = 0; i<this.Levels.Count; i++)
				{
					if (!(this.Levels[i] is AllLevel))
					{
						levels.Add((ILevelInfo)(this.Levels[i] as Level));
					}
				}
				return levels;
			}
		}

		Prism.Runtime.UAS.Providers.MetaDataInformation.DimensionTypes IDimensionInfo.DimensionType
		{
			get { return (Prism.Runtime.UAS.Providers.MetaDataInformation.DimensionTypes)this.DimensionType; }
		}
		#endregion

        #region IUalExpression Members

        /// <summary>
        /// Both expression forms are just the unique name.
        /// </summary>
        public string ToFlatExpression() {
            return this.UniqueName;
        }

        public string ToExpression() {
            return this.UniqueName;
        }
        #endregion
    }
}
