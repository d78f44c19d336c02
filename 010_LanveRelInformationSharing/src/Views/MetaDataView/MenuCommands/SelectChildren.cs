namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;

    /// <summary>
    /// Selects the child nodes of the selected nodes, expanding them if needed
    /// </summary>
    public class SelectChildren : CustomTreeMenuItem
    {
        /// <summary>
        /// The key of the command that selects the children of the selected nodes
        /// </summary>
        public const string _SelectChildrenKey = "DX_Menu_SelectChildren";

        /// <summary>
        /// The environment that the selected nodes are living into
        /// </summary>
        private Environment _env;

        /// <summary>
        /// Tree the command works on; NodeExpanded reads its selection and brackets its work in
        /// BeginUpdate and EndUpdate.
        /// </summary>
        protected CustomTree _tree;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectChildren"/> class.
        /// </summary>
        /// <param name="env">The <c>Environment</c> that the selected nodes are living into.</param>
        /// <param name="tree">The tree.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="key">The key.</param>
        /// <exception cref="PrismNullArgumentException"><c>env</c> is null.</exception>
        internal SelectChildren(Environment env, CustomTree tree, string caption, string key)
            : base(caption, null, key)
        {
            // Both arguments are checked before anything is stored, so a built instance always
            // holds a non-null environment and tree.
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(tree, "tree");

            _env = env;
            _tree = tree;
        }

        /// <summary>
        /// Default caption and key; subclasses pass their own caption and key through the other
        /// constructor.
        /// </summary>
        internal SelectChildren(Environment env, CustomTree tree)
            : this(env, tree, "&Select Children", _SelectChildrenKey)
        {
        }

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            // With nothing selected the command does nothing.
            if (selection.IsEmpty)
            {
                return;
            }

            // Works on a copy of the selection, because selecting children below changes the
            // tree's selected nodes while the loop runs.
            CustomTreeNodeCollection Nodes = new CustomTreeNodeCollection(selection);

            for (int i = 0; i < Nodes.Count; i++)
            {
                // An expanded node already shows its children, so they are selected at once.
                if (Nodes[i].IsExpanded)
                {
                    this.NodeExpanded(Nodes[i], System.EventArgs.Empty);
                }
                else if (Nodes[i].HasNodes)
                {
                    Nodes[i].Expand();
                    this.NodeExpanded(Nodes[i], System.EventArgs.Empty);
                }
                else
                {
                    // A node without loaded children is expanded with a callback, so its children
                    // are selected only once expanding has finished.
                    Nodes[i].Expand(this.NodeExpanded);
                }
            }
        }

        /// <summary>
        /// Selects every direct child of a node; all-member, set and multi-level member nodes also
        /// lose their own selection.
        /// </summary>
        private void SelectChildNodes(CustomTreeNode node)
        {
            // dont support all, set nodes :(
            if (node is Views.MetaDataView.Nodes.AllMemberNode)
            {
                node.DeSelect();
            }
            else if (node is Views.MetaDataView.Nodes.SetNode)
            {
                node.DeSelect();
            }
            else if (node is Views.MetaDataView.Nodes.MultiLevelMemberNode)
            {
                node.DeSelect();
            }

            for (int i = 0; i < node.Nodes.Count; i++)
            {
                node.Nodes[i].Select();
            }
        }

        /// <summary>
        /// Callback method invoked when a node has been expanded.
        /// </summary>
        /// <param name="sender">The <c>CustomTreeNode</c> that has been expanded.</param>
        /// <param name="e">Empty arguments.</param>
        protected virtual void NodeExpanded(object sender, System.EventArgs e)
        {
            // True only when no update is already running; then this call owns the BeginUpdate and
            // must close it with EndUpdate.
            bool updating = !_tree.Updating;
            if (updating)
            {
                _tree.BeginUpdate();
            }

            CustomTreeNode node = null;
            // Called as a callback, the sender is the expanded node; otherwise a single selected
            // node is used.
            if (sender is CustomTreeNode)
            {
                node = sender as CustomTreeNode;
            }
            else if (_tree.SelectedNodes.Count == 1)
            {
                node = _tree.SelectedNodes[0];
            }

            if (node != null)
            {
                this.SelectChildNodes(node);
            }
            else
            {
                // With no single node known, every selected node that is expanded and has children
                // gets its children selected.
                for (int i = 0; i < _tree.SelectedNodes.Count; i++)
                {
                    if ((_tree.SelectedNodes[i].IsExpanded) && (_tree.SelectedNodes[i].HasNodes))
                    {
                        this.SelectChildNodes(_tree.SelectedNodes[i]);
                    }
                }
            }


            // Only the call that opened the update closes it, so nested updates stay balanced.
            if (updating)
            {
                _tree.EndUpdate();
            }
        }
    }
}
