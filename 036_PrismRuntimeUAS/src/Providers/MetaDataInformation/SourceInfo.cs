namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
    #region SourceInfo

    /// <summary>
    /// Serves as container of the metadata information related to a particular source cube.
    /// </summary>
    public class SourceInfo
    {
        private string oSourceName;
        /// <summary>
        /// Can differ from the source name; the one-argument constructor makes the two the same.
        /// </summary>
        private string oPhysicalName;
        /// <summary>
        /// Opaque object that the class only returns and never inspects.
        /// </summary>
        private object oMetadata;


        /// <summary>
        /// Initializes an instance of the SourceInfo object.
        /// </summary>
        /// <param name="name">Contains the name of the source cube.</param>
        /// <param name="physicalName">Contains the physical name of the source cube.</param>
        /// <param name="metadata">Contains an object to be stored in the SourceInfo object.</param>
        public SourceInfo(string name, string physicalName, object metadata)
        {
            this.oSourceName = name;
            this.oPhysicalName = physicalName;
            this.oMetadata = metadata;
        }

        /// <summary>
        /// Initializes an instance of the SourceInfo object.
        /// </summary>
        /// <param name="name">Contains the name of the source cube.</param>
        /// <param name="physicalName">Contains the physical name of the source cube.</param>
        public SourceInfo(string name, string physicalName)
            : this(name, physicalName, null)
        {
            this.oSourceName = name;
            this.oPhysicalName = physicalName;
        }

        /// <summary>
        /// Initializes an instance of the SourceInfo object.
        /// </summary>
        /// <param name="name">Contains the name of the source cube.
        /// <para>Note: The value of this argument will be set to the
        /// <see cref="oPhysicalName"/> field as well.</para></param>
        public SourceInfo(string name)
            : this(name, name, null)
        {
        }


        #region SourceInfo Public Methods

        /// <summary>
        /// Gets the name of the source cube.
        /// </summary>
        public string SourceName
        {
            get
            {
                return this.oSourceName;
            }
        }

        /// <summary>
        /// Gets the physical name of the source cube.
        /// </summary>
        public string SourcePhysicalName
        {
            get
            {
                return this.oPhysicalName;
            }
        }

        /// <summary>
        /// Gets an object stored in the SourceInfo object.
        /// </summary>
        public object Metadata
        {
            get
            {
                return this.oMetadata;
            }
        }
        #endregion
    }
    #endregion
}
