/*
 * Supplies an IDimension built only from values handed to its constructor: a base column, caption,
 * unique name, dimension type and data source. It starts with no levels, no dimension fields, no
 * members and no table. Settable properties such as the members, visibility, fields, table and
 * caption keep whatever callers write. Lookup, OLAP and culture settings return fixed defaults and
 * ignore writes. UniqueName serves as both the dictionary Key and UniqueID, so the uniqueName
 * given to the constructor is what identifies the object wherever it is stored or matched.
 * Validation reports valid, and OnValidStateChanged handlers are forwarded to a WeakEvent field.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Common.Collections;
    using System;
    using System.Globalization;
    using System.Xml;

    public class DummyDimension : IDimension, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement
    {
        private string baseColumn;
        private string uniqueName;
        private string caption;
        private string name;
        private DataSource dataSource;
        /// <summary>
        /// Created once per instance and returned by OwnerParameters, so every caller gets the same
        /// collection, which starts empty.
        /// </summary>
        private OwnerParameterReadOnlyCollection dimensionOwnerParameters = new OwnerParameterReadOnlyCollection();
        private IMember firstMember;
        private IMember lastMember;
        private LevelReadOnlyCollection levels;
        private int ordinal;
        private bool isNumeric;
        private DimensionTypes dimensionType;
        private IMember defaultMember;
        /// <summary>
        /// Starts true, so a new dimension is visible until a caller sets Visible to false.
        /// </summary>
        private bool visible = true;
        private bool isDeadDimension;
        private DimensionFieldCollection dimensionFields;
        private DimensionTable dimensionTable;
        /// <summary>
        /// Backs the OnValidStateChanged event. Its add and remove accessors forward here, and the
        /// string is the event name given to the WeakEvent.
        /// </summary>
        private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

        /// <summary>
        /// The data source parameter is spelled datasSource and becomes ParentDataSource. No
        /// argument is checked, so null values are stored as given.
        /// </summary>
        public DummyDimension(string baseColumn, string caption, string uniqueName, DimensionTypes dimensionType, DataSource datasSource)
        {
            this.dimensionType = dimensionType;
            this.dataSource = datasSource;
            this.baseColumn = baseColumn;
            this.uniqueName = uniqueName;
            this.caption = caption;
            // Levels starts as an empty collection, and the class exposes it only through the
            // read-only Levels getter.
            this.levels = new LevelReadOnlyCollection();
            // The first, last and default members and the dimension table start null until a
            // caller assigns them through their setters.
            this.firstMember = null;
            this.lastMember = null;
            this.dimensionFields = new DimensionFieldCollection();
            this.dimensionTable = null;
        }

        public void Reset()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public LevelReadOnlyCollection Levels
        {
            get
            {
                return this.levels;
            }
        }

        /// <summary>
        /// Returns the entry at Count - 1, so it needs at least one level. With three levels it
        /// returns index 2; on an empty collection the index would be -1.
        /// </summary>
        public ILevel LastLevel
        {
            get
            {
                return this.Levels[this.Levels.Count - 1];
            }
        }

        public DataSource ParentDataSource
        {
            get
            {
                return this.dataSource;
            }
        }

        /// <summary>
        /// Returns null whatever data source was passed in; the data source itself is reached
        /// through ParentDataSource.
        /// </summary>
        public string DataSourceName
        {
            get
            {
                return null;
            }
        }

        public string UniqueName
        {
            get
            {
                return this.uniqueName;
            }
        }

        /// <summary>
        /// No constructor argument or setter assigns the name field, so Name gives null, while
        /// UniqueName and Caption carry the values passed in.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// The setter drops the value, so writing a lookup table and reading it back still gives
        /// null.
        /// </summary>
        public string LookupTable
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Reads false and discards writes, the same pattern that OLAPSortAsNumeric and
        /// HasSharedDimension follow.
        /// </summary>
        public bool UseOlapDefaultMember
        {
            get { return false; }
            set { }
        }

        public bool OLAPSortAsNumeric
        {
            get { return false; }
            set { }
        }

        public string LookupJoinColumn
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public string LookupResultColumn
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Unlike the fixed-default properties, BaseColumn keeps writes, so a caller can replace
        /// the column given to the constructor.
        /// </summary>
        public string BaseColumn
        {
            get
            {
                return this.baseColumn;
            }
            set
            {
                this.baseColumn = value;
            }
        }

        public string Hierarchy
        {
            get { return null; }
        }

        public Prism.Libraries.QuestionComposition.Metadata.MetaDataDimension Metadata
        {
            get { return null; }
        }

        public bool IsIndexed
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool IsMultiLevel
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool IsRealDimension
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool HasSharedDimension
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Read-only, so the type passed to the constructor is fixed for the life of the instance.
        /// </summary>
        public DimensionTypes DimensionType
        {
            get
            {
                return this.dimensionType;
            }
        }

        #region IDimension Members

        /// <summary>
        /// The default, first and last members are plain stored values, with no check that they
        /// belong to this dimension or agree with each other.
        /// </summary>
        public IMember DefaultMember
        {
            get
            {
                return this.defaultMember;
            }
            set
            {
                this.defaultMember = value;
            }
        }

        public IMember FirstMember
        {
            get
            {
                return this.firstMember;
            }
            set
            {
                this.firstMember = value;
            }
        }

        public IMember LastMember
        {
            get
            {
                return this.lastMember;
            }
            set
            {
                this.lastMember = value;
            }
        }

        #endregion

        #region IDimension Members

        /// <summary>
        /// Reads null and discards writes, so code that formats by culture receives no culture from
        /// this dimension.
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public object Tag
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool CanExpandAllMember
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
            }
        }

        /// <summary>
        /// Nothing in this class assigns isNumeric, so IsNumeric reads false for every instance.
        /// </summary>
        public bool IsNumeric
        {
            get
            {
                return this.isNumeric;
            }
        }

        public CalculatedMember CreateCalculatedMember(string caption)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public CalculatedMember CreateCalculatedMember(string caption, ILevel parentLevel)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IMeasure CreateMeasure(string caption, AggregationTypes aggregation)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        /// <summary>
        /// A plain flag: setting it changes only what this property returns.
        /// </summary>
        public bool IsDeadDimension
        {
            get
            {
                return this.isDeadDimension;
            }
            set
            {
                this.isDeadDimension = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole collection, null included, so later reads see the new
        /// instance rather than the empty one made in the constructor.
        /// </summary>
        public DimensionFieldCollection DimensionFields
        {
            get
            {
                return this.dimensionFields;
            }
            set
            {
                this.dimensionFields = value;
            }
        }

        /// <summary>
        /// Starts null, so a table exists only after a caller assigns one.
        /// </summary>
        public DimensionTable DimensionTable
        {
            get
            {
                return this.dimensionTable;
            }
            set
            {
                this.dimensionTable = value;
            }
        }

        #region IDimension Members

        /// <summary>
        /// Holds the constructor's caption until replaced. Changing it does not affect Key or
        /// UniqueID, which come from UniqueName.
        /// </summary>
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }

        #endregion

        #region IDictionaryElement Members

        /// <summary>
        /// Uses UniqueName as the dictionary key, so two instances built with the same unique name
        /// map to the same key.
        /// </summary>
        public object Key
        {
            get { return this.UniqueName; }
        }

        #endregion

        #region IAssignable Members

        public ParameterValueTypes GetValueType()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IAssignable DeepClone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IAssignable DeepClone(bool keepID)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns the field created at construction, so it is never null and starts with no
        /// parameters.
        /// </summary>
        public OwnerParameterReadOnlyCollection OwnerParameters
        {
            get
            {
                return this.dimensionOwnerParameters;
            }
        }

        /// <summary>
        /// Reads back UniqueName, which makes UniqueID, Key and UniqueName the same string.
        /// </summary>
        public string UniqueID
        {
            get
            {
                return this.UniqueName;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        #endregion

        #region IValidatable Members

        public void Invalidate()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Reports valid for every instance; no state in this class changes the answer.
        /// </summary>
        public bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// Subscriptions and removals are forwarded to the WeakEvent field created with the
        /// instance.
        /// </summary>
        public event EventHandler OnValidStateChanged
        {
            add { OnValidStateChangedEvent.Add(value); }
            remove { OnValidStateChangedEvent.Remove(value); }
        }

        #endregion

        #region ISerializable Members

        public string Serialize(SerializationContext context, SerializationType type)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IUalExpression Members

        public string ToFlatExpression()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string ToExpression()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
