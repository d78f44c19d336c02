/*
 * Keeps, for each data source document ID, the tree nodes built for that source plus an index of
 * its dimension nodes. With these, the data explorer can find where to insert, update or remove
 * repository objects and widgets without rebuilding the tree. Add stores a node collection and
 * hands a fresh dimension dictionary to DrillFor. Later lookups go by the document's DID and throw
 * KeyNotFoundException when that source was never added. GetParentOf chooses an object's parent
 * folder from its object type and dimension, and AddChildRepositoryObject and
 * RemoveChildRepositoryObject build on it. Remove and Dispose dispose the stored collections, so
 * the cache owns each collection once it is added.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Views.MetaDataView.DataReaders;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using KeyNotFoundException = Prism.Runtime.Base.Exceptions.KeyNotFoundException;

namespace LanveRel.InformationSharing.Views.MetaDataView
{
    internal class DatasourcesCache : IDisposable
    {
        internal DatasourcesCache(DataExplorer dexplorer)
        {
            // _table and _dimensions are keyed by the same DID: Add writes to both and Remove
            // deletes from both.
            _table = new Dictionary<string, CustomTreeNodeCollection>();
            _dimensions = new Dictionary<string, Dictionary<string, DimensionNode>>();
            _dexplorer = dexplorer;
        }

        internal bool Contains(string dsdocid)
        {
            // A null ID throws rather than returning false; the DataSourceDocument overload and
            // Remove inherit this.
            if (dsdocid == null)
                throw (Prism.Runtime.Base.Exceptions.Exceptions.NullReference("dsdocid"));
            return _table.ContainsKey(dsdocid);
        }

        internal bool Contains(DataSourceDocument dsdoc)
        {
            if (dsdoc == null)
                throw (Prism.Runtime.Base.Exceptions.Exceptions.NullReference("dsdoc"));
            return Contains(dsdoc.DID);
        }

        internal void Remove(string dsdocid)
        {
            // An unknown ID is ignored, so calling Remove again for the same ID does nothing.
            if (!Contains(dsdocid))
                return;
            CustomTreeNodeCollection nodes = GetDataSourceNodes(dsdocid);
            // Disposed before the entry is dropped, because nothing else keeps the collection once
            // it leaves the table.
            nodes.Dispose();
            _table.Remove(dsdocid);
            _dimensions.Remove(dsdocid);
        }

        internal void Add(CustomTreeNodeCollection nodes, DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(nodes, "nodes");
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            //do we have it loaded
            if (Contains(dsdoc))
                throw KeyAlreadyExistsException.Generate(dsdoc.DID);

            // Duplicates are rejected above before either table is touched; the new dictionary
            // goes to DrillFor and is stored as this source's dimension index for
            // GetDimensionNode.
            Dictionary<string, DimensionNode> dic = new Dictionary<string, DimensionNode>();
            nodes.DrillFor(dic);
            _table.Add(dsdoc.DID, nodes);
            _dimensions[dsdoc.DID] = dic;
        }

        internal CustomTreeNodeCollection GetDataSourceNodes(string dsdocdid)
        {
            if (dsdocdid == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("dsdocdid");
            if (!_table.ContainsKey(dsdocdid))
                throw KeyNotFoundException.Generate(dsdocdid);
            return _table[dsdocdid];
        }

        internal DimensionNode GetDimensionNode(DataSourceDocument dsdoc, string uniqueId, bool expandNode)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!_table.ContainsKey(dsdoc.DID))
                throw KeyNotFoundException.Generate(dsdoc.DID);

            // A null uniqueId returns null, but only after the source itself has been confirmed as
            // loaded.
            if (uniqueId == null)
                return null;

            DimensionNode dimNode = null;
            // The lookup uses the composite key from DimensionNode.GetKey(DID, uniqueId), not the
            // bare uniqueId; a miss returns null without expanding anything.
            if (!_dimensions[dsdoc.DID].TryGetValue(DimensionNode.GetKey(dsdoc.DID, uniqueId), out dimNode))
                return null;
            //expanding 
            if (expandNode && dimNode != null)
            {
                ExpandParents( dimNode );
            }
            return dimNode;
        }

        /// <summary>
        /// Expands the node itself and then each ancestor up to the root; stopping on a node that
        /// is its own parent keeps the loop from running forever.
        /// </summary>
        private static void ExpandParents(CustomTreeNode dimNode)
        {
            CustomTreeNode currentNode = dimNode;
            while (true)
            {
                currentNode.Expand();

                if (currentNode.Parent == null || currentNode.Parent == currentNode)
                    break;

                currentNode = currentNode.Parent;
            }
        }

        internal QuestionsNode GetQuestionsNode(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!_table.ContainsKey(dsdoc.DID))
                throw KeyNotFoundException.Generate(dsdoc.DID);

            return GetDataSourceNodes(dsdoc.DID).GetNodeByKey(QuestionsNode.GetKey(dsdoc.DID)) as QuestionsNode;
        }

        internal CustomTreeNode GetParentOf(DataSourceDocument dsdoc, CachedObjectWrap o, bool expandNode)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!_table.ContainsKey(dsdoc.DID))
                throw KeyNotFoundException.Generate(dsdoc.DID);

            if (o == null)
                return null;

            CustomTreeNode cltParent = null;
            // The dimension comes from the object's File and is only used for the sets and
            // calculations branches.
            string strDim = MetadataCache.GetObjectDimension(o.File);
            // Routing examples: a sets object goes to its dimension's SetsNode; a calculations
            // object goes to CalcsNode, unless the dimension node is an AbacusMeasuresNode, which
            // is used directly; a questions object goes to the source's questions node regardless
            // of dimension; any other type throws NotImplementedException.
            if (o.ObjectType.Equals(DimensionSetsNode._ObjectType))
            {
                cltParent = GetDimensionNode(dsdoc, strDim, expandNode);
                if (cltParent != null)
                    cltParent = (cltParent as DimensionNode).SetsNode;
            }
            else if (o.ObjectType.Equals(DimensionCalculationsNode._ObjectType))
            {
                cltParent = GetDimensionNode(dsdoc, strDim, expandNode);
                if (!(cltParent is AbacusMeasuresNode) && cltParent != null)
                    //this insures measures are put in the same folder
                    cltParent = (cltParent as DimensionNode).CalcsNode;
            }
            else if (o.ObjectType.Equals(QuestionsNode._ObjectType))
            {
                cltParent = GetQuestionsNode(dsdoc);
            }
            else
                throw (new System.NotImplementedException(o.ObjectType + " not supported in DataExplorer"));
            if (cltParent != null)
            {
                // Expands the chosen folder itself; for dimension folders, GetDimensionNode has
                // already expanded the dimension and its ancestors.
                if (expandNode)
                    cltParent.Expand();
            }
            
            return cltParent;
        }

        internal void RemoveWidget(DataSourceDocument dsdoc, WidgetRepositoryWrap widget)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!_table.ContainsKey(dsdoc.DID))
                throw KeyNotFoundException.Generate(dsdoc.DID);

            if (widget == null)
                return;
            // The widgets folder is found by its per-source key; a source without one leaves the
            // call with nothing removed.
            WidgetsNode widgets = GetDataSourceNodes(dsdoc.DID).GetNodeByKey(WidgetsNode.GetKey(dsdoc.DID)) as WidgetsNode;
            if (widgets == null)
                return;
            //this lack of speed is still small comparing to everything else
            widgets.Nodes.RemoveByCaption(widget.Caption);
        }

        internal CustomTreeNode AddWidget(DataSourceDocument dsdoc, WidgetRepositoryWrap o)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!_table.ContainsKey(dsdoc.DID))
                throw KeyNotFoundException.Generate(dsdoc.DID);

            if (o == null)
                return null;

            WidgetsNode widgets = GetDataSourceNodes(dsdoc.DID).GetNodeByKey(WidgetsNode.GetKey(dsdoc.DID)) as WidgetsNode;
            if (widgets == null)
                return null;
            // A widget already present under the same key is returned unchanged; a new one is
            // added and the list re-sorted by Caption with culture-sensitive CompareTo.
            string key = WidgetNode.GetKey( o );
            CustomTreeNode node = widgets.Nodes.GetNodeByKey(key);
            if (node == null)
            {
                node = new WidgetNode(o);
                widgets.Nodes.Add(node);

                widgets.Nodes.Sort( delegate(CustomTreeNode x, CustomTreeNode y)
                    { return x.Caption.CompareTo(y.Caption); });
            }
            return node;
        }

        internal void RemoveChildRepositoryObject(DataSourceDocument dsdoc, CachedObjectWrap o)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!_table.ContainsKey(dsdoc.DID))
                throw KeyNotFoundException.Generate(dsdoc.DID);

            if (o == null)
                return;
            // Passes false so that removing an object does not expand any part of the tree.
            CustomTreeNode cltParent = GetParentOf(dsdoc, o, false);
            if (cltParent == null)
                return;

            CustomTreeNode cltChild = cltParent.Nodes.GetNodeByKey(o.Key);
            if (cltChild == null)
                return;
            //in order to check dependencies the node needs to be removed after
            cltChild.Remove();
            cltChild.Dispose();
        }

        internal CustomTreeNode AddChildRepositoryObject(DataSourceDocument dsdoc, CachedObjectWrap o)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (!_table.ContainsKey(dsdoc.DID))
                throw KeyNotFoundException.Generate(dsdoc.DID);

            if (o == null)
                return null;
            // Passes true so that the folder receiving the node and its ancestors are expanded and
            // the new node is visible.
            CustomTreeNode cltParent = GetParentOf(dsdoc, o, true);
            if (cltParent == null)
                return null;

            CustomTreeNode node = null;
            // New objects are added and the folder re-sorted by Caption; an existing node with the
            // same key is reused instead of duplicated.
            if (!cltParent.Nodes.ContainsKey(o.Key))
            {
                node = new RepositoryFilterDataReader().CreateNode(o);
                cltParent.Nodes.Add(node);

                cltParent.Nodes.Sort( delegate(CustomTreeNode x, CustomTreeNode y)
                    { return x.Caption.CompareTo(y.Caption); });
            }
            else
            {
                // The reused node gets the new object as Tag and its caption, and is collapsed
                // with its children cleared, so no children from the previous object remain under
                // it.
                node = cltParent.Nodes.GetNodeByKey(o.Key);
                node.Tag = o;
                node.Caption = o.Caption;
                if (node.IsExpanded)
                    node.Collapse();
                if (node.HasNodes)
                    node.Nodes.Clear();
            }
            return node;
        }

        /// <summary>
        /// Disposes every stored collection and sets _table to null, so the cache cannot be used
        /// after Dispose; any later lookup fails on the null table.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<string, CustomTreeNodeCollection> pair in _table)
                pair.Value.Dispose();
            _table.Clear();
            _table = null;
        }

        private DataExplorer _dexplorer;
        private Dictionary<string, CustomTreeNodeCollection> _table;
        private Dictionary<string, Dictionary<string, DimensionNode>> _dimensions;
    }
}
