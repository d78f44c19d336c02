using System;
using System.Xml;

using Prism.Runtime.Base.Exceptions;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;

using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Metadata
{
    /// <summary>
    /// Define an unitary non-level dimension.
    /// </summary>
    //*************************************************************
    public class MetaDataDimension : MetaDataBase, ISerializable, IDictionaryElement
    //*************************************************************
    {
        /// <summary>
        /// If this dimension is a lookup, this attribute is the lookup table name.
        /// </summary>
        private string lookupTable;
        /// <summary>
        /// If this dimension is a lookup, this attribute is the join column name.
        /// </summary>
        private string lookupJoinColumn;
        /// <summary>
        /// If this dimension is a lookup, this attribute is the result column name.
        /// </summary>
        private string lookupResultColumn;
        /// <summary>
        /// This ONLY should be set to True when working on the operator classes.
        /// It indicate if the field has got discrete numeric values.
        /// </summary>
        private bool isNumeric;
        /// <summary>
        /// If this dimension has to be displayed to the user. 
        /// </summary>
        private bool isVisible;
        /// <summary>
        /// If this dimension exists in the original table.
        /// </summary>
        private bool isDeadDimension;
        /// <summary>
        /// Indicates whether this is a dimension that exists in the original table 
        /// but that won't be re-incarnated with the name and key given by the administrator
        /// because it is time and other dates.
        /// The dimensions that are related with dates and are not RealDimensions are created
        /// in two ways:
        /// 1. The administrator decide using the property MetaDataDefinition.CreateUnrealDimensions.
        /// 2. The administrator creates MetaDataDimensions with different names in the 
        /// property MetaDataDefinition.Dimensions with the extra name as if it were a dimension 
        /// od the original table.
        /// </summary>
        private bool isRealDimension;
        /// <summary>
        /// The first month of the fiscal year.
        /// </summary>
        private int firstFiscalMonth;
        /// <summary>
        /// The first day of the month of the fiscal year.
        /// </summary>
        private int firstFiscalDay;
        /// <summary>
        /// The owner of this dimension.
        /// </summary>
        private MetaDataDefinition owner;
        /// <summary>
        /// Indicates the type of dimension.
        /// </summary>
        private DimensionTypes dimensionType;
        /// <summary>
        /// Levels, in case this dimension is a dimension without levels.
        /// </summary>
        private MetaDataLevelDictionary levels;
        /// <summary>
        /// The tag associated to this dimension.
        /// </summary>
        private object _tag;


        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="baseColumn">Database column to access.</param>
        /// <param name="caption">Name of the dimension in the query.</param>
        /// <param name="type">Dimension type.</param>
        //***********************************************
        internal MetaDataDimension(MetaDataDefinition owner, string baseColumn, string caption, DimensionTypes type)
            //***********************************************
            : base(baseColumn, caption)
        {

            // Every dimension must have an owning definition. Copying and Create both rely on
            // Definition being non-null.
            if (owner == null)
                throw new ArgumentNullException("owner");

            this.owner = owner;
            this.dimensionType = type;

            lookupTable = null;
            lookupJoinColumn = null;
            lookupResultColumn = null;

            // A value of -1 marks the fiscal start month and day as unset.
            firstFiscalMonth = -1;
            firstFiscalDay = -1;

            isNumeric = false;
            isVisible = true;
            isRealDimension = true;

            levels = new MetaDataLevelDictionary();

        } //MetaDataDimension

        //*******************
        internal MetaDataDimension(MetaDataDefinition owner, string baseColumn, string caption, DimensionTypes type,
            string lookupTable, string lookupJoinColumn, string lookupResultColumn)
            : this(owner, baseColumn, caption, type)
        //*******************
        {

            // This check and the owner and type assignments repeat the chained constructor. Only
            // the lookup fields are new here.
            if (owner == null)
                throw new ArgumentNullException("owner");

            this.owner = owner;
            this.dimensionType = type;
            this.lookupTable = lookupTable;
            this.lookupJoinColumn = lookupJoinColumn;
            this.lookupResultColumn = lookupResultColumn;

        } //MetaDataDimension


        //***********************************************
        internal MetaDataDimension(MetaDataDefinition owner, string baseColumn, string caption, DimensionTypes type,
            int firstFiscalMonth, int firstFiscalDay)
            : this(owner, baseColumn, caption, type)
        //***********************************************
        {

            if (owner == null)
                throw new ArgumentNullException("owner");

            // These overwrite the -1 defaults set by the chained constructor.
            this.firstFiscalMonth = firstFiscalMonth;
            this.firstFiscalDay = firstFiscalDay;

        } //MetaDataDimension

        //*******************
        internal MetaDataDimension(MetaDataDefinition owner, string baseColumn, string caption, DimensionTypes type,
            string lookupTable, string lookupJoinColumn, string lookupResultColumn, int firstFiscalMonth, int firstFiscalDay)
            : this(owner, baseColumn, caption, type, firstFiscalMonth, firstFiscalDay)
        //*******************
        {

            if (owner == null)
                throw new ArgumentNullException("owner");

            this.lookupTable = lookupTable;
            this.lookupJoinColumn = lookupJoinColumn;
            this.lookupResultColumn = lookupResultColumn;
            this.firstFiscalMonth = firstFiscalMonth;
            this.firstFiscalDay = firstFiscalDay;

        } //MetaDataDimension

        //*************************************************
        internal MetaDataDimension(MetaDataDefinition owner, MetaDataDimension dimension)
            : this(owner, dimension.baseColumn, dimension.caption, dimension.dimensionType)
        //*************************************************
        {
            // Tag is not copied. The copy gets a null tag.
            this.isDeadDimension = dimension.isDeadDimension;
            this.isRealDimension = dimension.isRealDimension;
            this.lookupTable = dimension.lookupTable;
            this.lookupJoinColumn = dimension.lookupJoinColumn;
            this.lookupResultColumn = dimension.lookupResultColumn;
            this.firstFiscalMonth = dimension.firstFiscalMonth;
            this.firstFiscalDay = dimension.firstFiscalDay;
            this.isNumeric = dimension.isNumeric;
            this.isVisible = dimension.isVisible;
            // The key is copied so the clone is indexed under the same key in its owner's
            // dictionary.
            this.Key = dimension.Key;

            // An empty source UniqueName leaves the value produced by the base constructor in
            // place.
            if (!string.IsNullOrEmpty(dimension.UniqueName))
                this.uniqueName = dimension.uniqueName;


            // Each level is rebuilt with this dimension as its owner. This replaces the empty
            // dictionary created by the chained constructor.
            this.levels = new MetaDataLevelDictionary();
            for (int i = 0; i < dimension.levels.Count; i++)
            {
                this.levels.Add(new MetaDataLevel(this, dimension.levels[i]));
            }

        } //MetaDataDimension

        #endregion

        /// <summary>
        /// Create a new level and add it to the dimension.
        /// </summary>
        /// <param name="baseColumn">Database column to access.</param>
        /// <param name="caption">New name for the level.</param>
        /// <param name="levelType">Level type.</param>
        /// <returns>The new level.</returns>
        //********************************************************************
        public MetaDataLevel CreateLevel(string baseColumn, string caption, LevelTypes levelType)
        //********************************************************************
        {
            MetaDataLevel level = new MetaDataLevel(this, baseColumn, caption, levelType);
            Levels.Add(level);
            return level;
        }

        /// <summary>
        /// Create a new level and add it to the dimension.
        /// </summary>
        /// <param name="baseColumn">Database column to access.</param>
        /// <param name="caption">New name for the level.</param>
        /// <returns>The new level.</returns>
        //********************************************************************
        public MetaDataLevel CreateLevel(string baseColumn, string caption)
        //********************************************************************
        {
            MetaDataLevel level = new MetaDataLevel(this, baseColumn, caption, LevelTypes.Undetermined);
            Levels.Add(level);
            return level;
        }

        /// <summary>
        /// Create a new level and add it to the dimension.
        /// </summary>
        /// <param name="baseColumn">Database column to access.</param>
        /// <param name="caption">New name for the level.</param>
        /// <param name="levelType">Level type.</param>
        /// <returns>The new level.</returns>
        //********************************************************************
        public MetaDataLevel CreateLevel(string baseColumn, string caption, string uniquename, LevelTypes levelType)
        //********************************************************************
        {
            // With a null uniquename, the level keeps the key and unique name produced by the base
            // constructor.
            MetaDataLevel level = new MetaDataLevel(this, baseColumn, caption, levelType);
            if (uniquename != null)
            {
                level.Key = level.UniqueName = uniquename;
            }
            Levels.Add(level);
            return level;
        }

        /// <summary>
        /// Create a new level and add it to the dimension.
        /// </summary>
        /// <param name="baseColumn">Database column to access.</param>
        /// <param name="caption">New name for the level.</param>
        /// <returns>The new level.</returns>
        //********************************************************************
        public MetaDataLevel CreateLevel(string baseColumn, string caption, string uniquename)
        //********************************************************************
        {
            MetaDataLevel level = new MetaDataLevel(this, baseColumn, caption, LevelTypes.Undetermined);
            if (uniquename != null)
            {
                level.Key = level.UniqueName = uniquename;
            }
            Levels.Add(level);
            return level;
        }

        #region Get/Set accessors implementations

        /// <summary>
        /// Reference to the owner definition of this dimension.
        /// </summary>
        //***************************************************************
        public MetaDataDefinition Definition { get { return owner; } }
        //***************************************************************

        /// <summary>
        /// If this dimension is a lookup, this attribute is the lookup table name.
        /// </summary>
        //***************************************************************
        public String LookupTable { get { return lookupTable; } set { lookupTable = value; } }
        //***************************************************************

        /// <summary>
        /// If this dimension is a lookup, this attribute is the join column name.
        /// </summary>
        //***************************************************************
        public String LookupJoinColumn { get { return lookupJoinColumn; } set { lookupJoinColumn = value; } }
        //***************************************************************

        /// <summary>
        /// If this dimension is a lookup, this attribute is the result column name.
        /// </summary>
        //***************************************************************
        public String LookupResultColumn { get { return lookupResultColumn; } set { lookupResultColumn = value; } }
        //***************************************************************

        /// <summary>
        /// The first month of the fiscal year.
        /// </summary>
        //***************************************************************
        public int FirstFiscalMonth { get { return firstFiscalMonth; } }
        //***************************************************************

        /// <summary>
        /// The first day of the month of the fiscal year.
        /// </summary>
        //***************************************************************
        public int FirstFiscalDay { get { return firstFiscalDay; } }
        //***************************************************************

        /// <summary>
        /// This ONLY should be set to True when working on the operator classes.
        /// It indicate if the field has got discrete numeric values.
        /// </summary>
        //***************************************
        public bool IsNumeric
        //***************************************
        {
            get { return isNumeric; }
            set { isNumeric = value; }
        } //IsNumeric

        /// <summary>
        /// If this dimension has to be displayeds.
        /// </summary>
        //***************************************
        public bool IsVisible
        //***************************************
        {
            get { return isVisible; }
            set { isVisible = value; }
        } //IsVisible

        /// <summary>
        /// If this dimension exists in the original table.
        /// </summary>
        //***************************************
        public bool IsDeadDimension
        //***************************************
        {
            get { return isDeadDimension; }
            set { isDeadDimension = value; }
        } //IsDeadDimension

        /// <summary>
        /// Indicates whether this is a dimension that exists in the original table 
        /// but that won't be re-incarnated with the name and key given by the administrator
        /// because it is time and other dates.
        /// The dimensions that are related with dates and are not RealDimensions are created
        /// in two ways:
        /// 1. The administrator decides it using the property MetaDataDefinition.CreateUnrealDimensions.
        /// 2. The administrator creates MetaDataDimensions with different names in the 
        /// property MetaDataDefinition.Dimensions with the extra name as if it were a dimension 
        /// od the original table.
        /// </summary>
        //******************************
        public bool IsRealDimension
        //******************************
        {
            get { return isRealDimension; }
            set { isRealDimension = value; }
        } //IsRealDimension


        /// <summary>
        /// The dimension type.
        /// </summary>
        //*******************************************
        public DimensionTypes DimensionType
        //*******************************************
        {
            get { return dimensionType; }
        } //DimensionType

        /// <summary>
        /// The levels of this dimension.
        /// </summary>
        //*******************************************
        public MetaDataLevelDictionary Levels
        //*******************************************
        {
            get { return levels; }
        } //Levels

        /// <summary>
        /// The tag associated to this dimension.
        /// </summary>
        //******************************
        public Object Tag
        //******************************
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        } //Tag

        #endregion

        /// <exclude/>
        //*******************************************	
        public string Serialize(SerializationContext context, SerializationType type)
        //*******************************************
        {
            MetaDataDimensionWriter writer = new MetaDataDimensionWriter();
            return writer.Write(this, context, type);
        }//Serialize

        /// <exclude/>
        //*******************************************	
        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        //*******************************************
        {
            MetaDataDimensionWriter writer = new MetaDataDimensionWriter();
            writer.Write(this, xtw, context, type);
        }//Serialize

        
        /// <summary>
        /// Builds a MetaDataDimension instance on a MetaDataDefinition schema, which is returned from an instanced QC dimension.
        /// </summary>
        /// <param name="d">The dimension from which the intertwined MetaDataDimension must be generated.</param>
        /// <returns>An instance of the aforementioned dimension.</returns>
        //**************************************************
        public static MetaDataDimension Create(IDimension d)
        //**************************************************
        {
            PrismNullArgumentException.VerifyNotNull(d, "d");

            MetaDataDefinition definition = MetaDataDefinition.GenerateEmpty();
            // The dimension is copied from d.Metadata but owned by a throwaway empty definition,
            // so its Definition is not the original owner.
            MetaDataDimension dim = new MetaDataDimension(definition, d.Metadata);
            // Key and UniqueName are taken from the instanced dimension, not from its metadata.
            dim.Key = dim.UniqueName = d.UniqueName;
            dim.Tag = d.Metadata.Tag;

            // Levels are only taken from d when the metadata copy brought none. In that case every
            // level except the All level is added, all using the dimension's base column.
            if (dim.Levels.Count == 0 && d.Levels.Count > 0)
            {
                // copies every level except the all level
                for (int i = 0; i < d.Levels.Count; i++)
                {
                    if (d.Levels[i].LevelType != LevelTypes.All_Level)
                        dim.Levels.Add(new MetaDataLevel(dim, d.Levels[i].UniqueID, d.BaseColumn, 
                            d.Levels[i].Caption, d.Levels[i].LevelType));
                }
            }

            return dim;
        }
    }
}
