/*
 * Represents the "Questions" folder of a data source document as a repository filter node. Its
 * caption is the fixed English text "Questions", not a resource string. Its filter data pairs the
 * question document type name with the document's DID.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class QuestionsNode : RepositoryFilterNode, IDataExplorerNode
    {
        public const string _Caption = "Questions";

        internal static readonly string _ObjectType = typeof(QuestionDocument).ToString();

        private const string _KeyPostfix = @"\" + _Caption;
        
        /// <summary>
        /// Constructor
        /// </summary>
        internal QuestionsNode(DataSourceDocument dsdoc) :
            base(_Caption, GetKey(dsdoc.DID))
        {
            SelectionFilter = "DX.Filters.QuestionsFilter";
            FilterData.Add("ObjectType", _ObjectType);
            FilterData.Add("DataSourceDID", dsdoc.DID);
            Implementation = new VisualImplementations.FolderVI();
        }

        /// <summary>
        /// Returns the key the node should have
        /// </summary>
        /// <returns>The key the node should have</returns>
        public static string GetKey(string dsdocdid)
        {
            if (dsdocdid == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("dsdocdid");
            }
            // The DID, a colon and the backslash-prefixed caption form the key, so DID "ds1" gives
            // "ds1:\Questions"; a null DID throws first.
            return dsdocdid + ":" + _KeyPostfix;
        }
    }
}
