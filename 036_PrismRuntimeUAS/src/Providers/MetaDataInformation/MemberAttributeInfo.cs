namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
    #region MemberAttributeInfo

    /// <summary>
    /// Serves as a container of the metadata information related to a particular member attribute.
    /// </summary>
    public class MemberAttributeInfo
    {
        private string oMemberAttributeName;
        private string oMemberAttributeUniqueName;
        private string oMemberAttributeCaption;
        /// <summary>
        /// The value is held as an untyped object; its declared type is kept separately as an int
        /// in oOleDbDataType.
        /// </summary>
        private object oMemberAttributeValue;
        private object oTag;
        private int oOleDbDataType;


        /// <summary>
        /// Initializes an instance of the MemberAttributeInfo object.
        /// </summary>
        /// <param name="name">Contains the internal name of the member attribute.</param>
        /// <param name="uniqueName">Contains the unique name of the member attribute.</param>
        /// <param name="caption">Contains the caption of the member attribute.</param>
        public MemberAttributeInfo(string name, string uniqueName, string caption, object value, int oleDbDataType)
        {
            this.oMemberAttributeName = name;
            this.oMemberAttributeUniqueName = uniqueName;
            this.oMemberAttributeCaption = caption;
            this.oMemberAttributeValue = value;
            this.oOleDbDataType = oleDbDataType;
            // Caller-owned slot, empty until it is set.
            this.oTag = null;
        }


        #region MemberAttributeInfo Public Methods

        /// <summary>
        /// Gets the name of the member attribute.
        /// </summary>
        public string MemberAttributeName
        {
            get
            {
                return this.oMemberAttributeName;
            }
        }

        /// <summary>
        /// Gets the unique name of the member attribute.
        /// </summary>
        public string MemberAttributeUniqueName
        {
            get
            {
                return this.oMemberAttributeUniqueName;
            }
        }

        /// <summary>
        /// Gets the caption of the member attribute.
        /// </summary>
        public string MemberAttributeCaption
        {
            get
            {
                return this.oMemberAttributeCaption;
            }
        }

        /// <summary>
        /// Gets the value of the member attribute.
        /// </summary>
        public object MemberAttributeValue
        {
            get
            {
                return this.oMemberAttributeValue;
            }
        }

        /// <summary>
        /// Gets the OLE DB data type of the member attribute.
        /// </summary>
        public int OleDbDataType
        {
            get
            {
                return this.oOleDbDataType;
            }
        }

        /// <summary>
        /// Gets or sets an object to be stored in the MemberAttributeInfo object.
        /// </summary>
        public object Tag
        {
            get
            {
                return this.oTag;
            }
            set
            {
                // Stored as given; the class does not read it.
                this.oTag = value;
            }
        }
        #endregion
    }
    #endregion
}
