namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
    using System;
    using System.Text;
    using System.Collections.Specialized;
    

    #region MemberInfo

    /// <summary>
    /// Serves as a container of the metadata information related to a particular member.
    /// </summary>
    public class MemberInfo
    {
        private const char OPENING_DELIMITER = '[';
        private const char CLOSING_DELIMITER = ']';
        private const char SEPARATOR = '.';

        /// <summary>
        /// Every field except the tag and the cached parts is fixed at construction.
        /// </summary>
        private string oMemberName;
        private string oMemberUniqueName;
        private string oMemberCaption;
        private bool oMemberHasChildren;
        private object oTag;
        /// <summary>
        /// Filled the first time MemberUniqueNameParts is read and then reused; it stays valid
        /// because the unique name cannot change.
        /// </summary>
        private string[] oMemberUniqueNameParts;


        /// <summary>
        /// Initializes an instance of the MemberInfo object.
        /// </summary>
        /// <param name="name">Contains the internal name of the member.</param>
        /// <param name="uniqueName">Contains the unique name of the member.</param>
        /// <param name="caption">Contains the caption of the member.</param>
        /// <param name="hasChildren">Indicates if the member has child members</param>
        public MemberInfo(string name, string uniqueName, string caption, bool hasChildren)
        {
            this.oMemberName = name;
            this.oMemberUniqueName = uniqueName;
            this.oMemberCaption = caption;
            this.oMemberHasChildren = hasChildren;
            this.oTag = null;
            this.oMemberUniqueNameParts = null;
        }


        #region MemberInfo Public Methods

        /// <summary>
        /// Splits the unique name into its parts. Bracketed parts are taken literally, and "]]"
        /// inside brackets stands for one "]". Example: "[Time].[2004].[a]]b]" gives
        /// {"Time","2004","a]b"}.
        /// </summary>
        public string[] MemberUniqueNameParts
        {
            get
            {
                // The name is parsed only once; a null unique name throws NullReferenceException
                // here.
                if (this.oMemberUniqueNameParts == null)
                {
                    int index = 0;
                    StringCollection tempUniqueNameParts = new StringCollection();
                    StringBuilder tempUniqueNamePart = new StringBuilder();

                    while (index < this.oMemberUniqueName.Length)
                    {
                        if (this.oMemberUniqueName[index] == OPENING_DELIMITER)
                        {
                            index++;
                            // Scanning continues past a "]" that is immediately followed by
                            // another "]", because that pair is an escaped bracket and not the end
                            // of the part.
                            while ((this.oMemberUniqueName[index] != CLOSING_DELIMITER) ||
                                    ((index < this.oMemberUniqueName.Length - 1) &&
                                    (this.oMemberUniqueName[index + 1] == CLOSING_DELIMITER)))
                            {
                                if (this.oMemberUniqueName[index] == CLOSING_DELIMITER)
                                {
                                    tempUniqueNamePart.Append(CLOSING_DELIMITER);
                                    // Both characters of the "]]" pair are skipped, and a single
                                    // "]" is kept.
                                    index = index + 2;
                                }
                                else
                                {
                                    tempUniqueNamePart.Append(this.oMemberUniqueName[index]);
                                    index++;
                                }
                            }
                            tempUniqueNameParts.Add(tempUniqueNamePart.ToString());
                            tempUniqueNamePart = new StringBuilder();
                            // Steps over the closing "]".
                            index++;
                        }
                        else if (this.oMemberUniqueName[index] == SEPARATOR)
                        {
                            // An unbracketed part is emitted at a dot. Empty parts are dropped, so
                            // ".." and a dot after a bracketed part add nothing.
                            if (tempUniqueNamePart.Length > 0)
                            {
                                tempUniqueNameParts.Add(tempUniqueNamePart.ToString());
                                tempUniqueNamePart = new StringBuilder();
                            }
                            index++;
                        }
                        else
                        {
                            tempUniqueNamePart.Append(this.oMemberUniqueName[index]);
                            index++;
                        }
                    }
                    // Keeps an unbracketed part that ends the name without a dot after it.
                    if (tempUniqueNamePart.Length > 0)
                    {
                        tempUniqueNameParts.Add(tempUniqueNamePart.ToString());
                    }
                    oMemberUniqueNameParts = new string[tempUniqueNameParts.Count];
                    tempUniqueNameParts.CopyTo(this.oMemberUniqueNameParts, 0);
                }
                return this.oMemberUniqueNameParts;
            }
        }

        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        public string MemberName
        {
            get
            {
                return this.oMemberName;
            }
        }

        /// <summary>
        /// Gets the unique name of the member.
        /// </summary>
        public string MemberUniqueName
        {
            get
            {
                return this.oMemberUniqueName;
            }
        }

        /// <summary>
        /// Gets the caption of the member.
        /// </summary>
        public string MemberCaption
        {
            get
            {
                return this.oMemberCaption;
            }
        }

        /// <summary>
        /// Gets if the member has child members.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return this.oMemberHasChildren;
            }
        }

        /// <summary>
        /// Gets or sets an object to be stored in the MemberInfo object.
        /// </summary>
        public object Tag
        {
            get
            {
                return this.oTag;
            }
            set
            {
                this.oTag = value;
            }
        }
        #endregion
    }
    #endregion
}
