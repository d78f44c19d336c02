/*
 * A tree node for a dimension that groups its linked dimensions. The constructor gets the linked
 * dimensions from DataSourceDocument, drops dead ones and at once builds one LinkedDimensionNode
 * child for each. The First, Years and Last properties all read from that filtered sequence.
 * AllMemberNode is taken from the first child. Clearing and caption refreshes are passed only to
 * LinkedDimensionNode children.
 */
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using System.Collections.Generic;
using System.Linq;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{

    public class MultiLevelDimensionNode : DimensionNode, IDataExplorerNode
    {
        private IEnumerable<IDimension> _linkedDimensions;

        internal MultiLevelDimensionNode(IDimension dim) : base(dim)
        {
            _hasCalcsNode = false;
            _hasSetsNode = false;

            SelectionFilter = "DX.Filters.MLDimension";

            Image = ISImages.GetDimensionImageSmall(dim);

            // The Where is deferred LINQ, so the filter and the underlying sequence are run again
            // each time CreateNodes or one of the dimension properties enumerates it.
            _linkedDimensions = DataSourceDocument.GetLinkedDimensions(Dimension).Where(d => !d.IsDeadDimension);

            // This has to follow the assignment above, because CreateNodes reads LinkedDimensions
            // and returns early when it is null.
            CreateNodes();
        }

        #region Public Properties

        internal IEnumerable<IDimension> LinkedDimensions
        {
            get
            {
                return _linkedDimensions;
            }
        }

        /// <summary>
        /// Read-only.
        /// </summary>
        public IDimension FirstDimension
        {
            get
            {
                return _linkedDimensions.FirstOrDefault();
            }
        }

        /// <summary>
        /// Read-only.
        /// </summary>
        public IDimension YearsDimension
        {
            get
            {
                // Returns the first linked dimension whose deepest level is years, or null if
                // there is none.
                return _linkedDimensions.
                    Where(d => d.LastLevel.LevelType == LevelTypes.Time_Years).
                    FirstOrDefault();
            }
        }

        /// <summary>
        /// Read-only.
        /// </summary>
        public IDimension LastDimension
        {
            get
            {
                return _linkedDimensions.LastOrDefault();
            }
        }

        /// <summary>
        /// Read-only.
        /// No write access is permitted.
        /// </summary>
        public override AllMemberNode AllMemberNode
        {
            get
            {
                // Returns null when there are no children or the first child is not a
                // DimensionNode. Otherwise the all member of the first linked dimension stands for
                // this whole node.
                if (Nodes.IsEmpty == true ||
                    (Nodes[0] is DimensionNode) == false)
                {
                    return null;
                }
                return (Nodes[0] as DimensionNode).AllMemberNode;
            }
            // The setter ignores its value, so code that assigns AllMemberNode through this type
            // changes nothing.
            internal set
            {

            }
        }

        #endregion

        internal override void ClearParentMemberNodes()
        {
            // With no children there is nothing to clear, so the expansion indicator is left as it
            // is.
            if (HasNodes == false)
            {
                return;
            }
            ShowExpansionIndicator = true;
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i] is LinkedDimensionNode)
                {
                    (Nodes[i] as LinkedDimensionNode).ClearParentMemberNodes();
                }
            }
        }

        internal override void RefreshCaptions()
        {
            Caption = Dimension.Caption;
            if (HasNodes == true)
            {
                for (int i = 0; i < Nodes.Count; i++)
                {
                    if (Nodes[i] is LinkedDimensionNode)
                    {
                        (Nodes[i] as LinkedDimensionNode).RefreshCaptions();
                    }
                }
            }
        }

        #region Public Methods

        public override void CreateNodes()
        {
            Nodes.Clear();
            if (LinkedDimensions == null)
            {
                return;
            }
            LinkedDimensionNode n;
            foreach (var item in LinkedDimensions)
            {
                n = new LinkedDimensionNode(item);
                Nodes.Add(n);
                // A linked dimension with no levels is still listed but disabled and marked. For
                // example, "Date" shows as "Date (No Data)", which also keeps
                // LinkedDimensionNode.Level from being used on it.
                if (item.Levels.Count == 0)
                {
                    n.Enabled = false;
                    n.Caption += " (No Data)";
                }
            }
        }

        #endregion
    }
}
