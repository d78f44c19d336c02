using System;

using LanveRel.InformationSourceManager.Cache;
using Prism.Runtime.AES.Host;
using LanveRel.Visualization.CustomControls.CustomTree;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class SetNode : RepositoryDataNode, IDataExplorerNode
    {
        internal SetNode(LanveRel.InformationSourceManager.Cache.CachedObjectWrap o) :
            base(o, false)
        {
            Tag = o;
            Image = LanveRel.InformationSourceManager.ISImages.GetSetImageSmall(o.Object as Prism.Libraries.QuestionComposition.Data.Sets.Set);
            ReaderKey = "DX.SetDataReader";
            SelectionFilter = "DX.Filters.Set";
            ShowExpansionIndicator = true;
            // Unlike question nodes, several sets can be selected at once.
            AllowMultiSelection = true;
            Implementation = new VisualImplementations.SetNodeImp();
        }

        #region Public methods
        /// <summary>
        /// Refreshes the member nodes of this set.
        /// </summary>
        public void RefreshMembers()
        {
            // A node that has not been added to a tree has no readers to rebuild from, so the call
            // does nothing.
            if (TreeView == null)
            {
                return;
            }
            if (TreeView.Readers.Contains(ReaderKey))
            {
                Prism.Libraries.QuestionComposition.Data.Sets.Set originalSet = GetOriginalSet();
                // Plain sets have their cached members cleared so the reader can fill them again.
                // Group sets keep their members.
                if (!originalSet.IsGroup)
                {
                    // This changes the shared cached set itself, not a copy, so every user of the
                    // cached object sees the change.
                    originalSet.ClearMembers();
                }
                // The reader rebuilds the child nodes from the set, so the clear above must come
                // first.
                TreeView.Readers[ReaderKey].CreateNodes(this, null);
            }
        }

        /// <summary>
        /// Returns the set contained in the repository for the set node.
        /// </summary>
        /// <returns>The original set the node was created for.</returns>
        public Prism.Libraries.QuestionComposition.Data.Sets.Set GetOriginalSet()
        {
            // Returns the cached instance itself. Any changes made to it affect the repository
            // cache.
            return CachedObject.Object as Prism.Libraries.QuestionComposition.Data.Sets.Set;
        }

        /// <summary>
        /// Returns a copy of the set contained in the repository for the set node.
        /// </summary>
        /// <returns>The cloned set of the one the node represnets.</returns>
        public Prism.Libraries.QuestionComposition.Data.Sets.Set GetClonedSet()
        {
            // Use this copy when the caller will modify the set and the cached original must stay
            // unchanged.
            return CachedObject.GetCloneCachedObject() as Prism.Libraries.QuestionComposition.Data.Sets.Set;
        }

        /// <summary>
        /// Checks descendants whether their member is the same as the parameter
        /// and updates them
        /// </summary>
        /// <param name="m">Updated member</param>
        internal void UpdateMember(Prism.Libraries.QuestionComposition.Data.IMember m)
        {
            if (!HasNodes)
            {
                return;
            }
			for (int i = 0; i < this.Nodes.Count; i++)
			{
				if (Nodes[i] is IMemberNode)
				{
					(Nodes[i] as IMemberNode).UpdateMember(m);
				}
			}
        }
        #endregion
    }
}
