/*
 * A folder node that holds the widgets of one data source and records that source's id. Its key
 * comes from GetKey, and the data reader named by ReaderKey fills its children.
 */
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class WidgetsNode : CustomTreeNode
    {
        private string _datasourceId;

        /// <summary>
        /// GetKey runs in the base call, so a null DID is rejected there and a null document fails
        /// earlier, on dsdoc.DID.
        /// </summary>
        internal WidgetsNode(DataSourceDocument dsdoc) : base("Widgets", GetKey(dsdoc.DID))
        {
            SelectionFilter = "DX.Filters.Widgets";

            Implementation = new FolderVI();

            ReaderKey = "DX.WidgetsDataReader";

            Image = RepositoryImages.FolderImage;

            AllowDrag = false;
            AllowMultiSelection = false;

            _datasourceId = dsdoc.DID;
        }

        public string DatasourceId
        {
            get
            {
                return _datasourceId;
            }
        }

        #region Utility

        
        /// <summary>
        /// Builds the folder key by appending ":\Widgets". For example, "ds1" gives "ds1:\Widgets",
        /// which differs from the "id\objectkey" form used for widget keys.
        /// </summary>
        public static string GetKey(string dsdocdid)
        {
            if (dsdocdid == null)
                throw Exceptions.NullReference("dsdocdid");

            return dsdocdid + @":\" + "Widgets";
        }

        #endregion
    }
}
