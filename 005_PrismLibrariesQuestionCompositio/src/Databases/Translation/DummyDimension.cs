/*
 * Implements IDimension over one base column of a data source without reading any dimension
 * metadata. Its identity comes from the column name with the prefix "Dummy_", and its level list
 * is built by hand as two DummyLevel entries: an all level at depth 0 and a second level at depth
 * 1. Every name-like member (Name, UniqueName, Caption, Key and both UAL expressions) returns the
 * same uniqueID string, so setting IAssignable.UniqueID renames the dimension through all of them
 * at once. The copying constructor runs the column-based constructor first. It then copies the
 * field collection and shared-dimension flag from an existing dimension and rebuilds the levels so
 * that the second one carries that dimension's last level type.
 */
using System;
using System.Globalization;
using System.Xml;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Nearly all members are explicit interface implementations, so code reaches them only through
    /// an interface reference, not through a DummyDimension variable. The two OLAP flags below are
    /// the public exceptions.
    /// </summary>
    internal class DummyDimension : IDimension
    {
        private DataSource dataSource;
        private string baseColumn;
        /// <summary>
        /// Used as name, unique name, caption, dictionary key and UAL text. It is set from
        /// baseColumn at construction and can later be replaced only through IAssignable.UniqueID.
        /// </summary>
        private string uniqueID;

        private bool hasSharedDimension;
        /// <summary>
        /// Stays null unless the copying constructor supplied a collection. The DimensionFields
        /// getter then creates an empty one on first read.
        /// </summary>
        private DimensionFieldCollection fields;
        private DimensionTable dimensionTable;
        /// <summary>
        /// Holds two levels after either constructor, so LastLevel always resolves to index 1.
        /// </summary>
        private LevelReadOnlyCollection levels;

        public DummyDimension(DataSource dataSource, string baseColumn)
        {
            this.dataSource = dataSource;
            this.baseColumn = baseColumn;
            // Example: base column "Region" gives the ID "Dummy_Region".
            this.uniqueID = "Dummy_" + baseColumn;
            this.levels = new LevelReadOnlyCollection();
            // The last argument is the level depth: 0 for the top all level and 1 for the level
            // beneath it. Each level receives this dimension as its parent.
            this.levels.Add(new DummyLevel(dataSource, this, LevelTypes.All_Level, 0));
            this.levels.Add(new DummyLevel(dataSource, this, LevelTypes.Undetermined, 1));
        }

        /// <summary>
        /// Reads dimension's properties in the constructor initializer, so a null dimension throws
        /// NullReferenceException before any field is set. The chained constructor has already
        /// built a level list, which is replaced below.
        /// </summary>
        public DummyDimension(IDimension dimension) : this(dimension.ParentDataSource, dimension.BaseColumn)
        {
            this.fields = dimension.DimensionFields;
            this.dimensionTable = dimension.DimensionTable;
            this.hasSharedDimension = dimension.HasSharedDimension;
            // Rebuilt so that the second level reports the source dimension's LastLevel type
            // instead of Undetermined. The source's LastLevel must therefore be non-null.
            this.levels = new LevelReadOnlyCollection();
            this.levels.Add(new DummyLevel(dataSource, this, LevelTypes.All_Level, 0));
            // dimension.ParentDataSource is the same value the chained constructor already stored
            // in dataSource, so both levels share one data source.
            this.levels.Add(new DummyLevel(dimension.ParentDataSource, this, dimension.LastLevel.LevelType, 1));
        }

        void IDimension.Reset()
        {
            throw new NotImplementedException();
        }

        LevelReadOnlyCollection IDimension.Levels
        {
            get
            {
                return levels;
            }
        }

        ILevel IDimension.LastLevel
        {
            get
            {
                // Both constructors leave two levels, so this returns the level at index 1, never
                // the all level.
                return levels[levels.Count - 1];
            }
        }

        DataSource IDimension.ParentDataSource
        {
            get
            {
                return dataSource;
            }
        }

        string IDimension.DataSourceName
        {
            get
            {
                // Dereferences dataSource on every call, so a null data source given to the
                // constructor only surfaces here as NullReferenceException.
                return dataSource.Name;
            }
        }

        string IDimension.UniqueName
        {
            get
            {
                return uniqueID;
            }
        }

        string IDimension.Name
        {
            get
            {
                return uniqueID;
            }
        }

        string IDimension.LookupTable
        {
            get
            {
                // No lookup is configured, so callers get null for the lookup table, join column
                // and result column.
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        string IDimension.LookupJoinColumn
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        string IDimension.LookupResultColumn
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        string IDimension.BaseColumn
        {
            get
            {
                return baseColumn;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        string IDimension.Hierarchy
        {
            get { return null; }
        }

        MetaDataDimension IDimension.Metadata
        {
            get { throw new NotImplementedException(); }
        }

        bool IDimension.IsIndexed
        {
            get { throw new NotImplementedException(); }
        }

        bool IDimension.IsMultiLevel
        {
            get { throw new NotImplementedException(); }
        }

        bool IDimension.IsRealDimension
        {
            get { return true; }
        }

        bool IDimension.HasSharedDimension
        {
            get
            {
                return hasSharedDimension;
            }
            set
            {
                this.hasSharedDimension = value;
            }
        }

		/// <summary>
		/// Public rather than explicit, and fixed at false; any assigned value is discarded.
		/// </summary>
		public bool UseOlapDefaultMember
		{
			get { return false; }
			set { }
		}

		public bool OLAPSortAsNumeric
		{ get { return false; } set { } }

		DimensionTypes IDimension.DimensionType
        {
            get { return DimensionTypes.Standard; }
        }

        IMember IDimension.DefaultMember
        {
            get { return null; }
            set { throw new NotImplementedException(); }
        }

        IMember IDimension.LastMember
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        IMember IDimension.FirstMember
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        CultureInfo IDimension.Culture
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        object IDimension.Tag
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        bool IDimension.CanExpandAllMember
        {
            get { throw new NotImplementedException(); }
        }

        bool IDimension.Visible
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }


        bool IDimension.IsNumeric
        {
            get { return false; }
        }

        Data.Calculations.CalculatedMember IDimension.CreateCalculatedMember(string caption)
        {
            throw new NotImplementedException();
        }

        Data.Calculations.CalculatedMember IDimension.CreateCalculatedMember(string caption, ILevel parentLevel)
        {
            throw new NotImplementedException();
        }

        IMeasure IDimension.CreateMeasure(string caption, AggregationTypes aggregation)
        {
            throw new NotImplementedException();
        }

        bool IDimension.IsDeadDimension
        {
            get
            {
                return false;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        DimensionFieldCollection IDimension.DimensionFields
        {
            get
            {
                // Lazy creation means repeated reads return the same collection, so items added by
                // a caller are kept.
                if (fields == null)
                {
                    fields = new DimensionFieldCollection();
                }
                return fields;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        DimensionTable IDimension.DimensionTable
        {
            get { return null; }
            set
            {
                throw new NotImplementedException();
            }
        }

        DataSource IMetadataElement.ParentDataSource
        {
            get { return dataSource; }
        }

        string IMetadataElement.Caption
        {
            get
            {
                return uniqueID;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        string IMetadataElement.UniqueName
        {
            get { return uniqueID; }
        }

        object IDictionaryElement.Key
        {
            get { return uniqueID; }
        }

        ParameterValueTypes IAssignable.GetValueType()
        {
            return ParameterValueTypes.Dimension;
        }

        /// <summary>
        /// Returns the same instance, so a clone shares uniqueID with the original, and setting
        /// UniqueID on one renames both.
        /// </summary>
        IAssignable IAssignable.DeepClone()
        {
            return this;
        }

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return this;
        }

        OwnerParameterReadOnlyCollection IAssignable.OwnerParameters
        {
            // A new empty collection is returned on each read, so anything added to it is not
            // kept.
            get { return new OwnerParameterReadOnlyCollection(); }
        }

        string IAssignable.UniqueID
        {
            get
            {
                return uniqueID;
            }
            set
            {
                // Replacing the ID changes Name, UniqueName, Caption, Key and both UAL expressions
                // together.
                this.uniqueID = value;
            }
        }

        string IAssignable.Name
        {
            get { return uniqueID; }
        }

        /// <summary>
        /// There is no cached state to discard, and IsValid below is fixed at true.
        /// </summary>
        void IValidatable.Invalidate()
        {
        }

        bool IValidatable.IsValid
        {
            get { return true; }
        }

        event EventHandler IValidatable.OnValidStateChanged
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        string ISerializable.Serialize(SerializationContext context, SerializationType type)
        {
            throw new NotImplementedException();
        }

        void ISerializable.Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            throw new NotImplementedException();
        }

        string IUalExpression.ToFlatExpression()
        {
            // Both UAL forms are the unique ID itself, e.g. "Dummy_Region" for base column
            // "Region".
            return uniqueID;
        }

        string IUalExpression.ToExpression()
        {
            return uniqueID;
        }
    }
}
