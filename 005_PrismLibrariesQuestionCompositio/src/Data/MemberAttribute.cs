using System;
using System.Collections;
using System.Collections.Specialized;

using Prism.Runtime.UAS.Providers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;
using Prism.Runtime.Common.Collections;
using StringCollection = System.Collections.Specialized.StringCollection;


namespace Prism.Libraries.QuestionComposition.Data
{
    /// <summary>
    /// Contains meta data information about a member attribute.
    /// </summary>
    public class MemberAttribute : IDictionaryElement, IMemberAttributeInfo
    {

        private ILevel owner = null;
        private string name = null;
        private string uniqueName = null;
        private string caption = null;
        private int oledbDataType = 0;
        private ArrayList possibleValues = null;
        private bool possibleValuesRetrieved = false;
        private MemberAttributeInfo informationFromProvider = null;

        /// <summary>
        /// Creates the unique name.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="memberAttributeCaption">The member attribute caption.</param>
        /// <returns>the unique name</returns>
        internal static string CreateUniqueName(ILevel level, string memberAttributeCaption)
        {
            // The level path comes first and the caption segments follow. For example, a level
            // with segments [D, L] and caption C gives a path of [D, L, C].
            StringCollection ldsegments = PathIdentifier.GetSegments(level.UniqueName);
            StringCollection memberSegments = PathIdentifier.GetSegments(memberAttributeCaption);

            StringCollection allsegments = new StringCollection();

            for (int segindex = 0; segindex < ldsegments.Count; segindex++)
            {
                allsegments.Add(ldsegments[segindex]);
            }

            for (int segindex = 0; segindex < memberSegments.Count; segindex++)
            {
                allsegments.Add(memberSegments[segindex]);
            }
            return PathIdentifier.GetPathIdentifier(allsegments, true);
        }

        /// <summary>
        /// Gets the level unique name.
        /// </summary>
        /// <param name="memberAttributeUniqueName">Name of the member attribute unique.</param>
        /// <returns>The level unique name</returns>
        internal static string GetLevelUniqueName(string memberAttributeUniqueName)
        {
            StringCollection splits = PathIdentifier.GetSegments(memberAttributeUniqueName);
            StringCollection newPath = new StringCollection();

            // The last segment is dropped. This reverses CreateUniqueName only when the caption
            // formed exactly one segment.
            for (int i = 0; i < splits.Count - 1; i++)
            {
                newPath.Add(splits[i]);
            }

            return PathIdentifier.GetPathIdentifier(newPath, false);
        }

        /// <summary>
        /// Construtor for this class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="informationFromProvider">The info from the XML file.</param>
        internal MemberAttribute(ILevel owner, MemberAttributeInfo informationFromProvider)
        {
            this.informationFromProvider = informationFromProvider;
            this.owner = owner;
            // The caption, names and type are copied once here and never refreshed from the
            // provider object.
            this.caption = informationFromProvider.MemberAttributeCaption;
            this.name = informationFromProvider.MemberAttributeName;
            this.oledbDataType = informationFromProvider.OleDbDataType;
            this.possibleValues = new ArrayList();
            this.possibleValuesRetrieved = false;
            this.uniqueName = informationFromProvider.MemberAttributeUniqueName;
        }

        /// <summary>
        /// Called when [new possible member attribute value].
        /// </summary>
        /// <param name="memberAttributeName">Name of the member attribute name.</param>
        /// <param name="memberAttributeUniqueName">Name of the member attribute unique.</param>
        /// <param name="memberAttributeCaption">Name of the member attribute caption.</param>
        /// <param name="memberAttributeValue">The member attribute value.</param>
        /// <param name="oleDbDataType">Type of the ole database data.</param>
        /// <param name="tag">The tag.</param>
        internal void OnNewPossibleMemberAttributeValue(string memberAttributeName, string memberAttributeUniqueName, string memberAttributeCaption, object memberAttributeValue, int oleDbDataType, object tag)
        {
            // Each callback appends without checking for duplicates, and every argument except the
            // value is ignored.
            possibleValues.Add(memberAttributeValue);
        }

        #region IMemberAttributeInfo Members

        /// <summary>
        /// Gets the information from provider./
        /// </summary>
        public MemberAttributeInfo InformationFromProvider
        {
            get { return this.informationFromProvider; }
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <value>The owner.</value>
        public ILevel Owner
        {
            get { return this.owner; }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the unique name.
        /// </summary>
        /// <value>The unique name.</value>
        public string UniqueName
        {
            get { return this.uniqueName; }
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption
        {
            get { return this.caption; }
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public DataTypes DataType
        {
            // The stored OLE DB type code is converted on each read.
            get { return OleDbDataTypeConverter.Convert(oledbDataType); }
        }

        #region IDictionaryElement Members

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        object IDictionaryElement.Key
        {
            // The unique name is the dictionary key, so two attributes with the same unique name
            // collide in a keyed collection.
            get { return UniqueName; }
        }

        #endregion

        #region Nested Interface IMemberAttributeInfo Members

        string IMemberAttributeInfo.UniqueName
        {
            get { return this.UniqueName; }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// This class defines meta data about various member attributes based on the provider that is supplied by an adapter.
    /// </summary>
    public sealed class MemberAttributeNames
    {
        /// <summary>
        /// Constant for unique name.
        /// </summary>
        public const String UniqueName = "UniqueName";

        /// <summary>
        /// Constant for Caption.
        /// </summary>
        public const string Caption = "Caption";
    }
}
