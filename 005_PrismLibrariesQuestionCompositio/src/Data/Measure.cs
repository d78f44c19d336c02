using System;
using System.Linq;
using System.Text;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data
{
    /// <summary>
    /// Represents the data that will be used for measures of a cube.
    /// </summary>
    /// <remarks>
    /// This class is something like a combination of ADO.NET DataRow and DataColumn, holding also metadata.
    /// </remarks>
    public sealed class Measure: Member, IMeasure
    {
        #region Private Members

        internal int dataType;
        private int numericPrecision;
        private int numericScale;
        private bool visible;
        private string baseColumn;
        private string dimensionUniqueName;
        private MetaDataMeasure metadata;

        #endregion Private Members

        #region Internal Methods

        internal override void SetParentLevel(Level parentLevel)
        {
            base.SetParentLevel(parentLevel);

            // The level's measure list is keyed by base column, so a second measure over the same
            // column does not add its metadata again; the check reads the argument while the add
            // goes through the stored parent level.
            if (!parentLevel.Metadata.Measures.Contains(metadata.BaseColumn))
                (this.parentLevel as Level).Metadata.Measures.Add(metadata);
        }

        #endregion Internal Methods

        #region Constructors and Destructor

        /// <summary>
        /// Takes its unique name, name, caption and visibility from the metadata. This overload
        /// never calls SetParentLevel, so the metadata is not added to the level's measure list
        /// here.
        /// </summary>
        internal Measure(DataSource dataSource, Level parentLevel, MetaDataMeasure metadata, bool addToCache)
            : base(dataSource, parentLevel,string.Empty,string.Empty,string.Empty,false,false)
        {
            if (metadata == null)
                throw new ArgumentNullException("metadata");
          
            // An empty or null unique name in the metadata makes the data source build one, so cf
            // is never left empty by this branch.
            if (!string.IsNullOrEmpty(metadata.UniqueName))
                this.cf = metadata.UniqueName;
            else
                this.cf = this.dataSource.CreateMeasureUniqueName(metadata);



            this.name = metadata.BaseColumn;
            // The name keeps the metadata's base column while baseColumn holds the resolved real
            // column, so the two can differ; ToExpression uses the resolved one.
            this.baseColumn = metadata.GetRealColumn();
            this.caption = metadata.Caption;
            hasChildren = false;
            // Type details start at zero and nothing in this class sets them, so DataType converts
            // 0 and NumericPrecision and NumericScale report 0.
            dataType = 0;
            numericPrecision = 0;
            numericScale = 0;
            visible = metadata.IsVisible;

            this.metadata = metadata;

            // Caching goes last so the cache only ever receives a measure whose fields are all
            // set.
            if (addToCache)
            {
                UalSession session = dataSource.ParentConnection.Session;
                session.Cache.Put(this);
            }
        }

        /// <summary>
        /// Explicit values win over the metadata: a null name falls back to the base column, and a
        /// null caption falls back to the metadata caption, then to an empty string, so caption is
        /// never null.
        /// </summary>
        internal Measure(DataSource dataSource, Level parentLevel, MetaDataMeasure metadata, string name, string uniqueName, string caption, bool addToCache)
            : base(dataSource,parentLevel, string.Empty, string.Empty, string.Empty, false, false)
        {
            if (metadata == null)
                throw new ArgumentNullException("metadata");
            if (uniqueName == null)
                throw new ArgumentNullException("uniqueName");

            if (name == null)
                this.name = metadata.BaseColumn;
            else
                this.name = name;

            if (caption == null && metadata.Caption != null)
                this.caption = metadata.Caption;
            else if (caption != null)
                this.caption = caption;
            else
                this.caption = string.Empty;

            this.cf = uniqueName;
            this.baseColumn = metadata.GetRealColumn();
            hasChildren = false;
            dataType = 0;
            numericPrecision = 0;
            numericScale = 0;

            visible = metadata.IsVisible;
            this.metadata = metadata;

            // A null parent level skips registration; otherwise the metadata must be assigned
            // first, because SetParentLevel reads it.
            if (parentLevel != null)
            {
                SetParentLevel(parentLevel);
            }

            if (addToCache)
            {
                UalSession session = dataSource.ParentConnection.Session;
                session.Cache.Put(this);
            }

        }
        
        #endregion Constructors and Destructor

        #region Public Properties

        /// <summary>
        /// Gets the OLE DB data type of the data in the measure.
        /// </summary>
        public DataTypes DataType 
        {
            get
            {
                return OleDbDataTypeConverter.Convert(dataType);

            }
        }

        /// <summary>
        /// Gets the maximum number of digits used to represent the measure.
        /// </summary>
        public int NumericPrecision { get { return numericPrecision; } }

        /// <summary>
        /// Gets the number of digits allowed to the right of the decimal point
        /// for a measure, or 0 if scale does not apply to the numeric data type of the measure.
        /// </summary>
        public int NumericScale { get { return numericScale; } }

        /// <summary>
        /// Gets whether the measure is for reading only.
        /// </summary>
        /// <value>
        /// <c>true</c> if the measure is read-only and cannot be changed, <c>false</c>
        /// if it can.
        /// </value>
        public bool ReadOnly { get { return ParentDimension.ParentDataSource.MetadataDefinition.OnServer; } }

        /// <summary>
        /// Is this measure numeric?
        /// </summary>
        public bool IsNumeric { get { return metadata.IsNumeric; } }

        /// <summary>
        /// Gets or sets the value indicating whether the measure appears in pivot and charts in the
        /// client application.
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }
            // Writes through to the shared metadata object, so every measure holding the same
            // metadata sees the change.
            set
            {
                visible = value;
                metadata.IsVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the agregation type of the measure.
        /// </summary>
        public AggregationTypes AggregationType
        {
            get 
            {
                return metadata.Aggregation;
            }
            set
            {
                // Only the aggregation setter checks ReadOnly; Visible and Caption change the
                // metadata either way.
                if (ReadOnly)
                    throw new InvalidOperationException("Measure is read-only.");
                metadata.Aggregation = value;
            }
        }

        /// <summary>
        /// The base column name (underlying table column name) of this measure.
        /// </summary>
        /// <remarks>
        /// Use this name if you need to get information about Measure from the underlying table.
        /// </remarks>
        public string BaseColumn 
        { 
            get{ return baseColumn; }
        }

        /// <summary>
        /// Gets the unique name of the column that is used for this measure in dimension.
        /// </summary>
        public string DimensionUniqueName { get { return dimensionUniqueName; } }

        /// <summary>
        /// Gets the Member that is a parent of this member in dimension hierarchy.
        /// </summary>
        public override IMember ParentMember { get { return parentLevel.Members[0]; } }

        /// <summary>
        /// Gets the metadata of the cube that this dimension belongs to.
        /// Setting a new MetaData will update the internal properties of this measure accorging to the new metadata.
        /// </summary>
        public MetaDataMeasure Metadata
        {
            get { return metadata; }
            // Replaces name, base column, visibility and caption together so they stay consistent
            // with the new metadata; the unique name, parent level and cache entry are left
            // unchanged.
            internal set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                this.baseColumn = value.GetRealColumn();
                this.name = value.BaseColumn;
                this.visible = value.IsVisible;
                this.caption = value.Caption;
                this.metadata = value;
            }
        }

        /// <summary>
        /// Gets or sets the caption of the measure.
        /// </summary>
        public override string Caption
        {
            get
            {
                return base.Caption;
            }
            // Updates both the local caption and the metadata so the two stay in step.
            set
            {
                caption = value;
                metadata.Caption = value;
            }
        }
        #endregion Public Properties

        
        #region Public Methods

        /// <summary>
        /// Gets the type of value that this expression returns when calculated.
        /// </summary>
        /// <returns>Try <see cref="ParameterValueTypes"/> enumeration that represents valid return types</returns>
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.Measure;
        }

        /// <summary>
        /// Renders this member as an expression (formula).
        /// </summary>
        /// <returns>A formula rendering this member.</returns>
        public override string ToExpression()
        {
            // For example, an aggregation of Sum over base column Amount gives "Sum(Amount)".
            return AggregationType.ToString() + "(" + BaseColumn + ")";
        }

        /// <summary>
        /// Serializes this measure to a XML.
        /// </summary>
        /// <returns>A string containing an XML representation of this object.</returns>
        public override string Serialize(SerializationContext context, SerializationType type)
        {
            MeasureWriter writer = new MeasureWriter();
            return writer.Write(this, context, type);
        }

        /// <summary>
        /// Constructs a XML-based sinopsis of this measure and writes
        /// it to the given <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="xtw">The <see cref="XmlWriter"/> to write to.</param>
        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            MeasureWriter writer = new MeasureWriter();
            writer.Write(this, xtw, context, type);
        }
        #endregion Public Methods

        /// <summary>
        /// The dictionary key is the unique name, so measures sharing a unique name collide in
        /// keyed collections.
        /// </summary>
        object IDictionaryElement.Key
		{
			get
			{
				return this.UniqueName;
			}
		}
    }
}
