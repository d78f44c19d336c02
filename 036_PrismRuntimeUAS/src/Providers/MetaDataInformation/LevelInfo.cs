namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
    #region LevelInfo

    /// <summary>
    /// Serves as a container of the metadata information related to a particular hierarchy level.
    /// </summary>
    public class LevelInfo
    {
        /// <summary>
        /// Every field except the tag is fixed at construction.
        /// </summary>
        private string oLevelName;
        private string oLevelUniqueName;
        private string oLevelCaption;
        /// <summary>
        /// Position of the level within its hierarchy.
        /// </summary>
        private long oLevelOrdinal;
        /// <summary>
        /// The level type is kept as a plain int and is not checked against any set of values.
        /// </summary>
        private int oLevelType;
        private object oTag;


        /// <summary>
        /// Initializes an instance of the LevelInfo object.
        /// </summary>
        /// <param name="name">Contains the internal name of the hierarchy level.</param>
        /// <param name="uniqueName">Contains the unique name of the hierarchy level.</param>
        /// <param name="caption">Contains the caption of the hierarchy level.</param>
        /// <param name="ordinal">
        /// Indicates the location of the hierarchy level in the baking hierarchy
        /// in which it belongs.
        /// </param>
        /// <param name="levelType">Contains the type ofthe hierarchy level.</param>
        public LevelInfo(string name, string uniqueName, string caption, long ordinal, int levelType)
        {
            this.oLevelName = name;
            this.oLevelUniqueName = uniqueName;
            this.oLevelCaption = caption;
            this.oLevelOrdinal = ordinal;
            this.oLevelType = levelType;
            // Caller-owned slot, empty until it is set.
            this.oTag = null;
        }


        #region LevelInfo Public Methods

        /// <summary>
        /// Gets the name of the hierarchy level.
        /// </summary>
        public string LevelName
        {
            get
            {
                return this.oLevelName;
            }
        }

        /// <summary>
        /// Gets the unique name of the hierarchy level.
        /// </summary>
        public string LevelUniqueName
        {
            get
            {
                return this.oLevelUniqueName;
            }
        }

        /// <summary>
        /// Gets the caption of the hierarchy level.
        /// </summary>
        public string LevelCaption
        {
            get
            {
                return this.oLevelCaption;
            }
        }

        /// <summary>
        /// Gets the ordinal of the hierarchy level.
        /// </summary>
        public long LevelOrdinal
        {
            get
            {
                return this.oLevelOrdinal;
            }
        }

        /// <summary>
        /// Gets the type of the hierarchy level.
        /// </summary>
        public int LevelType
        {
            get
            {
                return this.oLevelType;
            }
        }

        /// <summary>
        /// Gets or sets an object to be stored in the LevelInfo object.
        /// </summary>
        public object Tag
        {
            get
            {
                return this.oTag;
            }
            // Stored as given; LevelInfo never reads it.
            set
            {
                this.oTag = value;
            }
        }
        #endregion
    }
    #endregion
}
