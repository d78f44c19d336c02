namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
    #region DimensionInfo

    /// <summary>
    /// Serves as a container of the metadata information related to a particular dimension.
    /// </summary>
    public class DimensionInfo
    {
        /// <summary>
        /// Every field except the tag is set once in the constructor and is read-only after that.
        /// </summary>
        private string oDimensionName;
        private string oDimensionUniqueName;
        private string oDimensionCaption;
        /// <summary>
        /// Position of the dimension within its cube.
        /// </summary>
        private long oDimensionOrdinal;
        private DimensionTypes oDimensionType;
        private object oTag;


        /// <summary>
        /// Initializes an instance of the DimensionInfo object.
        /// </summary>
        /// <param name="name">Contains the internal name of the dimension.</param>
        /// <param name="uniqueName">Contains the unique name of the dimension.</param>
        /// <param name="caption">Contains the caption of the dimension.</param>
        /// <param name="ordinal">Indicates the location of the dimension in the cube to which it belongs.</param>
        /// <param name="type">Contains the type of the dimension.</param>
        public DimensionInfo(string name, string uniqueName, string caption, long ordinal, DimensionTypes type)
        {
            this.oDimensionName = name;
            this.oDimensionUniqueName = uniqueName;
            this.oDimensionCaption = caption;
            this.oDimensionOrdinal = ordinal;
            this.oDimensionType = type;
            // Free slot for the caller's data, empty until it is set.
            this.oTag = null;
        }


        #region DimensionInfo Public Methods

        /// <summary>
        /// Gets the name of the dimension.
        /// </summary>
        public string DimensionName
        {
            get
            {
                return this.oDimensionName;
            }
        }

        /// <summary>
        /// Gets the unique name of the dimension.
        /// </summary>
        public string DimensionUniqueName
        {
            get
            {
                return this.oDimensionUniqueName;
            }
        }

        /// <summary>
        /// Gets the caption of the dimension.
        /// </summary>
        public string DimensionCaption
        {
            get
            {
                return this.oDimensionCaption;
            }
        }

        /// <summary>
        /// Gets the ordinal value of the dimension.
        /// </summary>
        public long DimensionOrdinal
        {
            get
            {
                return this.oDimensionOrdinal;
            }
        }

        /// <summary>
        /// Gets the type of the dimension.
        /// </summary>
        public DimensionTypes DimensionType
        {
            get
            {
                return this.oDimensionType;
            }
        }

        /// <summary>
        /// Gets or sets an object to be stored in the DimensionInfo object.
        /// </summary>
        public object Tag
        {
            get
            {
                return this.oTag;
            }
            // The DimensionInfo object stores the value without using it.
            set
            {
                this.oTag = value;
            }
        }
        #endregion
    }
    #endregion
}
