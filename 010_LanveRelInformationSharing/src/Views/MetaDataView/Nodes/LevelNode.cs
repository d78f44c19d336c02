using LanveRel.Visualization.CustomControls.CustomTree;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    /// <summary>
    /// Tree node for a single dimension level. Its children are read on demand through the
    /// "DX.LevelDataReader" reader.
    /// </summary>
    public class LevelNode : CustomTreeNode, IDataExplorerNode
    {
        internal LevelNode(Prism.Libraries.QuestionComposition.Data.ILevel lev) :
            base(lev.Caption)
        {
            Tag = lev;
            // The key is prefixed with the data source tag, so levels with the same unique name in
            // different data sources get different keys.
            Key = GetKey(lev);
            AllowMultiSelection = false;
            // The expansion indicator is always shown because children are only loaded when the
            // node expands, so whether any exist is not known in advance.
            ShowExpansionIndicator = true;
            Image = LanveRel.InformationSourceManager.ISImages.GetLevelImageSmall(lev);
            ReaderKey = "DX.LevelDataReader";
            SelectionFilter = "DX.Filters.Level";
            Implementation = new VisualImplementations.FolderVI();
        }

        /// <summary>
        /// Returns the key the node should have
        /// </summary>
        /// <param name="lev">The level that will be presented by the node</param>
        /// <returns>The key the node should have</returns>
        public static string GetKey(Prism.Libraries.QuestionComposition.Data.ILevel lev)
        {
            // Format is "<data source tag>.<level unique name>". The level must have a parent
            // dimension and a data source, or this throws.
            return lev.ParentDimension.ParentDataSource.Tag + "." + lev.UniqueName;
        }

        /// <summary>
        /// The level the node represents
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.ILevel Level
        {
            get
            {
                return Tag as Prism.Libraries.QuestionComposition.Data.ILevel;
            }
        }

        /// <summary>
        /// Resets the node data and expansion.
        /// </summary>
        internal void Reset()
        {
            // The node collapses first and then drops its children, so the next expansion asks the
            // reader to load them again.
            if(IsExpanded)
            {
                Collapse();
            }

            if (HasNodes)
            {
                Nodes.Clear();
            }
        }

        /// <summary>
        /// Resets the caption
        /// </summary>
        internal void RefreshCaption()
        {
            // Reads the caption again from the level stored in Tag. The Level property returns
            // null if Tag holds something else.
            Caption = Level.Caption;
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
    }
}
