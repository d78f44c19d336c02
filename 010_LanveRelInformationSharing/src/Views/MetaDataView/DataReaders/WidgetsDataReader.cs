/*
 * Fills a widgets node synchronously with one widget node per widget, sorted by caption. The
 * widgets come from the local repository chosen by that node's data source id.
 */
using System.Diagnostics.CodeAnalysis;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSharing.Views.MetaDataView.DataReaders
{
    public class WidgetsDataReader : IDataReader, IDictionaryElement
    {
        public const string _Key = "DX.WidgetsDataReader";

        /// <summary>
        /// Environment checked for null at construction and held by the reader.
        /// </summary>
        private Environment _env;

        public WidgetsDataReader(Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            _env = env;
        }

        #region IDataReader Members

        /// <summary>
        /// False because the widget list is read and the nodes are built before CreateNodes
        /// returns. The callback is not invoked.
        /// </summary>
        public bool Asynch
        {
            get { return false; }
        }

        public void CreateNodes(CustomTreeNode parent, System.EventHandler callback)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            TypeErrorException.CheckType<WidgetsNode>(parent);

            // AES support - getting the correct repository type based on the datasource
            WidgetsRepositoryWraps widgets = WidgetsRepositoryWraps.FromLocalRepsitory((parent as WidgetsNode).DatasourceId);

            widgets.SortByCaption();

            // Existing children are cleared so that repeated expansion does not duplicate widget
            // nodes. Sorting beforehand keeps the new children in caption order.
            parent.Nodes.Clear();

            for (int i = 0; i < widgets.Count; i++)
            {
                parent.Nodes.Add(new WidgetNode(widgets[i]));
            }
        }

        #endregion IDataReader Members

        #region IDictionaryElement Members

        public object Key
        {
            get { return _Key; }
        }

        #endregion IDictionaryElement Members
    }
}
